/*
 * Builds one display line for a significant listing field change, numbering the changes from one.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Resx;

namespace RenleMex.BuyerApp.Core.ViewModels.ProxyBids
{
    public class ListingChangeItemViewModel
    {
        public ListingChangeItemViewModel(SignificantFieldChange signficantFieldChange, int index)
        {
            // The zero-based index is shown one-based, e.g. index 0 appears as change 1, followed
            // by the field name and its old and new values.
            ChangeText = string.Format(AppResources.SignificantChangeText, index + 1, signficantFieldChange.Field, signficantFieldChange.OldValue, signficantFieldChange.NewValue);
        }

        public string ChangeText { get; }
    }
}
