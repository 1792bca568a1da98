/*
 * Exposes the local system clock, read anew on each access of Now.
 */
using System;

namespace RenleMex.BuyerApp.Core.Helpers
{
    public class CurrentTimeProvider : ICurrentTimeProvider
    {
        public DateTime Now => DateTime.Now;
    }
}
