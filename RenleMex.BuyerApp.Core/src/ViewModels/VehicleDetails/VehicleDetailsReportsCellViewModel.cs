/*
 * Backs the reports cell of the purchase details list. It exposes two commands that hand the
 * mechanical or condition report link to callbacks supplied by the caller, plus the state used to
 * show the grade. Both links are looked up in ReportLinks each time they are needed, so setting
 * ReportLinks re-checks whether each command can run and refreshes both button titles. Setting
 * Grade refreshes grade visibility and the condition button title.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenleMex.ApiClient.Data;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails
{
    public class VehicleDetailsReportsCellViewModel : ViewModelBase, IPurchaseDetailsCellViewModel
    {
        public VehicleDetailsReportsCellViewModel(
            Action<Link> mechanicalReportTapped,
            Action<Link> conditionReportTapped)
        {
            _mechanicalReportTappedDelegate = mechanicalReportTapped;
            _conditionReportTappedDelegate = conditionReportTapped;

            // A command can run only when a matching link exists and its Href passes IsValidUri; a
            // null list or link makes the ?. chain yield null, which is not equal to true.
            MechanicalReportCommand = new RelayCommand(
                () => _mechanicalReportTappedDelegate?.Invoke(MechanicalReportLink),
                () => MechanicalReportLink?.Href.IsValidUri() == true);

            ConditionReportCommand = new RelayCommand(
                () => _conditionReportTappedDelegate?.Invoke(ConditionReportLink),
                () => ConditionReportLink?.Href.IsValidUri() == true);
        }

        public PurchaseDetailsCellType CellType => PurchaseDetailsCellType.Reports;

        public bool IsGradeViewVisible => Grade.HasValue;
        /// <summary>
        /// An unknown grade gives empty text, while a null grade gives null.
        /// </summary>
        public string GradeValueText => Grade.IsUnknown() ? string.Empty : Grade?.Value();
        public bool ShouldDisplayMissingGrade => Grade.IsUnknown();
        public Grade? Grade
        {
            get => _grade;
            set
            {
                _grade = value;
                RaisePropertyChanged(nameof(IsGradeViewVisible));
                RaisePropertyChanged(nameof(Grade));
                RaisePropertyChanged(nameof(ConditionReportButtonTitle));
            }
        }

        public string MechanicalReportButtonTitle => MechanicalReportLink.GetMechanicalReportTitle();
        /// <summary>
        /// A null Grade is read as the enum's default value, and only RetailReady replaces the
        /// generic condition report title.
        /// </summary>
        public string ConditionReportButtonTitle => Grade.GetValueOrDefault() switch
        {
            VehicleDetails.Grade.RetailReady => AppResources.RetailReady,
            _ => AppResources.ConditionReport,
        }; 

        public RelayCommand MechanicalReportCommand { get; }
        public RelayCommand ConditionReportCommand { get; }
        
        private List<ReportLink> _links;
        internal List<ReportLink> ReportLinks
        {
            get => _links;
            set
            {
                _links = value;
                
                // The commands keep no copy of the links, so bound buttons would keep the enabled
                // state left over from the previous list unless they are told to re-query.
                MechanicalReportCommand.RaiseCanExecuteChanged();
                ConditionReportCommand.RaiseCanExecuteChanged();
                
                RaisePropertyChanged(nameof(MechanicalReportButtonTitle));
                RaisePropertyChanged(nameof(ConditionReportButtonTitle));
            }
        }

        /// <summary>
        /// When several links match, the first in list order wins.
        /// </summary>
        private ReportLink MechanicalReportLink => _links?.FirstOrDefault(link => link.IsMechanicalLink());
        private ReportLink ConditionReportLink => _links?.FirstOrDefault(link => link.IsConditionLink());

        private Grade? _grade;
        private readonly Action<Link> _mechanicalReportTappedDelegate;
        private readonly Action<Link> _conditionReportTappedDelegate;
    }
}
