/*
 * Describes one vehicle type option together with its chosen make and model, and maps the type to
 * the text shown for it. Each text property switches on Type and returns an empty string for any
 * value outside the four handled types.
 */
using System;
using RenleMex.BuyerApp.Core.Data;
using RenleMex.BuyerApp.Core.Resx;

namespace RenleMex.BuyerApp.Core.ViewModels.Home
{
    public class VehicleTypeFilterItem
    {
        /// <summary>
        /// Type selects which of the four label sets every text property returns.
        /// </summary>
        public VehicleTypeFilter Type { get; set; }

        /// <summary>
        /// Make and Model are plain settable slots; none of the text properties read them.
        /// </summary>
        public SelectedFacet Make { get; set; }

        public SelectedFacet Model { get; set; }

        /// <summary>
        /// Fixed English labels, not read from AppResources like the button texts below.
        /// </summary>
        public string VehicleTypeText
        {
            get
            {
                switch (Type)
                {
                    case VehicleTypeFilter.Car:
                        return "Cars";
                    case VehicleTypeFilter.Motorbike:
                        return "Motorbikes";
                    case VehicleTypeFilter.CaravanAndMotorhome:
                        return "Caravans & Motorhomes";
                    case VehicleTypeFilter.Lcv:
                        return "LCV";
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Button text for the singular form, looked up in AppResources per type.
        /// </summary>
        public string SearchButtonSingularText
        {
            get
            {
                switch (Type)
                {
                    case VehicleTypeFilter.Car:
                        return AppResources.HomeSearchButtonCarSingular;
                    case VehicleTypeFilter.Lcv:
                        return AppResources.HomeSearchButtonLcvSingular;
                    case VehicleTypeFilter.Motorbike:
                        return AppResources.HomeSearchButtonMotorbikesSingular;
                    case VehicleTypeFilter.CaravanAndMotorhome:
                        return AppResources.HomeSearchButtonCaravansAndMotorhomesSingular;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Plural counterpart of SearchButtonSingularText, with the same four cases and the same
        /// empty fallback.
        /// </summary>
        public string SearchButtonPluralText
        {
            get
            {
                switch (Type)
                {
                    case VehicleTypeFilter.Car:
                        return AppResources.HomeSearchButtonCarPlural;
                    case VehicleTypeFilter.Lcv:
                        return AppResources.HomeSearchButtonLcvPlural;
                    case VehicleTypeFilter.Motorbike:
                        return AppResources.HomeSearchButtonMotorbikesPlural;
                    case VehicleTypeFilter.CaravanAndMotorhome:
                        return AppResources.HomeSearchButtonCaravansAndMotorhomesPlural;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Text for the button while results load, using the same type mapping as the other two
        /// button texts.
        /// </summary>
        public string SearchButtonLoadingText
        {
            get
            {
                switch (Type)
                {
                    case VehicleTypeFilter.Car:
                        return AppResources.HomeSearchButtonCarLoadingText;
                    case VehicleTypeFilter.Lcv:
                        return AppResources.HomeSearchButtonLcvLoadingText;
                    case VehicleTypeFilter.Motorbike:
                        return AppResources.HomeSearchButtonMotorbikesLoadingText;
                    case VehicleTypeFilter.CaravanAndMotorhome:
                        return AppResources.HomeSearchButtonCaravansAndMotorhomesLoadingText;
                    default:
                        return string.Empty;
                }
            }
        }
    }
}
