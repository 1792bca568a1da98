/*
 * Runs the live online sale screen. Setting Input creates the live sale service and the video
 * information service and subscribes to their events; every new set of lot details rebuilds
 * CellViewModels and moves the screen state to Opened. ViewDidLoad shows the terms screen, and
 * only OnTermsAndConditionsAccepted connects. Lost connections and failed lot fetches either
 * reconnect behind a snackbar or switch to the Error view, depending on the current state. Flags
 * for the message panel, video visibility, video playback and app backgrounding are combined to
 * time video watching, and lot counts and durations are logged when the screen closes or is
 * dismissed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.Data;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.ViewModels.LiveSale.Messages;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using RenleMex.BuyerApp.Core.Views.Navigation;
using Link = RenleMex.ApiClient.Data.Link;
using Image = RenleMex.BuyerApp.Api.Data.BuyerApi.Image;
using SaleState = RenleMex.BuyerApp.Api.Data.LiveOnlineApi.ConnectToSale.SaleState;

namespace RenleMex.BuyerApp.Core.ViewModels.LiveSale
{
	/// <summary>
	/// Passes itself as the listener when the images cell is created in
	/// ConfigureViewWithLiveInventoryDetails.
	/// </summary>
	public class LiveSaleViewModel : ViewModelBase,
									 VehicleDetailsImagesCellViewModel.IImageCellViewModelListener,
									 ISafeDisposable
	{
		/// <summary>
		/// Every navigation call goes through NavigationService?., so while it is null those
		/// navigations are skipped.
		/// </summary>
		public interface INavigationService :
			IVehicleDetailsReportNavigationService,
			IVehicleImageGalleryNavigationService,
			ITermsAndConditionsNavigationService
		{
			void Dismiss();
			void NavigateToNonBuyerAccount();
			void NavigateToEVDetails(EVBatteryGradeDetailsViewModel.Input input);
		}
		
		/// <summary>
		/// Used as the analytics state name, as the source name passed to the image gallery, and as
		/// the prefix of the console video-timing lines.
		/// </summary>
		private const string LiveSaleStateName = "LiveSale";
		private const string ViewMessagesActionName = "Message_clerk";

		public LiveSaleState LiveSaleViewState { get; } = new LiveSaleState();
		/// <summary>
		/// Holds the whole list of cells for the current lot; ConfigureViewWithLiveInventoryDetails
		/// replaces it with Reset each time lot details change.
		/// </summary>
		public SmartObservableCollection<ILiveSaleCellViewModel> CellViewModels { get; } = new SmartObservableCollection<ILiveSaleCellViewModel>();

		public LiveSaleViewModel(ILiveSaleServiceFactory liveSaleServiceFactory,
		                         IVideoInformationServiceFactory videoInformationServiceFactory,
		                         ITermsAndConditionsService termsAndConditionsService,
		                         IAnalyticsLogger analyticsLogger,
		                         ITaskDelayer taskDelayer,
		                         ICurrentTimeProvider currentTimeProvider,
		                         IAppConfiguration appConfiguration)
		{
			_analyticsLogger = analyticsLogger;
			_appConfiguration = appConfiguration;
			_liveSaleLogger = new LiveSaleLogger(_analyticsLogger);
			_liveSaleServiceFactory = liveSaleServiceFactory;
			_videoInformationServiceFactory = videoInformationServiceFactory;
			_termsAndConditionsService = termsAndConditionsService;
			_taskDelayer = taskDelayer;
			_currentTimeProvider = currentTimeProvider;
			// TotalTimeInSale counts from this moment, so time spent on the terms screen is
			// included.
			_saleOpenedTime = _currentTimeProvider.Now;
			
			// The bidding control reports bid failures through HandlePlaceBidException, which
			// shows the snackbar with a retry button.
			LiveSaleBiddingControlViewModel = new LiveSaleBiddingControlViewModel(
				taskDelayer,
				_liveSaleLogger,
				HandlePlaceBidException);
			
			LiveSaleMessagesViewModel = new LiveSaleMessagesViewModel(HideClerkMessages);

			CloseCommand = new RelayCommand(Close);
			// The snackbar button always reconnects, including when it is the retry button on a
			// place-bid error.
			SnackBarCommand = new RelayCommand(ReconnectToSale);
			ErrorViewRetryCommand = new RelayCommand(async () => { await OnRetryButtonPressed(); });
			MessagePreviewButtonCommand = new RelayCommand(ShowClerkMessages);
			BackPressedCommand = new RelayCommand(OnBackPressed);
			ToggleVideoCommand = new RelayCommand(ToggleVideo);
		}

		public void LogViewWillAppear()
		{
			_analyticsLogger.LogState(LiveSaleStateName, CreateSaleIdParameters());
		}

		private void LogViewMessagesAction()
		{
			_analyticsLogger.LogAction(ViewMessagesActionName, null, false);
		}

		#region Public Properties
		public INavigationService NavigationService { get; set; }
		
		public LiveSaleBiddingControlViewModel LiveSaleBiddingControlViewModel { get; }
		public LiveSaleMessagesViewModel LiveSaleMessagesViewModel { get; }

		/// <summary>
		/// Input must be set before ViewDidLoad or any connect, reconnect or disconnect, because
		/// the setter creates _liveSaleService and _videoInformationService.
		/// </summary>
		public LiveSaleViewInput Input
		{
			get => _input;
			set
			{
				_input = value;
				// The sale codes are given to the logger before the services exist, so every later
				// log call carries them.
				_liveSaleLogger.SaleCode = _input.SaleCode;
				_liveSaleLogger.LolSaleCode = _input.LolSaleCode;
				InitiateSaleService();
				InitiateVideoInformationService();
				FetchVideoInformationInBackground();
			}
		}

		public string SaleNameText => Input.SaleName;
		public string SaleLocationText => AppResources.OnlineOnlyText;
		public string LoadingText => AppResources.LiveSaleLoadingMessage;
		public string SaleEndedTitle => AppResources.LiveSaleEndedTitle;
		public string SaleEndedMessage => AppResources.LiveSaleEndedMessage;
		public string SaleEndedButtonTitle => AppResources.LiveSaleEndedButtonTitle;
		public string CloseClerkMessagesButtonTitle => AppResources.CloseClerkMessagesButtonTitle;
		public string ErrorViewMessage => AppResources.LiveSaleErrorViewMessage;
		public string MessagePreviewButtonTitle => AppResources.View;

		public bool ShouldScrollToTopWhenVehicleDetailsChanges => true;

		// SnackBar
		public bool ShouldDisplaySnackBarView
		{
			get => _shouldDisplaySnackBarView;
			set
			{
				Set(ref _shouldDisplaySnackBarView, value);
				if (value)
				{
					ShouldDisplayMessagePreview = false;
				}
			}
		}

		public string SnackBarMessage
		{
			get => _snackBarMessage;
			set => Set(ref _snackBarMessage, value);
		}

		public string SnackBarActionButtonTitle
		{
			get => _snackBarActionButtonTitle;
			set
			{
				// Set returns true only when the value actually changed, so the dependent
				// visibility property is raised only then.
				if (Set(ref _snackBarActionButtonTitle, value))
				{
					RaisePropertyChanged(nameof(ShouldDisplaySnackBarActionButton));
				}
			}
		}

		/// <summary>
		/// An empty title (as used while reconnecting) hides the action button.
		/// </summary>
		public bool ShouldDisplaySnackBarActionButton => !string.IsNullOrEmpty(SnackBarActionButtonTitle);

		// Message preview
		public bool ShouldDisplayMessagePreview
		{
			get => _shouldDisplayMessagePreview;
			set => Set(ref _shouldDisplayMessagePreview, value);
		}

		public string MessagePreviewText
		{
			get => _messagePreviewText;
			set => Set(ref _messagePreviewText, value);
		}

		public bool ShouldDisplayProxyBid
		{
			get => _shouldDisplayProxyBid;
			private set => Set(ref _shouldDisplayProxyBid, value);
		}

		public string ProxyBidLabelText { get; private set; }

		/// <summary>
		/// The side effects run on every set, even when the value is unchanged; opening logs the
		/// tap, scrolls the messages and hides the preview. Either way the watching state is
		/// re-evaluated, because an open panel counts as not watching.
		/// </summary>
		public bool ShouldDisplayMessages
		{
			get => _shouldDisplayMessages;
			private set
			{
				Set(ref _shouldDisplayMessages, value);
				if (value)
				{
					_liveSaleLogger.OnClerkMessagesButtonTapped();
					LiveSaleMessagesViewModel.InvokeScrollEvent();
					ShouldDisplayMessagePreview = false;
				}
				UpdateVideoWatchedProperty();
			}
		}
		
		/// <summary>
		/// Both video properties read the current images cell and are false before the first lot
		/// arrives.
		/// </summary>
		public bool IsVideoVisible => _imagesCellViewModel?.ShouldDisplayVideo ?? false;
		
		public bool IsVideoPlaying => _imagesCellViewModel?.VideoPlaying ?? false;
		
		public RelayCommand CloseCommand { get; }
		public RelayCommand SnackBarCommand { get; }
		public RelayCommand MessagePreviewButtonCommand { get; }
		public RelayCommand ErrorViewRetryCommand { get; }
		public RelayCommand BackPressedCommand { get; }
		public RelayCommand ToggleVideoCommand { get; }

		/// <summary>
		/// Changing this re-evaluates video watching, so time in the background is not counted.
		/// </summary>
		public bool IosApplicationInBackground
		{
			get => _iosApplicationInBackground;
			set {
				_iosApplicationInBackground = value;
				UpdateVideoWatchedProperty();
			}
		}

		public VideoInformationState VideoInformationState
		{
			get => _videoInformationState;
			set => Set(ref _videoInformationState, value);
		}

		public bool CanDisplayVideo => true;
		
		/// <summary>
		/// The error icon shows for any video information exception except
		/// ProviderNotSupportedException.
		/// </summary>
		public bool ShouldDisplayVideoErrorIcon =>
			VideoInformationState?.Exception != null && !(VideoInformationState?.Exception is ProviderNotSupportedException);

		/// <summary>
		/// The count is pushed into the vehicle information cell when one exists. Otherwise it is
		/// kept here and applied when ConfigureViewWithLiveInventoryDetails builds that cell.
		/// </summary>
		private int NewMessagesCount
		{
			get => _newMessagesCount;
			set
			{
				_newMessagesCount = value;
				var vehicleInfoCellViewModel =
					CellViewModels.FirstOrDefault(cell => cell.LiveSaleCellType == LiveSaleCellType.VehicleInfo)
					as LiveSaleVehicleInformationViewModel;
				if (vehicleInfoCellViewModel != null)
				{
					vehicleInfoCellViewModel.MessagesCount = value;
				}
			}
		}
		
		/// <summary>
		/// Whole seconds since construction, truncated. For example, opened at 10:00:00 and read at
		/// 10:02:30.7 gives 150.
		/// </summary>
		private int TotalTimeInSale => Math.Abs((int) (_currentTimeProvider.Now - _saleOpenedTime).TotalSeconds);
		#endregion

		#region SafeDispose
		/// <summary>
		/// Async void, so callers do not wait for the disconnect. Unsubscribing from the service
		/// events and the video subscription happens only when a sale service was created.
		/// </summary>
		public async void SafeDispose()
		{
			LiveSaleBiddingControlViewModel.SafeDispose();
			_imagesCellViewModel?.SafeDispose();

			if (_liveSaleService != null)
			{
				UnsubscribeFromLiveSaleServiceEvents();
				UnsubscribeFromVideoInformationService();
				await _liveSaleService.DisconnectAsync();
			}
		}
		#endregion

		#region View life cycle methods
		/// <summary>
		/// Shows the loading state until the first lot details switch it to Opened, or a failure
		/// switches it to Error.
		/// </summary>
		public async void ViewDidLoad()
		{
			LiveSaleViewState.CurrentState = LiveSaleState.State.Loading;
			await CheckTermsAndConditionsAndStartSaleAsync();
		}

		public void ViewWillAppear()
		{
			LogViewWillAppear();
		}

		public void OnTermsAndConditionsCancelled()
		{
			NavigationService?.Dismiss();
		}

		public void OnNonBuyerAccountAlertCancelled()
		{
			NavigationService?.Dismiss();
		}

		public async void OnTermsAndConditionsAccepted()
		{
			// WillEnterForeground checks this flag and reconnects only after the terms have been
			// accepted.
			_didAcceptTermsAndConditions = true;
			await ConnectToSaleAsync();
		}

		public void OnImageGalleryDismissed(int galleryPosition)
		{
			_imagesCellViewModel?.OnImageGalleryDismissed(galleryPosition);
		}
		#endregion

		#region Image selection methods
		public void OnImageTapped(VehicleDetailsImageViewModel tappedImageViewModel)
		{
			// IndexOf returns -1 when the tapped image is not in the current cell, and such taps
			// are ignored below.
			var imageIndex = _imagesCellViewModel.ImageViewModels.IndexOf(tappedImageViewModel);
			var images = _imagesCellViewModel.ImageViewModels.Select(vm => vm.Image).ToList();

			if (imageIndex >= 0)
			{
				_liveSaleLogger.OnImageTapped();
				NavigationService?.NavigateToImageGallery(new VehicleImageGalleryInput(
					LiveSaleStateName,
					imageIndex,
					images,
					new VehicleDetailsViewInput(_liveSaleService.LiveInventoryDetailsWithUserInformation)));
			}
		}

		public void OnImageSwiped(int imageIndex)
		{
			_liveSaleLogger.OnImageSwiped(imageIndex);
		}
		#endregion

		/// <summary>
		/// Logs the current lot before disconnecting. The background flag is set afterwards, which
		/// closes any running video-watch session.
		/// </summary>
		public async void DidEnterBackground()
		{
			_liveSaleLogger.OnAppPutInBackground(_liveSaleService.FetchingVehicleDetailsInProgress, _liveSaleService.LotId, _liveSaleService.LiveInventoryDetailsWithUserInformation);
			
			await _liveSaleService.DisconnectAsync();

			IosApplicationInBackground = true;
		}

		public void WillEnterForeground()
		{
			// Before acceptance the terms screen is still pending, so there is no connection to
			// restore.
			if (_didAcceptTermsAndConditions)
			{
				ReconnectToSale();								
			}

			IosApplicationInBackground = false;
		}

		public void OnScreenDismissed()
		{
			// The current watch session is closed first so its seconds are included in the logged
			// total.
			SetIsUserWatchingVideo(false);
			_liveSaleLogger.OnScreenDismissed(_liveSaleService.FetchingVehicleDetailsInProgress, _liveSaleService.LotId, _liveSaleService.LiveInventoryDetailsWithUserInformation, _numberOfLotsViewed, TotalTimeInSale, _totalTimeWatchingVideo);
		}

		#region Sale initialization
		private void InitiateSaleService()
		{
			// An existing service is reused. The bidding and message view models get the same
			// instance so all three observe one connection.
			_liveSaleService = _liveSaleService ?? _liveSaleServiceFactory.CreateLiveSaleService(Input.LolSaleCode);
			LiveSaleBiddingControlViewModel.LiveSaleService = _liveSaleService;
			LiveSaleMessagesViewModel.LiveSaleService = _liveSaleService;
			SubscribeToLiveSaleServiceEvents();
		}

		private void InitiateVideoInformationService()
		{
			_videoInformationService = _videoInformationService ?? _videoInformationServiceFactory.CreateVideoInformationService(Input.LolSaleCode);
			SubscribeToVideoInformationService();
		}
		#endregion

		#region Terms And Conditions Methods
		/// <summary>
		/// Connecting does not happen here; it waits for OnTermsAndConditionsAccepted, or for the
		/// cancel path that dismisses the screen.
		/// </summary>
		private async Task CheckTermsAndConditionsAndStartSaleAsync()
		{
			//Adding this await call fixes an animation stuttering issue with the custom list view. We should not remove it.
			await _taskDelayer.Delay(TimeSpan.FromMilliseconds(500));
			NavigationService?.NavigateToTermsAndConditions(new TermsAndConditionsViewInput(_appConfiguration.LiveSaleTermsAndConditionsLink));
		}
		#endregion

		#region Retry View Methods
		private async Task OnRetryButtonPressed()
		{
			LiveSaleViewState.CurrentState = LiveSaleState.State.Loading;
			await ConnectToSaleAsync();
		}
		#endregion

		#region Networking
		/// <summary>
		/// Returns null on cancellation or an API error; only the API error also switches the view
		/// to Error.
		/// </summary>
		private async Task<TermsAndConditionsStatus> FetchTermsAndConditionsStatusAsync()
		{
			try
			{
				return await _termsAndConditionsService.FetchTermsAndConditionsStatusAsync(_termsAndConditionsCancellationTokenSource.Token);
			}
			catch (RequestCanceledDueToNoReauthException)
			{
			}
			catch (OperationCanceledException)
			{
			} catch (ApiException)
			{
				LiveSaleViewState.CurrentState = LiveSaleState.State.Error;
			}
			return null;
		}

		/// <summary>
		/// A successful connect leaves the state alone; Opened is set only when lot details arrive.
		/// A non-bidder account leads to the non-buyer navigation, and any other failure to the
		/// Error view.
		/// </summary>
		private async Task ConnectToSaleAsync()
		{
			try
			{
				await _liveSaleService.ConnectAsync();
			}
			catch (LiveOnlineUserIsNotBidderException)
			{
				NavigationService?.NavigateToNonBuyerAccount();
			}
			catch (Exception)
			{
				LiveSaleViewState.CurrentState = LiveSaleState.State.Error;
			}
		}
		#endregion
		
		/// <summary>
		/// Clears the old state first. The service is asked to update with null, and the result
		/// arrives through the subscription made in SubscribeToVideoInformationService.
		/// </summary>
		private async void FetchVideoInformationInBackground()
		{
			VideoInformationState = null;
			await _videoInformationService.UpdateVideoInformationAsync(null);
		}

		#region UpdateUI
		private void SubscribeToLiveSaleServiceEvents()
		{
			_liveSaleService.PropertyChanged += OnLiveSaleServicePropertyChanged;
			_liveSaleService.ConnectionLost += OnConnectionLost;
			_liveSaleService.LotEnded += OnLotEnded;
			_liveSaleService.LotDetailsFailed += OnLotDetailsFailed;
			_liveSaleService.MessageReceived += OnLiveSaleClerkMessageReceived;
		}

		private void UnsubscribeFromLiveSaleServiceEvents()
		{
			_liveSaleService.PropertyChanged -= OnLiveSaleServicePropertyChanged;
			_liveSaleService.ConnectionLost -= OnConnectionLost;
			_liveSaleService.LotEnded -= OnLotEnded;
			_liveSaleService.LotDetailsFailed -= OnLotDetailsFailed;
			_liveSaleService.MessageReceived -= OnLiveSaleClerkMessageReceived;
		}

		private void SubscribeToVideoInformationService()
		{
			// Each state pushed by the observable replaces VideoInformationState, which raises its
			// change notification.
			_videoInformationSubscription = _videoInformationService.VideoInformationObservable
				.Subscribe(state => VideoInformationState = state);
		}
		
		private void UnsubscribeFromVideoInformationService()
		{
			_videoInformationSubscription?.Dispose();
		}
		/// <summary>
		/// A failure during the initial load shows the error view. In any other state except Error
		/// it triggers a snackbar reconnect; once in Error it stays there.
		/// </summary>
		private void OnLotDetailsFailed(object sender, EventArgs e)
		{
			if (LiveSaleViewState.CurrentState == LiveSaleState.State.Loading)
			{
				LiveSaleViewState.CurrentState = LiveSaleState.State.Error;
			}
			else if (LiveSaleViewState.CurrentState != LiveSaleState.State.Error)
			{
				ReconnectToSale();
			}
		}

		private void OnConnectionLost(object sender, ConnectionLostEventArgs e)
		{
			// Only an open sale is reconnected in place. Loss while loading, closed or already in
			// error goes to the Error view.
			if (LiveSaleViewState.CurrentState == LiveSaleState.State.Opened)
			{
				ReconnectToSale();
			}
			else
			{
				LiveSaleViewState.CurrentState = LiveSaleState.State.Error;
			}
		}

		private async void OnLiveSaleClerkMessageReceived(object sender, MessageReceivedEventArgs e)
		{
			// Messages are counted only while the panel is closed. The preview is skipped while
			// the snackbar shows, but the count still grows.
			if (!ShouldDisplayMessages)
			{
				NewMessagesCount += 1;
				if (ShouldDisplaySnackBarView)
				{
					return;
				}
				
				MessagePreviewText = e.LiveOnlineMessage.MessageContent ?? AppResources.MessagePreviewDefaultText;
				
				// Cancelling the previous timer keeps the preview up for 5 seconds after the
				// latest message. For messages at t=0 and t=3, the preview hides at t=8.
				_hideMessagePreviewCancellationTokenSource?.Cancel();
				_hideMessagePreviewCancellationTokenSource = new CancellationTokenSource();
				ShouldDisplayMessagePreview = true;
				try {
					await _taskDelayer.Delay(TimeSpan.FromSeconds(5), _hideMessagePreviewCancellationTokenSource.Token);
					ShouldDisplayMessagePreview = false;
				}
				catch (OperationCanceledException) { }
			}
		}

		/// <summary>
		/// The snackbar first shows the reconnect message with no action button, and it is hidden
		/// only after ConnectAsync succeeds. A failure shows the lost-connection snackbar, whose
		/// Try Again button calls this method again through SnackBarCommand.
		/// </summary>
		private async void ReconnectToSale()
		{
			try
			{
				SnackBarMessage = AppResources.LiveSaleReconnectionMessage;
				SnackBarActionButtonTitle = string.Empty;
				ShouldDisplaySnackBarView = true;
				await _liveSaleService.ConnectAsync();
				ShouldDisplaySnackBarView = false;
			}
			catch (LiveOnlineUserIsNotBidderException)
			{
				NavigationService?.NavigateToNonBuyerAccount();
			}
			catch (Exception)
			{
				DisplayConnectionLostSnackBar();
			}
		}

		private void HandlePlaceBidException()
		{
			SnackBarMessage = AppResources.LiveSalePlaceBidErrorText;
			SnackBarActionButtonTitle = AppResources.LiveSalePlaceBidErrorRetryButtonText;
			ShouldDisplaySnackBarView = true;
		}

		private void DisplayConnectionLostSnackBar()
		{
			SnackBarMessage = AppResources.LiveSaleLostConnectionMessage;
			SnackBarActionButtonTitle = AppResources.TryAgain;
			ShouldDisplaySnackBarView = true;
		}

		/// <summary>
		/// Each branch checks its own property name independently, so one notification can match at
		/// most one branch apart from the shared details check.
		/// </summary>
		private void OnLiveSaleServicePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (_liveSaleService.LiveInventoryDetailsWithUserInformation != null &&
			    e.PropertyName == nameof(_liveSaleService.LiveInventoryDetailsWithUserInformation))
			{
				_liveSaleLogger.OnInventoryDetailsChanged(_liveSaleService.LiveInventoryDetailsWithUserInformation);
				// The new lot starts out marked as viewed if the video is already being watched
				// when the lot changes.
				_numberOfLotsViewed += 1;
				_videoViewedForCurrentLot = _isUserWatchingVideo;
				ConfigureViewWithLiveInventoryDetails(_liveSaleService.LiveInventoryDetailsWithUserInformation);
			}

			if (e.PropertyName == nameof(_liveSaleService.SaleState) &&
			    _liveSaleService.SaleState == SaleState.Closed)
			{
				LiveSaleViewState.CurrentState = LiveSaleState.State.Closed;
			}

			if (e.PropertyName == nameof(_liveSaleService.FetchingVehicleDetailsInProgress) &&
			    _liveSaleService.FetchingVehicleDetailsInProgress)
			{
				_imagesCellViewModel?.OnFetchNextVehicleDetails();
			}

			if (e.PropertyName == nameof(_liveSaleService.ProxyBid))
			{
				// The proxy amount is divided by 100 before formatting; for example, 250000
				// becomes 2500. No proxy bid gives a null label, which hides the proxy bid view.
				ProxyBidLabelText = _liveSaleService.ProxyBid != null
					? string.Format(AppResources.CurrentLotProxyBidText, MoneyAmountFormatter.FormatMoneyAmount((decimal) (_liveSaleService.ProxyBid.Amount / 100)))
					: null;
				// ProxyBidLabelText has a plain auto-property setter, so its change is raised by
				// hand.
				RaisePropertyChanged(nameof(ProxyBidLabelText));
				ShouldDisplayProxyBid = !string.IsNullOrEmpty(ProxyBidLabelText);
			}

			if (e.PropertyName == nameof(_liveSaleService.VideoInformation))
			{
				// The returned task is not awaited; results come back through the video
				// information subscription.
				_videoInformationService.UpdateVideoInformationAsync(_liveSaleService.VideoInformation);
			}
		}

		private void OnLotEnded(object sender, LotEndedEventArgs e)
		{
			// Reports whether the video was watched at any point during the lot that just ended.
			_liveSaleLogger.OnLotEnded(e.LotEndedInformation, _videoViewedForCurrentLot);
		}

		private void ConfigureViewWithLiveInventoryDetails(LiveInventoryDetailsWithUserInformation details)
		{
			var vehicleDetailsViewInput = new VehicleDetailsViewInput(details);
			LiveSaleViewState.CurrentState = LiveSaleState.State.Opened;

			var viewModels = new List<ILiveSaleCellViewModel>();

			// The old cell is detached and disposed so it no longer drives the video-watch
			// tracking.
			if (_imagesCellViewModel != null)
			{
				_imagesCellViewModel.PropertyChanged -= OnPropertyChangedForImagesCell;
				_imagesCellViewModel.SafeDispose();
			}
			// IsVideoVisible and IsVideoPlaying are read as arguments before the assignment, so
			// the new cell starts from the old cell's video state. With no old cell, both are
			// false.
			viewModels.Add(_imagesCellViewModel = VehicleDetailsImagesCellViewModel.CreateForLiveSale(
				vehicleDetailsViewInput,
				_analyticsLogger,
				IsVideoVisible,
				IsVideoPlaying,
				_videoInformationService,
				this));
			
			_imagesCellViewModel.AddImages(details.LiveInventoryDetails.Images);
			_imagesCellViewModel.PropertyChanged += OnPropertyChangedForImagesCell;

			// The vehicle information cell carries the unread count held so far, and its messages
			// action opens the clerk panel.
			viewModels.Add(new LiveSaleVehicleInformationViewModel(vehicleDetailsViewInput, ShowClerkMessages, vehicleDetailsViewInput.IsTracked)
			{
				MessagesCount = NewMessagesCount
			});
			
			viewModels.Add(new LiveSaleVehicleActionsCellViewModel(vehicleDetailsViewInput,
				   MechanicalReportTapped,
				   ConditionReportTapped,
				   EVBatteryGradeTapped)
			{
				ReportLinks = details.LiveInventoryDetails.ReportUrls
			});
			viewModels.Add(new VehicleDetailsSaleInformationCellViewModel(details.LiveInventoryDetails.LocalSaleName, details.LiveInventoryDetails.LocalSaleLocation));

			// The notes cell is added only when the lot has a note, so the cell count varies
			// between lots.
			if (!string.IsNullOrEmpty(vehicleDetailsViewInput.Note))
			{
				viewModels.Add(new LiveSaleNotesCellViewModel(vehicleDetailsViewInput));
			}

			viewModels.Add(new VehicleDetailsItemsCellViewModel(details.LiveInventoryDetails.VehicleDescriptionItems));
			viewModels.Add(new VehicleDetailsEquipmentCellViewModel(details.LiveInventoryDetails.Equipment));
			
			// All cells are swapped in one Reset, in the order images, vehicle information,
			// actions, sale information, optional notes, items, equipment.
			CellViewModels.Reset(viewModels);
		}

		private void MechanicalReportTapped(Link mechanicalReportLink)
		{
			_liveSaleLogger.OnMechanicalReportTapped();
			NavigationService?.NavigateToReport(new VehicleDetailsReportViewInput(new Uri(mechanicalReportLink.Href)));
		}

		private void ConditionReportTapped(Link conditionReportLink)
		{
			_liveSaleLogger.OnConditionReportTapped();
			NavigationService?.NavigateToReport(new VehicleDetailsReportViewInput(new Uri(conditionReportLink.Href)));
		}

		private void EVBatteryGradeTapped(decimal? vehicleScore, Link link)
		{
			var details = _liveSaleService.LiveInventoryDetailsWithUserInformation.LiveInventoryDetails;
			var mechanicalReportUrl = details.ReportUrls?.FirstOrDefault(s => s.IsMechanicalLink());
			// The tap is logged before the score check, so taps without a score are still counted.
			_liveSaleLogger.OnBatteryReportTapped();
			
			if (!vehicleScore.HasValue)
			{
				return; //The button should only be visible when the vehicle score is there, so added a safety check here.
			}
			
			NavigationService?.NavigateToEVDetails(new EVBatteryGradeDetailsViewModel.Input
			{
				VehicleType = details.VehicleType,
				RegistrationNumber = details.Vrm,
				ConditionReportGrade = details.CosmeticGrade?.ToString(),
				SaleCode = details.SaleCode,
				LotNumber = details.LotNumber,
				AnalyticsMechReportCombo = details.Assessment?.GetAnalyticsColor(mechanicalReportUrl),
				VehicleScore = vehicleScore.Value,
				ReportLink = link,
			});
		}

		/// <summary>
		/// Opening the panel resets the unread count, and that setter pushes zero into the vehicle
		/// information cell.
		/// </summary>
		private void ShowClerkMessages()
		{
			ShouldDisplayMessages = true;
			NewMessagesCount = 0;
		}

		private void HideClerkMessages()
		{
			ShouldDisplayMessages = false;
		}

		/// <summary>
		/// The watch session is closed before logging so the totals are complete. Cancelling the
		/// terms token is permanent because that source is never recreated.
		/// </summary>
		private void Close()
		{
			SetIsUserWatchingVideo(false);
			_liveSaleLogger.OnClose(_numberOfLotsViewed, TotalTimeInSale, _totalTimeWatchingVideo);
			_termsAndConditionsCancellationTokenSource.Cancel();
			SafeDispose();
			NavigationService?.Dismiss();
		}

		/// <summary>
		/// Back closes the message panel first and only closes the screen when the panel is already
		/// hidden.
		/// </summary>
		private void OnBackPressed()
		{
			if (ShouldDisplayMessages)
			{
				ShouldDisplayMessages = false;
			}
			else
			{
				Close();
			}
		}

		private void UpdateVideoWatchedProperty()
		{
			// Watching requires the video to be playing and visible, the message panel closed and
			// the app in the foreground.
			bool isUserWatchingVideo = IsVideoPlaying && IsVideoVisible && !ShouldDisplayMessages && !IosApplicationInBackground;
			SetIsUserWatchingVideo(isUserWatchingVideo);
		}

		/// <summary>
		/// Only transitions have an effect. Starting records the time and marks the lot as viewed;
		/// stopping adds whole seconds to the total. For example, a start at 12:00:05 and a stop at
		/// 12:00:47.9 add 42 seconds.
		/// </summary>
		private void SetIsUserWatchingVideo(bool isUserWatchingVideo)
		{
			if (_isUserWatchingVideo == isUserWatchingVideo)
			{
				return;
			}

			_isUserWatchingVideo = isUserWatchingVideo;
				
			if (isUserWatchingVideo)
			{
				_currentVideoSessionStartTime = _currentTimeProvider.Now;
				_videoViewedForCurrentLot = true;
				Console.WriteLine($"{LiveSaleStateName}Vid: Started watching video");
			}
			else
			{
				var secondsSinceLastStart = Math.Abs((int) (_currentTimeProvider.Now - _currentVideoSessionStartTime).TotalSeconds);
				_totalTimeWatchingVideo += secondsSinceLastStart;
					
				Console.WriteLine($"{LiveSaleStateName}Vid: Stopped watching after {secondsSinceLastStart} seconds." +
					$"\nTotal watched: {_totalTimeWatchingVideo} seconds.");
			}
		}
		
		private void ToggleVideo()
		{
			_imagesCellViewModel?.ToggleVideo();
			// The images cell's own change notification also re-evaluates watching through
			// OnPropertyChangedForImagesCell.
			RaisePropertyChanged(nameof(IsVideoVisible));
		}

		private void OnPropertyChangedForImagesCell(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(VehicleDetailsImagesCellViewModel.VideoPlaying) || e.PropertyName == nameof(VehicleDetailsImagesCellViewModel.ShouldDisplayVideo))
			{
				UpdateVideoWatchedProperty();
			}
			
			if (e.PropertyName == nameof(VehicleDetailsImagesCellViewModel.ShouldDisplayVideo))
			{
				// Logs the new visibility together with the current lot so the event can be
				// matched to a lot.
				_liveSaleLogger.OnVideoVisibilityUpdated(IsVideoVisible, _liveSaleService.FetchingVehicleDetailsInProgress, _liveSaleService.LotId, _liveSaleService.LiveInventoryDetailsWithUserInformation);
			}
		}
		#endregion

		#region Analytics

		private Dictionary<string, string> CreateSaleIdParameters()
		{
			// These keys identify the sale in the analytics state logged by LogViewWillAppear.
			return new Dictionary<string, string>
						   {
							   { "peepSaleID", Input.SaleCode },
							   { "lolSaleID", Input.LolSaleCode }
						   };
		}
		#endregion

		#region Private Fields
		private DateTime _saleOpenedTime;
		
		private DateTime _currentVideoSessionStartTime;
		/// <summary>
		/// Total whole seconds of video watched, across all lots, since the screen opened.
		/// </summary>
		private int _totalTimeWatchingVideo;
		
		private bool _iosApplicationInBackground;
		private bool _isUserWatchingVideo;
		/// <summary>
		/// Reset at each lot change and set when watching starts; read by OnLotEnded.
		/// </summary>
		private bool _videoViewedForCurrentLot;
		/// <summary>
		/// Counts every non-null lot details change, including the first.
		/// </summary>
		private int _numberOfLotsViewed;
		
		private readonly ILiveSaleServiceFactory _liveSaleServiceFactory;
		private readonly IVideoInformationServiceFactory _videoInformationServiceFactory;
		private readonly ITermsAndConditionsService _termsAndConditionsService;
		private readonly IAnalyticsLogger _analyticsLogger;
		private readonly IAppConfiguration _appConfiguration;
		private readonly ICurrentTimeProvider _currentTimeProvider;
		private readonly LiveSaleLogger _liveSaleLogger;

		private ILiveSaleService _liveSaleService;
		private IVideoInformationService _videoInformationService;
		private IDisposable _videoInformationSubscription;
		private LiveSaleViewInput _input;
		private VehicleDetailsImagesCellViewModel _imagesCellViewModel;
		private VideoInformationState _videoInformationState;

		private bool _shouldDisplayMessages;
		private bool _shouldDisplaySnackBarView;
		private string _snackBarMessage;
		private string _snackBarActionButtonTitle;
		private int _newMessagesCount;
		private bool _shouldDisplayMessagePreview;
		private string _messagePreviewText;
		private bool _shouldDisplayProxyBid;
		private bool _didAcceptTermsAndConditions;

		private readonly ITaskDelayer _taskDelayer;
		/// <summary>
		/// Replaced for each incoming message so that only the latest preview timer can hide the
		/// preview.
		/// </summary>
		private CancellationTokenSource _hideMessagePreviewCancellationTokenSource;
		/// <summary>
		/// Created once with the view model and cancelled only in Close.
		/// </summary>
		private readonly CancellationTokenSource _termsAndConditionsCancellationTokenSource = new CancellationTokenSource();
		#endregion
	}
}
