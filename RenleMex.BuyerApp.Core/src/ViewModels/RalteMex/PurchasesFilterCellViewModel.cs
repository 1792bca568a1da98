/*
 * Wraps one date-range facet as a selectable row that shows its label and returns its key;
 * IsSelected raises change notifications only when the value really changes, and only this
 * assembly can set it.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using GalaSoft.MvvmLight;

namespace RenleMex.BuyerApp.Core.ViewModels.RalteMex
{
    public class PurchasesFilterCellViewModel : ViewModelBase
    {
        private bool _isSelected;

        public PurchasesFilterCellViewModel(Facet facet)
        {
            DisplayName = facet.Label;
            Value = facet.Key;
        }

        public string DisplayName { get; }
        public string Value { get; }
        public bool IsSelected
        {
            get => _isSelected;
            internal set => Set(ref _isSelected, value);
        }
    }
}
