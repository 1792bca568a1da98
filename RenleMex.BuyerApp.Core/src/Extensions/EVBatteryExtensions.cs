namespace RenleMex.BuyerApp.Core.Extensions
{
    using System;
    using System.Collections.Generic;
    using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
    using RenleMex.BuyerApp.Core.Resx;

    /// <summary>
    /// The EVBatteryScore extensions.
    /// </summary>
    public static class EVBatteryExtensions
    {
        /// <summary>
        /// The ranges are inclusive at both ends. X (0 to 50) and E (50 to 59) both contain 50.
        /// </summary>
        private static Dictionary<EVBatteryGrade, Tuple<int, int>> _evBatteryGradeScoreDictionary = new Dictionary<EVBatteryGrade, Tuple<int, int>>()
        {
            { EVBatteryGrade.A, new Tuple<int, int>(90, 100)},
            { EVBatteryGrade.B, new Tuple<int, int>(80, 89)},
            { EVBatteryGrade.C, new Tuple<int, int>(70, 79)},
            { EVBatteryGrade.D, new Tuple<int, int>(60, 69)},
            { EVBatteryGrade.E, new Tuple<int, int>(50, 59)},
            { EVBatteryGrade.X, new Tuple<int, int>(0, 50)},
        };

        /// <summary>
        /// Get the EVBatteryGrade depending on the grade value provided
        /// </summary>
        /// <param name="EVBatteryScore">A decimal of the grade.</param>
        /// <returns>An indication EVBatteryGrade</returns>
        public static EVBatteryGrade GetEVBatteryGradeForValue(this decimal? EVBatteryScore)
        {
            // A missing score is Ungraded, not X.
            if (!EVBatteryScore.HasValue)
            {
                return EVBatteryGrade.Ungraded;
            }

            // The first range that matches wins, so the order of entries matters. A score of 50
            // matches E before X only while E is listed first.
            foreach (var scoreRange in _evBatteryGradeScoreDictionary)
            {
                // Decimal scores that fall between two ranges match no grade. For example, 89.5 is
                // above B's 89 and below A's 90, so it ends as Ungraded. The same happens for
                // scores above 100 and below 0.
                if (scoreRange.Value.Item1 <= EVBatteryScore && EVBatteryScore <= scoreRange.Value.Item2)
                {
                    return scoreRange.Key;
                }
            }

            return EVBatteryGrade.Ungraded;
        }

        /// <summary>
        /// Get the score range or the grade.
        /// </summary>
        /// <param name="evBatteryGrade">The EV Battery Grade.</param>
        /// <returns>The EVBatteryGradeScoreRange of the grade.</returns>
        public static Tuple<int, int> GetScoreByGrade(this EVBatteryGrade evBatteryGrade)
        {
            // The indexer throws KeyNotFoundException for grades with no range, such as Ungraded.
            return _evBatteryGradeScoreDictionary[evBatteryGrade];
        }

        /// <summary>
        /// Display EV battery grade label
        /// </summary>
        /// <param name="batteryGrade">The EVBatteryGrade.</param>
        /// <param name="showDescription">Indication of show grade description.</param>
        /// <returns>boolean value.</returns>
        public static bool DisplayEVBatteryGrade(this EVBatteryGrade batteryGrade, bool showDescription = true)
        {
            // The label shows only for a graded battery, and only when the caller asks for the
            // description.
            return batteryGrade != EVBatteryGrade.Ungraded && showDescription;
        }

        /// <summary>
        /// Gets the battery grade value for analytics from the battery grade condition.
        /// </summary>
        /// <param name="batteryGrade">The ev battery grade.</param>
        /// <returns>The string.</returns>
        public static string GetBatteryGradeAnalyticsValue(this RenleMex.BuyerApp.Api.Data.BuyerApi.EVBatteryGrade batteryGrade)
        {
            // A null grade object, or one with a null Condition, gives Ungraded and so an empty
            // string.
            EVBatteryGrade newBatteryGrade = GetEVBatteryGradeForValue(batteryGrade?.Condition);
            switch (newBatteryGrade)
            {
                case EVBatteryGrade.A:
                    return "grade_a";
                case EVBatteryGrade.B:
                    return "grade_b";
                case EVBatteryGrade.C:
                    return "grade_c";
                case EVBatteryGrade.D:
                    return "grade_d";
                case EVBatteryGrade.E:
                    return "grade_e";
                case EVBatteryGrade.X:
                    return "grade_x";
                default:
                    break;
            }

            // Ungraded, and any grade not listed above, is sent to analytics as an empty string.
            return string.Empty;
        }
    }
}
