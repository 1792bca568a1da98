/*
 * Represents one saved search as a list row. Its delete and open commands forward the tap to a
 * listener, and two rows count as equal when their saved searches share an Id.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.Search
{
    using RenleMex.BuyerApp.Api.Data.BuyerApi;
    using RenleMex.BuyerApp.Core.Resx;
    using System;
    using GalaSoft.MvvmLight.Command;

    public class SavedSearchCellViewModel : IEquatable<SavedSearchCellViewModel>
    {
        public interface ISavedSearchCellViewModelListener
        {
            void OnDeleteTapped(SavedSearchCellViewModel savedSearchViewModel);
            void OnSavedSearchTapped(SavedSearchCellViewModel savedSearchViewModel);
        }

        /// <summary>
        /// The listener is held weakly, so the row does not keep it alive. Once the listener is
        /// collected, Listener returns null and taps do nothing.
        /// </summary>
        private WeakReference<ISavedSearchCellViewModelListener> _listenerReference;

        public SavedSearchCellViewModel(SavedSearch savedSearch, ISavedSearchCellViewModelListener listener)
        {
            _listenerReference = new WeakReference<ISavedSearchCellViewModelListener>(listener);
            DeleteCommand = new RelayCommand(DeleteTapped);
            OpenSearchesCommand = new RelayCommand(SavedSearchTapped);
            SavedSearch = savedSearch;
            // Name is read once here, not on each access.
            Name = SavedSearch.Name;
        }

        public string Name { get; }
        public string DeleteText => AppResources.DeleteSavedSearch;
        public RelayCommand DeleteCommand { get; }
        public RelayCommand OpenSearchesCommand { get; }

        internal SavedSearch SavedSearch { get; }

        private ISavedSearchCellViewModelListener Listener
        {
            get
            {
                _listenerReference.TryGetTarget(out var listener);
                return listener;
            }
        }

        public bool Equals(SavedSearchCellViewModel other)
        {
            // Equality compares only the saved-search Id, and GetHashCode hashes that same Id, so
            // the two stay consistent.
            return other != null &&
                SavedSearch.Id == other.SavedSearch.Id;
        }

        public override int GetHashCode()
        {
            return SavedSearch.Id.GetHashCode();
        }

        private void DeleteTapped()
        {
            Listener?.OnDeleteTapped(this);
        }

        private void SavedSearchTapped() 
        {
            Listener?.OnSavedSearchTapped(this);
        }
    }
}
