/*
 * Turns JSON text back into typed filter and facet input objects, with one method per input kind.
 * Each method reads the JSON twice: first into InputTypeObject to get only the InputType string,
 * then into the concrete class that string selects, for claims, bids, purchases or, for radio
 * buttons, provisional bids. The result is returned as the shared base type with the concrete
 * object behind it. A string that matches no case yields null.
 */
using RenleMex.BuyerApp.Core.ViewModels.Claims;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Core.ViewModels.ProxyBids;
using RenleMex.BuyerApp.Core.ViewModels.ProvisionalBids;
using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Core.ViewModels.Filters
{
    public class SortFilterInputParser
    {
        /// <summary>
        /// PArses all filters.
        /// </summary>
        public static BaseFilterInput ParseFilterInput(string input)
        {
            // This first pass ignores every other property; if InputType is missing it stays null,
            // and the switch falls to the default case.
            var inputType = JsonConvert.DeserializeObject<InputTypeObject>(input);

            // Matching is exact and case-sensitive, so the InputType written into the JSON must
            // equal one of these names.
            switch (inputType.InputType)
            {
                case "ClaimFiltersInput":
                    return JsonConvert.DeserializeObject<ClaimFiltersViewModel.ClaimFiltersInput>(input);
                case "BidsFiltersInput":
                    return JsonConvert.DeserializeObject<ProxyBidsFilterViewModel.BidsFiltersInput>(input);
                case "PurchasesFilterInput":
                    return JsonConvert.DeserializeObject<PurchasesFilterViewModel.PurchasesFilterInput>(input);
                // Unknown kinds return null instead of throwing, so callers must check the result.
                default:
                    return null;
            }
        }

        /// <summary>
        /// JSON deserialization of MultiSelectFacetedViewModel input parameters
        /// </summary>
        public static BaseMultiselectFacetInput ParseMultiSelectInput(string input)
        {
            // Same two-pass scheme as ParseFilterInput, for multiselect facet inputs.
            var inputType = JsonConvert.DeserializeObject<InputTypeObject>(input);

            switch (inputType.InputType)
            {
                case "ClaimsMultiselectFacetInput":
                    return JsonConvert.DeserializeObject<ClaimsMultiSelectFacetViewModel.ClaimsMultiselectFacetInput>(input);
                case "BidsMultiselectFacetInput":
                    return JsonConvert.DeserializeObject<ProxyBidsMultiselectFacetViewModel.BidsMultiselectFacetInput>(input);
                case "PurchasesMultiselectFacetInput":
                    return JsonConvert.DeserializeObject<PurchasesMultiSelectFacetViewModel.PurchasesMultiselectFacetInput>(input);
                default:
                    return null;
            }
        }

        /// <summary>
        /// JSON deserialization of GroupedMultiSelectFacetedViewModel input parameters
        /// </summary>
        public static BaseGroupedMultiselectFacetInput ParseGroupedMultiSelectInput(string input)
        {
            // Same two-pass scheme, for grouped multiselect facet inputs.
            var inputType = JsonConvert.DeserializeObject<InputTypeObject>(input);

            switch (inputType.InputType)
            {
                case "ClaimsGroupedMultiselectFacetInput":
                    return JsonConvert.DeserializeObject<ClaimsGroupedMultiSelectFacetViewModel.ClaimsGroupedMultiselectFacetInput>(input);
                case "BidsMultiselectFacetInput":
                    return JsonConvert.DeserializeObject<ProxyBidsGroupedMultiselectFacetViewModel.BidsMultiselectFacetInput>(input);
                case "PurchasesGroupedMultiselectFacetInput":
                    return JsonConvert.DeserializeObject<PurchasesGroupedMultiSelectFacetViewModel.PurchasesGroupedMultiselectFacetInput>(input);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Same two-pass scheme, for radio button facet inputs; this is the only parser with a
        /// provisional bids case.
        /// </summary>
        public static BaseRadioButtonFacetInput ParseRadioButtonInputInput(string input)
        {
            var inputType = JsonConvert.DeserializeObject<InputTypeObject>(input);

            switch (inputType.InputType)
            {
                case "ClaimsRadioButtonFacetInput":
                    return JsonConvert.DeserializeObject<ClaimsRadioButtonFacetViewModel.ClaimsRadioButtonFacetInput>(input);
                case "BidsRadioButtonFacetInput":
                    return JsonConvert.DeserializeObject<ProxyBidsRadioButtonFacetViewModel.BidsRadioButtonFacetInput>(input);
                case "PurchasesRadioButtonFacetInput":
                    return JsonConvert.DeserializeObject<PurchasesRadioButtonFacetViewModel.PurchasesRadioButtonFacetInput>(input);
                case "ProvisionalBidsFilterViewModelInput":
                    return JsonConvert.DeserializeObject<ProvisionalBidsFilterViewModelInput>(input);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Minimal shape used only to read the discriminator; JsonProperty fixes its JSON name as
        /// InputType.
        /// </summary>
        public class InputTypeObject
        {
            [JsonProperty("InputType")]
            public string InputType { get; set; }
        }
    }
}
