/*
 * Handles the vehicle details screen's lifecycle and its taps. View callbacks log analytics, and
 * ViewWillAppear loads the inventory details once; the loaded details then fill each section and
 * choose either the bid/buy-now section or the proxy-bidding section. Tap handlers build input
 * objects from the loaded details or the screen input and pass them to the navigation service. A
 * cancellation token source is created for each fetch and cancelled when the view disappears; a
 * cancelled fetch leaves InventoryDetails null, so the next appearance fetches again. SafeDispose
 * removes the note and proxy-bid event handlers, and those handlers act only for events whose
 * registration number matches this screen's input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RenleMex.ApiClient;
using RenleMex.ApiClient.Data;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Core.ViewModels.ProxyBids;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails.Bidding;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Core.Views.Navigation;
using GalaSoft.MvvmLight;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Attachment = Microsoft.AppCenter.Crashes.ErrorAttachmentLog;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails
{
	public partial class VehicleDetailsViewModel : ViewModelBase, ISafeDisposable, BidConfirmationViewModel.IBidConfirmationListener, OpenInvoiceViewModel.IViewInvoiceViewModelListener, EnterLiveSaleViewModel.IEnterLiveSaleViewModelListener, BidNowConfirmationViewModel.IBidNowConfirmationViewModelListener, BuyNowConfirmationViewModel.IBuyNowSuccessListener
	{
		/// <summary>
		/// Uses the lot source carried by the input; when the input has none, falls back to the
		/// analytics logger's previous state.
		/// </summary>
		private string AnalyticsLotSource => _input.AnalyticsLotSource ?? _analyticsLogger.PreviousState;

		public void OnEnterLiveSaleTapped()
		{
			LogEnterSale(InventoryDetails);
			// Reads the sale details of the loaded inventory, so this needs InventoryDetails to be
			// set.
			var input = new LiveSaleViewInput
			{
				SaleCode = InventoryDetails.SaleDetails.SaleCode,
				LolSaleCode = InventoryDetails.SaleDetails.LolSaleCode,
				SaleName = InventoryDetails.SaleDetails.SaleTypeName,
				SaleLocation = InventoryDetails.SaleDetails.SaleLocation,
				HallName = InventoryDetails.SaleDetails.HallName,
			};

			NavigationService.NavigateToLiveSale(input);
		}

		public void OnInvoiceCtaTapped()
		{
			LogViewInvoiceTappedAction();

			// Every invoice field comes from Input, not from the loaded inventory details.
			var input = new InvoiceDetailsViewModel.Input
			{
				Invoice = Input.Invoice,
				InvoiceType = Input.InvoiceType,
				InvoiceTypeRaw = Input.InvoiceTypeRaw,
				Vrm = Input.RegistrationNumber,
				VehicleType = Input.VehicleType,
				SaleCode = Input.SaleCode,
				LotNumber = Input.LotNumber,
				DeliveryStatus = Input.DeliveryStatus,
				IsCentralOffsiteLocation = Input.IsCentralOffsiteLocation,
				SaleResultItemIdentifier = Input.SaleResultItemIdentifier,
				Location = Input.LocalSaleLocation,
				SaleDate = Input.SaleDate
			};

			NavigationService.NavigateToInvoiceDetails(input);
		}

		public void OnVehicleDetailsClosed()
		{
			LogVehicleDetailsClosed();
		}

		/// <summary>
		/// Unsubscribes the four handlers attached to the notes and bidding services, so that those
		/// services no longer hold or call back into this view model once the screen is gone.
		/// </summary>
		public void SafeDispose()
		{
			_notesService.NoteUpdated -= NoteUpdated;
			_biddingService.UpdateProxyBidSuccessfullyEvent -= OnUpdateProxyBidSuccessfullyEventTriggered;
			_biddingService.DeleteProxyBidSuccessfullyEvent -= OnDeleteProxyBidSuccessfullyEventTriggered;
			_biddingService.ProxyBidConfirmedEvent -= OnProxyBidConfirmedExternally;
		}

		public void ViewDidLoad()
		{
			LogLotViewAction();
		}

		public async Task ViewWillAppear()
		{
			LogViewWillAppear();
			// The fetch does nothing when details are already loaded, so coming back to the screen
			// does not reload them.
			await FetchInventoryDetailsIfNeededAsync();
		}

		public void ViewWillDisappear()
		{
			// Cancelling the token makes an in-flight fetch throw OperationCanceledException,
			// which the fetch catches and then clears InventoryDetails. The null-conditional
			// covers the case where no fetch has started yet.
			_cancellationTokenSource?.Cancel();
		}

		public async Task OnSuspendedBidConfirmation()
		{
			// Passes the default token, so ViewWillDisappear cannot cancel this reload; the string
			// labels the trigger, as "initial_loading" does for the first load.
			var proxyBiddingInfo = await LoadProxyBiddingInfo(InventoryDetails, default, "suspended_bid_confirmation");
			_proxyBiddingInfo = proxyBiddingInfo;
			ShouldDisplaySuspendedBidsBanner = HasSuspendedBid;
			NavigationService?.ShowProxyBidModifiedSnackbar(SuspendedBidConfirmedSnackbarText);
		}

		public void OnImageGalleryDismissed(int currentIndex)
		{
			DismissImageGallery(currentIndex);
		}

		/// <summary>
		/// Modifications other than Update and Delete show no snackbar, but the suspended-bid
		/// banner is hidden in every case.
		/// </summary>
		public void OnProxyBidModified(ProxyBidModification modification)
		{
			switch (modification)
			{
				case ProxyBidModification.Update:
					NavigationService?.ShowProxyBidModifiedSnackbar(AppResources.ProxyBidUpdatedSnackbarMessage);
					break;
				case ProxyBidModification.Delete:
					NavigationService?.ShowProxyBidModifiedSnackbar(AppResources.ProxyBidDeletedSnackbarMessage);
					break;
			}

			ShouldDisplaySuspendedBidsBanner = false;
		}

		/// <summary>
		/// The live-sale view takes priority and returns early. Otherwise the invoice view opens if
		/// there is an invoice, and the state is then set to NoContent whether or not an invoice
		/// view was opened.
		/// </summary>
		public void OpenDefaultBiddingInfoView()
		{
			if (InventoryDetails.IsInPublishedLolSaleToday)
			{
				BiddingInfoViewModel.OpenLiveSaleView(new EnterLiveSaleViewModel(this));
				return;
			}

			if (Input.Invoice is not null)
			{
				// The invoice counts as payable only when its type allows payment and it also
				// carries an open-banking payment link.
				var isPayable = Input.InvoiceType.AllowsPayment() && Input.Invoice.OpenBankingPaymentLink != null;
				BiddingInfoViewModel.OpenInvoiceView(new OpenInvoiceViewModel(this, isPayable));
			}

			BiddingInfoViewModel.ViewState.CurrentState = ViewState.State.NoContent;
		}

		public void OnBuyNowSuccess()
		{
			HasPurchasedWithBuyNow = true;
		}

		/// <summary>
		/// Runs on the dispatcher; the registration-number check ignores confirmations for other
		/// vehicles.
		/// </summary>
		private void OnProxyBidConfirmedExternally(object sender, ProxyBidConfirmedArgs e)
		{
			_dispatcher.Dispatch(() =>
			{
				if (e.RegistrationNumber == _input.RegistrationNumber)
				{
					ShouldDisplaySuspendedBidsBanner = false;
				}
			});
		}

		private void OnUpdateProxyBidSuccessfullyEventTriggered(object sender, ProxyBidUpdateArgs e)
		{
			_dispatcher.Dispatch(() =>
			{
				if (e.RegistrationNumber == _input.RegistrationNumber)
				{
					ShouldDisplaySuspendedBidsBanner = false;
				}
			});
		}

		private void OnDeleteProxyBidSuccessfullyEventTriggered(object sender, ProxyBidUpdateArgs e)
		{
			_dispatcher.Dispatch(() =>
			{
				if (e.RegistrationNumber == _input.RegistrationNumber)
				{
					ShouldDisplaySuspendedBidsBanner = false;
				}
			});
		}

		/// <summary>
		/// Uses only the screen input, so the header can be shown before the inventory details
		/// arrive.
		/// </summary>
		private void ConfigureViewWithVehicleDetailsViewInput()
		{
			HeaderRightLabelRegularText = _input.SaleLocation;
			HeaderRightLabelMediumText = _input.HallName;
			HeaderLeftLabelText = FormatHeaderLeftLabel();
		}

		private async void OnRetryPressed()
		{
			await FetchInventoryDetailsIfNeededAsync();
		}

		/// <summary>
		/// Expects _proxyBiddingInfo and its ProxyBid to be loaded. The listing-changes screen
		/// opens with its edit-bid button hidden.
		/// </summary>
		private void OnViewChangesPressed()
		{
			LogSuspendedViewBid();
			var input = new ListingChangesViewModel.Input
			{
				ProxyBidPrice = _proxyBiddingInfo.ProxyBid.Amount,
				CurrencyCode = _proxyBiddingInfo.ProxyBid.CurrencyCode,
				RegistrationNumber = _input.RegistrationNumber,
				SaleCode = _input.SaleCode,
				ExpiryDate = _proxyBiddingInfo.ProxyBid.ExpiryDate,
				SignificantFields = InventoryDetails.VehicleDetails.SignificantFields,
				Changes = _proxyBiddingInfo.ProxyBid.SignificantFields.Changes,
				ShouldDisplayEditBidButton = false
			};
			NavigationService?.NavigateToListingChanges(input);
		}

		/// <summary>
		/// Guarded on InventoryDetails being null, so repeated appearances or retries after a
		/// successful load make no request.
		/// </summary>
		private async Task FetchInventoryDetailsIfNeededAsync()
		{
			if (InventoryDetails == null)
			{
				try
				{
					ViewState.CurrentState = ViewState.State.Loading;
					// A new source replaces the previous one on each attempt, and
					// ViewWillDisappear cancels only the latest one.
					_cancellationTokenSource = new CancellationTokenSource();
					// A direct details URL is preferred; without one, the lookup uses the
					// registration number, inventory id and bid timestamp.
					if (_input.InventoryDetailsUrl is not null)
					{
						InventoryDetails = await _inventoryDetailsService.FetchInventoryDetailsAsync(_input.InventoryDetailsUrl, _cancellationTokenSource.Token);
					}
					else
					{
						InventoryDetails = await _inventoryDetailsService.FetchInventoryDetailsByRegistrationNumberAsync(_input.RegistrationNumber, _input.InventoryId, _input.BidTimestamp, _cancellationTokenSource.Token);
					}
					
					await UpdateViewWithInventoryDetails();

					// The scroll to the edit-bid control runs after the sections are built, and
					// only when proxy-bidding content is present.
					if (_input.ShouldEditProxy && ProxyBiddingViewState.HasContent)
					{
						NavigationService?.ScrollToBiddingSectionAndOpenEditBidControl();
					}

					if (!InventoryDetails.HasBiddingInfoUrl && !InventoryDetails.HasProxyBiddingInfoUrl)
					{
						ViewState.CurrentState = ViewState.State.Content;
					}
					// Unlike OpenDefaultBiddingInfoView, this skips the live-sale view when the
					// page is post-sale.
					if (InventoryDetails.IsInPublishedLolSaleToday && !IsVdpPostSale)
					{
						BiddingInfoViewModel.OpenLiveSaleView(new EnterLiveSaleViewModel(this));
					}
					if (Input.Invoice is not null)
					{
						var isPayable = Input.InvoiceType.AllowsPayment() && Input.Invoice.OpenBankingPaymentLink != null;
						BiddingInfoViewModel.OpenInvoiceView(new OpenInvoiceViewModel(this, isPayable));
					}
				}
				catch (ApiResponseException ex) when ((int)ex.HttpResponse.StatusCode == 404)
				{
					// A 404 response shows the vehicle-not-found variant of the error view.
					// ErrorViewTitle is raised by name so the bound title picks up the new flag.
					ShouldDisplayVehicleNotFoundError = true;
					RaisePropertyChanged("ErrorViewTitle");
					ViewState.CurrentState = ViewState.State.Error;
				}
				catch (OperationCanceledException)
				{
					//Ignore, call from ViewWillDisappear to cancel requests in progress
					InventoryDetails = null;
				}
				catch (ApiException)
				{
					// Any other API failure shows the generic error state.
					ViewState.CurrentState = ViewState.State.Error;
				}
			}
		}

		/// <summary>
		/// Fills every static section from InventoryDetails, then sets up at most one bidding mode
		/// and marks the view as Content.
		/// </summary>
		private async Task UpdateViewWithInventoryDetails()
		{
			try
			{
				UpdateImagesSection();
				SetReportsInventoryDetails(InventoryDetails);
				SetDescriptionInventoryDetails(InventoryDetails);
				UpdateSpecificationSection();
				UpdateOwnershipSection();
				UpdateServiceHistorySection();
				UpdateSaleInfoSection();
				UpdateDeclarationsSection();
				UpdateEquipmentSection();
				Note = InventoryDetails.LotDetails.LotNote;

				// The cast yields null when BiddingInfoViewModel is another implementation, so the
				// listener is set only when the cast succeeds.
				_biddingInfoViewModel = BiddingInfoViewModel as BiddingInfoViewModel;
				// A bidding-info URL wins over a proxy-bidding URL, and a post-sale page shows
				// neither section.
				if (InventoryDetails.HasBiddingInfoUrl && !IsVdpPostSale)
				{
					ShouldDisplayProxyBiddingSection = false;
					ShouldDisplayBNBNSection = true;
					if (_biddingInfoViewModel is not null)
					{
						_biddingInfoViewModel.Listener = this;
					}

					RefreshInventoryDetails(InventoryDetails);
				}
				else if (InventoryDetails.HasProxyBiddingInfoUrl && !IsVdpPostSale)
				{
					ShouldDisplayProxyBiddingSection = true;
					ShouldDisplayBNBNSection = false;
					
					// Uses the fetch's token, so leaving the screen also cancels this load.
					_proxyBiddingInfo = await LoadProxyBiddingInfo(InventoryDetails, _cancellationTokenSource.Token, "initial_loading");
					// The banner is updated only when proxy-bidding info was returned.
					if(_proxyBiddingInfo is not null) ShouldDisplaySuspendedBidsBanner = HasSuspendedBid;
				}

				ViewState.CurrentState = ViewState.State.Content;
				LogInventoryDetailsCompleteAction();
				
				// Raised last, after Content is set, so bindings on InventoryDetails see fully
				// built sections.
				RaisePropertyChanged("InventoryDetails");
			}
			catch (Exception exception)
			{
				// Every exception, cancellation included, is reported with context and then
				// rethrown to the fetch's handlers.
				TrackExceptionWithData(exception);
				throw;
			}
		}

		private string GetMechReportAnalyticsValue()
		{
			// Returns null when the details or the vehicle details are missing.
			return InventoryDetails?.VehicleDetails?.Assessment.GetAnalyticsColor(MechanicalReportLink);
		}

		private void MechanicalReportLinkTapped(Link link)
		{
			LogMechanicalReportTappedAction();
			NavigationService?.NavigateToReport(new VehicleDetailsReportViewInput(new Uri(link.Href)));
		}

		private void ConditionReportLinkTapped(Link conditionReportLink)
		{
			LogConditionReportTappedAction();
			NavigationService?.NavigateToReport(new VehicleDetailsReportViewInput(new Uri(conditionReportLink.Href)));
		}

		private void AiImagesReportButtonTapped(ReportLink reportLink)
		{
			LogAiImagesReportTappedAction();
			NavigationService?.NavigateToReport(new VehicleDetailsReportViewInput(new Uri(reportLink.Href)));
		}
		
		private void AllPricesTapped(RenleMex.BuyerApp.Api.Data.BuyerApi.VehicleDetails vehicleDetails)
		{
			LogAllPricesTappedAction();
			NavigationService?.NavigateToVehiclePrices(new VehiclePricesViewInput(_input.Description, vehicleDetails, this.AnalyticsLotSource));
		}
		
		private void OnEVBatteryPressed()
		{
			// The tap is logged before the check, so it is recorded even when no battery condition
			// exists and nothing opens.
			LogBatteryReportTappedAction();

			if (InventoryDetails?.VehicleDetails?.AdditionalInformation?.EVBatteryGrade?.Condition == null)
			{
				return;
			}

			NavigationService?.NavigateToEVDetails(new EVBatteryGradeDetailsViewModel.Input()
			{
				VehicleType = InventoryDetails.VehicleDetails.VehicleType,
				RegistrationNumber = InventoryDetails.VehicleDetails.Vrm,
				SaleCode = InventoryDetails.SaleDetails.SaleCode,
				LotNumber = InventoryDetails.LotDetails.LotNumber,
				ConditionReportGrade = InventoryDetails.VehicleDetails.GetGrade().ToString(),
				AnalyticsHpiSpecFlag = InventoryDetails.Hpi != null ? "hpi-available" : "hpi-is-not-available",
				AnalyticsMechReportCombo = GetMechReportAnalyticsValue(),
				VehicleScore = InventoryDetails.VehicleDetails.AdditionalInformation.EVBatteryGrade.Condition.Value,
				ReportLink = ReportLinks?.FirstOrDefault(link => link.IsEVBatteryGradeLink()),
			});
		}

		private void HpiSpecCheckTapped()
		{
			LogHpiSpecCheckTappedAction();

			// Expects InventoryDetails.Hpi to be non-null.
			var hpi = new HpiInput
			{
				OptionsRating = InventoryDetails.Hpi.OptionsRating,
				OptionsPrice = InventoryDetails.Hpi.OptionsPrice,
				TotalPrice = InventoryDetails.Hpi.TotalPrice,
				VehiclePriceWithVat = InventoryDetails.Hpi.VehiclePriceWithVat,
				SpecCheckOptions = InventoryDetails.Hpi.SpecCheckOptions,
				RegistrationNumber = _input.RegistrationNumber,
				VehicleType = _input.VehicleType,
				AnalyticsStateName = ScreenName,
				AnalyticsLotSource = AnalyticsLotSource
			};

			NavigationService?.NavigateToSpecCheck(hpi);
		}

		private void NotesTapped()
		{
			var input = new VehicleNoteViewInput(_inventoryDetails, this.AnalyticsLotSource);

			// Note can be changed by NoteUpdated after the details load, so the current value
			// overrides the note taken from the inventory details.
			if (input.Note != Note)
			{
				input.Note = Note;
			}

			NavigationService?.NavigateToVehicleNote(input);
		}

		private void NoteUpdated(object sender, NoteUpdateEventArgs e)
		{
			// Keeps _input.Note and Note in step, so a later NotesTapped starts from the latest
			// edit.
			if (e.RegistrationNumber == _input.RegistrationNumber)
			{
				_input.Note = e.Note;
				Note = _input.Note;
			}
		}

		private string FormatHeaderLeftLabel()
		{
			// The lots-away format is used whenever a lot-away type is set; otherwise the header
			// shows sale date information.
			if (_input.LotAwayType.HasValue)
			{
				return FormatLotsAwayInformation();
			}

			return FormatSaleDateInformation();
		}

		private void UpgradeAccountTapped(string upgradeContentKey)
		{
			LogBiddingUpgrade();
			NavigationService?.NavigateToUpgradeAccount(upgradeContentKey);
		}

		private string FormatLotsAwayInformation()
		{
			// IsNow takes priority over both other formats.
			if (_input.IsNow)
			{
				return AppResources.Now;
			}

			if (_input.LotAwayType == LotAwayType.SaleTime)
			{
				return $"{AppResources.SaleTime} {VehicleInformationFormatter.FormatSaleTime(_input.SaleDate)}";
			}

			// For example, LotsAway 3 gives "3 " plus the plural LotsAway text, while 1, and also
			// 0, give the singular LotAway text because only values above 1 are plural.
			return $"{_input.LotsAway} " + (_input.LotsAway > 1 ? $"{AppResources.LotsAway}" : $"{AppResources.LotAway}");
		}

		private string FormatSaleDateInformation()
		{
			// Sale-now channels show when the sale ends, using SaleEndDate; every other channel
			// shows SaleDate.
			if (_input.SaleChannel == SaleChannel.SaleNowProxyBiddingOnly || _input.SaleChannel == SaleChannel.SaleNowBuyNowAndProxyBidding)
			{
				return string.Format(AppResources.SaleEndsMessage, FormatSaleDate(_input.SaleEndDate));
			}

			return FormatSaleDate(_input.SaleDate);
		}

		private string FormatSaleDate(DateTime date)
		{
			// A date carrying a time gives "time day"; a date-only value gives just the day.
			if (date.HasTimeInformation())
			{
				return $"{VehicleInformationFormatter.FormatSaleTime(date)} {VehicleInformationFormatter.FormatSaleDay(date)}";
			}

			return VehicleInformationFormatter.FormatSaleDay(date);
		}

		private void TrackExceptionWithData(Exception ex)
		{
			// Missing URLs are recorded as "None". The attachments hold the serialized inventory
			// details, which may be null, and the full exception text.
			Dictionary<string, string> properties = new Dictionary<string, string>
			{
				["hasInput"] = $"{_input != null}",
				["inputType"] = _input?.InputType,
				["inputSaleChannel"] = $"{_input?.SaleChannel}",
				["vrm"] = _input?.RegistrationNumber ?? InventoryDetails?.VehicleDetails?.VehicleDescriptionItems?.RegistrationNumber(),
				["receivedDetailsSaleChannel"] = $"{InventoryDetails?.SaleDetails?.SaleChannel}",
				["biddingInfoUrl"] = InventoryDetails?.BiddingInfoUrl ?? "None",
				["proxyBiddingUrl"] = InventoryDetails?.ProxyBiddingInfoUrl ?? "None",
			};

			Crashes.TrackError(ex, properties,
				Attachment.AttachmentWithText(JsonConvert.SerializeObject(InventoryDetails, Formatting.Indented), "inventoryDetails.txt"),
				Attachment.AttachmentWithText(ex.ToString(), "exceptionMessage.txt")
				);
		}

		public string DeclarationsSectionTitle => AppResources.DeclarationsTitle;
		public string NoDeclarationsDetails => AppResources.NoDeclarations;

		public bool ShouldDisplayNoDeclarationsText
		{
			get
			{
				return _shouldDisplayNoDeclarations;
			}
			private set
			{
				// MvvmLight's Set raises PropertyChanged only when the value actually changes.
				Set(nameof(ShouldDisplayNoDeclarationsText), ref _shouldDisplayNoDeclarations, value);
			}
		}

		/// <summary>
		/// Builds the declarations list in a fixed order: change of registration, re-registration,
		/// insurance total losses, major damage, police, taxi, modified. All candidate elements are
		/// created up front, but only those whose flag is true are added; with no declaration data,
		/// only total losses can appear.
		/// </summary>
		private void UpdateDeclarationsSection()
		{
			var changeOfRegistration = new VehicleDetailsElementViewModel(VehicleDetailsElementIconViewModel.ChangeOfRegistration, AppResources.ChangeRegistration);
			var reRegistration = new VehicleDetailsElementViewModel(VehicleDetailsElementIconViewModel.ChangeOfRegistration, AppResources.Reregistration);
			var majorDamage = new VehicleDetailsElementViewModel(VehicleDetailsElementIconViewModel.MajorDamage, AppResources.MajorDamage);
			var ownedByPolice = new VehicleDetailsElementViewModel(VehicleDetailsElementIconViewModel.PoliceTaxi, AppResources.OwnedByPolice);
			var usedAsTaxi = new VehicleDetailsElementViewModel(VehicleDetailsElementIconViewModel.PoliceTaxi, AppResources.UsedAsTaxi);
			var modifiedVehicle = new VehicleDetailsElementViewModel(VehicleDetailsElementIconViewModel.ModifiedVehicle, AppResources.ModifiedVehicle);

			var totalLossIndicators = CreateTotalLossIndicators();

			var declarationsDetails = new List<VehicleDetailsElementViewModel>();

			var declarations = InventoryDetails?.VehicleDetails?.Declaration;

			if (declarations?.ChangeOfRegistration == true)
			{
				declarationsDetails.Add(changeOfRegistration);
			}
			if (declarations?.Reregistered == true)
			{
				declarationsDetails.Add(reRegistration);
			}

			if (totalLossIndicators != null)
			{
				for (var i = 0; i < totalLossIndicators.Count; i++)
				{
					declarationsDetails.Add(totalLossIndicators[i]);
				}
			}

			if (declarations?.MajorDamage == true)
			{
				declarationsDetails.Add(majorDamage);
			}
			if (declarations?.OwnedByPolice == true)
			{
				declarationsDetails.Add(ownedByPolice);
			}
			if (declarations?.UsedAsTaxi == true)
			{
				declarationsDetails.Add(usedAsTaxi);
			}
			if (declarations?.ModifiedVehicle == true)
			{
				declarationsDetails.Add(modifiedVehicle);
			}

			// An empty list switches on the "no declarations" text instead of showing the entries.
			if (declarationsDetails.Count == 0)
			{
				ShouldDisplayNoDeclarationsText = true;
			}
			else
			{
				ShouldDisplayNoDeclarationsText = false;
			}

			// Reset replaces the whole collection, and the property is then raised by name so
			// bindings on it refresh.
			DeclarationsEntries.Reset(declarationsDetails);
			RaisePropertyChanged("DeclarationsEntries");
		}

		/// <summary>
		/// Returns null when there is no insurance data, or one MajorDamage-icon entry per
		/// insurance record, showing its loss code and formatted loss date.
		/// </summary>
		private List<VehicleDetailsElementViewModel> CreateTotalLossIndicators()
		{
			var insuranceEntries = InventoryDetails?.VehicleDetails?.InsuranceTotalLoss;

			if (insuranceEntries == null)
			{
				return null;
			}
			return insuranceEntries.Select(insuranceEntry =>
			new VehicleDetailsElementViewModel(VehicleDetailsElementIconViewModel.MajorDamage,
			string.Format(AppResources.TotalLoss, insuranceEntry.LossCode, VehicleInformationFormatter.FormatInsuranceSaleDate(insuranceEntry.LossDate)))).ToList();
		}

		public string Description
		{
			get
			{
				// Prefers the description from the loaded details and falls back to the screen
				// input until they arrive or when they lack one.
				return InventoryDetails?.VehicleDetails?.VehicleDescriptionItems?.VehicleDescription() ?? _input.Description;
			}
		}

		/// <summary>
		/// Same fallback as Description: the loaded sale details first, then the input.
		/// </summary>
		public string SaleTypeName => InventoryDetails?.SaleDetails?.SaleTypeName ?? _input.SaleTypeName;
	}
}
