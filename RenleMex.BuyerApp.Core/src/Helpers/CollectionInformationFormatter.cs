/*
 * Turns a start and end DateTime into one "start - end" label. The three variants differ only in
 * how the start is written, and the end always shows just hours and minutes on a 24-hour clock.
 * All formatting uses the invariant culture, so day and month names come out in English whatever
 * the device locale.
 */
using System;
using System.Globalization;

namespace RenleMex.BuyerApp.Core.Helpers
{
    public static class CollectionInformationFormatter
    {
        private const string StartDateFormat = "dddd d MMMM, HH:mm";
        private const string TimeslotStartDateFormat = "d MMMM HH:mm";
        private const string CurrentTimeslotStartDateFormat = "MMMM d HH:mm";
        /// <summary>
        /// Only the end's time is printed, so its date never appears, even when it differs from the
        /// start's; a 09:05 start and 17:30 end give text ending "09:05 - 17:30".
        /// </summary>
        private const string EndDateFormat = "HH:mm";

        public static string FormatCollectionDate(DateTime startDate, DateTime endDate)
        {
            string startDateString = startDate.ToString(StartDateFormat, CultureInfo.InvariantCulture);
            string endDateString = endDate.ToString(EndDateFormat, CultureInfo.InvariantCulture);
            return $"{startDateString} - {endDateString}";
        }

        public static string FormatTimeslotText(DateTime startDate, DateTime endDate)
        {
            string startDateString = startDate.ToString(TimeslotStartDateFormat, CultureInfo.InvariantCulture);
            string endDateString = endDate.ToString(EndDateFormat, CultureInfo.InvariantCulture);
            return $"{startDateString} - {endDateString}";
        }

        public static string FormatCurrentTimeslot(DateTime startDate, DateTime endDate)
        {
            string startDateString = startDate.ToString(CurrentTimeslotStartDateFormat, CultureInfo.InvariantCulture);
            string endDateString = endDate.ToString(EndDateFormat, CultureInfo.InvariantCulture);
            return $"{startDateString} - {endDateString}";
        }
    }
}
