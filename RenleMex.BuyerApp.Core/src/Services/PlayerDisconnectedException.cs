/*
 * Memberless exception that VideoInformationService publishes as video state when the player
 * disconnects.
 */
using System;

namespace RenleMex.BuyerApp.Core.Services
{
    public class PlayerDisconnectedException : Exception
    {
    }
}
