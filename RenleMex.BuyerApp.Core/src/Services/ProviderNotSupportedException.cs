/*
 * Memberless exception published as video state when a stream's provider name is unrecognised.
 */
using System;

namespace RenleMex.BuyerApp.Core.Services
{
    public class ProviderNotSupportedException : Exception
    {
    }
}
