/*
 * Drives a single-choice facet picker. On load it fills FacetValues from Input, tapping a value
 * toggles it and clears every other, and Done returns the chosen value's content id through the
 * navigation service. Input must be assigned before the title, load, appear or Done paths run,
 * since each dereferences it.
 */
using System.Collections.Generic;
using System.Linq;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Views.Navigation;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.Search
{
    public class SingleSelectFacetViewModel : ViewModelBase
    {
        public SingleSelectFacetViewModel(IAnalyticsLogger analyticsLogger)
        {
            FacetValues = new SmartObservableCollection<SingleSelectFacetValueCellViewModel>();
            ItemTappedCommand = new RelayCommand<SingleSelectFacetValueCellViewModel>(ItemTapped);
            DoneCommand = new RelayCommand(DoneTapped);
            _analyticsLogger = analyticsLogger;
        }

        public SingleSelectFacetInput Input { get; set; }

        public SmartObservableCollection<SingleSelectFacetValueCellViewModel> FacetValues { get; private set; }
        public INavigationService NavigationService { get; set; }

        #region UI Interface

        public string Title => Input.Title;
        public string DoneButtonTitle => AppResources.GenericFacetValuesApplyButtonText;

        public RelayCommand<SingleSelectFacetValueCellViewModel> ItemTappedCommand { get; }
        public RelayCommand DoneCommand { get; }

        #endregion

        #region Handling UI View Life-cycle + Events

        public void ViewDidLoad()
        {
            FacetValues.Reset(Input.ViewModels);
        }

        public void ViewWillAppear()
        {
            LogViewWillAppear();
        }

        #endregion

        #region Actions

        public interface INavigationService
        {
            void DismissScreenWithSelectedFacet(string selectedSortOption, IReadOnlyDictionary<string, string> extras);
        }
        
        private IAnalyticsLogger _analyticsLogger;
        
        private void LogViewWillAppear()
        {
            _analyticsLogger.LogState("Facet_" + Input.Title);
        }
        
        private void ItemTapped(SingleSelectFacetValueCellViewModel facetValue)
        {
            if (facetValue == null)
            {
                return;
            }

            // Toggle first, then make every cell match: with A selected, tapping B sets B true and
            // A false; tapping B again sets it false, leaving nothing selected.
            facetValue.IsSelected = !facetValue.IsSelected;
            // Walks a list copy of the collection, setting each cell true only if it is the tapped
            // cell and that cell is now selected.
            FacetValues.ToList().ForEach(item => item.IsSelected = item == facetValue && facetValue.IsSelected);
        }

        public SingleSelectFacetValueCellViewModel SelectedItem => FacetValues.FirstOrDefault(item => item.IsSelected);

        private void DoneTapped()
        {
            var selectedItem = SelectedItem;

            // With no selection the id passed is null; Input.Extras are passed through as given.
            NavigationService?.DismissScreenWithSelectedFacet(selectedItem?.ContentId, Input.Extras);
        }

        #endregion
    }
}
