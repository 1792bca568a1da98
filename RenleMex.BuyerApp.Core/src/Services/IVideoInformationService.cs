/*
 * Contract for live video information: state is published through an observable, updated on
 * request with optional new information, and told when the player disconnects.
 */
using RenleMex.BuyerApp.Api.Requests.LiveOnlineApi;
using RenleMex.BuyerApp.Core.Data;

namespace RenleMex.BuyerApp.Core.Services;

public interface IVideoInformationService
{
	IObservable<VideoInformationState> VideoInformationObservable { get; }

	Task UpdateVideoInformationAsync(LiveOnlineVideInformation videoInformation = null);
	void OnPlayerDisconnected();
}
