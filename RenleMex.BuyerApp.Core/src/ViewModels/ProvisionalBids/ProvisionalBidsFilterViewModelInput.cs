/*
 * Carries the list of facet values that a provisional-bids radio filter offers, along with a fixed
 * InputType name for this kind of input.
 */
using System.Collections.Generic;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.ViewModels.Filters;

namespace RenleMex.BuyerApp.Core.ViewModels.ProvisionalBids
{
    public class ProvisionalBidsFilterViewModelInput : BaseRadioButtonFacetInput
    {
        public override string InputType => "ProvisionalBidsFilterViewModelInput";

        public List<FacetItemValue> FacetValues { get; set; }
    }
}
