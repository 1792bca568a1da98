/*
 * Builds the view model behind the live-sale cell that offers vehicle reports and battery health.
 * The constructor takes the vehicle input and three tap callbacks. It builds sorted report items
 * from the assessment's category mapping and wires three commands that pass the chosen link to the
 * matching callback. Report links arrive later through ReportLinks. Every link-based property and
 * command reads them on demand, so nothing that depends on a link works until that setter runs.
 */
using RenleMex.ApiClient;
using RenleMex.ApiClient.Data;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using RenleMex.BuyerApp.Core.Views.Navigation;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenleMex.BuyerApp.Core.ViewModels.LiveSale
{
    public class LiveSaleVehicleActionsCellViewModel : ViewModelBase, ILiveSaleCellViewModel
    {
        #region Fields

        /// <summary>
        /// Null until ReportLinks is assigned; every link lookup tolerates null and then finds
        /// nothing.
        /// </summary>
        private List<ReportLink> _links;
        private VehicleDetailsViewInput _input;

        private Action<Link> _mechanicalReportTappedDelegate;
        private Action<Link> _conditionReportTappedDelegate;
        private Action<Decimal?, Link> _evBatteryTappedDelegate;

        #endregion
        #region Constructors

        public LiveSaleVehicleActionsCellViewModel(VehicleDetailsViewInput input, Action<Link> mechanicalReportTappedDelegate,
            Action<Link> conditionReportTappedDelegate, Action<Decimal?, Link> evBatteryTappedDelegate)
        {
            ReportItems = new List<ReportItemViewModel>();
            _input = input;

            _mechanicalReportTappedDelegate = mechanicalReportTappedDelegate;
            _conditionReportTappedDelegate = conditionReportTappedDelegate;
            _evBatteryTappedDelegate = evBatteryTappedDelegate;

            // Reads Value straight off the input's Grade, so both the input and its Grade must be
            // non-null when the cell is built.
            Grade = _input.Grade.Value;

            // A null assessment, a null mapping and an empty mapping all leave ReportItems as an
            // empty list.
            if (_input.Assessment?.CategoryMapping?.Any() == true)
            {
                var reportItems = new List<ReportItemViewModel>();
                foreach (var item in _input.Assessment.CategoryMapping)
                {
                    reportItems.Add(new ReportItemViewModel(item));
                }

                // OrderBy is stable, so items of equal Type keep the order the category mapping
                // gave them.
                ReportItems.AddRange(reportItems.OrderBy(item => item.Type));
            }

            // There is no can-execute check, so the tap always fires. It passes the battery
            // condition and the first battery-grade link, and either may be null.
            EVBatteryCommand = new RelayCommand(() =>
            {
                _evBatteryTappedDelegate?.Invoke(_input?.EVBatteryGrade?.Condition, _links?.FirstOrDefault(link => link.IsEVBatteryGradeLink()));
            }, false);

            // Executable only when a mechanical link exists and its Href passes IsValidUri, so
            // this is false until ReportLinks is set.
            MechanicalReportCommand = new RelayCommand(() =>
            {
                _mechanicalReportTappedDelegate?.Invoke(MechanicalReportLink);
            }, () =>
            {
                return MechanicalReportLink?.Href.IsValidUri() == true;
            }, false);

            ConditionReportCommand = new RelayCommand(() =>
            {
                _conditionReportTappedDelegate?.Invoke(ConditionReportLink);
            }, () =>
            {
                return ConditionReportLink?.Href.IsValidUri() == true;
            }, false);
        }

        #endregion
        #region ILiveSaleCellViewModel

        public LiveSaleCellType LiveSaleCellType => LiveSaleCellType.VehicleActions;

        public List<ReportItemViewModel> ReportItems { get; }

        #endregion
        #region Properties

        public RelayCommand MechanicalReportCommand { get; }

        public RelayCommand ConditionReportCommand { get; }

        public RelayCommand EVBatteryCommand { get; }

        public VehicleTrackingState TrackingState { get; }

        public VehicleDetails.EVBatteryGrade EVBatteryGrade => (_input?.EVBatteryGrade?.Condition).GetEVBatteryGradeForValue();

        public bool ShouldDisplayEVBatteryGrade => EVBatteryGrade.DisplayEVBatteryGrade(_input?.EVBatteryGrade?.IsApplicable ?? false);

        public string EvBatteryTitle => AppResources.LiveSaleBatteryHealthTitle;

        public string MechanicalReportTitle => MechanicalReportLink.GetMechanicalReportTitle();

        public string ConditionReportTitle => Grade.Type(_input.VehicleType);

        public string NoClaimsLabel => AppResources.NoClaimsAcceptedText;

        public bool HasConditionReport => ConditionReportLink?.Href.IsValidUri() == true;

        public bool HasMechanicalReport => MechanicalReportLink?.Href.IsValidUri() == true;

        /// <summary>
        /// True for both no-claims types. NoClaimsEstimate can also show the breakdown below when
        /// category mapping is present.
        /// </summary>
        public bool ShouldDisplayNoClaimsLabel => MechanicalReportLink?.Type == ReportType.NoClaimsData || MechanicalReportLink?.Type == ReportType.NoClaimsEstimate;

        /// <summary>
        /// Estimate and Insurance links always show the breakdown. NoClaimsEstimate shows it only
        /// if the assessment has category mapping. Any other type, or no mechanical link at all,
        /// hides it.
        /// </summary>
        public bool ShouldDisplayMechanicalReportBreakdown
        {
            get
            {
                if (MechanicalReportLink?.Type == ReportType.Estimate)
                {
                    return true;
                }
                else if (MechanicalReportLink?.Type == ReportType.Insurance)
                {
                    return true;
                }
                else if (MechanicalReportLink?.Type == ReportType.NoClaimsEstimate)
                {
                    return _input?.Assessment?.CategoryMapping?.Any() == true;
                }
                return false;
            }
        }

        public Grade Grade { get; }

        internal List<ReportLink> ReportLinks
        {
            get
            {
                return _links;
            }
            // Raising CanExecuteChanged makes bound controls re-query both report commands;
            // without it they would keep the state they read before the links arrived.
            set
            {
                _links = value;
                MechanicalReportCommand.RaiseCanExecuteChanged();
                ConditionReportCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Recomputed on each read by taking the first link that IsMechanicalLink accepts; any
        /// later matches are ignored.
        /// </summary>
        private ReportLink MechanicalReportLink
        {
            get
            {
                return _links?.FirstOrDefault(link => link.IsMechanicalLink());
            }
        }

        private ReportLink ConditionReportLink
        {
            get
            {
                return _links?.FirstOrDefault(link => link.IsConditionLink());
            }
        }
        #endregion
    }
}
