/*
 * Keeps the search screen's two tab labels in step with the saved-search count held by the search
 * service. The constructor subscribes to the service's SavedSearches change event, and each change
 * rebuilds the labels. SafeDispose removes that subscription; until it is called, the service's
 * event keeps this object reachable. On view load it asks the service to fetch saved searches and
 * ignores API failures.
 */
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using GalaSoft.MvvmLight;

namespace RenleMex.BuyerApp.Core.ViewModels.Search
{
    public class TabbedSearchViewModel : ViewModelBase, ISafeDisposable
    {
        /// <summary>
        /// Tab indices matching the order of the Tabs array.
        /// </summary>
        public const int FacetedSearchTab = 0;
        public const int SavedSearchesTab = 1;

        private readonly ISearchService _searchService;
        private int _selectedIndex;

        private string[] _tabs = new string[0];

        public TabbedSearchViewModel(ISearchService searchService)
        {
            _searchService = searchService;
            SetupTabs();
            _searchService.SavedSearches.CollectionChanged += SavedSearchesCollectionChanged;
        }

        public int SelectedIndex
        {
            get => _selectedIndex;
            set => Set(ref _selectedIndex, value);
        }

        public string[] Tabs
        {
            get => _tabs;
            private set
            {
                // Replaces and notifies only when the labels differ, so a rebuild with an
                // unchanged count raises no PropertyChanged.
                if (_tabs.SequenceEqual(value) == false)
                {
                    _tabs = value;
                    RaisePropertyChanged(nameof(Tabs));
                }
            }
        }

        public void SafeDispose()
        {
            _searchService.SavedSearches.CollectionChanged -= SavedSearchesCollectionChanged;
        }

        public async void ViewDidLoad()
        {
            await FetchSavedSearchesAsync();
        }

        public virtual async Task FetchSavedSearchesAsync()
        {
            try
            {
                await _searchService.FetchSavedSearchesAsync();
            }
            catch (RequestCanceledDueToNoReauthException)
            {
                // Cancelled or failed fetches are swallowed, leaving the tabs as they were.
                return;
            }
            catch (ApiException)
            {
                return;
            }
        }

        private void SavedSearchesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SetupTabs();
        }

        private void SetupTabs()
        {
            int savedSearchesCount = _searchService.SavedSearches.Count;
            if (savedSearchesCount > 0)
            {
                // With 3 saved searches the second label is the saved-searches text followed by "
                // (3)"; with none, the bare text is used.
                Tabs = new string[] { AppResources.TabbedSearchVehicleSearch, $"{AppResources.TabbedSearchSavedSearches} ({savedSearchesCount})" };
            }
            else
            {
                Tabs = new string[] { AppResources.TabbedSearchVehicleSearch, AppResources.TabbedSearchSavedSearches };
            }
        }
    }
}
