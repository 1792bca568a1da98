/*
 * Turns one provisional-bid vehicle record into display strings, flags and commands for a list
 * cell. The constructor formats the fixed fields once and builds sorted report items from the
 * assessment's category mapping. Report links, titles and visibility flags are worked out again on
 * each read from the stored record and its current bid status. Taps go back to the owning screen
 * through a weakly held listener, which receives this view model together with an analytics value
 * taken from the assessment and the mechanical report link.
 */
using GalaSoft.MvvmLight.Command;
using RenleMex.ApiClient.Data;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenleMex.BuyerApp.Core.ViewModels.ProvisionalBids
{
    public class ProvisionalBidVehicleViewModel
    {
        public List<ReportItemViewModel> ReportItems { get; } = new List<ReportItemViewModel>();

        internal ProvisionalBidVehicle ProvisionalBidVehicle { get; set; }

        /// <summary>
        /// Held weakly so a cell does not keep its owning screen alive; once the listener has been
        /// collected, every command runs but has no effect.
        /// </summary>
        private readonly WeakReference<IProvisionalBidVehicleViewModelListener> _listenerReference;

        public ProvisionalBidVehicleViewModel(ProvisionalBidVehicle viewModel, IProvisionalBidVehicleViewModelListener listener)
        {
            ProvisionalBidVehicle = viewModel;
            _listenerReference = new WeakReference<IProvisionalBidVehicleViewModelListener>(listener);

            // The report commands can execute only when a matching link exists and its Href passes
            // IsValidUri, the same test behind HasMechanicalReport and HasConditionReport.
            MechanicalReportCommand = new RelayCommand(() => Listener?.OnMechanicalReportTapped(this, MechanicalReportLink, GetMechReportAnalyticsValue()), () => MechanicalReportLink?.Href.IsValidUri() == true);
            ConditionReportCommand = new RelayCommand(() => Listener?.OnConditionReportTapped(this, ConditionReportLink, GetMechReportAnalyticsValue()), () => ConditionReportLink?.Href.IsValidUri() == true);
            OpenInfoModalCommand = new RelayCommand(() => Listener?.OnInfoIconTapped(this));
            // CanNavigateToNote decides whether the note command can run, so a rejected bid
            // without a note disables it.
            VehicleNoteTappedCommand = new RelayCommand(() => Listener?.OnVehicleNoteTapped(this, GetMechReportAnalyticsValue()), CanNavigateToNote);

            MasterImageLink = viewModel.MasterImageUri.UriEncode();
            RegistrationNumber = viewModel.VehicleDetails?.RegistrationNumber;
            VehicleType = viewModel.VehicleDetails?.VehicleType;
            VehicleDescription = viewModel.VehicleDetails?.PrimaryVehicleDescription;

            // VehicleDetails is read here and below with null-safe access, so a vehicle with no
            // details falls back to the default values.
            Mileage = VehicleInformationFormatter.FormatMileageWithMeasureUnit(viewModel.VehicleDetails?.Mileage ?? 0, AppResources.MileageText, "-");
            MileageWarrantyStatus = VehicleInformationFormatter.FormatWarrantyStatus(viewModel.VehicleDetails?.MileageWarranted, AppResources.UnknownMileage);
            Grade = (viewModel.VehicleDetails?.Grade).GetNonNullGradeForValue();
            SaleDate = string.Format(AppResources.ProvisionalBidSaleDate, VehicleInformationFormatter.FormatProvisionalSaleDay(viewModel.SaleInformation.SaleDate));
            // The stored amount is divided by 100 before formatting; if BiddingInformation is
            // missing, the null-conditional chain hands null to the formatter.
            BidValue = MoneyAmountFormatter.FormatMoneyAmount(viewModel.BiddingInformation?.Amount / 100);
            UserHasNote = string.IsNullOrEmpty(viewModel.UserNote) == false;

            // Report items are built only when an assessment exists and its category mapping has
            // at least one entry; otherwise ReportItems stays empty.
            if (viewModel.VehicleDetails?.Assessment != null && viewModel.VehicleDetails.Assessment.CategoryMapping?.Any() == true)
            {
                var reportItems = new List<ReportItemViewModel>();
                foreach (var category in viewModel.VehicleDetails.Assessment.CategoryMapping)
                {
                    reportItems.Add(new ReportItemViewModel(category));
                }
                // Items are appended sorted by their Type, whatever order the category mapping
                // used.
                ReportItems.AddRange(reportItems.OrderBy(item => item.Type));
            }
        }

        public RelayCommand VehicleNoteTappedCommand { get; }
        public RelayCommand ConditionReportCommand { get; }
        public RelayCommand MechanicalReportCommand { get; }
        public RelayCommand OpenInfoModalCommand { get; }

        public string MasterImageLink { get; }
        public string RegistrationNumber { get; }
        public string VehicleType { get; }
        public string VehicleDescription { get; }
        public string Mileage { get; }
        public string MileageWarrantyStatus { get; }

        public bool UserHasNote { get; }

        public Grade Grade { get; }
        public string ConditionReportTitle => Grade.Type(ProvisionalBidVehicle.VehicleDetails?.VehicleType);
        public string MechanicalReportTitle => MechanicalReportLink.GetMechanicalReportTitle();
        public string SaleDate { get; }
        public string ProvisionalBidLabel => AppResources.ProvisionalBidValueLabel;
        public string UnsuccessfulProvisionalBidMessage => AppResources.UnsuccessfulProvisionalBidMessage;
        public string BidValue { get; }
        /// <summary>
        /// With a note, the note text itself becomes the title; otherwise the generic note title is
        /// shown.
        /// </summary>
        public string VehicleNoteTitle => UserHasNote ? ProvisionalBidVehicle.UserNote : AppResources.VehicleNoteTitle;
        public string VehicleNoteActionTitle => AppResources.Add;

        public BidStatus ProvisionalBidStatus => ProvisionalBidVehicle.BiddingInformation.BidStatus;

        public bool HasMechanicalReport => MechanicalReportLink?.Href.IsValidUri() == true;
        public bool HasConditionReport => ConditionReportLink?.Href.IsValidUri() == true;

        /// <summary>
        /// True only for a mechanical link of one of the three listed report types that also has at
        /// least one category mapping entry to break down.
        /// </summary>
        public bool ShouldDisplayMechanicalReportBreakdown => (MechanicalReportLink?.Type == ReportType.CategoryMapping
            || MechanicalReportLink?.Type == ReportType.PdfAndChart
            || MechanicalReportLink?.Type == ReportType.Pdf)
            && ProvisionalBidVehicle?.VehicleDetails.Assessment?.CategoryMapping?.Any() == true;
        public bool ShouldDisplayMileage => ProvisionalBidStatus == BidStatus.AdminAccepted;
        /// <summary>
        /// The comparison is false when the mileage is missing, so the warranty shows only for a
        /// positive mileage on an admin-accepted bid.
        /// </summary>
        public bool ShouldDisplayWarrantyStatus => ProvisionalBidVehicle?.VehicleDetails?.Mileage > 0
            && ProvisionalBidStatus == BidStatus.AdminAccepted;
        /// <summary>
        /// The overlay is the inverse of note navigation, so it appears only for an admin-rejected
        /// bid with no note.
        /// </summary>
        public bool ShouldDisplayNotesOverlay => !CanNavigateToNote();

        private IProvisionalBidVehicleViewModelListener Listener
        {
            get
            {
                // TryGetTarget leaves listener null when the target is gone, so the getter returns
                // null instead of throwing.
                _listenerReference.TryGetTarget(out var listener);
                return listener;
            }
        }

        /// <summary>
        /// Searched on every access; the first link matching IsMechanicalLink wins and later
        /// matches are ignored.
        /// </summary>
        private ReportLink MechanicalReportLink => ProvisionalBidVehicle?
            .VehicleDetails?
            .ReportUrls?
            .FirstOrDefault(link => link.IsMechanicalLink());
        private ReportLink ConditionReportLink => ProvisionalBidVehicle?
            .VehicleDetails?
            .ReportUrls?
            .FirstOrDefault(link => link.IsConditionLink());

        /// <summary>
        /// Only AdminRejected limits navigation: for example, a rejected bid with an empty UserNote
        /// returns false, while an accepted bid or any other status returns true.
        /// </summary>
        private bool CanNavigateToNote()
        {
            switch (ProvisionalBidStatus)
            {
                case BidStatus.AdminAccepted:
                    return true;
                case BidStatus.AdminRejected:
                    return UserHasNote;
                default:
                    return true;
            }
        }

        private string GetMechReportAnalyticsValue()
        {
            return ProvisionalBidVehicle?.VehicleDetails?.Assessment.GetAnalyticsColor(MechanicalReportLink);
        }

        public interface IProvisionalBidVehicleViewModelListener
        {
            void OnInfoIconTapped(ProvisionalBidVehicleViewModel viewModel);
            void OnVehicleNoteTapped(ProvisionalBidVehicleViewModel viewModel, string analyticsValue);
            void OnMechanicalReportTapped(ProvisionalBidVehicleViewModel viewModel, Link link, string analyticsValue);
            void OnConditionReportTapped(ProvisionalBidVehicleViewModel viewModel, Link link, string analyticsValue);
        }
    }
}
