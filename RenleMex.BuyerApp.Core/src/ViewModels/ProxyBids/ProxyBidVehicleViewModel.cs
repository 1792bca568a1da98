/*
 * Turns one ProxyBidVehicle into display text and a single navigation action for a proxy-bid row.
 * The constructor copies the fixed text fields once, while status-dependent values such as the row
 * type, button title and sale info text are recomputed from ProxyBidStatus and SaleStatus on every
 * read. Tapping the navigation button builds an input for the review, join-sale or edit screen and
 * passes it to a listener that is held only weakly. The row therefore does not keep its owner
 * alive, and once the listener has been collected, taps do nothing.
 */
using System;
using System.Linq;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Views.Navigation;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.ProxyBids
{
    public class ProxyBidVehicleViewModel
    {
        /// <summary>
        /// Weak so that this row does not keep the listener alive; it is read through Listener,
        /// which yields null once the target is gone.
        /// </summary>
        private readonly WeakReference<IProxyBidVehicleViewModelListener> _listenerReference;

        public ProxyBidVehicleViewModel(ProxyBidVehicle proxyBidVehicle, IProxyBidVehicleViewModelListener listener)
        {
            ProxyBidVehicle = proxyBidVehicle;
            _listenerReference = new WeakReference<IProxyBidVehicleViewModelListener>(listener);
            NavigationButtonCommand = new RelayCommand(OnNavigationButtonTapped);

            // Null-conditional reads leave these fields null when VehicleDetails or Images is
            // missing; the master image is the first image flagged IsMasterImage, or null if no
            // image is flagged.
            Description = ProxyBidVehicle.VehicleDetails?.PrimaryVehicleDescription;
            MasterImageUrl = ProxyBidVehicle.Images?.FirstOrDefault(image => image.IsMasterImage)?.ImageUri;
            RegistrationNumber = ProxyBidVehicle.VehicleDetails?.Vrm;
            LotNumber = ProxyBidVehicle.VehicleDetails?.LotNumber;
            // Amount is divided by 100 and formatted with group separators and no decimals after
            // the unit prefix, so an amount of 1234500 shows 12,345 under comma grouping; a
            // missing BiddingInformation leaves only the prefix, since a null argument formats as
            // empty.
            ProxyBidPriceValue =
                $"{AppResources.PriceRangeUnitOfMeasure}{string.Format("{0:n0}", ProxyBidVehicle.BiddingInformation?.ProxyBid.Amount / 100)}";
            SaleName = ProxyBidVehicle.SaleInformation?.SaleName;
        }

        /// <summary>
        /// Recomputed on each read from the current bid and sale statuses.
        /// </summary>
        public ProxyBidVehicleTypeVM ProxyBidVehicleType => GetProxyBidVehicleType();

        public string Description { get; }

        public string MasterImageUrl { get; }

        public string RegistrationNumber { get; }

        public string LotNumber { get; }
        public string SaleName { get; }

        public string ProxyBidPriceLabel => AppResources.ProxyBidPriceLabel;

        public string ProxyBidPriceValue { get; }

        /// <summary>
        /// False for both null and empty lot numbers.
        /// </summary>
        public bool ShouldDisplayLotNumber => !string.IsNullOrEmpty(LotNumber);

        public string NavigationButtonTitle => GetNavigationButtonText();

        /// <summary>
        /// A suspended bid shows the suspended status text in place of the sale status and date.
        /// </summary>
        public string SaleInformationText => ProxyBidVehicleType == ProxyBidVehicleTypeVM.Suspended
            ? AppResources.SuspendedBidStatus
            : FormattedSaleInfoText;

        public string BidSuspendedPlaceholder => AppResources.SuspendedBidStatusLabel;
        public string InProgressPlaceholder => AppResources.InProgressStatusLabel;

        public RelayCommand NavigationButtonCommand { get; }

        /// <summary>
        /// The status-driven members read this property live, but the text fields set in the
        /// constructor do not change if it is replaced.
        /// </summary>
        internal ProxyBidVehicle ProxyBidVehicle { get; set; }

        private string BidSaleStatus => GetFormattedSaleStatusText();

        private string SaleDate => GetFormattedSaleDate();

        /// <summary>
        /// In-progress sales show only the status, while others append the date; a Confirmed sale
        /// starting tomorrow at 09:00 gives the confirmed text, then " - ", then the tomorrow text
        /// and ", 09:00".
        /// </summary>
        private string FormattedSaleInfoText => SaleStatus == SaleStatus.InProgress ? BidSaleStatus : $"{BidSaleStatus} - {SaleDate}";

        /// <summary>
        /// Unlike the constructor, these two read without null checks, so BiddingInformation,
        /// ProxyBid and SaleInformation must be present whenever a status-based member is used.
        /// </summary>
        private ProxyBidStatus ProxyBidStatus => ProxyBidVehicle.BiddingInformation.ProxyBid.ProxyBidStatus;

        private SaleStatus SaleStatus => ProxyBidVehicle.SaleInformation.SaleStatus;
        private IProxyBidVehicleViewModelListener Listener =>
            _listenerReference.TryGetTarget(out var target) ? target : null;

        /// <summary>
        /// Each branch matches the button title: Suspended opens review, Active with an
        /// in-progress sale joins it, and any other Active bid opens edit. Historic or unknown
        /// statuses do nothing.
        /// </summary>
        private void OnNavigationButtonTapped()
        {
            switch (ProxyBidStatus)
            {
                case ProxyBidStatus.Suspended:
                    // The review input carries the price, the bid's list of changes and the
                    // vehicle's significant fields, and it always enables the edit button on the
                    // review screen.
                    var listingChangesViewModelInput = new ListingChangesViewModel.Input
                    {
                        ProxyBidPrice = ProxyBidVehicle.BiddingInformation.ProxyBid.Amount,
                        CurrencyCode = ProxyBidVehicle.BiddingInformation.CurrencyCode,
                        RegistrationNumber = ProxyBidVehicle.VehicleDetails.Vrm,
                        VehicleType = ProxyBidVehicle.VehicleDetails.VehicleType,
                        LotNumber = ProxyBidVehicle.VehicleDetails.LotNumber,
                        SaleCode = ProxyBidVehicle.SaleInformation.SaleCode,
                        SaleDate = ProxyBidVehicle.SaleInformation.StartDate,
                        ExpiryDate = ProxyBidVehicle.BiddingInformation.ProxyBid.ExpiryDate,
                        SignificantFields = ProxyBidVehicle.VehicleDetails.SignificantFields,
                        Changes = ProxyBidVehicle.BiddingInformation.ProxyBid.SignificantFields.Changes,
                        ShouldDisplayEditBidButton = true,
                        Description = ProxyBidVehicle.VehicleDetails.PrimaryVehicleDescription,
                        SaleTypeName = ProxyBidVehicle.SaleInformation.SaleName
                    };
                    Listener?.OnReviewBidTapped(listingChangesViewModelInput);
                    break;

                // The order of the two Active cases does not matter because their guards exclude
                // each other, but a bid in a StartingSoon sale goes to edit, not join.
                case ProxyBidStatus.Active when SaleStatus == SaleStatus.InProgress:
                    // Only the sale and vehicle identifiers are filled; location and hall are
                    // passed as empty strings.
                    var liveSaleViewInput = new LiveSaleViewInput
                    {
                        SaleCode = ProxyBidVehicle.SaleInformation.SaleCode,
                        LolSaleCode = ProxyBidVehicle.SaleInformation.LolSaleCode,
                        SaleName = ProxyBidVehicle.SaleInformation.SaleName,
                        SaleLocation = string.Empty,
                        HallName = string.Empty,
                        RegistrationNumber = ProxyBidVehicle.VehicleDetails.Vrm,
                        VehicleType = ProxyBidVehicle.VehicleDetails.VehicleType
                    };
                    Listener?.OnJoinSaleTapped(liveSaleViewInput);
                    break;
                case ProxyBidStatus.Active when SaleStatus != SaleStatus.InProgress:
                    // Opens vehicle details in proxy-edit mode with the channel fixed to Online,
                    // the online-only location text and an Unknown header, none of which are taken
                    // from the sale data.
                    var vehicleDetailsViewInput = new VehicleDetailsViewInput
                    {
                        ShouldEditProxy = true,
                        SaleCode = ProxyBidVehicle.SaleInformation.SaleCode,
                        LotNumber = ProxyBidVehicle.VehicleDetails.LotNumber,
                        RegistrationNumber = ProxyBidVehicle.VehicleDetails.Vrm,
                        SaleDate = ProxyBidVehicle.SaleInformation.StartDate,
                        SaleChannel = SaleChannel.Online,
                        SaleLocation = AppResources.OnlineOnlyText,
                        HeaderViewModel = VehicleDetails.VehicleDetailsHeaderViewModel.Unknown,
                        Description = ProxyBidVehicle.VehicleDetails.PrimaryVehicleDescription,
                        SaleTypeName = ProxyBidVehicle.SaleInformation.SaleName,
                        VehicleType = ProxyBidVehicle.VehicleDetails.VehicleType
                    };
                    Listener?.OnEditBidTapped(vehicleDetailsViewInput);
                    break;
            }
        }

        private string GetFormattedSaleDate()
        {
            var saleDateTime = ProxyBidVehicle.SaleInformation.StartDate;
            // Subtracting the two midnight dates gives a whole number of days, so a sale later
            // today is 0 and one tomorrow is 1 whatever the clock time.
            var saleDateDiffValue = (saleDateTime.Date - DateTime.Today.Date).TotalDays;

            // Past dates and dates two or more days ahead fall to the last arm, which shows
            // day/month, then ", " and the 24-hour time, such as 18:05.
            return saleDateDiffValue switch
            {
                0 => $"{AppResources.Today}, {saleDateTime:HH:mm}",
                1 => $"{AppResources.Tomorrow}, {saleDateTime:HH:mm}",
                _ => $"{saleDateTime:dd/MM}, {saleDateTime:HH:mm}"
            };
        }

        /// <summary>
        /// StartingSoon is grouped with InProgress here for display, although the button and tap
        /// still treat it as editable.
        /// </summary>
        private ProxyBidVehicleTypeVM GetProxyBidVehicleType()
        {
            // RequestedExtensionOrProlongedPause and Historic both map to Unknown, as do any
            // unlisted values.
            return ProxyBidStatus switch
            {
                ProxyBidStatus.Suspended => ProxyBidVehicleTypeVM.Suspended,
                ProxyBidStatus.Active => SaleStatus switch
                {
                    SaleStatus.Planned => ProxyBidVehicleTypeVM.Neutral,
                    SaleStatus.Confirmed => ProxyBidVehicleTypeVM.Neutral,
                    SaleStatus.StartingSoon => ProxyBidVehicleTypeVM.InProgress,
                    SaleStatus.InProgress => ProxyBidVehicleTypeVM.InProgress,
                    SaleStatus.RequestedExtensionOrProlongedPause => ProxyBidVehicleTypeVM.Unknown,
                    _ => ProxyBidVehicleTypeVM.Unknown
                },
                ProxyBidStatus.Historic => ProxyBidVehicleTypeVM.Unknown,
                _ => ProxyBidVehicleTypeVM.Unknown
            };
        }

        private string GetFormattedSaleStatusText()
        {
            // Sale statuses other than the four listed, including
            // RequestedExtensionOrProlongedPause, give an empty string.
            return SaleStatus switch
            {
                SaleStatus.Planned => AppResources.PlannedSaleStatus,
                SaleStatus.Confirmed => AppResources.ConfirmedSaleStatus,
                SaleStatus.StartingSoon => AppResources.StartingSoonSaleStatus,
                SaleStatus.InProgress => AppResources.InProgressSaleStatus,
                _ => string.Empty
            };
        }

        /// <summary>
        /// Suspended is checked first so it wins over any sale status; unlisted sale statuses give
        /// an empty title even though tapping an Active bid then opens edit.
        /// </summary>
        private string GetNavigationButtonText()
        {
            if (ProxyBidStatus is ProxyBidStatus.Suspended) return AppResources.ReviewBidButtonTitle;

            // Reached for every non-suspended status, including Historic, so from here on the
            // title depends only on the sale status.
            return SaleStatus switch
            {
                SaleStatus.Planned => AppResources.EditBidButtonTitle,
                SaleStatus.Confirmed => AppResources.EditBidButtonTitle,
                SaleStatus.StartingSoon => AppResources.EditBidButtonTitle,
                SaleStatus.InProgress => AppResources.JoinSaleButtonTitle,
                _ => string.Empty
            };
        }

        /// <summary>
        /// Display category of a row as produced by GetProxyBidVehicleType; Neutral covers Active
        /// bids in Planned or Confirmed sales.
        /// </summary>
        public enum ProxyBidVehicleTypeVM
        {
            Neutral,
            InProgress,
            Suspended,
            Unknown, AboveReserve, MaximumBid, MinimumBid
        }

        /// <summary>
        /// Implemented by the owner of the rows to carry out navigation; each method receives the
        /// input built in the matching branch of OnNavigationButtonTapped, and none is called once
        /// the listener has been collected.
        /// </summary>
        public interface IProxyBidVehicleViewModelListener
        {
            void OnReviewBidTapped(ListingChangesViewModel.Input input);

            void OnJoinSaleTapped(LiveSaleViewInput input);

            void OnEditBidTapped(VehicleDetailsViewInput input);
        }
    }
}
