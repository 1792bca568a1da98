/*
 * Event data for proxy bids: a confirmation that carries only a registration number, and an update
 * that adds an amount and a bid-controls flag.
 */
using System;

namespace RenleMex.BuyerApp.Core.Services;

public class ProxyBidConfirmedArgs : EventArgs
{
    public string RegistrationNumber { get; set; }
}

public class ProxyBidUpdateArgs : EventArgs
{
    public string RegistrationNumber { get; set; }
    public decimal Amount { get; set; }
    public bool ShouldEnableBidControls { get; set; }
}
