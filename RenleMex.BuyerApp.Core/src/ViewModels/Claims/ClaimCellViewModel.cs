/*
 * Turns one ClaimItem into display-ready text for a claim card, and reports the card's taps to a
 * listener and to analytics. The constructor reads the claim, vehicle and sale data once into
 * get-only strings. Grade is also fixed there, while the report links and task type are computed
 * from the stored ClaimItem on each read. Each command first forwards to the listener, if it is
 * still alive, and then logs an analytics action keyed by Vrm. The see-details path also builds a
 * hyphenated claim-group string from case type, status and task subject, and sends it both to the
 * listener and into the analytics parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RenleMex.ApiClient.Data;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.ViewModels.Claims;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using RenleMex.BuyerApp.Core.Views.Navigation;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System.Globalization;

namespace RenleMex.BuyerApp.Core.ViewModels.Claims
{
    public class ClaimCellViewModel
    {
        /// <summary>
        /// Two-digit day, month and year separated by slashes, formatted with the invariant culture
        /// so the separator and digits do not follow the device locale.
        /// </summary>
        private const string DateFormat = "dd/MM/yy";
        /// <summary>
        /// Held weakly so the cell does not keep its listener alive; once the listener has been
        /// collected, taps still log analytics but reach no listener.
        /// </summary>
        private readonly WeakReference<IClaimCellViewModelListener> _listenerReference;
        private readonly IAnalyticsLogger _analyticsLogger;

        internal ClaimItem ClaimItem { get; set; }
        private string FormattedDate { get; set; }

        private ClaimTaskType TaskType => ClaimItem.Case.Task.Contact?.TaskType ?? ClaimTaskType.NoContact;

        public ClaimCellViewModel(ClaimItem claimItem, IClaimCellViewModelListener listener, IAnalyticsLogger analyticsLogger)
        {
            ClaimItem = claimItem;
            _listenerReference = new WeakReference<IClaimCellViewModelListener>(listener);
            _analyticsLogger = analyticsLogger;

            // A report command can execute only when its link exists and its Href passes
            // IsValidUri. The matching ShouldDisplay property uses the same test, so a visible
            // report button is also an enabled one.
            MechanicalReportCommand = new RelayCommand(OnMechanicalReportTapped, () => MechanicalReportLink?.Href?.IsValidUri() == true);
            ConditionReportCommand = new RelayCommand(OnConditionReportTapped, () => ConditionReportLink?.Href?.IsValidUri() == true);
            SeeClaimDetailsCommand = new RelayCommand(OnSeeDetailsTapped);

            ClaimType = ClaimItem.Case.Type;
            ReferenceNumber = string.Format(AppResources.ClaimsCellReferenceNumberText, ClaimItem.Case.Number);
            Vrm = ClaimItem.Vehicle.Vrm;
            MakeAndModelInfo = ClaimItem.Vehicle.Specification.Make + " " + ClaimItem.Vehicle.Specification.Model;
            VehicleExtraDetails = ClaimItem.Vehicle.Specification.Derivative + " " + ClaimItem.Vehicle.Specification.BodyType;

            // Without an odometer reading both mileage strings stay null, including the warranty
            // status, even though Warranty itself is read as a plain bool.
            if (ClaimItem.Vehicle.Odometer.Reading.HasValue)
            {
                MileageValue = VehicleInformationFormatter.FormatMileageWithMeasureUnit(ClaimItem.Vehicle.Odometer.Reading.Value, AppResources.MileageText);
                MileageWarrantyStatus = ClaimItem.Vehicle.Odometer.Warranty ? AppResources.MileageWarranted : AppResources.MileageNotWarranted;
            }

            // With no sale date FormattedDate stays null, and string concatenation treats it as
            // empty, so SaleDetails becomes " | " followed by the location.
            if (ClaimItem.Sale.Date.HasValue) this.FormattedDate = ClaimItem.Sale.Date.Value.ToString(DateFormat, CultureInfo.InvariantCulture);
            SaleDetails = FormattedDate + " | " + ClaimItem.Sale.Location;
            ClaimStatusTitle = ClaimItem.Case.Status;
            ClaimTaskDate = ClaimItem.Case.Task.CreatedOn.ToString(DateFormat, CultureInfo.InvariantCulture);
            ClaimTaskTitle = ClaimItem.Case.Task.Subject;
            // When Descriptions is null, ClaimTaskDescription is null rather than the access
            // throwing.
            ClaimTaskDescription = ClaimItem.Case.Task.Descriptions?.Primary;

            Grade = ClaimItem.Vehicle.Declaration.Grade.GetGradeForValue();
        }

        public string ClaimType { get; }

        public string ReferenceNumber { get; }

        public string Vrm { get; }

        public string SaleDetails { get; }

        public string MakeAndModelInfo { get; }

        public string VehicleExtraDetails { get; }

        public RelayCommand ConditionReportCommand { get; }

        public RelayCommand MechanicalReportCommand { get; }

        public string MileageValue { get; }

        public string MileageWarrantyStatus { get; }

        /// <summary>
        /// These are derived from the Grade fixed in the constructor; when Grade is null, the label
        /// and value text are null and IsGradeViewVisible is false.
        /// </summary>
        public string ConditionReportText => Grade?.Label();

        public Grade? Grade { get; }

        public string GradeValueText => Grade?.Value();

        public string ReportButtonTitle => AppResources.ClaimsReportButtonTitle;

        public bool IsGradeViewVisible => Grade != null;

        public bool ShouldDisplayMissingGrade => Grade.IsUnknown();

        public string MechanicalReportTitle => MechanicalReportLink.GetMechanicalReportTitle();

        public bool ShouldDisplayConditionReportButton => ConditionReportLink?.Href?.IsValidUri() == true;

        public bool ShouldDisplayMechanicalReportButton => MechanicalReportLink?.Href?.IsValidUri() == true;

        public string ClaimStatusTitle { get; }

        public string ClaimTaskTitle { get; }

        public string ClaimTaskDate { get; }

        public string ClaimTaskDescription { get; }

        public string ClaimDetailsButtonTitle => AppResources.ClaimDetailsButtonTitle;

        public RelayCommand SeeClaimDetailsCommand { get; }

        /// <summary>
        /// Recomputed on every read from the task, the case's task group type and its completion
        /// status; nothing is cached.
        /// </summary>
        public ClaimTaskTypeViewModel TaskTypeVM => ClaimItem.Case.Task.GetClaimCardTaskType(ClaimItem.Case.TaskGroupType, ClaimItem.Case.CompletionStatus);

        /// <summary>
        /// Takes the first report matching the predicate, or null when Reports is null or nothing
        /// matches. The search runs again on every access, so both commands and the display flags
        /// see the current Reports list.
        /// </summary>
        public ReportLink MechanicalReportLink => this.ClaimItem.Vehicle.Reports?.FirstOrDefault(link => link.IsMechanicalLink());

        public ReportLink ConditionReportLink => this.ClaimItem.Vehicle.Reports?.FirstOrDefault(link => link.IsConditionLink());

        /// <summary>
        /// Returns null once the weak reference's target has been collected, and every caller
        /// guards with ?. for that case.
        /// </summary>
        private IClaimCellViewModelListener Listener
        {
            get
            {
                _listenerReference.TryGetTarget(out IClaimCellViewModelListener listener);
                return listener;
            }
        }

        /// <summary>
        /// The listener is called before logging. Both receive the same claim-group value, but it
        /// is built separately for each.
        /// </summary>
        private void OnSeeDetailsTapped()
        {
            Listener?.OnSeeDetailsTapped(this, CreateClaimGroupValueForAnalytics());
            LogSeeDetails();
        }

        private void OnMechanicalReportTapped()
        {
            Listener?.OnMechanicalReportTapped(MechanicalReportLink);
            LogMechanicalReport();
        }

        private void OnConditionReportTapped()
        {
            Listener?.OnConditionReportTapped(ConditionReportLink);
            LogConditionReport();
        }

        private void LogConditionReport()
        {
            _analyticsLogger.LogAction("cond_report", CreateBaseAnalyticsParameters());
        }

        private void LogMechanicalReport()
        {
            _analyticsLogger.LogAction("mech_report", CreateBaseAnalyticsParameters());
        }

        private void LogSeeDetails()
        {
            _analyticsLogger.LogAction("see_details", CreateSeeDetailsParameters());
        }

        /// <summary>
        /// Extends the base parameters, so see-details events carry VRM plus the raw case number
        /// and the claim-group string.
        /// </summary>
        private Dictionary<string, string> CreateSeeDetailsParameters()
        {
            var parameters = CreateBaseAnalyticsParameters();
            parameters[ "claim-reference" ] = ClaimItem.Case.Number;
            parameters[ "claim-group" ] = CreateClaimGroupValueForAnalytics();
            return parameters;
        }

        private Dictionary<string, string> CreateBaseAnalyticsParameters()
        {
            return new Dictionary<string, string>
            {
                ["VRM"] = Vrm
            };
        }

        /// <summary>
        /// Lower-cases type, status and subject, replaces spaces with hyphens, then joins them with
        /// a pipe. For example "Mechanical Fault", "Open" and "Call Buyer" give
        /// "mechanical-fault|open|call-buyer". A null part stays null through the ?. chain.
        /// </summary>
        private string CreateClaimGroupValueForAnalytics()
        {
            return new string[] { ClaimItem.Case.Type, ClaimItem.Case.Status, ClaimItem.Case.Task.Subject }.Select(it =>
            {
                return it?.ToLower()?.Replace(" ", "-");
            }).JoinString("|");
        }

        /// <summary>
        /// Implemented by the host of the cells; on see-details the cell passes itself so the host
        /// can read its prepared values.
        /// </summary>
        public interface IClaimCellViewModelListener
        {
            void OnSeeDetailsTapped(ClaimCellViewModel claimCell, string analyticsClaimGroup);
            void OnMechanicalReportTapped(Link reportLink);
            void OnConditionReportTapped(Link reportLink);
        }

        /// <summary>
        /// Each member has an explicit number, so reordering the members does not change their
        /// stored values.
        /// </summary>
        public enum ClaimTaskTypeViewModel
        {
            NoContactRequired = 0,
            ContactRequired = 1,
            Rejected = 2,
            Accepted = 3,
            ATG = 4,
            Info = 5,
            OnHold = 6,
            TDR = 7
        }
    }
}
