/*
 * Supplies the current time behind an interface, so the clock can be substituted.
 */
using System;

namespace RenleMex.BuyerApp.Core.Helpers
{
    public interface ICurrentTimeProvider
    {
        DateTime Now { get; }
    }
}
