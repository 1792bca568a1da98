/*
 * Holds one labelled value (identifier, label and display text) for a vehicle details column. It
 * can be built empty, from an API details item or from three explicit strings, and only this
 * assembly can set its properties.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails
{
    public class VehicleDetailsColumnViewModel
    {
        internal VehicleDetailsColumnViewModel()
        {
            Identifier = string.Empty;
            Label = string.Empty;
            Value = string.Empty;
        }

        internal VehicleDetailsColumnViewModel(VehicleDetailsItem item)
        {
            Identifier = item.InvariantKey;
            Label = item.Label;
            // A null or empty Information shows as "-" so the column never renders blank, while
            // Identifier and Label are copied as they come.
            Value = string.IsNullOrEmpty(item.Information) ? "-" : item.Information;
        }

        internal VehicleDetailsColumnViewModel(
            string identifier,
            string label,
            string value)
        {
            Identifier = identifier;
            Label = label;
            Value = value;
        }

        public string Identifier { get; internal set; }
        public string Label { get; internal set; }
        public string Value { get; internal set; }
    }
}
