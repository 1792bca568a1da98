/*
 * Turns raw vehicle and sale data into short display strings. Mileage comes in full, abbreviated
 * or unit-template forms. Free-text warranty, fuel and transmission values are matched
 * case-insensitively to labels or codes, with a fallback the caller can choose. Sale dates and
 * times use fixed invariant-culture patterns, and the time appears only when HasTimeInformation
 * finds one.
 */
using System;
using System.Globalization;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Resx;

namespace RenleMex.BuyerApp.Core.Helpers
{
    public static class VehicleInformationFormatter
    {
        /// <summary>
        /// 24-hour hours and minutes, always two digits each.
        /// </summary>
        private const string SaleTimeFormat = "HH:mm";
        /// <summary>
        /// An abbreviated day name, then a two-digit day and month separated by a slash.
        /// </summary>
        private const string SaleDayFormat = "ddd dd/MM";
        /// <summary>
        /// An abbreviated day name, the day without a leading zero, and the full month name.
        /// </summary>
        private const string ProvisionalSaleDayFormat = "ddd d MMMM";
        private const string InsuranceDateFormat = "dd/MM/yy";


        /// <summary>
        /// Zero counts as no reading and returns the caller's placeholder. Other values, negatives
        /// included, get current-culture grouping, so 12345 gives "12,345".
        /// </summary>
        public static string FormatMileage(int mileage, string invalidValueDisplayString = "")
        {
            if (mileage == 0)
            {
                return invalidValueDisplayString;
            }

            return $"{mileage:n0}";
        }

        /// <summary>
        /// Integer division truncates rather than rounds, so 12345 gives "12K", 1999 gives "1K" and
        /// 999 stays "999". Negative values also take the under-1000 branch.
        /// </summary>
        public static string FormatMileageAbbreviated(int mileage, string invalidValueDisplayString = "")
        {
            if (mileage == 0)
            {
                return invalidValueDisplayString;
            }

            if (mileage < 1000)
            {
                return mileage.ToString();
            }

            return $"{mileage / 1000}K";
        }

        /// <summary>
        /// unitOfMeasure is a composite format string with {0} for the grouped number: "{0} miles"
        /// with 12000 gives "12,000 miles". A template without {0} comes back unchanged, and stray
        /// braces throw FormatException.
        /// </summary>
        public static string FormatMileageWithMeasureUnit(int mileage, string unitOfMeasure, string invalidValueDisplayString = "")
        {
            var mileageString = $"{mileage:n0}";

            if (mileage == 0)
            {
                return invalidValueDisplayString;
            }
            
            return string.Format(unitOfMeasure, mileageString);
        }

        public static string FormatWarrantyStatus(string warrantyStatus, string unknownDisplayValue = "")
        {
            // Both the yes/no and the warranted/not warranted spellings are accepted. Null,
            // "unknown" and any other text return unknownDisplayValue.
            switch (warrantyStatus?.ToLowerInvariant())
            {
                case "yes":
                    return AppResources.MileageWarranted;

                case "no":
                    return AppResources.MileageNotWarranted;

                case "warranted":
                    return AppResources.MileageWarranted;

                case "not warranted":
                    return AppResources.MileageNotWarranted;

                case "incorrect":
                    return AppResources.MileageIncorrect;

                case "unknown":
                    return unknownDisplayValue;

                default:
                    return unknownDisplayValue;
            }
        }

        /// <summary>
        /// Matches the whole lower-cased text only, so "Petrol Hybrid" is not recognized. Null or
        /// unmatched input gives "-" unless the caller passes another fallback.
        /// </summary>
        public static string FormatAbbreviatedFuelType(string fuelType, string unknownDisplayValue = "-")
        {

            switch (fuelType?.ToLowerInvariant())
            {
                case "biogas":
                    return "BG";

                case "cng":
                    return "CNG";

                case "diesel":
                    return "D";

                case "electric":
                    return "E";

                case "fuel cell":
                    return "FC";

                case "gas":
                    return "G";

                case "hydrogen":
                    return "H";

                case "petrol/electric":
                    return "P/E";

                case "diesel/electric":
                    return "D/E";

                case "lpg":
                    return "LPG";

                case "petrol":
                    return "P";

                case "petrol/cng":
                    return "P/CNG";

                case "petrol/lpg":
                    return "P/LPG";

                case "diesel/cng":
                    return "D/CNG";

                case "diesel/lpg":
                    return "D/LPG";

                case "bi-fuel":
                    return "Bi-F";

                case "unknown":
                    return unknownDisplayValue;

                default:
                    return unknownDisplayValue;
            }
        }

        /// <summary>
        /// Unlike FormatWarrantyStatus, a warranted vehicle ("yes") shows nothing and "unknown"
        /// gets its own abbreviation. "warranted" is not matched here, so it returns
        /// unknownDisplayValue.
        /// </summary>
        public static string FormatAbbreviatedWarrantyStatus(string warrantyStatus, string unknownDisplayValue = "")
        {
            switch (warrantyStatus?.ToLowerInvariant())
            {
                case "no":
                    return AppResources.MileageUnwarrantedAbbreviated;

                case "yes":
                    return string.Empty;

                case "not warranted":
                    return AppResources.MileageUnwarrantedAbbreviated;

                case "incorrect":
                    return AppResources.MileageIncorrectAbbreviated;

                case "unknown":
                    return AppResources.MileageUnknownAbbreviated;

                default:
                    return unknownDisplayValue;
            }
        }

        public static string FormatAbbreviatedTransmission(string transmission, string unknownDisplayValue = "-")
        {
            // Only these exact lower-cased names are recognized: plain "manual" does not match
            // "manual transmission", so it gets the fallback "-".
            switch (transmission?.ToLowerInvariant())
            {
                case "automatic":
                    return "A";

                case "auto clutch":
                    return "AC";

                case "manual transmission":
                    return "M";

                case "sequential":
                    return "S";

                case "semi-automatic":
                    return "SA";

                case "cvt":
                    return "CVT";

                case "cvt/manual mode":
                    return "CVT/MM";

                case "auto/manual mode":
                    return "A/MM";

                default:
                    return unknownDisplayValue;
            }
        }

        /// <summary>
        /// Builds "time day location (code)" with single spaces. The time is dropped when the value
        /// falls at UTC midnight, and the location is dropped when it is null or empty, so that
        /// case gives "day (code)".
        /// </summary>
        public static string FormatSaleTimeAndLocationInformation(DateTime info, string code, string locationName)
        {
            var output = string.Empty;

            if (info.HasTimeInformation())
            {
                output += $"{FormatSaleTime(info)} ";
            }

            output += $"{FormatSaleDay(info)} ";

            if (!string.IsNullOrEmpty(locationName))
            {
                output += $"{locationName} ";
            }

            output += $"({code})";

            return output;
        }

        /// <summary>
        /// The time and day text, which keeps a trailing space, is placed into the localized
        /// SaleEndsMessage template at {0}.
        /// </summary>
        public static string FormatSaleEndTimeAndDate(DateTime salesEndTime)
        {
            var saleEndString = string.Empty;

            if (salesEndTime.HasTimeInformation())
            {
                saleEndString += $"{FormatSaleTime(salesEndTime)} ";
            }

            saleEndString += $"{FormatSaleDay(salesEndTime)} ";

            return string.Format(AppResources.SaleEndsMessage, saleEndString);
        }

        public static string FormatSaleTime(DateTime time)
        {
            // Formats the DateTime as it stands, without converting it to UTC, even though
            // HasTimeInformation tests the UTC time.
            return time.ToString(SaleTimeFormat, CultureInfo.InvariantCulture);
        }

        public static string FormatSaleDay(DateTime time)
        {
            // The invariant culture keeps day names in English whatever the device language.
            return time.ToString(SaleDayFormat, CultureInfo.InvariantCulture);
        }

        public static string FormatProvisionalSaleDay(DateTime time)
        {
            return time.ToString(ProvisionalSaleDayFormat, CultureInfo.InvariantCulture);
        }

        public static string FormatInsuranceSaleDate(DateTime? time)
        {
            // A null date gives an empty string.
            return time?.ToString(InsuranceDateFormat, CultureInfo.InvariantCulture) ?? string.Empty;
        }        
    }
}
