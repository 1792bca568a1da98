/*
 * Drives the terms-and-conditions dialog. View opens the page whose address comes from Input.
 * Accept calls the terms service only when Input.IsAsync is true, then reports success to the
 * navigation service. Cancel stops any pending accept request and dismisses the dialog. While a
 * request runs, the accept button shows in-progress text and is disabled. Input and
 * NavigationService are assigned by the host after construction.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.Views.Navigation;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.LiveSale
{
    public class TermsAndConditionsViewModel : ViewModelBase
    {
        private readonly ITermsAndConditionsService _termsAndConditionsService;

        private bool acceptRequestInProgress;
        private string _acceptButtonText = AppResources.AcceptTermsButtonTextNormal;

        /// <summary>
        /// A single token source serves the model's whole life. Once Dismiss cancels it, any later
        /// accept request receives an already-cancelled token.
        /// </summary>
        private readonly CancellationTokenSource _termsAndConditionsCancellationTokenSource = new CancellationTokenSource();

        public interface INavigationService
        {
            void Dismiss();
            void OnTermsAndConditionsSuccessfullyAccepted();
            void NavigateToTermsAndConditionsWebPage(string url);
        }

        public TermsAndConditionsViewModel(ITermsAndConditionsService termsAndConditionsService)
        {
            _termsAndConditionsService = termsAndConditionsService;

            ViewTermsCommand = new RelayCommand(NavigateToTermsAndConditionsWebPage);
            AcceptTermsCommand = new RelayCommand(async () => await AcceptTermsAndConditions(),
                                                  AcceptCommand_CanExecute);
            CancelCommand = new RelayCommand(Dismiss);
        }

        public string Title => AppResources.TermsAndConditionsTitle;

        public string Message => AppResources.TermsAndConditionsMessage;

        public string ViewTermsAndConditionsButtonText => AppResources.ViewTermsAndConditionsButtonText;

        public string AcceptTermsButtonText
        {
            get => _acceptButtonText;
            set => Set(nameof(AcceptTermsButtonText), ref _acceptButtonText, value);
        }

        public string CancelButtonText => AppResources.Cancel;

        /// <summary>
        /// Read through Input, so Input must be assigned before the accept command runs.
        /// </summary>
        public bool IsAsync => Input.IsAsync;

        public RelayCommand CancelCommand { get; }
        public RelayCommand AcceptTermsCommand { get; }
        public RelayCommand ViewTermsCommand { get; }

        public TermsAndConditionsViewInput Input { get; set; }
        public INavigationService NavigationService { get; set; }

        private bool AcceptRequestInProgress
        {
            get => acceptRequestInProgress;
            set
            {
                // Set returns true only on a real change, so the text and enabled state update
                // only when the flag flips.
                if (Set(nameof(AcceptRequestInProgress), ref acceptRequestInProgress, value))
                {
                    AcceptTermsButtonText = acceptRequestInProgress
                        ? AppResources.AcceptTermsButtonInProgress
                        : AppResources.AcceptTermsButtonTextNormal;

                    // Bound buttons re-query AcceptCommand_CanExecute, which blocks a second
                    // accept while one is running.
                    AcceptTermsCommand.RaiseCanExecuteChanged();
                }
            }
        }

        private void NavigateToTermsAndConditionsWebPage()
        {
            NavigationService?.NavigateToTermsAndConditionsWebPage(Input.TermsAndConditionsUrl);
        }

        private async Task AcceptTermsAndConditions()
        {
            try
            {
                // When IsAsync is false, no request is made and acceptance is reported at once.
                if (IsAsync)
                {
                    AcceptRequestInProgress = true;
                    await _termsAndConditionsService.AcceptTermsAndConditionsAsync(_termsAndConditionsCancellationTokenSource.Token);
                }

                // This is reached only if the service call returns normally. Cancellation and
                // ApiException skip it and are caught below with no further action, so the dialog
                // stays open.
                NavigationService?.OnTermsAndConditionsSuccessfullyAccepted();
            }
            catch (OperationCanceledException)
            {
            }
            catch (RenleMex.ApiClient.ApiException)
            {
            }
            finally
            {
                // This runs on every path, restoring the normal button text and re-enabling
                // accept.
                AcceptRequestInProgress = false;
            }
        }

        private void Dismiss()
        {
            // Cancelling before dismissing tells any in-flight accept request to stop.
            _termsAndConditionsCancellationTokenSource.Cancel();
            NavigationService?.Dismiss();
        }

        private bool AcceptCommand_CanExecute()
        {
            return !AcceptRequestInProgress;
        }
    }
}
