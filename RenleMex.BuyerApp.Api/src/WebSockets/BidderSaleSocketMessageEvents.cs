/*
 * Defines the event arguments BidderSaleSocket raises after deserializing each status message
 * type. Each class holds one payload, set in its constructor and exposed through a get-only
 * property. Subscribers receive exactly what JsonConvert produced, and the constructors do not
 * check for null.
 */
using RenleMex.BuyerApp.Api.Data.LiveOnlineApi.ConnectToSale;
using System;

namespace RenleMex.BuyerApp.Api.WebSockets
{
    public class SaleStatusEventArgs : EventArgs
    {
        public SaleStatusEventArgs(SaleStatus saleStatus)
        {
            SaleStatus = saleStatus;
        }

        public SaleStatus SaleStatus { get; }
    }

    public class BiddingStatusEventArgs : EventArgs
    {
        public BiddingStatusEventArgs(BiddingStatus biddingStatus)
        {
            BiddingStatus = biddingStatus;
        }

        public BiddingStatus BiddingStatus { get; }
    }

    public class BidScaleEventArgs : EventArgs
    {
        public BidScaleEventArgs(BidScale bidScale)
        {
            BidScale = bidScale;
        }

        public BidScale BidScale { get; }
    }

    public class AuctionWarningEventArgs : EventArgs
    {
        public AuctionWarningEventArgs(AuctionWarning auctionWarning)
        {
            AuctionWarning = auctionWarning;
        }

        public AuctionWarning AuctionWarning { get; }
    }

    public class MessageStatusEventArgs : EventArgs
    {
        public MessageStatusEventArgs(MessageStatus messageStatus)
        {
            MessageStatus = messageStatus;
        }

        public MessageStatus MessageStatus { get; }
    }

    public class LiveOnlineVideInformationEventArgs : EventArgs
    {
        /// <summary>
        /// Carries the payload from RefreshVideoContent messages, exposed under the name
        /// VideoInformation.
        /// </summary>
        public LiveOnlineVideInformationEventArgs(RefreshVideoContentStatus information)
        {
            VideoInformation = information;
        }

        public RefreshVideoContentStatus VideoInformation { get; }
    }
}
