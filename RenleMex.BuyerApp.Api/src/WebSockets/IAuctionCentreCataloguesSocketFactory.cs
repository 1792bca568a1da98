/*
 * Creates a catalogues socket from a bearer token and a URL string.
 */
namespace RenleMex.BuyerApp.Api.WebSockets
{
    public interface IAuctionCentreCataloguesSocketFactory
    {
        IAuctionCentreCataloguesSocket CreateAuctionCentreCataloguesSocket(string bearerToken, string url);
    }
}
