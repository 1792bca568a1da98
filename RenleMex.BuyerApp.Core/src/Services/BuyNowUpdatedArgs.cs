/*
 * Event data that carries a registration number and the BidResponse from a buy-now update.
 */
using System;
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Core.Services;

public class BuyNowUpdatedArgs : EventArgs
{
    public string RegistrationNumber { get; set; }
    public BidResponse BidResponse { get; set; }
}
