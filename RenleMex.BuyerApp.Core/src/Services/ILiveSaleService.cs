/*
 * Contract for one connection to a live sale: callers connect, read the current lot, proxy bid,
 * reserve, hammer, amount and video state from properties, place the minimum bid amount, and
 * disconnect. Because it extends INotifyPropertyChanged, views can bind to these properties and
 * hear when they change. Warnings, lost connections, ended lots, failed lot details and new
 * messages arrive as events instead. Messages are held in an observable collection, and
 * FetchingVehicleDetailsInProgress reports whether lot details are still loading.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Api.Data.LiveOnlineApi;
using RenleMex.BuyerApp.Api.Data.LiveOnlineApi.ConnectToSale;
using RenleMex.BuyerApp.Api.Requests.LiveOnlineApi;
using RenleMex.BuyerApp.Api.WebSockets;
using RenleMex.BuyerApp.Core.Data;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace RenleMex.BuyerApp.Core.Services;

public interface ILiveSaleService : INotifyPropertyChanged
{
	event EventHandler<AuctionWarningEventArgs> AuctionWarningReceived;
	event EventHandler<ConnectionLostEventArgs> ConnectionLost;
	event EventHandler<LotEndedEventArgs> LotEnded;
	event EventHandler LotDetailsFailed;
	event EventHandler<MessageReceivedEventArgs> MessageReceived;

	SaleState SaleState { get; }
	LiveInventoryDetailsWithUserInformation LiveInventoryDetailsWithUserInformation { get; }
	ProxyBid ProxyBid { get; }
	ObservableCollection<LiveOnlineMessage> Messages { get; }
	Api.Data.LiveOnlineApi.ConnectToSale.LotStatus LotStatus { get; }
	ReserveStatus ReserveStatus { get; }
	HammerStatus HammerStatus { get; }
	Bid? Bid { get; }
	long? Amount { get; }
	long? MinimumBidAmount { get; }
	long? LotId { get; }
	LiveOnlineVideInformation VideoInformation { get; }
	bool FetchingVehicleDetailsInProgress { get; }

	Task ConnectAsync();
	Task PlaceMinimumBidAmountAsync();
	Task DisconnectAsync();
	void FetchAllErrorMessagesContent();
}
