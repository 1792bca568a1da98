/*
 * Holds one day of the picker strip: the date, its invariant-culture short weekday name such as
 * "Mon", and its unpadded day of month such as "5". The picker matches timeslots against that
 * day-of-month text, and IsSelected raises change notifications.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.Collections;

using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using GalaSoft.MvvmLight;

public class TimeslotPickerDayViewModel : ViewModelBase
{
    private bool _isSelected;

    public TimeslotPickerDayViewModel(DateTime date)
    {
        DateTime = date;
        DayOfWeek = date.ToString("ddd", CultureInfo.InvariantCulture);
        DayOfMonth = $"{date.Day}";
    }

    public DateTime DateTime { get; }

    public string DayOfWeek { get; }

    public string DayOfMonth { get; }

    public bool IsSelected
    {
        get => _isSelected;

        [ExcludeFromCodeCoverage]
        set => Set(ref _isSelected, value);
    }
}
