/*
 * Defines the exceptions and event payloads for live-online bidding. A lot's end is turned into a
 * fixed snapshot built from the bidding status and the lot details.
 */
using RenleMex.BuyerApp.Api.Data.LiveOnlineApi;
using RenleMex.BuyerApp.Api.Data.LiveOnlineApi.ConnectToSale;
using RenleMex.BuyerApp.Core.Data;

namespace RenleMex.BuyerApp.Core.Services;

public class LiveOnlineUserIsNotBidderException : Exception
{
    public LiveOnlineUserIsNotBidderException()
    {
    }
}

public class InvalidBiddingParametersException : Exception
{
    public InvalidBiddingParametersException()
    {
    }
}

public class MessageReceivedEventArgs : EventArgs
{
    public MessageReceivedEventArgs(LiveOnlineMessage liveOnlineMessage)
    {
        LiveOnlineMessage = liveOnlineMessage;
    }

    public LiveOnlineMessage LiveOnlineMessage { get; }
}

public class LotEndedEventArgs : EventArgs
{
    public LotEndedEventArgs(BiddingStatus biddingStatus, LiveInventoryDetailsWithUserInformation liveInventoryDetailsWithUserInformation, long? lotId, bool vehicleDetailsInProgress)
    {
        // The event args only forward their arguments. The status object itself is not kept; only
        // its lot status and bid source are read, in the snapshot's constructor.
        LotEndedInformation = new LotEndedInformation(biddingStatus, liveInventoryDetailsWithUserInformation, lotId, vehicleDetailsInProgress);
    }

    public LotEndedInformation LotEndedInformation { get; set; }
}

public class LotEndedInformation
{
    public LotEndedInformation(BiddingStatus biddingStatus, LiveInventoryDetailsWithUserInformation liveInventoryDetailsWithUserInformation, long? lotId, bool vehicleDetailsInProgress)
    {
        LotStatus = biddingStatus.LotStatus;
        // When CurrentBid is null the null-conditional yields null and the source becomes
        // BidSource.None, so a lot with no current bid still produces a snapshot.
        BidSource = biddingStatus.CurrentBid?.BidSource ?? BidSource.None;
        LiveInventoryDetailsWithUserInformation = liveInventoryDetailsWithUserInformation;
        // LotId may be null, so listeners must handle a lot end that has no identifier.
        LotId = lotId;
        VehicleDetailsInProgress = vehicleDetailsInProgress;
    }

    public LotStatus LotStatus { get; }
    public BidSource BidSource { get; }
    public LiveInventoryDetailsWithUserInformation LiveInventoryDetailsWithUserInformation { get; }
    public long? LotId { get; }
    public bool VehicleDetailsInProgress { get; }
}
