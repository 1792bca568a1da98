/*
 * Drives a screen that lists changes to a lot's significant fields and asks the buyer to confirm
 * the existing proxy bid or go back and edit it. The constructor turns Input.Changes into item
 * view models. The confirm command sends the bid and the listing's significant fields through the
 * bidding service, then dismisses on success or shows the error view on an API failure. When a
 * failed response says terms must be accepted, the view model sends itself to terms navigation,
 * and OnTermsAndConditionsAccepted runs the placement again. NavigationService is assigned after
 * construction; until then every navigation call does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails.Bidding;
using RenleMex.BuyerApp.Core.Views.Navigation;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.ProxyBids
{
    public class ListingChangesViewModel : ViewModelBase, ITermsAndConditionsNeedAcceptingListener, ITermsAndConditionsViewModel
    {
        /// <summary>
        /// DismissWithConfirmation is called after a successful confirm and NavigateToEditBid from
        /// the edit command; terms navigation comes from the inherited interface.
        /// </summary>
        public interface INavigationService : ITermsAndConditionsNavigationService
        {
            void DismissWithConfirmation();
            void NavigateToEditBid(VehicleDetailsViewInput vehicleDetailsViewInput);
        }

        /// <summary>
        /// Changes must be non-null because the constructor and Title both enumerate it.
        /// ProxyBidPrice is divided by 100 only for display and is sent to the service undivided.
        /// </summary>
        public class Input
        {
            public long ProxyBidPrice { get; set; }
            public string CurrencyCode { get; set; }
            public string RegistrationNumber { get; set; }
            public string VehicleType { get; set; }
            public string SaleCode { get; set; }
            public string LotNumber { get; set; }
            public string Description { get; set; }
            public string SaleTypeName { get; set; }
            public DateTime ExpiryDate { get; set; }
            public DateTime SaleDate { get; set; }
            public SignificantFields SignificantFields { get; set; }
            public List<SignificantFieldChange> Changes { get; set; }
            public bool ShouldDisplayEditBidButton { get; set; }
        }

        private const string ListingChangesScreenName = "Listing_changes";
        private const string ConfirmActionName = "Confirm";
        private const string EditBidActionName = "edit_bid";
        private const string ErrorActionName = "error";

        private const string SaleCodeKey = "Sale No";
        private const string VrmKey = "VRM";
        private const string VehicleTypeKey = "vehicle-type";
        private const string ErrorReason = "Error";

        private readonly IAnalyticsLogger _analyticsLogger;

        private Input _input;
        private IBiddingService _biddingService;

        private bool _shouldDisplayLoadingView;
        private bool _shouldDisplayErrorView;

        private ITermsAndConditionsViewModel _termsAndConditionsViewModel;
        /// <summary>
        /// Set to this instance in the constructor, so a terms prompt raised during placement is
        /// handled by this class's own OnTermsAndConditionsNeedAccepting.
        /// </summary>
        private ITermsAndConditionsNeedAcceptingListener _termsAndConditionsNeedAcceptingListener;

        public ListingChangesViewModel(IBiddingService biddingService, IAnalyticsLogger analyticsLogger, Input input)
        {
            _input = input;
            _analyticsLogger = analyticsLogger;
            _biddingService = biddingService;
            _termsAndConditionsNeedAcceptingListener = this;

            ChangeItems = new SmartObservableCollection<ListingChangeItemViewModel>();

            // Each change is paired with its list position through IndexOf, so three distinct
            // changes get 0, 1 and 2. An entry equal to an earlier one gets that earlier entry's
            // index.
            var changedItems = _input.Changes.Select(changeItem =>
            {
                return new ListingChangeItemViewModel(changeItem, _input.Changes.IndexOf(changeItem));
            }).ToList();

            // Fills the bound collection with the built items in input order.
            ChangeItems.Reset(changedItems);

            // The confirm command reports non-executable while the bid request is loading.
            ConfirmBidCommand = new RelayCommand(PlaceProxyBid, () => !ShouldDisplayLoadingView, false);
            // The trailing false is MvvmLight's keepTargetAlive flag. With no canExecute delegate,
            // this command is always executable.
            EditBidCommand = new RelayCommand(EditProxyBid, false);
        }
               
        public INavigationService NavigationService { get; set; }
        /// <summary>
        /// Exactly one change selects the singular text; any other count, including zero, selects
        /// the plural text. The count is passed as the format argument.
        /// </summary>
        public string Title => _input.Changes.Count == 1 ?
            string.Format(AppResources.ListingChangesTitleSingular, _input.Changes.Count) :
            string.Format(AppResources.ListingChangesTitlePlural, _input.Changes.Count);
        public string ListingChangesHeaderText => AppResources.ListingChangesText;

        public string ProxyBidLabel => AppResources.ProxyBidPriceLabel;
        /// <summary>
        /// Integer division of a long truncates, so 1234599 becomes 12345, which the n0 format
        /// prints with the current culture's group separator, for example "12,345", after the unit
        /// prefix.
        /// </summary>
        public string ProxyBidPriceValue => AppResources.PriceRangeUnitOfMeasure + $"{_input.ProxyBidPrice / 100:n0}";
        public string ExclusionaryFeesLabel => AppResources.ExclusionaryFeesLabel;
        public string EditBitButtonTitle => AppResources.EditBidButtonTitle;

        /// <summary>
        /// Changes to the loading text while a request is in flight; the ShouldDisplayLoadingView
        /// setter raises the change notification for it.
        /// </summary>
        public string ConfirmBidButtonTitle => ShouldDisplayLoadingView ? AppResources.ProxyBidConfirmationLoadingText : AppResources.ConfirmText;
        public string ListingChangesFooterText => AppResources.ListingChangesFooterText;
        public string ConfirmFootlerPlaceholder => AppResources.ConfirmText;

        public string ErrorTitle => AppResources.GenericErrorTitle;
        public string ErrorText => AppResources.ProxyBidConfirmationErrorText;

        public bool ShouldDisplayEditBidButton => _input.ShouldDisplayEditBidButton;

        public bool ShouldDisplayErrorView
        {
            get => _shouldDisplayErrorView;
            set => Set(ref _shouldDisplayErrorView, value);
        }

        public bool ShouldDisplayLoadingView
        {
            get => _shouldDisplayLoadingView;
            // Set returns true only when the value actually changes. Only then are the button
            // title and the command's CanExecute refreshed. Without RaiseCanExecuteChanged, the
            // confirm button would stay enabled during the request.
            private set
            {
                if (Set(ref _shouldDisplayLoadingView, value))
                {
                    RaisePropertyChanged(nameof(ConfirmBidButtonTitle));
                    ConfirmBidCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public SmartObservableCollection<ListingChangeItemViewModel> ChangeItems { get; }
        public RelayCommand ConfirmBidCommand { get; }
        public RelayCommand EditBidCommand { get; }

        public void ViewWillAppear()
        {
            LogListingChangesViewWillAppear();
        }

        public void EditProxyBid()
        {
            LogEditBidAction();

            var vehicleDetailsViewInput = new VehicleDetailsViewInput
            {
                ShouldEditProxy = true,
                SaleCode = _input.SaleCode,
                LotNumber = _input.LotNumber,
                RegistrationNumber = _input.RegistrationNumber,
                SaleDate = _input.SaleDate,
                SaleChannel = SaleChannel.OnlineOnly,
                SaleLocation = AppResources.OnlineOnlyText,
                HeaderViewModel = VehicleDetailsHeaderViewModel.Unknown,
                Description = _input.Description,
                SaleTypeName = _input.SaleTypeName
            };
            NavigationService?.NavigateToEditBid(vehicleDetailsViewInput);
        }

        /// <summary>
        /// Clears any earlier error, logs the confirm action, then awaits the service. A
        /// reauthentication cancellation ends quietly with no error view. Any ApiException shows
        /// the error view and logs the error, after first checking the response body for a terms
        /// prompt. The finally block always clears the loading state, whichever path was taken.
        /// </summary>
        public async void PlaceProxyBid()
        {
            ShouldDisplayErrorView = false;
            LogConfirmAction();

            try
            {
                // Set before the await so the confirm command reports non-executable for the whole
                // request, which blocks a second tap from sending a second bid.
                ShouldDisplayLoadingView = true;

                // place proxy bid on BE automatically
                await _biddingService.ConfirmProxyBidAsync(_input.RegistrationNumber, _input.ProxyBidPrice, _input.CurrencyCode, _input.ExpiryDate, _input.SignificantFields);

                NavigationService?.DismissWithConfirmation();
            }
            catch (RequestCanceledDueToNoReauthException)
            {
                // do nothing
            }
            catch (ApiException e)
            {
                // Only a response exception carries a body to inspect; other ApiExceptions go
                // straight to the error view.
                if (e is ApiResponseException apiResponseException)
                {
                    try
                    {
                        // The bare catch below swallows every failure from reading the body or
                        // testing it, including a null acceptance status. Whatever happens there,
                        // the error view is still shown.
                        var bidResponse = await apiResponseException.GetDeserializedBody<BidResponse>();
                        if (bidResponse.TermsAndConditionsAcceptanceStatus.NeedAccepting)
                        {
                            _termsAndConditionsNeedAcceptingListener.OnTermsAndConditionsNeedAccepting(this, bidResponse.TermsAndConditionsAcceptanceStatus.Link);
                        }
                    }
                    catch
                    {
                        // do noting
                    }
                }
                // Runs even when terms navigation was just triggered, so the error view is set
                // behind the terms screen.
                ShouldDisplayErrorView = true;
                LogError();
            }
            finally
            {
                ShouldDisplayLoadingView = false;
            }
        }

        /// <summary>
        /// Stores the view model it is given and opens the terms screen with the link from the
        /// failed response.
        /// </summary>
        public void OnTermsAndConditionsNeedAccepting(ITermsAndConditionsViewModel termsAndConditionsViewModel, string termsAndConditionsLink)
        {
            _termsAndConditionsViewModel = termsAndConditionsViewModel;
            NavigationService?.NavigateToTermsAndConditions(new TermsAndConditionsViewInput(termsAndConditionsLink, true));
        }

        /// <summary>
        /// Repeats the whole placement path, which again clears the error view and logs a confirm
        /// action.
        /// </summary>
        public void OnTermsAndConditionsAccepted()
        {
            PlaceProxyBid();
        }

        /// <summary>
        /// All three logging helpers send the same sale code, registration and vehicle type
        /// attributes. Any of these values may be null if Input left them unset.
        /// </summary>
        private void LogListingChangesViewWillAppear()
        {
            var attributes = new Dictionary<string, string>
            {
                { SaleCodeKey, _input.SaleCode },
                { VrmKey, _input.RegistrationNumber },
                { VehicleTypeKey, _input.VehicleType }
            };
            _analyticsLogger.LogState(ListingChangesScreenName, attributes);
        }

        private void LogConfirmAction()
        {
            var variables = new Dictionary<string, string>
            {
                { SaleCodeKey, _input.SaleCode },
                { VrmKey, _input.RegistrationNumber },
                { VehicleTypeKey, _input.VehicleType }
            };
            _analyticsLogger.LogAction(ConfirmActionName, variables);
        }

        private void LogEditBidAction()
        {
            var variables = new Dictionary<string, string>
            {
                { SaleCodeKey, _input.SaleCode },
                { VrmKey, _input.RegistrationNumber },
                { VehicleTypeKey, _input.VehicleType }
            };
            _analyticsLogger.LogAction(EditBidActionName, variables);
        }

        /// <summary>
        /// Logs a fixed reason rather than the exception, so the analytics event does not separate
        /// different failure causes.
        /// </summary>
        private void LogError()
        {
            var variables = new Dictionary<string, string>
            {
                { ErrorReason, "Proxy bid confirm request" }
            };
            _analyticsLogger.LogAction(ErrorActionName, variables);
        }
    }
}
