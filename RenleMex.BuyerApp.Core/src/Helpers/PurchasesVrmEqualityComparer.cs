/*
 * Treats two purchase cells as equal when their registration numbers match exactly and
 * case-sensitively, as Distinct needs. Cells whose registrations are both null hash to zero and
 * count as equal.
 */
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using System.Collections.Generic;

namespace RenleMex.BuyerApp.Core.Helpers
{
    public class PurchasesVrmEqualityComparer : IEqualityComparer<PurchaseCellViewModel>
    {

        public bool Equals(PurchaseCellViewModel x, PurchaseCellViewModel y)
        {
            return x.RegistrationNumber == y.RegistrationNumber;
        }

        public int GetHashCode(PurchaseCellViewModel obj)
        {
            return (obj.RegistrationNumber != null) ? obj.RegistrationNumber.GetHashCode() : 0;
        }
    }
}
