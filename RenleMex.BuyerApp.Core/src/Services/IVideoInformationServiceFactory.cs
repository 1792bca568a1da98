/*
 * Builds a video information service bound to the given auction reference.
 */
namespace RenleMex.BuyerApp.Core.Services;

public interface IVideoInformationServiceFactory
{
	IVideoInformationService CreateVideoInformationService(string auctionReference);
}
