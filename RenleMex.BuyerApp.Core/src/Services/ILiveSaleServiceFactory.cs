/*
 * Builds a live sale service bound to the given auction reference.
 */
namespace RenleMex.BuyerApp.Core.Services;

public interface ILiveSaleServiceFactory
{
	ILiveSaleService CreateLiveSaleService(string auctionReference);
}
