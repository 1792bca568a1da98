/*
 * Shows a confirmation step for a bid and runs the supplied bid action when the user confirms,
 * either from the OK command or after terms and conditions are accepted. Both paths go through
 * OkTapped, which tells the listener the confirmation is closing, sets a busy flag that disables
 * both commands, and awaits the action. The listener then gets either the action's result or the
 * API exception together with this view model. The same class also serves as a delete
 * confirmation, which changes the OK button text and hides the title header.
 */
using System;
using System.Threading.Tasks;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Core.Resx;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails.Bidding
{
    public class BidConfirmationViewModel : ViewModelBase, IBiddingInfoViewModel, ITermsAndConditionsViewModel
    {
        private bool _requestInProgress;
        /// <summary>
        /// Supplied by the caller and awaited once per confirmation; its result is passed to the
        /// listener without being inspected.
        /// </summary>
        private Func<Task<object>> _bidAction;
        private bool _isDeleteConfirmationView;
        private IBidConfirmationListener _bidConfirmationListener;

        public BidConfirmationViewModel(string title, string subtitle, string details, long price,
            Func<Task<object>> bidAction, IBidConfirmationListener bidConfirmationListener, bool isDeleteConfirmationView)
        {
            _bidAction = bidAction;
            _isDeleteConfirmationView = isDeleteConfirmationView;
            Title = title;
            // For example, a price of 12500 formats as the unit-of-measure resource followed by
            // "12,500" in a culture that groups digits with commas; n0 drops any decimals.
            Price = $"{AppResources.PriceRangeUnitOfMeasure}{price:n0}";
            // The subtitle argument acts as a format string, so a {0} placeholder in it receives
            // the formatted price.
            Subtitle = string.Format(subtitle, Price);
            Details = details;
            OkCommand = new RelayCommand(async () => await OkTapped(), CanExecuteCommands);
            CancelCommand = new RelayCommand(CancelTapped, CanExecuteCommands);

            _bidConfirmationListener = bidConfirmationListener;
        }

        public string Title { get; }

        public string Subtitle { get; }

        public string Details { get; }

        public string Price { get; }

        public string OkButtonText => !_isDeleteConfirmationView ? AppResources.Ok : AppResources.ProxyBidConfirmationDeleteButton;

        public string CancelButtonText => AppResources.Cancel;

        public bool ShouldDisplayTitleHeader => !_isDeleteConfirmationView;

        public RelayCommand OkCommand { get; }

        public RelayCommand CancelCommand { get; }

        public BiddingInfoViewModelType Type => BiddingInfoViewModelType.BidConfirmation;

        private bool RequestInProgress
        {
            get { return _requestInProgress; }
            set
            {
                // The commands are re-queried only when the value actually changes, so repeated
                // assignments of the same value do not trigger extra notifications.
                if (Set(ref _requestInProgress, value))
                {
                    OkCommand.RaiseCanExecuteChanged();
                    CancelCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public async void OnTermsAndConditionsAccepted()
        {
            await OkTapped();
        }

        private async Task OkTapped()
        {
            // The listener is told the confirmation is closing before the action starts, which is
            // the same notice that Cancel sends.
            _bidConfirmationListener?.OnBidConfirmationDisposed();
            RequestInProgress = true;

            try
            {
                var result = await _bidAction();
                _bidConfirmationListener?.OnBidConfirmationTaskSucceeded(result);
            }
            catch (RequestCanceledDueToNoReauthException)
            {
                // A cancelled reauthentication ends quietly without notifying the listener of
                // either success or failure, but the finally block still clears the busy flag.
                return;
            }
            catch (ApiException apiException)
            {
                // The view model is passed along so the listener can act on the same confirmation.
                _bidConfirmationListener?.OnBidConfirmationTaskFailed(apiException, this);
            }
            finally
            {
                // Runs on success, on the handled exceptions, and on any exception that is not
                // caught here, so the commands are re-enabled in every case.
                RequestInProgress = false;
            }
        }

        private void CancelTapped()
        {
            _bidConfirmationListener?.OnBidConfirmationDisposed();
        }

        private bool CanExecuteCommands()
        {
            return !RequestInProgress;
        }

        public interface IBidConfirmationListener
        {
            void OnBidConfirmationTaskSucceeded(object result = null);
            void OnBidConfirmationTaskFailed(Exception e, BidConfirmationViewModel viewModel);
            void OnBidConfirmationDisposed();
        }
    }
}
