/*
 * Treats two search result vehicle cells as the same vehicle when their registration numbers match
 * exactly and case-sensitively, so results can be de-duplicated by registration. Cells whose
 * registrations are both null hash to zero and count as equal.
 */
using RenleMex.BuyerApp.Core.ViewModels.Search;
using System.Collections.Generic;

namespace RenleMex.BuyerApp.Core.Helpers
{
    public class VrmEqualityComparer : IEqualityComparer<SearchResultsVehicleCellViewModel>
    {
        public bool Equals(SearchResultsVehicleCellViewModel x, SearchResultsVehicleCellViewModel y)
        {
            return x.RegistrationNumber == y.RegistrationNumber;
        }

        public int GetHashCode(SearchResultsVehicleCellViewModel obj)
        {
            return (obj.RegistrationNumber != null) ? obj.RegistrationNumber.GetHashCode() : 0;
        }
    }
}
