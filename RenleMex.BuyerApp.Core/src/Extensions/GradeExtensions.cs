namespace RenleMex.BuyerApp.Core.Extensions
{
    using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
    using RenleMex.BuyerApp.Core.Resx;

    /// <summary>
    /// The Grade extensions.
    /// </summary>
    public static class GradeExtensions
    {
        /// <summary>
        /// Checks whether it is a unknown grade
        /// </summary>
        /// <param name="grade">Grade value</param>
        /// <returns>true/false</returns>
        public static bool IsUnknown(this Grade? grade)
        {
            // A null grade counts as unknown, the same as Grade.Unknown.
            return !grade.HasValue || grade == Grade.Unknown;
        }

        /// <summary>
        /// Display value for Grade enum value.
        /// </summary>
        /// <param name="grade">The grade.</param>
        /// <returns>A string with grade.</returns>
        public static string Value(this Grade grade)
        {
            // These are the short codes shown for each grade. Unknown has no code and falls to the
            // empty default.
            switch (grade)
            {
                case Grade.One:
                    return "1";
                case Grade.Two:
                    return "2";
                case Grade.Three:
                    return "3";
                case Grade.Four:
                    return "4";
                case Grade.Five:
                    return "5";
                case Grade.Unclassified:
                    return "U";
                case Grade.RetailReady:
                    return "R";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Display type for Grade.
        /// </summary>
        /// <param name="grade">The grade.</param>
        /// <param name="vehicleType">The vehicle type.</param>
        /// <returns>A string with grade.</returns>
        public static string Type(this Grade grade, string vehicleType)
        {
            // An unknown grade shows its localized label instead of a grade type.
            if (grade == Grade.Unknown)
            {
                return Label(grade);
            }

            // The vehicle type is compared without regard to case. A null type is neither car nor
            // motorcycle, so it gets "Cosmetic".
            if (vehicleType?.ToLower() == "car" || vehicleType?.ToLower() == "motorcycle")
            {
                // These returned strings are fixed English text and are not taken from
                // AppResources.
                return "Condition";
            }

            return "Cosmetic";
        }

        /// <summary>
        /// Display label for Grade.
        /// </summary>
        /// <param name="grade">The grade.</param>
        /// <returns>A string with grade.</returns>
        public static string Label(this Grade grade)
        {
            // Unlike Value, Unknown has its own label here.
            switch (grade)
            {
                case Grade.One:
                    return AppResources.Grade1;
                case Grade.Two:
                    return AppResources.Grade2;
                case Grade.Three:
                    return AppResources.Grade3;
                case Grade.Four:
                    return AppResources.Grade4;
                case Grade.Five:
                    return AppResources.Grade5;
                case Grade.Unclassified:
                    return AppResources.GradeUnclassified;
                case Grade.RetailReady:
                    return AppResources.GradeRetailReady;
                case Grade.Unknown:
                    return AppResources.GradeUnknown;
                default:
                    return string.Empty;
            }
        }
    }
}
