/*
 * Supplies per-facet behaviour for range filters: the formatter that renders values, whether a
 * footer is shown, the toggle query key, a fixed maximum value and the toggle definitions. Only
 * Price and Mileage have a footer, a toggle key and toggles. The key from GetToggleQueryKey
 * matches the QueryKey of the first toggle in GetRangeFacetToggles, so the two must change
 * together. For unlisted types, each method falls back to a default formatter, false, null, 0 or
 * an empty list.
 */
using RenleMex.BuyerApp.Core.Helpers.RangeFormatter;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Views.Navigation;
using System.Collections.Generic;

namespace RenleMex.BuyerApp.Core.Extensions
{
    public static class RangeFacetTypeExtensions
    {
        /// <summary>
        /// Each call builds a new formatter instance, so no formatter state is shared between
        /// calls.
        /// </summary>
        public static RangeFormatter GetFormatter(this RangeFacetType rangeFacetType)
        {
            switch (rangeFacetType)
            {
                case RangeFacetType.VehicleAge:
                    return new VehicleAgeRangeFormatter();
                case RangeFacetType.Price:
                    return new PriceRangeFormatter();
                case RangeFacetType.Mileage:
                    return new MileageRangeFormatter();
                default:
                    return new DefaultValuesRangeFormatter();
            }
        }

        /// <summary>
        /// True exactly for the two facet types that also have toggles.
        /// </summary>
        public static bool HasFooter(this RangeFacetType rangeFacetType)
        {
            return rangeFacetType == RangeFacetType.Mileage || rangeFacetType == RangeFacetType.Price;
        }

        public static string GetToggleQueryKey(this RangeFacetType rangeFacetType)
        {
            switch (rangeFacetType)
            {
                case RangeFacetType.Price:
                    return "awaitingAppraisal";
                case RangeFacetType.Mileage:
                    return "missingMileage";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Price and Mileage share the same bound, VehicleAge has its own, and unlisted types get
        /// 0.
        /// </summary>
        public static int GetMaximumValue(this RangeFacetType rangeFacetType)
        {
            switch (rangeFacetType)
            {
                case RangeFacetType.Price:
                    return 9000000;
                case RangeFacetType.Mileage:
                    return 9000000;
                case RangeFacetType.VehicleAge:
                    return 99;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Returns a new list on each call, so a caller can change its copy without affecting later
        /// calls.
        /// </summary>
        public static List<RangeFacetToggle> GetRangeFacetToggles(this RangeFacetType rangeFacetType)
        {
            switch (rangeFacetType)
            {
                case RangeFacetType.Price:
                    return new List<RangeFacetToggle>
                    {
                        new RangeFacetToggle
                        {
                            // Price has one toggle, on by default with IsPartOfBq false, whose
                            // display value marks unknown values as excluded.
                            TitleText = AppResources.PriceRangeToggleText,
                            BottomLabelText = AppResources.PriceRangeBottomInfoText,
                            QueryKey = "awaitingAppraisal",
                            DefaultValue = true,
                            IsPartOfBq = false,
                            DisplayValue = AppResources.RangeFacetExcludeUnknown,
                        },
                    };
                case RangeFacetType.Mileage:
                    return new List<RangeFacetToggle>
                    {
                        new RangeFacetToggle
                        {
                            // Mileage has two toggles. The missing-mileage toggle mirrors Price's
                            // toggle, while the MileageWarranted toggle is off by default and is
                            // the only one with IsPartOfBq set.
                            TitleText = AppResources.MileageRangeToggleText,
                            BottomLabelText = null,
                            QueryKey = "missingMileage",
                            IsPartOfBq = false,
                            DefaultValue = true,
                            DisplayValue = AppResources.RangeFacetExcludeUnknown,
                        },
                        new RangeFacetToggle
                        {
                            TitleText = AppResources.MileageRangeWarrantedToggleText,
                            BottomLabelText = null,
                            QueryKey = "MileageWarranted",
                            IsPartOfBq = true,
                            DefaultValue = false,
                            DisplayValue = AppResources.MileageFacetWarrantedToggleText,
                        },
                    };
                // Other types get an empty list rather than null, unlike GetToggleQueryKey, which
                // returns null for them.
                default:
                    return new List<RangeFacetToggle>();
            }
        }
    }
}
