/*
 * Turns a dictionary of applied filters, mapping a key to its list of selected values, into an
 * ordered list of chip view models and keeps the two in step. SetAppliedFilters stores the
 * dictionary and rebuilds the chips. Removing one chip or clearing all edits that same dictionary,
 * rebuilds or empties the chips, logs an analytics action and notifies a weakly held listener
 * through OnFiltersUpdated. Chip order follows a priority map given at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Collections;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using RenleMex.BuyerApp.Core.Resx;

namespace RenleMex.BuyerApp.Core.ViewModels.Filters
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class FilterChipsViewModel : ViewModelBase, ChipViewModel.IChipViewModelListener
    {
        private const string ClearAllActionName = "clear_all_chips";
        private const string ClearChipActionName = "clear_chip";

        private readonly WeakReference<IFilterChipsViewModelListener> _filterChipsViewModelListener;
        private IAnalyticsLogger _analyticsLogger;
        /// <summary>
        /// Maps a filter key to its sort rank; lower ranks show first.
        /// </summary>
        private Dictionary<string, int> _chipOrderPriorityDictionary;
        /// <summary>
        /// Holds the caller's own dictionary, not a copy, so removals made here are seen by whoever
        /// passed it in.
        /// </summary>
        private Dictionary<string, List<string>> _appliedFilters;

        #region Listeners
        
        public interface IFilterChipsViewModelListener
        {
            void OnFiltersUpdated();
        }

        private IFilterChipsViewModelListener FilterChipsViewModelListener
        {
            get
            {
                _filterChipsViewModelListener.TryGetTarget(out var home);
                return home;
            }
        }

        #endregion

        #region Analytics

        private void LogClearAll()
        {
            _analyticsLogger.LogAction(ClearAllActionName);
        }

        private void LogClearChip(string chipKey, string chipTitle)
        {
            var options = new Dictionary<string, string>
                          {
                              {"Label", $"{chipKey}|{chipTitle}"}
                          };

            _analyticsLogger.LogAction(ClearChipActionName, options);
        }

        #endregion

        public FilterChipsViewModel(IAnalyticsLogger analyticsLogger, Dictionary<string, int> chipOrderPriorityDictionary, IFilterChipsViewModelListener listener)
        {
            _filterChipsViewModelListener = new WeakReference<IFilterChipsViewModelListener>(listener);
            _chipOrderPriorityDictionary = chipOrderPriorityDictionary;
            _analyticsLogger = analyticsLogger;

            FilterChipCells = new SmartObservableCollection<ChipViewModel>();
            ClearAllChipsCommand = new RelayCommand(ClearAllFilters);
        }

        /// <summary>
        /// Recomputed on each read; UpdateFilterChipCells and ClearAllFilters raise its change
        /// notification.
        /// </summary>
        public bool HasAppliedFilters => DidApplyFilters();

        public RelayCommand ClearAllChipsCommand { get; }

        // ReSharper disable once FormatStringProblem
        public string ClearAllButtonTitle => String.Format(AppResources.FilterChipsClearAllButton, FilterChipCells.Count);

        public string ClearAllPlaceholder => AppResources.GenericFilterClearAllButton;

        public IReadOnlyDictionary<string, List<string>> AppliedFilters => _appliedFilters;

        public SmartObservableCollection<ChipViewModel> FilterChipCells { get; set; }

        public void SetAppliedFilters(Dictionary<string, List<string>> appliedFilters)
        {
            _appliedFilters = appliedFilters;
            UpdateFilterChipCells();
        }

        /// <summary>
        /// Called by a chip's remove command. Drops the chip's title from its key's list and
        /// removes the key once that list is empty, so an emptied filter does not linger as an
        /// empty entry; the key must still be present in the dictionary. All chips are then
        /// rebuilt, rather than just this one being removed.
        /// </summary>
        public void OnFilterRemoved(ChipViewModel item)
        {
            LogClearChip(item.ChipKey, item.ChipTitle);
            _appliedFilters[item.ChipKey].Remove(item.ChipTitle);
            if (_appliedFilters[item.ChipKey].Count == 0)
            {
                _appliedFilters.Remove(item.ChipKey);
            }

            //reupdate
            UpdateFilterChipCells();

            FilterChipsViewModelListener?.OnFiltersUpdated();
        }

        private void ClearAllFilters()
        {
            LogClearAll();
            // Clears the shared dictionary in place, so the listener sees no filters when it is
            // notified.
            _appliedFilters.Clear();
            FilterChipCells.Clear();
            RaisePropertyChanged(nameof(HasAppliedFilters));
            FilterChipsViewModelListener?.OnFiltersUpdated();
        }

        private void UpdateFilterChipCells()
        {
            var chipFilters = new List<ChipViewModel>();

            // First sort all key, based on the sort order provided
            _appliedFilters?.Keys.OrderBy(key =>
            {
                // Keys missing from the priority map get the map's Count as their rank; with
                // {Make:0, Model:1}, an unlisted Colour gets 2 and sorts after both. OrderBy is
                // stable, so keys with equal ranks keep dictionary order.
                return _chipOrderPriorityDictionary.ContainsKey(key) ? _chipOrderPriorityDictionary[key] : _chipOrderPriorityDictionary.Count;
            }).ToList().ForEach(key =>
            {
                // loop over all selected filter and create chip view model, ORDERED
                _appliedFilters?[key]?.ForEach(value =>
                {
                    chipFilters.Add(new ChipViewModel(value, key, this));
                });
            });

            // Replaces the whole chip list in one call; a null dictionary yields an empty list.
            FilterChipCells.Reset(chipFilters);

            RaisePropertyChanged(nameof(ClearAllButtonTitle));
            RaisePropertyChanged(nameof(HasAppliedFilters));
        }

        /// <summary>
        /// True only when some key has at least one value; {Make: []} counts as no filters.
        /// </summary>
        private bool DidApplyFilters()
        {
            if (AppliedFilters == null)
            {
                return false;
            }

            foreach (var item in AppliedFilters)
            {
                if (item.Value.Count > 0)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
