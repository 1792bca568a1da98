/*
 * Builds one Autofac container for the buyer app and exposes it through the static Current
 * instance, which acts as both a service locator and a view model factory. RegisterDependencies
 * must run first. It registers HTTP and OAuth clients, shared services, per-call factories and the
 * view models, applies the analytics decorator, lets an optional platform module add or replace
 * entries, then builds and stores the container. The resolver properties and Create methods all
 * read that stored container, so they dereference a null field if called before registration.
 * Create methods that take an input pass it as a typed constructor argument, and the filter and
 * facet factories pick the concrete view model from the input's runtime type.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Autofac;
using Autofac.Core;
using RenleMex.ApiClient;
using RenleMex.ApiClient.OAuth;
using RenleMex.BuyerApp.Api.WebSockets;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.DeepLink;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Localization;
using RenleMex.BuyerApp.Core.Persistence;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.Threading;
using RenleMex.BuyerApp.Core.ViewModels;
using RenleMex.BuyerApp.Core.ViewModels.Catalogues;
using RenleMex.BuyerApp.Core.ViewModels.Claims;
using RenleMex.BuyerApp.Core.ViewModels.Collections;
using RenleMex.BuyerApp.Core.ViewModels.Deliveries;
using RenleMex.BuyerApp.Core.ViewModels.Filters;
using RenleMex.BuyerApp.Core.ViewModels.Home;
using RenleMex.BuyerApp.Core.ViewModels.LiveSale;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex.AccountManagement;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex.Notifications;
using RenleMex.BuyerApp.Core.ViewModels.Notifications;
using RenleMex.BuyerApp.Core.ViewModels.ProvisionalBids;
using RenleMex.BuyerApp.Core.ViewModels.ProxyBids;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using RenleMex.BuyerApp.Core.ViewModels.Sundry;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using RenleMex.BuyerApp.Core.ViewModels.VehicleLists;
using RenleMex.BuyerApp.Core.ViewModels.Startup;
using RenleMex.BuyerApp.Core.Views.Navigation;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace RenleMex.BuyerApp.Core
{
    /// <summary>
    /// Each instance owns its own container field, so only the instance on which
    /// RegisterDependencies was called, normally Current, can resolve anything.
    /// </summary>
    public class DependencyLocator
    {
        /// <summary>
        /// Used as the key of the inner IAnalyticsLogger that the decorator in RegisterDependencies
        /// wraps. nameof makes its value the literal text AnalyticsDecoratorContainerName, so any
        /// registration that feeds the decorator should refer to this field rather than retype the
        /// string.
        /// </summary>
        public static readonly string AnalyticsDecoratorContainerName = nameof(AnalyticsDecoratorContainerName);
        
        /// <summary>
        /// Created during type initialization with no container. It only becomes usable after
        /// RegisterDependencies has been called on it.
        /// </summary>
        public static readonly DependencyLocator Current = new DependencyLocator();

        /// <summary>
        /// Assigned only by RegisterDependencies from builder.Build() and null before that. Calling
        /// RegisterDependencies again replaces it, and single instances already handed out from the
        /// old container are not shared with the new one.
        /// </summary>
        private IContainer _container;
        /// <summary>
        /// Lets callers check that the container exists before using any resolver, since none of
        /// them checks _container for null.
        /// </summary>
        public bool IsRegistered => _container != null;

        // BEWARE: Resolver methods have side effects (this entire file does, for that matter)!
        //         Classes such as view models should *not* be able to register themselves with a
        //         service. Treat this file like it's your bootstrapper / configuration file and
        //         should only be used for resolving services up-front! View models receiving
        //         services passed to the constructor is now the preferred way.
        #region Resolvers

        public IUserService UserService => _container.Resolve<IUserService>();

        /// <summary>
        /// Every read goes back to the container. When the implementation comes from the
        /// single-instance list in RegisterDependencies, repeated reads return the same object
        /// rather than a new one.
        /// </summary>
        public IUpNextNotificationService UpNextNotificationService => _container.Resolve<IUpNextNotificationService>();

        /// <summary>
        /// Resolves the unkeyed IAnalyticsLogger, which is the GlobalParametersAnalyticsLogger
        /// produced by the decorator in RegisterDependencies. Events logged through it therefore
        /// carry the user-derived default parameters.
        /// </summary>
        public IAnalyticsLogger AnalyticsLogger => _container.Resolve<IAnalyticsLogger>();

        public IDeepLinkHandler DeepLinkHandler => _container.Resolve<IDeepLinkHandler>();
        
        public ISessionReauthenticationService SessionReauthenticationService => _container.Resolve<ISessionReauthenticationService>();

        #endregion

        #region View model resolvers and factories

        /// <summary>
        /// View models are registered without a lifetime, so Autofac's default per-dependency
        /// behaviour gives a fresh instance on every call. Constructor dependencies are filled from
        /// the container, with single-instance services shared and the rest newly built.
        /// </summary>
        public SearchResultsViewModel CreateSearchResultsViewModel()
        {
            return _container.Resolve<SearchResultsViewModel>();
        }

        public SplashViewModel CreateSplashViewModel()
        {
            return _container.Resolve<SplashViewModel>();
        }

        public LoginViewModel CreateLoginViewModel()
        {
            return _container.Resolve<LoginViewModel>();
        }
        
        /// <summary>
        /// TypedParameter.From binds input to the constructor parameter whose type is exactly
        /// HomeViewModel.Input, and every other parameter is still resolved from the container.
        /// Matching is by type, so if two parameters had that type both would receive input.
        /// </summary>
        public HomeViewModel CreateHomeViewModel(HomeViewModel.Input input)
        {
            return _container.Resolve<HomeViewModel>(TypedParameter.From(input));
        }

        public NonTradeAccountViewModel CreateNonTradeAccountViewModel()
        {
            return _container.Resolve<NonTradeAccountViewModel>();
        }

        public UpNextVehiclesViewModel CreateUpNextVehiclesViewModel()
        {
            return _container.Resolve<UpNextVehiclesViewModel>();
        }

        public TrackedVehiclesViewModel CreateTrackedVehiclesViewModel()
        {
            return _container.Resolve<TrackedVehiclesViewModel>();
        }

        public VehicleNoteViewModel CreateVehicleNoteViewModel()
        {
            return _container.Resolve<VehicleNoteViewModel>();
        }

        public LotsWaitingViewModel CreateLotsWaitingViewModel()
        {
            return _container.Resolve<LotsWaitingViewModel>();
        }

        public VehiclePricesViewModel CreateVehicleDetailsAllPricesViewModel()
        {
            return _container.Resolve<VehiclePricesViewModel>();
        }

        public VehicleHpiSpecDetailsViewModel CreateVehicleDetailsHpiSpecViewModel()
        {
            return _container.Resolve<VehicleHpiSpecDetailsViewModel>();
        }

        public BiometricEnrollmentViewModel CreateBiometricEnrollmentViewModel()
        {
            return _container.Resolve<BiometricEnrollmentViewModel>();
        }

        public OnboardingViewModel CreateOnboardingViewModel()
        {
            return _container.Resolve<OnboardingViewModel>();
        }

        public SearchVehicleViewModel CreateSearchVehicleViewModel()
        {
            return _container.Resolve<SearchVehicleViewModel>();
        }

        public FacetedSearchViewModel CreateFacetedSearchViewModel()
        {
            return _container.Resolve<FacetedSearchViewModel>();
        }

        /// <summary>
        /// The typed parameter is built from the declared type EditFiltersInput, so the constructor
        /// must take that exact type for the value to arrive. Otherwise Autofac tries to resolve
        /// the parameter from the container.
        /// </summary>
        public EditFiltersViewModel CreateEditFiltersViewModel(EditFiltersInput input)
        {
            return _container.Resolve<EditFiltersViewModel>(
                TypedParameter.From(input));
        }

        public MultiSelectFacetViewModel CreateMultiSelectFacetViewModel(MultiSelectFacetInput input)
        {
            return _container.Resolve<MultiSelectFacetViewModel>(
                TypedParameter.From(input));
        }

        public CheckBoxFacetViewModel CreateCheckBoxFacetViewModel(CheckBoxFacetInput input)
        {
            return _container.Resolve<CheckBoxFacetViewModel>(
                TypedParameter.From(input));
        }

        public RangeFacetViewModel CreateRangeFacetViewModel()
        {
            return _container.Resolve<RangeFacetViewModel>();
        }
        
        public SingleSelectFacetViewModel CreateSingleSelectFacetViewModel()
        {
            return _container.Resolve<SingleSelectFacetViewModel>();
        }

        public VehicleImageGalleryViewModel CreateVehicleImageGalleryViewModel()
        {
            return _container.Resolve<VehicleImageGalleryViewModel>();
        }

        public TabbedSearchViewModel CreateTabbedSearchViewModel()
        {
            return _container.Resolve<TabbedSearchViewModel>();
        }

        public SavedSearchesViewModel CreateSavedSearchesViewModel()
        {
            return _container.Resolve<SavedSearchesViewModel>();
        }

        public VersionAcknowledgementViewModel CreateVersionAcknowledgementViewModel()
        {
            return _container.Resolve<VersionAcknowledgementViewModel>();
        }

        public LiveSaleViewModel CreateLiveSaleViewModel()
        {
            return _container.Resolve<LiveSaleViewModel>();
        }

        public TermsAndConditionsViewModel CreateTermsAndConditionsViewModel()
        {
            return _container.Resolve<TermsAndConditionsViewModel>();
        }

        public NonBuyerAccountViewModel CreateNonBuyerAccountViewModel()
        {
            return _container.Resolve<NonBuyerAccountViewModel>();
        }
        
        public SaveSearchViewModel CreateSaveSearchViewModel()
        {
            return _container.Resolve<SaveSearchViewModel>();
        }

        public AuctionCentreViewModel CreateAuctionCentreViewModel()
        {
            return _container.Resolve<AuctionCentreViewModel>();
        }

        public RalteMexViewModel CreateRalteMexViewModel()
        {
            return _container.Resolve<RalteMexViewModel>();
        }

        public AccountManagementViewModel CreateAccountManagementViewModel()
        {
            return _container.Resolve<AccountManagementViewModel>();
        }

        public DeleteAccountViewModel CreateDeleteAccountViewModel()
        {
            return _container.Resolve<DeleteAccountViewModel>();
        }

        public PurchasesViewModel CreatePurchasesViewModel()
        {
            return _container.Resolve<PurchasesViewModel>();
        }
        
        public PurchaseDetailsViewModel CreatePurchaseDetailsViewModel()
        {
            return _container.Resolve<PurchaseDetailsViewModel>();
        }
        
        public InvoiceDetailsViewModel CreateInvoiceViewModel(InvoiceDetailsViewModel.Input input)
        {
            return _container.Resolve<InvoiceDetailsViewModel>(
                TypedParameter.From(input));
        }

        /// <summary>
        /// The input's static type PaymentViewModel.PaymentInput is what Autofac matches, not any
        /// more derived runtime type the caller passes.
        /// </summary>
        public PaymentViewModel CreatePaymentViewModel(PaymentViewModel.PaymentInput input)
        {
            return _container.Resolve<PaymentViewModel>(
                TypedParameter.From(input));
        }

        /// <summary>
        /// Here the typed parameter is the PaymentOpenedLocation value itself rather than an input
        /// wrapper, so the constructor receives it by that type.
        /// </summary>
        public PaymentDismissConfirmationViewModel CreatePaymentDismissConfirmationViewModel(PaymentViewModel.PaymentOpenedLocation paymentOpenedLocation)
        {
            return _container.Resolve<PaymentDismissConfirmationViewModel>(
               TypedParameter.From(paymentOpenedLocation));
        }

        public CollectionsViewModel CreateCollectionsViewModel()
        {
            return _container.Resolve<CollectionsViewModel>();
        }

        public CollectionMethodHelpViewModel CreateCollectionMethodHelpViewModel()
        {
            return _container.Resolve<CollectionMethodHelpViewModel>();
        }

        public BookCollectionViewModel CreateBookCollectionViewModel(BookCollectionViewModel.BookCollectionInput input)
        {
            return _container.Resolve<BookCollectionViewModel>(
                TypedParameter.From(input));
        }
        
        public CancelCollectionBookingViewModel CreateCancelCollectionBookingViewModel(CancelCollectionBookingViewModel.CancelCollectionBookingInput input)
        {
            return _container.Resolve<CancelCollectionBookingViewModel>(
                TypedParameter.From(input));
        }

        /// <summary>
        /// Despite the method name, this resolves a TimeslotPickerViewModel with its nested Input
        /// type.
        /// </summary>
        public TimeslotPickerViewModel CreateCalendarViewModel(TimeslotPickerViewModel.Input input)
        {
            return _container.Resolve<TimeslotPickerViewModel>(TypedParameter.From(input));
        }
        
        public CollectionSummaryViewModel CreateCollectionSummaryViewModel(CollectionSummaryViewModel.CollectionSummaryInput input)
        {
            return _container.Resolve<CollectionSummaryViewModel>(TypedParameter.From(input));
        }

        public BookingTimeElapsedViewModel CreateBookingTimeElapsedViewModel()
        {
            return _container.Resolve<BookingTimeElapsedViewModel>();
        }

        public CancelBookingFlowViewModel CreateCancelBookingFlowViewModel(CancelBookingFlowViewModel.Input input)
        {
            return _container.Resolve<CancelBookingFlowViewModel>(TypedParameter.From(input));
        }

        public DeliveriesViewModel CreateDeliveriesViewModel()
        {
            return _container.Resolve<DeliveriesViewModel>();
        }

        public BookDeliveryViewModel CreateBookDeliveryViewModel(BookDeliveryViewModel.BookDeliveryInput input)
        {
            return _container.Resolve<BookDeliveryViewModel>(
                TypedParameter.From(input));
        }

        public AddressBookViewModel CreateAddressBookViewModel(AddressBookViewModel.Input input)
        {
            return _container.Resolve<AddressBookViewModel>(
                TypedParameter.From(input));
        }
        /// <summary>
        /// Reuses AddressBookViewModel.Input, so SelectAddressViewModel receives the input only
        /// through a constructor parameter of that exact type.
        /// </summary>
        public SelectAddressViewModel CreateSelectAddressViewModel(AddressBookViewModel.Input input)
        {
            return _container.Resolve<SelectAddressViewModel>(
                TypedParameter.From(input));
        }
        /// <summary>
        /// Shares the same AddressBookViewModel.Input type as the address book and select-address
        /// factories, so one input value can be handed through all three screens.
        /// </summary>
        public AddAddressViewModel CreateAddAddressViewModel(AddressBookViewModel.Input input)
        {
            return _container.Resolve<AddAddressViewModel>(
                TypedParameter.From(input));
        }
        public DeliverySummaryViewModel CreateDeliverySummaryViewModel(DeliverySummaryViewModel.DeliverySummaryInput input)
        {
            return _container.Resolve<DeliverySummaryViewModel>(TypedParameter.From(input));
        }

        public ManageCollectionViewModel CreateManageCollectionViewModel(ManageCollectionViewModel.ManageCollectionBookingInput input)
        {
            return _container.Resolve<ManageCollectionViewModel>(TypedParameter.From(input));
        }

        public DeliveryVehiclesViewModel CreateDeliveryVehiclesViewModel(DeliveryVehiclesViewModel.Input input)
        {
            return _container.Resolve<DeliveryVehiclesViewModel>(TypedParameter.From(input));
        }

        public HPISpecCheckOptionsRatingViewModel CreateHPISpecCheckOptionsRatingViewModel()
        {
            return _container.Resolve<HPISpecCheckOptionsRatingViewModel>();
        }
        
        public ClaimsViewModel CreateClaimsViewModel()
        {
            return _container.Resolve<ClaimsViewModel>();
        }

        public ClaimDetailsViewModel CreateClaimDetailsViewModel(ClaimDetailsViewModel.Input input)
        {
            return _container.Resolve<ClaimDetailsViewModel>(
                TypedParameter.From(input));
        }
        
        public ProxyBidsViewModel CreateProxyBidsViewModel(ProxyBidsViewModel.Input input)
        {
            return _container.Resolve<ProxyBidsViewModel>(TypedParameter.From(input));
        }
        
        public ListingChangesViewModel CreateListingChangesViewModel(ListingChangesViewModel.Input input)
        {
            return _container.Resolve<ListingChangesViewModel>(TypedParameter.From(input));
        }
        
        /// <summary>
        /// VehicleDetailsViewInput is a standalone type rather than nested in the view model, but
        /// the matching still uses that exact type.
        /// </summary>
        public VehicleDetailsViewModel CreateVehicleDetailsViewModel(VehicleDetailsViewInput input)
        {
            return _container.Resolve<VehicleDetailsViewModel>(TypedParameter.From(input));
        }

        public ProvisionalBidsViewModel CreateProvisionalBidsViewModel()
        {
            return _container.Resolve<ProvisionalBidsViewModel>();
        }

        public ProvisionalBidInfoViewModel CreateProvisionalBidInfoViewModel()
        {
            return _container.Resolve<ProvisionalBidInfoViewModel>();
        }

        public UnderstandingProvisionalsViewModel CreateUnderstaningProvisionalBidsViewModel()
        {
            return _container.Resolve<UnderstandingProvisionalsViewModel>();
        }

        public NotificationSettingsViewModel CreateNotificationSettingsViewModel()
        {
            return _container.Resolve<NotificationSettingsViewModel>();
        }

        public NotificationUpNextFrequencyViewModel CreateNotificationUpNextFrequencyViewModel()
        {
            return _container.Resolve<NotificationUpNextFrequencyViewModel>();
        }

        public UnderstandingNotificationsViewModel CreateUnderstandingNotificationsViewModel()
        {
            return _container.Resolve<UnderstandingNotificationsViewModel>();
        }
        
        public HomeScreenViewModel CreateHomeScreenViewModel()
        {
            return _container.Resolve<HomeScreenViewModel>();
        }

        /// <summary>
        /// The three sundry invoice factories each take their own nested Input type, so an input
        /// built for one of them cannot bind to another's constructor.
        /// </summary>
        public SundryInvoicesViewModel CreateSundryInvoicesViewModel(SundryInvoicesViewModel.Input input)
        {
            return _container.Resolve<SundryInvoicesViewModel>(
                TypedParameter.From(input));
        }

        public SundryInvoiceDetailsViewModel CreateSundryInvoiceDetailsViewModel(SundryInvoiceDetailsViewModel.Input input)
        {
            return _container.Resolve<SundryInvoiceDetailsViewModel>(
                TypedParameter.From(input));
        }

        public SundryInvoicesSortViewModel CreateSundryInvoicesSortViewModel(SundryInvoicesSortViewModel.Input input)
        {
            return _container.Resolve<SundryInvoicesSortViewModel>(
                TypedParameter.From(input));
        }

        /// <summary>
        /// Same typed-parameter pattern as the factories above, matched on
        /// EVBatteryGradeDetailsViewModel.Input.
        /// </summary>
        public EVBatteryGradeDetailsViewModel CreateEVBatteryGradeDetailsViewModel(EVBatteryGradeDetailsViewModel.Input input)
        {
            return _container.Resolve<EVBatteryGradeDetailsViewModel>(
                TypedParameter.From(input));
        }
        #endregion
        #region New Filter Funcs
        //Purchases refers to RalteMex - too long winded otherwise.
        //New Filter View models refactored into GenericSortFilterViewModel to minimize amount of views
        public GenericSortFilterViewModel CreateFiltersViewModel(BaseFilterInput input)
        {
            // Dispatches on the runtime type of the input. Each case passes the pattern variable,
            // so the TypedParameter carries the concrete input type the matching view model's
            // constructor expects. Passing input directly would bind as BaseFilterInput and fail to
            // match.
            switch (input)
            {
                case ClaimFiltersViewModel.ClaimFiltersInput claimFiltersInput:
                    return _container.Resolve<ClaimFiltersViewModel>(TypedParameter.From(claimFiltersInput));
                case ProxyBidsFilterViewModel.BidsFiltersInput bidsFilterInput:
                    return _container.Resolve<ProxyBidsFilterViewModel>(TypedParameter.From(bidsFilterInput));
                case PurchasesFilterViewModel.PurchasesFilterInput purchaseFilterInput:
                    return _container.Resolve<PurchasesFilterViewModel>(TypedParameter.From(purchaseFilterInput));
            }
            // Reached when input is null, because type patterns never match null, or when it is a
            // BaseFilterInput subtype with no case above. The caller receives null instead of an
            // exception.
            return null;
        }

        /// <summary>
        /// Resolves the same view model as the purchases case in CreateFiltersViewModel, but its
        /// typed parameter carries the static type PurchasesFilterViewModel.Input. It therefore
        /// reaches only a constructor parameter declared with that type.
        /// </summary>
        public PurchasesFilterViewModel CreatePurchasesFilterViewModel(PurchasesFilterViewModel.Input input)
        {
            return _container.Resolve<PurchasesFilterViewModel>(TypedParameter.From(input));
        }

        /// <summary>
        /// Follows the same runtime-type dispatch as CreateFiltersViewModel, passing each pattern
        /// variable so the typed parameter has the concrete facet input type.
        /// </summary>
        public GenericMultiSelectFacetViewModel CreateGenericMultiSelectFacetViewModel(BaseMultiselectFacetInput input)
        {
            switch (input)
            {
                case ClaimsMultiSelectFacetViewModel.ClaimsMultiselectFacetInput claimFacetInput:
                    return _container.Resolve<ClaimsMultiSelectFacetViewModel>(TypedParameter.From(claimFacetInput));
                case ProxyBidsMultiselectFacetViewModel.BidsMultiselectFacetInput bidsFacetInput:
                    return _container.Resolve<ProxyBidsMultiselectFacetViewModel>(TypedParameter.From(bidsFacetInput));
                case PurchasesMultiSelectFacetViewModel.PurchasesMultiselectFacetInput purchasesFacetInput:
                    return _container.Resolve<PurchasesMultiSelectFacetViewModel>(TypedParameter.From(purchasesFacetInput));
            }
            // Null input, or any BaseMultiselectFacetInput subtype not listed above, ends here
            // with a null result.
            return null;
        }

        public GenericGroupedMultiSelectFacetViewModel CreateGenericGroupedMultiSelectFacetViewModel(
            BaseGroupedMultiselectFacetInput input)
        {
            switch (input)
            {
                case ClaimsGroupedMultiSelectFacetViewModel.ClaimsGroupedMultiselectFacetInput claimGroupedFacetInput:
                    return _container.Resolve<ClaimsGroupedMultiSelectFacetViewModel>(TypedParameter.From(claimGroupedFacetInput));
                // This nested BidsMultiselectFacetInput has the same simple name as the one inside
                // ProxyBidsMultiselectFacetViewModel, but its containing type differs, so the two
                // are distinct types and neither case matches the other's input.
                case ProxyBidsGroupedMultiselectFacetViewModel.BidsMultiselectFacetInput  bidsGroupedFacetInput:
                    return _container.Resolve<ProxyBidsGroupedMultiselectFacetViewModel>(TypedParameter.From(bidsGroupedFacetInput));
                case PurchasesGroupedMultiSelectFacetViewModel.PurchasesGroupedMultiselectFacetInput  purchasesGroupedFacetInput:
                    return _container.Resolve<PurchasesGroupedMultiSelectFacetViewModel>(TypedParameter.From(purchasesGroupedFacetInput));
            }
            // A grouped facet input of any unlisted subtype, or null, yields null.
            return null;
        }

        /// <summary>
        /// Four cases are handled here. Besides the claims, bids and purchases radio inputs, a
        /// ProvisionalBidsFilterViewModelInput yields a ProvisionalBidsFilterViewModel returned as
        /// a GenericRadioButtonViewModel. Anything else, including null, returns null.
        /// </summary>
        public GenericRadioButtonViewModel CreateGenericSingleSelectRadioButtonViewModel(BaseRadioButtonFacetInput input)
        {
            switch (input)
            {
                case ClaimsRadioButtonFacetViewModel.ClaimsRadioButtonFacetInput claimsFacetInput:
                    return _container.Resolve<ClaimsRadioButtonFacetViewModel>(TypedParameter.From(claimsFacetInput));
                case ProxyBidsRadioButtonFacetViewModel.BidsRadioButtonFacetInput bidsRadioInput:
                    return _container.Resolve<ProxyBidsRadioButtonFacetViewModel>(TypedParameter.From(bidsRadioInput));
                case PurchasesRadioButtonFacetViewModel.PurchasesRadioButtonFacetInput purchasesRadioInput:
                    return _container.Resolve<PurchasesRadioButtonFacetViewModel>(TypedParameter.From(purchasesRadioInput));
                // Unlike the other inputs, this type is not nested in its view model, yet dispatch
                // and binding work the same way.
                case ProvisionalBidsFilterViewModelInput provisionalBidsRadioInput:
                    return _container.Resolve<ProvisionalBidsFilterViewModel>(TypedParameter.From(provisionalBidsRadioInput));
            }
            return null;
        }

        public BidsMenuViewModel CreateBidsMenuViewModel()
        {
            return _container.Resolve<BidsMenuViewModel>();
        }

        #endregion

        #region Dependency registration

        /// <summary>
        /// The handler factory is captured by the registration lambdas and is not called here. The
        /// HttpClient and OAuth registrations invoke it only when first resolved. Any resolver or
        /// Create method depends on this method having completed.
        /// </summary>
        public void RegisterDependencies(
            Func<HttpMessageHandler> httpMessageHandlerFactory,
            Module platformModule = null)
        {
            var builder = new ContainerBuilder();

            // One HttpClient for the container's lifetime, registered as its concrete type. The
            // factory runs once, on its first resolve.
            builder.Register(context => CreateHttpClient(httpMessageHandlerFactory)).SingleInstance();
            // One OAuthClient shared under IOAuthClient. Its discovery, token and user-info
            // clients each receive the factory itself rather than a prepared handler.
            builder.Register(context => CreateOAuthClient(httpMessageHandlerFactory)).As<IOAuthClient>().SingleInstance();
            // No lifetime is set, so each resolve builds a new socket factory. The token
            // repository and optional logger are fetched again from the resolving context each
            // time.
            builder.Register(context => CreateAuctionCentreCataloguesSocketFactory(httpMessageHandlerFactory, context))
                   .As<IAuctionCentreCataloguesSocketFactory>();
            // The resolver lambda runs once, so the configuration values it reads are fixed from
            // first use onward.
            builder.Register(context => CreateUriResolver()).As<IUriResolver>().SingleInstance();
            // Wraps existing static instances. The lambdas run once and the container keeps
            // returning those same objects.
            builder.Register(context => AppConfiguration.Current).As<IAppConfiguration>().SingleInstance();
            builder.Register(context => CrossSettings.Current).As<ISettings>().SingleInstance();
            // Registered per dependency, so each consumer gets its own AutoResetTimer. The
            // interval is read from configuration at resolve time; for example, an
            // UpNextRefreshTimeInSeconds of 30 gives a 30-second period. Resolving it needs an
            // IDispatcher registration in the container.
            builder.Register(
                       context => new AutoResetTimer(
                           TimeSpan.FromSeconds(AppConfiguration.Current.UpNextRefreshTimeInSeconds),
                           context.Resolve<IDispatcher>())
                   ).As<Helpers.ITimer>();

            // Each listed type gets one shared instance for the container's lifetime, exposed
            // under every interface it implements. The concrete types are not registered as
            // services in their own right, so consumers and the resolver properties must ask for
            // the interfaces. Registration order among them does not matter, since dependencies
            // are resolved when first requested.
            builder.RegisterTypes(
                       typeof(HttpApiClient),
                       typeof(AppSettingsOAuthTokenRepository),
                       typeof(AppSettingsUserRepository),
                       typeof(DeviceRegistrationRepository),
                       typeof(UserService),
                       typeof(UpNextVehiclesService),
                       typeof(TrackingService),
                       typeof(VehicleNoteService),
                       typeof(InventoryDetailsService),
                       typeof(TaskDelayer),
                       typeof(DeviceRegistrationService),
                       typeof(SessionReauthenticationService),
                       typeof(SearchService),
                       typeof(SalesService),
                       typeof(VersionAcknowledgementService),
                       typeof(LiveOnlineUserService),
                       typeof(TermsAndConditionsService),
                       typeof(BiddingService),
                       typeof(ClerkMessageTranslationService),
                       typeof(DeepLinkHandler),
                       typeof(RalteMexService),
                       typeof(CollectionsService),
                       typeof(DeliveriesService),
                       typeof(CurrentTimeProvider),
                       typeof(ClaimsService),
                       typeof(BidsService),
                       typeof(UpNextNotificationService),
                       typeof(InvoicesService))
                   .AsImplementedInterfaces()
                   .SingleInstance();

            // These factory types keep Autofac's default per-dependency lifetime, so each consumer
            // receives its own instance, exposed under all of its interfaces.
            builder.RegisterTypes(
                       typeof(BidderSaleSocketFactory),
                       typeof(LiveSaleServiceFactory),
                       typeof(VideoInformationServiceFactory),
                       typeof(GuidContainer))
                   .AsImplementedInterfaces();

            // View models are added before the decorator and the platform module. A later
            // registration of the same service becomes the default, so the platform module can
            // replace any of them.
            RegisterViewModels(builder);


            // Wraps the IAnalyticsLogger registered under AnalyticsDecoratorContainerName and
            // exposes the wrapper as the default IAnalyticsLogger, built once for the container's
            // lifetime.
            builder.RegisterDecorator<IAnalyticsLogger>(
                (container, inner) =>
                {
                    // Resolved once when the decorator is built. Because the lambdas below hold
                    // the repository rather than a user, later sign-in changes are still seen.
                    var userRepository = container.Resolve<IUserRepository>();
                    // Each default parameter is a delegate, so its value is read from
                    // userRepository.User when an event is logged. With no user, the
                    // null-conditional reads yield null. card_colour becomes "none" when the
                    // colour is null or empty and is otherwise lower-cased, so "Gold" gives
                    // "gold".
                    return new GlobalParametersAnalyticsLogger(inner)
                    {
                        DefaultParameters =
                        {
                            ["AAID"] = () => userRepository.User?.AnalyticsId,
                            ["role"] = () => userRepository.User?.AnalyticsRole,
                            ["card_colour"] = () => string.IsNullOrEmpty(userRepository.User?.CardColour) ? "none" : userRepository.User?.CardColour?.ToLower(),
                            ["sso_id"] = () => userRepository.User?.SsoId,
                            ["cas_number"] = () => userRepository.User?.CasNumber,
                        }
                    };
                },
                AnalyticsDecoratorContainerName).SingleInstance();

            // Platform module must be last in case the platform module wants to override default the default type registrations (e.g. Localization, Threading, etc.)
            if (platformModule != null)
                builder.RegisterModule(platformModule);

            // Build fixes the set of registrations. The resulting container is the one every
            // resolver property and Create method reads.
            this._container = builder.Build();
        }

        /// <summary>
        /// Needs RegisterDependencies to have run and an ILocalize registration in the container.
        /// The culture reported by the localize service is applied to AppResources so resource
        /// lookups use it, then passed back to SetLocale so both stay on the same culture.
        /// </summary>
        public void SyncCulture()
        {
            var localizeService = _container.Resolve<ILocalize>();
            var cultureInfo = localizeService.GetCurrentCultureInfo();
            AppResources.Culture = cultureInfo;
            localizeService.SetLocale(cultureInfo);
        }

        #endregion
        #region Service factories

        /// <summary>
        /// Puts DegradedServicesLoggingHandler in front of a fresh handler from the factory, so
        /// requests made through the shared HttpClient pass through it first.
        /// </summary>
        HttpClient CreateHttpClient(Func<HttpMessageHandler> httpMessageHandlerFactory)
        {
            //This needs to be called for any IHandler that is required across all services besides the default one
            var secondaryHttpMessageHandler = new DegradedServicesLoggingHandler(httpMessageHandlerFactory());

            var handler = secondaryHttpMessageHandler;

            // The HttpClient is registered as a single instance, so this handler chain is created
            // only once per container.
            return new HttpClient(handler);
        }

        /// <summary>
        /// SsoUri, ClientId and ClientSecret are read from AppConfiguration.Current when the
        /// OAuthClient is first resolved, not when RegisterDependencies runs.
        /// </summary>
        OAuthClient CreateOAuthClient(Func<HttpMessageHandler> httpMessageHandlerFactory)
        {
            var discoveryClient  = new OAuthDiscoveryClient(AppConfiguration.Current.SsoUri, httpMessageHandlerFactory);
            var tokenClient      = new OAuthTokenClient(AppConfiguration.Current.ClientId, AppConfiguration.Current.ClientSecret, httpMessageHandlerFactory);
            var userInfoClient   = new OAuthUserInfoClient(httpMessageHandlerFactory);

            return new OAuthClient(discoveryClient, tokenClient, userInfoClient);
        }

        /// <summary>
        /// The parameter named httpMessageHandler is the factory delegate, and it is passed to the
        /// socket factory unchanged.
        /// </summary>
        IAuctionCentreCataloguesSocketFactory CreateAuctionCentreCataloguesSocketFactory(Func<HttpMessageHandler> httpMessageHandler, IComponentContext context)
        {
            var tokenRepository = context.Resolve<IOAuthTokenRepository>();
            // ResolveOptional returns null when no Api.ILogger is registered, so the socket
            // factory may be given a null logger.
            var logger          = context.ResolveOptional<Api.ILogger>();

            return new AuctionCentreCataloguesSocketFactory(tokenRepository, httpMessageHandler, logger);
        }

        /// <summary>
        /// Called from a single-instance registration, so the endpoint paths and discovery cache
        /// come from the configuration values present on first resolve.
        /// </summary>
        IUriResolver CreateUriResolver()
        {
            return new UriResolver
            (
                AppConfiguration.Current.DiscoveryEndpointPaths,
                AppConfiguration.Current.LiveOnlineDiscoveryCache
            );
        }

        #endregion
        #region Private methods

        /// <summary>
        /// Registers each view model as its concrete type with the default per-dependency lifetime,
        /// so every resolve builds a new instance. A view model reached through a Create method
        /// needs an entry here, because resolving an unregistered concrete type throws.
        /// </summary>
        private void RegisterViewModels(ContainerBuilder builder)
        {
            builder.RegisterType<SplashViewModel>();
            builder.RegisterType<LoginViewModel>();
            builder.RegisterType<NonTradeAccountViewModel>();
            builder.RegisterType<HomeViewModel>();
            builder.RegisterType<UpNextVehiclesViewModel>();
            builder.RegisterType<TrackedVehiclesViewModel>();
            builder.RegisterType<VehicleNoteViewModel>();
            builder.RegisterType<LotsWaitingViewModel>();
            builder.RegisterType<VehicleDetailsViewModel>();
            builder.RegisterType<VehiclePricesViewModel>();
            builder.RegisterType<OnboardingViewModel>();
            builder.RegisterType<BiometricEnrollmentViewModel>();
            builder.RegisterType<SearchVehicleViewModel>();
            builder.RegisterType<FacetedSearchViewModel>();
            builder.RegisterType<EditFiltersViewModel>();
            builder.RegisterType<MultiSelectFacetViewModel>();
            builder.RegisterType<CheckBoxFacetViewModel>();
            builder.RegisterType<RangeFacetViewModel>();
            builder.RegisterType<SingleSelectFacetViewModel>();
            builder.RegisterType<SearchResultsViewModel>();
            builder.RegisterType<VehicleImageGalleryViewModel>();
            builder.RegisterType<TabbedSearchViewModel>();
            builder.RegisterType<SavedSearchesViewModel>();
            builder.RegisterType<VersionAcknowledgementViewModel>();
            builder.RegisterType<LiveSaleViewModel>();
            builder.RegisterType<TermsAndConditionsViewModel>();
            builder.RegisterType<NonBuyerAccountViewModel>();
            builder.RegisterType<SaveSearchViewModel>();
            builder.RegisterType<AuctionCentreViewModel>();
            builder.RegisterType<RalteMexViewModel>();
            builder.RegisterType<AccountManagementViewModel>();
            builder.RegisterType<DeleteAccountViewModel>();
            builder.RegisterType<PurchasesViewModel>();
            builder.RegisterType<PurchaseDetailsViewModel>();
            builder.RegisterType<InvoiceDetailsViewModel>();
            builder.RegisterType<PaymentViewModel>();
            builder.RegisterType<PaymentDismissConfirmationViewModel>();
            builder.RegisterType<CollectionsViewModel>();
            builder.RegisterType<BookCollectionViewModel>();
            builder.RegisterType<CollectionMethodHelpViewModel>();
            builder.RegisterType<CancelCollectionBookingViewModel>();
            builder.RegisterType<TimeslotPickerViewModel>();
            builder.RegisterType<CollectionSummaryViewModel>();
            builder.RegisterType<BookingTimeElapsedViewModel>();
            builder.RegisterType<CancelBookingFlowViewModel>();
            builder.RegisterType<DeliveriesViewModel>();
            builder.RegisterType<BookDeliveryViewModel>();
            builder.RegisterType<AddressBookViewModel>();
            builder.RegisterType<SelectAddressViewModel>();
            builder.RegisterType<AddAddressViewModel>();
            builder.RegisterType<DeliverySummaryViewModel>();
            builder.RegisterType<ManageCollectionViewModel>();
            builder.RegisterType<DeliveryVehiclesViewModel>();
            builder.RegisterType<VehicleHpiSpecDetailsViewModel>();
            builder.RegisterType<HPISpecCheckOptionsRatingViewModel>();
            builder.RegisterType<ClaimsViewModel>();
            builder.RegisterType<ClaimDetailsViewModel>();
            // The filter, facet and radio-button view models below are the concrete targets of the
            // dispatching factories. Each one must stay registered here for its switch case to
            // resolve.
            builder.RegisterType<ClaimFiltersViewModel>();
            builder.RegisterType<ClaimsMultiSelectFacetViewModel>();
            builder.RegisterType<ClaimsGroupedMultiSelectFacetViewModel>();
            builder.RegisterType<ProxyBidsViewModel>();
            builder.RegisterType<ListingChangesViewModel>();
            builder.RegisterType<ProxyBidsFilterViewModel>();
            builder.RegisterType<ProxyBidsMultiselectFacetViewModel>();
            builder.RegisterType<ProxyBidsGroupedMultiselectFacetViewModel>();
            builder.RegisterType<ClaimsRadioButtonFacetViewModel>();
            builder.RegisterType<ProxyBidsRadioButtonFacetViewModel>();
            builder.RegisterType<ProvisionalBidsViewModel>();
            builder.RegisterType<BidsMenuViewModel>();
            builder.RegisterType<ProvisionalBidInfoViewModel>();
            builder.RegisterType<ProvisionalBidsFilterViewModel>();
            builder.RegisterType<UnderstandingProvisionalsViewModel>();
            builder.RegisterType<PurchasesFilterViewModel>();
            builder.RegisterType<PurchasesGroupedMultiSelectFacetViewModel>();
            builder.RegisterType<PurchasesMultiSelectFacetViewModel>();
            builder.RegisterType<PurchasesRadioButtonFacetViewModel>();
            builder.RegisterType<NotificationSettingsViewModel>();
            builder.RegisterType<NotificationUpNextFrequencyViewModel>();
            builder.RegisterType<UnderstandingNotificationsViewModel>();
            builder.RegisterType<HomeScreenViewModel>();
            builder.RegisterType<SundryInvoicesViewModel>();
            builder.RegisterType<SundryInvoiceDetailsViewModel>();
            builder.RegisterType<SundryInvoicesSortViewModel>();
            builder.RegisterType<EVBatteryGradeDetailsViewModel>();
        }

        #endregion
    }
}
