/*
 * Confirms a maximum bid before it is sent: it shows the amount and, on OK, places the bid through
 * the bidding service and hands the response to a listener. Both commands are disabled while the
 * request runs, and an API failure sets an error flag for the view. When the response says terms
 * and conditions need accepting, the view model passes itself to the terms listener. That listener
 * can later call OnTermsAndConditionsAccepted to resend the same bid.
 */
using System;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails.Bidding
{
    public class BidNowConfirmationViewModel : ViewModelBase, IBiddingInfoViewModel, ITermsAndConditionsViewModel
    {
        private readonly IBidNowConfirmationViewModelListener _listener;
        private readonly IBiddingService _biddingService;

        private BiddingInfo _biddingInfo;
        private string _bidUrl;
        private decimal _bidValue;
        private bool _requestInProgress;
        private bool _shouldDisplayError;
        private ITermsAndConditionsNeedAcceptingListener _termsAndConditionsListener;

        public BidNowConfirmationViewModel(string bidUrl, decimal bidValue, BiddingInfo biddingInfo, IBiddingService biddingService, IBidNowConfirmationViewModelListener listener, ITermsAndConditionsNeedAcceptingListener termsAndConditionsListener)
        {
            _listener = listener;
            _termsAndConditionsListener = termsAndConditionsListener;
            _biddingInfo = biddingInfo;
            _biddingService = biddingService;
            _bidUrl = bidUrl;
            _bidValue = bidValue;

            OkCommand = new RelayCommand(OkTapped, CanExecuteCommands);
            CancelCommand = new RelayCommand(CancelTapped, CanExecuteCommands);
        }

        public BiddingInfoViewModelType Type => BiddingInfoViewModelType.BidNowConfirmation;

        public string Title => AppResources.BidConfirmationTitle;

        public string Subtitle => string.Format(AppResources.BidConfirmationSubtitle, MaxBid);

        public string Details => AppResources.BidConfirmationMessage;

        /// <summary>
        /// Uses the "n0" format in the current culture, which means no decimals, rounding and group
        /// separators. For example, 1500.4 reads as the unit resource followed by 1,500 under an
        /// English culture.
        /// </summary>
        public string MaxBid => $"{AppResources.PriceRangeUnitOfMeasure}{_bidValue:n0}";

        public string SubmitBidButtonText => AppResources.ConfirmBidButtonTitle;

        public string CancelButtonText => AppResources.Cancel;

        public RelayCommand OkCommand { get; }

        public RelayCommand CancelCommand { get; }

        public string ErrorConfirmationText => AppResources.BidNowBuyNowConfirmationErrorText;

        public bool ShouldDisplayError
        {
            get => _shouldDisplayError;
            set => Set(ref _shouldDisplayError, value);
        }

        /// <summary>
        /// The setter raises CanExecuteChanged on both commands only when the value actually
        /// changes. Bound buttons therefore stay disabled for the whole request, and a second tap
        /// cannot send a duplicate bid.
        /// </summary>
        private bool RequestInProgress
        {
            get => _requestInProgress;
            set
            {
                if (Set(ref _requestInProgress, value))
                {
                    OkCommand.RaiseCanExecuteChanged();
                    CancelCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Resends the whole request with the same URL, value and currency code; nothing from the
        /// earlier response is reused.
        /// </summary>
        public void OnTermsAndConditionsAccepted() => OkTapped();

        private async void OkTapped()
        {
            try
            {
                RequestInProgress = true;
                var response = await _biddingService.PlaceBidAsync(_bidUrl, _bidValue, _biddingInfo.CurrencyCode);
                ShouldDisplayError = false;
                // The listener receives every response that comes back without an exception,
                // including one that still needs terms accepted. It is told before the terms
                // prompt is raised.
                _listener?.OnBidNowResponse(response);
                if (response.TermsAndConditionsAcceptanceStatus.NeedAccepting)
                {
                    _termsAndConditionsListener.OnTermsAndConditionsNeedAccepting(this, response.TermsAndConditionsAcceptanceStatus.Link);
                }
            }
            catch (RequestCanceledDueToNoReauthException)
            {
                // A cancelled reauthentication ends silently. ShouldDisplayError keeps its
                // previous value, and the finally block still re-enables the commands.
                return;
            }
            catch (ApiException)
            {
                // ShouldDisplayError goes back to false only after a later request returns, so the
                // message stays visible until then.
                ShouldDisplayError = true;
            }
            finally
            {
                RequestInProgress = false;
            }
        }

        private void CancelTapped() => _listener?.OnBidNowConfirmationCancelled();

        private bool CanExecuteCommands() => !RequestInProgress;

        public interface IBidNowConfirmationViewModelListener
        {
            void OnBidNowConfirmationCancelled();

            void OnBidNowResponse(BidResponse response);
        }
    }
}
