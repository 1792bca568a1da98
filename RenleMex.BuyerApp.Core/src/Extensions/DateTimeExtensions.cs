/*
 * Treats a DateTime as date-only when its UTC time of day, truncated to whole seconds, is exactly
 * midnight.
 */
using System;

namespace RenleMex.BuyerApp.Core.Extensions
{
    public static class DateTimeExtensions
    {
        public static bool HasTimeInformation(this DateTime time)
        {
            return ((int)time.ToUniversalTime().TimeOfDay.TotalSeconds) != 0;
        }
    }
}
