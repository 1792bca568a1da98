/*
 * Turns the chosen date range and sort option into extra query parameters.
 */
using System.Collections.Generic;

namespace RenleMex.BuyerApp.Core.ViewModels.RalteMex
{
    public class PurchasesFilterQuery
    {
        /// <summary>
        /// Rebuilt on every read, and null selections are left out: SelectedDateRange "30" with no
        /// sort gives only NumberOfDays=30, and nothing selected gives an empty dictionary.
        /// </summary>
        public IReadOnlyDictionary<string, string> AdditionalQuery
        {
            get
            {
                Dictionary<string, string> additional = new Dictionary<string, string>();

                if (SelectedDateRange is not null)
                {
                    additional["NumberOfDays"] = SelectedDateRange;
                }

                if(SelectedSortOption is not null)
                {
                    additional["sort"] = SelectedSortOption;
                }
                
                return additional;
            }
        }

        public string SelectedDateRange { get; set; }

        public string SelectedSortOption { get; set; }
    }
}
