/*
 * Summarizes the filter state of one search facet for data binding: FacetCellViewModel wraps an
 * API facet, keeps the values and range queries applied to it, and turns them into a summary
 * label. Callers push new state through Update or Clear, which replace both lists and then raise
 * change notifications for the label and its highlight flag. EditFiltersInput only carries a query
 * and range display texts as plain data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BuyerApi = RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Data;
using CommunityToolkit.Mvvm.ComponentModel;

namespace RenleMex.BuyerApp.Core.ViewModels.Search
{
    public partial class FacetCellViewModel : ObservableObject
    {
        internal BuyerApi.Facet Facet { get; set; }

        public string FacetName { get; set; }

        public FacetCellViewModel(BuyerApi.Facet facet, string name = "") : base()
        {
            this.Facet = facet;
            // An empty or whitespace name falls back to the facet's own label.
            this.FacetName = string.IsNullOrWhiteSpace(name) ? this.Facet.Label : name;
            this.Key = Facet.Key;
        }

        public string AppliedValuesText
        {
            get
            {
                // With nothing applied, a range facet shows its additional queries joined, or the
                // "any" text if it has none; other facet types show the "all" text.
                if (!this.AppliedValues.Any())
                {
                    return (this.Facet.Type == BuyerApi.FacetValuesType.Range ? (this.HasAdditionalQuery ? ComputeAdditionalQueryDisplayValue() : Resx.AppResources.Any) : Resx.AppResources.FilterSelectionAll);
                }
                else if (this.AppliedValues.Count <= 3)
                {
                    // Up to three values are listed by label, so two values give "A, B"; four or
                    // more collapse into a formatted count.
                    return string.Join(", ", this.AppliedValues.Select(value => value.DisplayLabel));
                }
                else
                {
                    return string.Format(Resx.AppResources.FilterSelectionMultiple, this.AppliedValues.Count);
                }
            }
        }

        public string Key { get; set; }

        public bool ShouldHighlightAppliedValuesLabel => this.AppliedValues.Any() || this.HasAdditionalQuery;

        public IReadOnlyList<SelectedFacet.Value> AppliedValues { get; private set; } = new List<SelectedFacet.Value>();

        public IList<AdditionalQuery> AdditionalQuery { get; private set; } = new List<AdditionalQuery>();

        /// <summary>
        /// Only range facets count their additional queries; for other types the list is ignored.
        /// </summary>
        private bool HasAdditionalQuery => this.Facet.Type == BuyerApi.FacetValuesType.Range && this.AdditionalQuery.Any();

        public void Clear()
        {
            Update(new List<SelectedFacet.Value>(), new List<AdditionalQuery>());
        }

        public void Update(IReadOnlyList<SelectedFacet.Value> appliedValues, IList<AdditionalQuery> additionalQuery)
        {
            this.AppliedValues = appliedValues ?? new List<SelectedFacet.Value>();
            // Entries with a null Value are dropped, and a null list becomes empty.
            this.AdditionalQuery = additionalQuery?.Where(it => it.Value != null).ToList() ?? new List<AdditionalQuery>();
            // Both properties are computed with no notifying setter, so listeners learn of the
            // change only from these calls.
            base.OnPropertyChanged(nameof(AppliedValuesText));
            base.OnPropertyChanged(nameof(ShouldHighlightAppliedValuesLabel));
        }

        private string ComputeAdditionalQueryDisplayValue()
        {
            return string.Join(", ", this.AdditionalQuery.Select(it => it.DisplayValue));
        }

        /// <summary>
        /// The toolkit generates an observable IsEnabled property from this field.
        /// </summary>
        [ObservableProperty]
        bool _isEnabled = true;
    }

    public class EditFiltersInput
    {
        public SearchQuery SelectedFiltersQuery { get; set; }
        public Dictionary<string, string> RangeFacetsDisplayValues { get; set; }
    }
}
