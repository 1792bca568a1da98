/*
 * Turns an EV battery grade and an optional score into display text: a localized grade name, the
 * score with at most two decimals, and a summary built from the score range that the grade maps
 * to.
 */
using System;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Resx;
using CommunityToolkit.Mvvm.ComponentModel;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;

public class EVBatteryGradeCellViewModel : ObservableObject
{
    readonly Tuple<int, int> _scoreRange;

    public EVBatteryGradeCellViewModel(EVBatteryGrade grade, decimal? score = null)
    {
        Grade = grade;
        // A score of 3.456 becomes "3.46". A null score leaves Score null.
        Score = score?.ToString("0.##");
        _scoreRange = grade.GetScoreByGrade();
    }

    public EVBatteryGrade Grade { get; }

    public string Score { get; }

    public string Name =>
        Grade switch
        {
            EVBatteryGrade.A => AppResources.BatteryGradeA,
            EVBatteryGrade.B => AppResources.BatteryGradeB,
            EVBatteryGrade.C => AppResources.BatteryGradeC,
            EVBatteryGrade.D => AppResources.BatteryGradeD,
            EVBatteryGrade.E => AppResources.BatteryGradeE,
            EVBatteryGrade.X => AppResources.BatteryGradeX,
            EVBatteryGrade.Ungraded => AppResources.BatteryGradeUngraded,
            _ => AppResources.BatteryGradeUngraded
        };

    public string Summary
    {
        get
        {
            // Grade X shows only the upper bound inside its localized message. Other grades show
            // both bounds, so a range of (70, 80) becomes "70-80".
            var summary = Grade == EVBatteryGrade.X 
                ? string.Format(AppResources.BatterySummaryX, _scoreRange.Item2)
                : $"{_scoreRange.Item1}-{_scoreRange.Item2}";

            return summary;
        }
    }
}
