using RenleMex.BuyerApp.Api.Data.BuyerApi.AuctionCentreWebsocketMessages;
using System;
using System.Threading.Tasks;

namespace RenleMex.BuyerApp.Api.WebSockets
{
    public class LotSequenceEventArgs : EventArgs
    {
        public LotSequenceEventArgs(LotSequenceMessage lotSequenceMessage)
        {
            LotSequenceMessage = lotSequenceMessage;
        }

        public LotSequenceMessage LotSequenceMessage { get; }
    }

    public class CatalogueSaleStatusEventArgs : EventArgs
    {
        public CatalogueSaleStatusEventArgs(SaleStatusMessage saleStatusMessage)
        {
            SaleStatusMessage = saleStatusMessage;
        }

        public SaleStatusMessage SaleStatusMessage { get; }
    }

    public class SaleUpdateEventArgs : EventArgs
    {
        public SaleUpdateEventArgs(SaleUpdateMessage saleUpdateMessage)
        {
            SaleUpdateMessage = saleUpdateMessage;
        }

        public SaleUpdateMessage SaleUpdateMessage { get; }
    }

    /// <summary>
    /// OpenAsync throws this itself after three failed start attempts. Callers only see false plus
    /// ConnectionLost.
    /// </summary>
    public class ConnectionTimeoutException : Exception
    {
    }

    /// <summary>
    /// Catalogue updates and connection lifecycle are exposed as events. The result of OpenAsync
    /// reports whether opening succeeded.
    /// OpenAsync reports failure as false rather than an exception. Every failure except
    /// cancellation also raises ConnectionLost.
    /// </summary>
    public interface IAuctionCentreCataloguesSocket
    {
        event EventHandler<LotSequenceEventArgs> LotSequenceReceived;
        event EventHandler<CatalogueSaleStatusEventArgs> SaleStatusReceived;
        event EventHandler<SaleUpdateEventArgs> SaleUpdateReceived;
        event EventHandler ConnectionLost;
        event EventHandler Reconnecting;
        event EventHandler Connected;

        Task CloseAsync();
        Task<bool> OpenAsync();
    }
}
