/*
 * Backs a pop-up that explains an EV battery grade. The constructor turns the vehicle score into a
 * grade with GetEVBatteryGradeForValue and builds six fixed rows, A to E and then X. Only the row
 * that matches the grade shows the score. The display strings come straight from AppResources. The
 * More, Terms and View Report commands first log an analytics action, built from one shared
 * parameter dictionary, and then ask NavigationService to open a configured link or the report
 * URI. Close only navigates. Each navigation call is skipped while NavigationService is unset.
 */
using System;
using System.Collections.Generic;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Resx;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails
{
	public partial class EVBatteryGradeDetailsViewModel : ObservableObject
	{
		/// <summary>
		/// These action names go to LogAction as the event name, and each Log method below uses
		/// exactly one of them.
		/// </summary>
		const string DownloadBatteryReportActionName = "ev_battery_report";
		const string MoreAboutEVActionName = "ev_battery_more_info";
		const string TermsConditionsEVActionName = "ev_battery_terms_conditions";

		public class Input
		{
			public string RegistrationNumber { get; set; }
			public string VehicleType { get; set; }
			public string ConditionReportGrade { get; set; }
			public string AnalyticsMechReportCombo { get; set; }
			public string AnalyticsHpiSpecFlag { get; set; }
			public string SaleCode { get; set; }
			public string LotNumber { get; set; }
			public decimal VehicleScore { get; set; }
			public ApiClient.Data.Link ReportLink { get; set; }
		}

		public interface INavigationService
		{
			void OpenLink(string url);
			void Close();
			void ViewReport(Uri reportUri);
		}

		private readonly Input _input;
		private IAppConfiguration _appConfiguration;
		private IAnalyticsLogger _analyticsLogger;

		#region Logging
		private void LogDownloadEVReport()
		{
			var parameters = CreateEVDetailsParameters();
			parameters.Add("e_category", "button");
			parameters.Add("e_section", "pop-up");
			parameters.Add("e_type", "pdf");
			parameters.Add("e_action", "download");
			_analyticsLogger.LogAction(
				DownloadBatteryReportActionName,
				parameters,
				false);
		}

		private void LogMoreAboutEVReport()
		{
			var parameters = CreateEVDetailsParameters();
			parameters.Add("e_category", "link");
			parameters.Add("e_section", "pop-up");
			_analyticsLogger.LogAction(
				MoreAboutEVActionName,
				parameters,
				false);
		}

		private void LogEVTermsAndConditions()
		{
			var parameters = CreateEVDetailsParameters();
			parameters.Add("e_category", "link");
			parameters.Add("e_section", "pop-up");
			_analyticsLogger.LogAction(
				TermsConditionsEVActionName,
				parameters,
				false);
		}

		/// <summary>
		/// A new dictionary is built on every call, so each Log method can Add its own keys safely.
		/// Dictionary.Add throws on a duplicate key, though, so a Log method must not add a key
		/// that is already listed here. Values come straight from Input and may be null.
		/// </summary>
		private Dictionary<string, string> CreateEVDetailsParameters() => new Dictionary<string, string>
		{
			{ "CondGrade", _input.ConditionReportGrade},
			{ "batteryGrade", GetBatteryGradeAnalyticsValue(_input.VehicleScore) },
			{ "HpiSpecFlag", _input.AnalyticsHpiSpecFlag},
			{ "LotNumber", _input.LotNumber},
			{ "MechReportCombo", _input.AnalyticsMechReportCombo},
			{ "SaleCode", _input.SaleCode},
			{ "VRM", _input.RegistrationNumber},
			{ "vehicle-type", _input.VehicleType },
		};

		/// <summary>
		/// The cast to decimal? lets the nullable-score extension be reused. A grade outside A–E
		/// and X logs an empty string instead of throwing.
		/// </summary>
		private string GetBatteryGradeAnalyticsValue(decimal score)
		{
			switch (((decimal?)score).GetEVBatteryGradeForValue())
			{
				case EVBatteryGrade.A:
					return "grade_a";
				case EVBatteryGrade.B:
					return "grade_b";
				case EVBatteryGrade.C:
					return "grade_c";
				case EVBatteryGrade.D:
					return "grade_d";
				case EVBatteryGrade.E:
					return "grade_e";
				case EVBatteryGrade.X:
					return "grade_x";
				default:
					return string.Empty;
			}
		}
		#endregion
		public EVBatteryGradeDetailsViewModel(
			IAppConfiguration appConfiguration,
			IAnalyticsLogger analyticsLogger,
			Input input)
		{
			_appConfiguration = appConfiguration;
			_analyticsLogger = analyticsLogger;
			_input = input;

			// The grade is worked out once here with the same cast and extension as the analytics
			// mapping, so the highlighted row and the logged grade come from the same rule.
			var grade = ((decimal?)_input.VehicleScore).GetEVBatteryGradeForValue();

			// Rows keep the fixed order A to X. If the score maps to C, only the C row gets
			// VehicleScore and the other five get null. If the grade matches none of the six,
			// every row gets null.
			Grades = new SmartObservableCollection<EVBatteryGradeCellViewModel>
			{
				new EVBatteryGradeCellViewModel(EVBatteryGrade.A, grade == EVBatteryGrade.A ? _input.VehicleScore : ((decimal?)null)),
				new EVBatteryGradeCellViewModel(EVBatteryGrade.B, grade == EVBatteryGrade.B ? _input.VehicleScore : ((decimal?)null)),
				new EVBatteryGradeCellViewModel(EVBatteryGrade.C, grade == EVBatteryGrade.C ? _input.VehicleScore : ((decimal?)null)),
				new EVBatteryGradeCellViewModel(EVBatteryGrade.D, grade == EVBatteryGrade.D ? _input.VehicleScore : ((decimal?)null)),
				new EVBatteryGradeCellViewModel(EVBatteryGrade.E, grade == EVBatteryGrade.E ? _input.VehicleScore : ((decimal?)null)),
				new EVBatteryGradeCellViewModel(EVBatteryGrade.X, grade == EVBatteryGrade.X ? _input.VehicleScore : ((decimal?)null)),
			};
		}

		/// <summary>
		/// Set by the view after construction; while it is null, the commands still log but open
		/// nothing.
		/// </summary>
		public INavigationService NavigationService { get; set; }
		public string BatteryHealthTitle => AppResources.BatteryHelpTitle;
		public string BatteryHealthMessage => AppResources.BatteryHelpText;

		public string BatteryFooterTitle => AppResources.BatteryFooterTitle;
		public string BatteryFooterText => AppResources.BatteryFooterText;
		public string HeaderGradeColumnTitle => AppResources.BatteryHeaderGrade;
		public string HeaderGradeColumnSummary => AppResources.BatteryHeaderAviloo;
		public string HeaderGradeColumnScore => AppResources.BatteryHeaderScore;
		public SmartObservableCollection<EVBatteryGradeCellViewModel> Grades { get; }
		public string MoreInfoLinkTitle => AppResources.BatteryMoreOnGradingLinkPlaceholder;
		public string TermsAndConditionsLinkTitle => AppResources.BatteryTermsAndConditionsLinkPlaceholder;

		public string CloseButtonTitle => AppResources.Close;
		public string ViewReportButtonTitle => AppResources.ViewBatteryReportTitle;


		[RelayCommand]
		void OnMore()
		{
			LogMoreAboutEVReport();
			NavigationService?.OpenLink(_appConfiguration.EVBatteryExplainedLink);
		}

		[RelayCommand]
		void OnTerms()
		{
			LogEVTermsAndConditions();
			NavigationService?.OpenLink(_appConfiguration.EVBatteryTermsAndConditionsLink);
		}

		[RelayCommand]
		void OnClose()
		{
			NavigationService?.Close();
		}

		/// <summary>
		/// Logging happens before the link check, so a tap is recorded even when there is no report
		/// to open.
		/// </summary>
		[RelayCommand]
		void OnViewReport()
		{
			LogDownloadEVReport();

			// A null link, a null href or a blank href skips navigation. new Uri(string) throws
			// UriFormatException for a relative or malformed href.
			if (!string.IsNullOrWhiteSpace(_input.ReportLink?.Href))
			{
				NavigationService?.ViewReport(new Uri(_input.ReportLink.Href));
			}
		}
	}
}
