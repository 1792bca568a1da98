/*
 * Helpers for the claims screens: paging through claim results by their "next" link, choosing the
 * task badge a claim card shows, and flattening the filter dictionary into comma-separated lists
 * of filter names and selected values.
 */
using RenleMex.ApiClient.Data;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.ViewModels.Claims;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenleMex.BuyerApp.Core.Extensions
{
    public static class ClaimsExtensions
    {
        public static bool HasNextPageLink(this ClaimsResults response)
        {
            // Rel is compared case-insensitively, so "Next" and "NEXT" also count.
            return response.Links.Any(link => link.Rel.ToLowerInvariant() == "next");
        }

        public static Link GetNextPageLink(this ClaimsResults response)
        {
            // Single throws when there is no "next" link or more than one, so check
            // HasNextPageLink first.
            return response.Links.Single(link => link.Rel.ToLowerInvariant() == "next");
        }

        public static ClaimCellViewModel.ClaimTaskTypeViewModel GetClaimCardTaskType(this CaseTask caseTask, ClaimTaskGroupType type, ClaimTaskGroupCompletionStatus completionStatus)
        {
            // For decision groups only the completion status matters and caseTask is not read;
            // anything other than Accepted or Rejected shows as no contact required.
            if (type == ClaimTaskGroupType.Decision)
            {
                switch (completionStatus)
                {
                    case ClaimTaskGroupCompletionStatus.Accepted:
                        return ClaimCellViewModel.ClaimTaskTypeViewModel.Accepted;

                    case ClaimTaskGroupCompletionStatus.Rejected:
                        return ClaimCellViewModel.ClaimTaskTypeViewModel.Rejected;
                }

                return ClaimCellViewModel.ClaimTaskTypeViewModel.NoContactRequired;
            }

            // For other groups the contact's task type decides. Call and AdminCallRequired need
            // contact; NoContact, a null Contact and any other type do not.
            switch (caseTask.Contact?.TaskType)
            {
                case ClaimTaskType.NoContact:
                    return ClaimCellViewModel.ClaimTaskTypeViewModel.NoContactRequired;
                case ClaimTaskType.Call:
                case ClaimTaskType.AdminCallRequired:
                    return ClaimCellViewModel.ClaimTaskTypeViewModel.ContactRequired;
            }

            return ClaimCellViewModel.ClaimTaskTypeViewModel.NoContactRequired;
        }

        /// <summary>
        /// Names the filters that have at least one value, in dictionary order. For example
        /// {"Make": ["Ford"], "Fuel": []} gives "Make", and an empty dictionary gives "".
        /// </summary>
        public static string ComputeAppliedFilters(this IReadOnlyDictionary<string, List<string>> dictionary)
        {
            var appliedFilters = new List<string>();
            foreach (var keyValuePair in dictionary)
            {
                if (keyValuePair.Value.Any())
                {
                    appliedFilters.Add(keyValuePair.Key);
                }
            }

            return string.Join(",", appliedFilters);
        }

        /// <summary>
        /// Flattens every selected value into one list, losing which filter each came from. For
        /// example {"Make": ["Ford","Audi"], "Fuel": ["Diesel"]} gives "Ford,Audi,Diesel".
        /// </summary>
        public static string ComputeAppliedFilterValues(this IReadOnlyDictionary<string, List<string>> dictionary)
        {
            var appliedFilters = new List<string>();
            foreach (var keyValuePair in dictionary)
            {
                if (keyValuePair.Value.Any())
                {
                    foreach (var key in keyValuePair.Value)
                    {
                        appliedFilters.Add(key);
                    }
                }
            }

            return string.Join(",", appliedFilters);
        }
    }
}
