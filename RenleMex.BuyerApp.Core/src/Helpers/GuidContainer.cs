/*
 * Holds one random GUID, made at construction and exposed as a string, until UpdateGuid swaps in a
 * fresh one.
 */
using System;

namespace RenleMex.BuyerApp.Core.Helpers
{
    public class GuidContainer : IGuidContainer
    {
        private Guid _embedded = Guid.NewGuid();

        public string CurrentGuid => _embedded.ToString();

        public void UpdateGuid()
        {
            _embedded = Guid.NewGuid();
        }
    }
}
