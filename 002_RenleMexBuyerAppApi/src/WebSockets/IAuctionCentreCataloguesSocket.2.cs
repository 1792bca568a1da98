using System;
using System.Threading.Tasks;

namespace RenleMex.BuyerApp.Api.WebSockets
{
    /// <summary>
    /// Catalogue updates and connection lifecycle are exposed as events. The result of OpenAsync
    /// reports whether opening succeeded.
    /// </summary>
    public interface IAuctionCentreCataloguesSocket
    {
        event EventHandler<LotSequenceEventArgs> LotSequenceReceived;
        event EventHandler<CatalogueSaleStatusEventArgs> SaleStatusReceived;
        event EventHandler<SaleUpdateEventArgs> SaleUpdateReceived;
        event EventHandler ConnectionLost;
        event EventHandler Reconnecting;
        event EventHandler Connected;
        Task<bool> OpenAsync();
        Task CloseAsync();
    }
}
