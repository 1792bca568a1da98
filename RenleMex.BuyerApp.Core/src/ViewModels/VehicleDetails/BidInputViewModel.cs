/*
 * Holds the bid amount a buyer edits with step buttons, and keeps it between a minimum and a
 * maximum worked out from auction or proxy bidding data. One of the two Setup methods must run
 * first, because they set Increment, the limits and the enable flag that the step commands read.
 * Each change to Amount re-queries both commands, refreshes the formatted text and raises a weak
 * change event. Stepping snaps the amount to multiples of Increment rather than adding a fixed
 * step.
 */
using System;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Resx;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using WeakEvent;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails
{
    public class BidInputViewModel : ViewModelBase
    {
        private decimal _amount;
        private bool _controlsEnabled;
        /// <summary>
        /// Subscribers are held weakly, so a view listening to amount changes is not kept alive by
        /// this view model.
        /// </summary>
        private WeakEventSource<EventArgs> _weakAmountChanged = new WeakEventSource<EventArgs>();

        public BidInputViewModel()
        {
            IncrementCommand = new RelayCommand(IncrementAmount, CanIncrementAmount);
            DecrementCommand = new RelayCommand(DecrementAmount, CanDecrementAmount);
        }
        public event EventHandler<EventArgs> WeakAmountChanged
        {
            add => _weakAmountChanged.Subscribe(value);
            remove => _weakAmountChanged.Unsubscribe(value);
        }


        public decimal Amount
        {
            get => _amount;

            set
            {
                // Set runs first so that the CanExecute checks and the formatted text below see
                // the new value. The lines after it run on every assignment, even when the value
                // is unchanged.
                Set(ref _amount, value);

                IncrementCommand.RaiseCanExecuteChanged();
                DecrementCommand.RaiseCanExecuteChanged();

                RaisePropertyChanged(nameof(FormattedAmount));

                _weakAmountChanged?.Raise(this, EventArgs.Empty);
            }
        }

        public bool ControlsEnabled
        {
            get => _controlsEnabled;

            set
            {
                Set(ref _controlsEnabled, value);

                // The enable flag is part of both CanExecute predicates, so the buttons must be
                // re-queried whenever it changes.
                IncrementCommand.RaiseCanExecuteChanged();
                DecrementCommand.RaiseCanExecuteChanged();
            }
        }

        public string InputDialogTitleText { get; private set; }

        public string InputDialogIncrementText => string.Format(AppResources.BidNowIncrementLabel, MoneyAmountFormatter.FormatMoneyAmount(Increment));

        public string DoneButtonText => AppResources.Done;

        public string CancelButtonText => AppResources.Cancel;

        /// <summary>
        /// Uses the current culture's grouping and no decimals, for example 12500.6 becomes the
        /// unit prefix plus "12,501" under an English culture.
        /// </summary>
        public string FormattedAmount =>
            string.Format("{0}{1:n0}",
                AppResources.PriceRangeUnitOfMeasure,
                Amount);

         /// <summary>
         /// Has no grouping and at most two decimals, for example 12500.5 becomes "12500.5" and
         /// 12500 becomes "12500".
         /// </summary>
         public string UnformattedAmount =>
            string.Format("{0:0.##}", Amount);

        public decimal Increment { get; internal set; }

        public RelayCommand IncrementCommand { get; }
        public RelayCommand DecrementCommand { get; }
        public Action BidAmountChangedDelegate { get; internal set; }
        internal decimal MinimumValue { get; set; }
        internal decimal MaximumValue { get; set; }

        public void SetupWithBiddingInfo(BiddingInfo biddingInfo)
        {
            Increment = biddingInfo.BidIncrement;

            // With a current bid of 5000 and an increment of 100, both the amount and the minimum
            // become 5100. With no current bid above zero, both take the starting bid.
            Amount = biddingInfo.CurrentBidAmount > 0 ?
                    biddingInfo.CurrentBidAmount + Increment :
                    biddingInfo.StartingBidAmount;

            MinimumValue = biddingInfo.CurrentBidAmount > 0 ? biddingInfo.CurrentBidAmount + Increment :
                biddingInfo.StartingBidAmount;

            // A buy-now price of 10000 caps bids at 9900, one increment below it. Without one, the
            // fixed large ceiling applies.
            MaximumValue = biddingInfo.BuyNowPrice.HasValue
                ? biddingInfo.BuyNowPrice.Value - Increment
                : 99999990.0M;

            ControlsEnabled = biddingInfo.UserCanPlaceBid;

            InputDialogTitleText = AppResources.BidNowBidInputDialogTitle;
        }
        public void SetupWithProxyBiddingInfo(ProxyBiddingInfo biddingInfo)
        {
            // Incoming values are divided by 100, so a BidIncrement of 10000 gives an Increment of
            // 100 and a proxy amount of 250000 gives 2500.
            Increment = biddingInfo.BidIncrement / 100;
            Amount = Increment;

            Amount = biddingInfo.ProxyBid != null ? biddingInfo.ProxyBid.Amount / 100 : Increment;

            // The minimum is set only when it has not yet been given a positive value, so an
            // earlier setup's minimum is kept.
            if(MinimumValue <= 0)
            {
                MinimumValue = Increment;
            }

            MaximumValue = 99999990.0M;

            ControlsEnabled = biddingInfo.UserCanPlaceBid;

            InputDialogTitleText = AppResources.BidNowBidInputDialogTitle;
        }

        /// <summary>
        /// Increment must be non-zero, because decimal % by zero throws DivideByZeroException.
        /// </summary>
        private void DecrementAmount()
        {
            if (Amount > MaximumValue)
            {
                Amount = MaximumValue;

                return;
            }

            // Snaps down to the previous multiple: with Increment 100, 1050 drops by 50 to 1000,
            // and 1000 drops by 100 to 900. The result is never lower than MinimumValue.
            decimal remainderInBids = Amount % Increment;
            decimal amountToSubtract = remainderInBids == 0 ? Increment : remainderInBids;

            Amount = Math.Max(Amount - amountToSubtract, MinimumValue);
        }

        private void IncrementAmount()
        {
            if (Amount < MinimumValue)
            {
                Amount = MinimumValue;
                return;
            }
            // Snaps up to the next multiple: with Increment 100, 1050 gains 50 and becomes 1100,
            // and 1100 gains a full 100 and becomes 1200.
            decimal remainderInBids = Increment - (Amount % Increment);

            Amount += remainderInBids;
        }


        /// <summary>
        /// The button stays enabled only while one more full step fits. With a maximum of 9900 and
        /// an increment of 100, that means up to an amount of 9800.
        /// </summary>
        private bool CanIncrementAmount() => Amount <= MaximumValue - Increment && ControlsEnabled;

        private bool CanDecrementAmount() => Amount > MinimumValue && ControlsEnabled;

    }
}
