/*
 * Wraps one facet as a selectable filter cell. Label and key are read from the facet on each
 * access, while the selected state lives only in this object and raises change notification
 * through Set.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using GalaSoft.MvvmLight;

namespace RenleMex.BuyerApp.Core.ViewModels.Filters
{
    public class GenericExtraOptionCellViewModel : ViewModelBase, ISelectableSortFilterCellViewModel, ISortFilterCellViewModel
    {
        private Facet _extraOption;
        private bool _isSelected;

        public GenericExtraOptionCellViewModel(Facet extraOption)
        {
            _extraOption = extraOption;
        }

        public string Label
        {
            get
            {
                return _extraOption.Label;
            }
        }

        public string Key
        {
            get
            {
                return _extraOption.Key;
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                Set(ref _isSelected, value);
            }
        }
    }
}
