/*
 * Confirms a buy-now purchase at the listing's buy-now price and sends it through the bidding
 * service when OK is tapped. A successful response notifies the optional success listener first
 * and then the main listener. A response that needs terms accepted passes this view model to the
 * listener, so acceptance can resend the purchase. Commands are disabled while a request runs, and
 * an API failure raises an error flag.
 */
using System;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails.Bidding
{
    public class BuyNowConfirmationViewModel : ViewModelBase, ITermsAndConditionsViewModel, IBiddingInfoViewModel
    {
        private readonly string _bidUrl;
        private readonly BiddingInfo _biddingInfo;
        private readonly IBiddingService _biddingService;
        private readonly IBuyNowConfirmationViewModelListener _listener;
        /// <summary>
        /// An optional extra success callback. It is null-checked on use and notified before
        /// _listener.
        /// </summary>
        private readonly IBuyNowSuccessListener _buyNowSuccessListener;
        private bool _requestInProgress;
        private bool _shouldDisplayError;

        public BuyNowConfirmationViewModel(string bidUrl, BiddingInfo biddingInfo, IBiddingService biddingService, IBuyNowConfirmationViewModelListener listener, IBuyNowSuccessListener buyNowListener)
        {
            _bidUrl = bidUrl;
            _biddingInfo = biddingInfo;
            _biddingService = biddingService;
            _listener = listener;
            _buyNowSuccessListener = buyNowListener;
            OkCommand = new RelayCommand(OkTapped, CanExecuteCommands);
            CancelCommand = new RelayCommand(CancelTapped, CanExecuteCommands);
        }

        public string Title => AppResources.BuyNowConfirmationTitle;

        public string Subtitle => string.Format(AppResources.BuyNowConfirmationSubtitle, Price);

        public string Details => AppResources.BuyNowConfirmationDetails;

        public string Price => _biddingInfo.GetFormattedBuyNowPrice();

        public string OkButtonText => AppResources.Ok;

        public string CancelButtonText => AppResources.Cancel;

        public RelayCommand OkCommand { get; }

        public RelayCommand CancelCommand { get; }

        public string ErrorConfirmationText => AppResources.BidNowBuyNowConfirmationErrorText;

        public bool ShouldDisplayError
        {
            get => _shouldDisplayError;
            set => Set(ref _shouldDisplayError, value);
        }

        public BiddingInfoViewModelType Type => BiddingInfoViewModelType.BuyNowConfirmation;

        /// <summary>
        /// Changing this value raises CanExecuteChanged on both commands. OK and Cancel therefore
        /// stay disabled until the purchase request finishes, and a double tap cannot buy twice.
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
        /// Runs the same purchase again after the user accepts the terms, using the same URL,
        /// price, currency and Vrm.
        /// </summary>
        public void OnTermsAndConditionsAccepted() => OkTapped();

        private async void OkTapped()
        {
            try
            {
                RequestInProgress = true;
                // BuyNowPrice must have a value here. Reading Value on an empty nullable throws
                // InvalidOperationException, and neither catch below handles it.
                var response = await _biddingService.BuyNowAsync(_bidUrl, _biddingInfo.BuyNowPrice.Value, _biddingInfo.CurrencyCode, _biddingInfo.Vrm);
                ShouldDisplayError = false;

                // Success is checked before the terms flag. A response that is neither successful
                // nor waiting on terms leaves the screen unchanged, with no error shown.
                if (response.IsSuccess)
                {
                    _buyNowSuccessListener?.OnBuyNowSuccess();
                    _listener?.OnBuyNowSuccess();
                }
                else if (response.TermsAndConditionsAcceptanceStatus.NeedAccepting)
                {
                    _listener?.OnTermsAndConditionsNeedAccepting(this, response.TermsAndConditionsAcceptanceStatus.Link);
                }
            }
            catch (RequestCanceledDueToNoReauthException)
            {
            }
            catch (ApiException)
            {
                ShouldDisplayError = true;
            }
            finally
            {
                RequestInProgress = false;
            }
        }

        private void CancelTapped() => _listener?.OnBuyNowConfirmationCancelled();

        private bool CanExecuteCommands() => !RequestInProgress;

        /// <summary>
        /// Because this interface inherits the other two, one listener object handles cancel, the
        /// terms prompt and success.
        /// </summary>
        public interface IBuyNowConfirmationViewModelListener : ITermsAndConditionsNeedAcceptingListener, IBuyNowSuccessListener
        {
            void OnBuyNowConfirmationCancelled();
        }

        public interface IBuyNowSuccessListener
        {
            void OnBuyNowSuccess();
        }
    }
}
