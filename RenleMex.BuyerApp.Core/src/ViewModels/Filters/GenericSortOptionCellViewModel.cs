/*
 * Represents one sort choice as a selectable cell, built either from a sort option or from a
 * product-type facet. For a facet, its key and label are copied into a new SortOption, so both
 * sources expose Label and Key the same way. Selection state is kept here and raises change
 * notification.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using GalaSoft.MvvmLight;

namespace RenleMex.BuyerApp.Core.ViewModels.Filters
{
    public class GenericSortOptionCellViewModel : ViewModelBase, ISelectableSortFilterCellViewModel, ISortFilterCellViewModel
    {
        private SortOption _sortOption;
        private bool _isSelected;

        public GenericSortOptionCellViewModel(SortOption sortOption)
        {
            _sortOption = sortOption;
        }

        public GenericSortOptionCellViewModel(Facet productTypeFacet)
        {
            _sortOption = new SortOption
            {
                Key = productTypeFacet.Key,
                Label = productTypeFacet.Label
            };
        }

        public string Label
        {
            get
            {
                return _sortOption.Label;
            }
        }

        public string Key
        {
            get
            {
                return _sortOption.Key;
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
