/*
 * Represents one facet in a filter list and works out which of its selected values fit in a
 * limited width. ComputeSelectionLabels calls the recursive GetDisplayedLabels to place values in
 * order while leaving room for a trailing count label. It then appends an all, more or selected
 * label and publishes the result in DisplayedValues. The caller supplies the width measure as a
 * function, so sizes are in whatever units that function returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Resx;
using GalaSoft.MvvmLight;

namespace RenleMex.BuyerApp.Core.ViewModels.Filters
{
    public class GenericFacetOptionViewModel : ViewModelBase, ISortFilterCellViewModel
    {
        private List<string> _displayedValues;

        private List<string> _allValues;

        // If we want to have multie columns displayed for each facet, and each column
        // accepts a maximum of X chars, we need to approximate (doing a bin packaging problem)
        // in which way we fit as much labels in the available space.    
        public GenericFacetOptionViewModel(Facet facet, List<string> allValues)
        {
            Facet = facet;
            Label = Facet.Label;
            Key = Facet.Key;
            FacetType = Facet.Type;
            // A null list becomes empty, so the constructor never leaves AllValues null for the
            // counts in ComputeSelectionLabels.
            AllValues = allValues ?? new List<string>();
        }

        public Facet Facet { get; }

        public string Label { get; }

        public string Key { get; }

        public FacetValuesType FacetType { get; }

        public List<string> AllValues
        {
            get
            {
                return _allValues;
            }
            set
            {
                Set(ref _allValues, value);
            }
        }

        public List<string> DisplayedValues
        {
            get
            {
                return _displayedValues;
            }
            set
            {
                Set(ref _displayedValues, value);
            }
        }

        /// <summary>
        /// Examples: if every value fits, nothing is omitted and the list is shown as is; with no
        /// values, only the all label is shown; if two of five fit, the two are followed by the
        /// more label for 3; if none fit, only the selected label for 5 is shown. A copy of
        /// AllValues is passed, so the recursion works on a snapshot.
        /// </summary>
        public void ComputeSelectionLabels(int availableColumnSpace, Func<string, int> textSizeEstimator)
        {
            var newDisplayedValues = GetDisplayedLabels(availableColumnSpace,
                                                        textSizeEstimator,
                                                        AllValues.ToList());
            var omittedSelections = AllValues.Count() - newDisplayedValues.Count();

            if (!AllValues.Any())
            {
                newDisplayedValues.Add(AppResources.FilterSelectionAll);
            }

            if (omittedSelections > 0)
            {
                if (newDisplayedValues.Any())
                {
                    newDisplayedValues.Add(string.Format(AppResources.FacetSelectionMore, omittedSelections));
                }
                else
                {
                    newDisplayedValues.Add(string.Format(AppResources.FacetSelectionSelected, omittedSelections));
                }
            }

            DisplayedValues = newDisplayedValues;
        }

        /// <summary>
        /// Greedy and in order. Each step measures the first remaining value plus, when more values
        /// follow, the more label for the rest, and places the value only if strictly positive
        /// space is left. It stops at the first value that does not fit and does not try later,
        /// shorter ones. Example with width 20, length as size and the more label taken as 6: Red
        /// leaves 11, Blue leaves 7, and Green, as the last value, needs no more label and leaves
        /// 8, so all three are placed.
        /// </summary>
        public List<string> GetDisplayedLabels(int availableColumnSpace, Func<string, int> textSizeEstimator,
                                               IEnumerable<string> elementsAwaingProcessing,
                                               int currentUsedSpace = 0,
                                               List<string> placedLabels = null)
        {
            if (placedLabels == null)
            {
                placedLabels = new List<string>();
            }

            if (!elementsAwaingProcessing.Any())
            {
                return placedLabels;
            }

            var moreLabelFormat = string.Format(AppResources.FacetSelectionMore,
                                                elementsAwaingProcessing.Count() - 1);

            var currentElementProcessed = elementsAwaingProcessing.First();
            var sizeOfCurrentElement = textSizeEstimator(currentElementProcessed);

            // the space occupied by the more label, excluding the current element
            var extraTexSize = 0;
            if (elementsAwaingProcessing.Count() > 1)
            {
                extraTexSize = textSizeEstimator(moreLabelFormat);
            }

            // Exactly zero remaining counts as not fitting.
            var remainingSpace = (availableColumnSpace - (currentUsedSpace + sizeOfCurrentElement + extraTexSize));

            if (remainingSpace > 0)
            {
                return GetDisplayedLabels(availableColumnSpace,
                                          textSizeEstimator,
                                          elementsAwaingProcessing.Skip(1),
                                          currentUsedSpace + sizeOfCurrentElement,
                                          placedLabels.Concat(new[] { currentElementProcessed }).ToList());
            }

            return placedLabels;
        }
    }
}
