/*
 * Wraps one facet value for a selectable row: its name, its result count, whether it is selected
 * and whether it can be toggled.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using GalaSoft.MvvmLight;

namespace RenleMex.BuyerApp.Core.ViewModels.Filters
{
    public class GenericFacetValueViewModel : ViewModelBase
    {
        private bool _isSelected;

        public GenericFacetValueViewModel(FacetItemValue it, bool isSelected)
        {
            _isSelected = isSelected;

            FacetValueName = it.Description;
            FacetResultsCount = it.Count;
            // A value with zero results is disabled unless it starts selected, so it can still be
            // unselected.
            IsEnabled = FacetResultsCount != 0 || IsSelected;
        }

        public bool IsSelected
        {
            get => _isSelected;
            // ReSharper disable once MemberCanBePrivate.Global
            set
            {
                // Changes on a disabled row are ignored. Once a zero-count value is deselected it
                // becomes disabled and cannot be selected again.
                if (IsEnabled)
                {
                    Set(ref _isSelected, value); 
                    IsEnabled = FacetResultsCount != 0 || IsSelected;
                }
            }
        }

        private bool _isEnabled;

        public bool IsEnabled
        {
            get => _isEnabled;
            set => Set(ref _isEnabled, value);
        }

        public string FacetValueName { get; }

        public int FacetResultsCount { get; }

        internal FacetItem FacetItem { get; set; }
    }
}
