/*
 * Backs a popup that asks whether to leave a collection booking flow, with wording chosen by
 * Input.IsEditing: one set for editing an existing booking, another for making a new one.
 * ViewDidLoad logs that the popup was shown, the back button just dismisses it, and the cancel
 * button asks the navigation service to go to collections and then logs the confirmation. Both
 * events carry the analytics parameters passed in through Input.
 */
using System;
using GalaSoft.MvvmLight;
using RenleMex.BuyerApp.Core.Resx;
using GalaSoft.MvvmLight.Command;
using RenleMex.BuyerApp.Core.Analytics;
using System.Collections.Generic;
using static RenleMex.BuyerApp.Core.ViewModels.Collections.CancelBookingFlowViewModel;
using RenleMex.BuyerApp.Core.Services;

namespace RenleMex.BuyerApp.Core.ViewModels.Collections
{
    public class CancelBookingFlowViewModel : ViewModelBase
    {
        public class Input
        {
            public Dictionary<string, string> AnalyticsParameters { get; set; }
            public bool IsEditing { get; set; }
        }

        public CancelBookingFlowViewModel(Input input, IAnalyticsLogger analyticsLogger)
        {
            DismissCommand = new RelayCommand(OnDismissButtonTapped);
            CancelBookingCommand = new RelayCommand(OnCancelCommand);
            _input = input;
            _analyticsLogger = analyticsLogger;
        }

        public INavigationService NavigationService { get; set; }
        public string CancelBookingFlowMessage => _input.IsEditing ? AppResources.CancelCollectionEditingFlowMessage : AppResources.CancelBookingFlowMessage;
        public string CancelButtonTitle => _input.IsEditing ? AppResources.CancelCollectionEditingFlowButtonTitle : AppResources.CancelBookingFlowButtonTitle;
        public string BackButtonTitle => _input.IsEditing ? AppResources.CollectionEditContinueEditingButtonTitle : AppResources.BackToBookingFlowButtonTitle;

        public RelayCommand DismissCommand { get; }
        public RelayCommand CancelBookingCommand { get; }

        private Input _input;
        private IAnalyticsLogger _analyticsLogger;

        public void ViewDidLoad()
        {
            // Copied so the added date stays out of _input.AnalyticsParameters, which the
            // confirmation event reuses; a null dictionary here makes the constructor throw.
            var analyticsParameters = new Dictionary<string, string>(_input.AnalyticsParameters);
            // Uses default DateTime formatting for the current culture, so the value includes a
            // midnight time part.
            analyticsParameters["todays-date"] = $"{DateTime.Now.Date}";
            _analyticsLogger.LogAction("exit-collection-popup", analyticsParameters, false);
        }

        private void OnDismissButtonTapped()
        {
            NavigationService?.Dismiss();
        }

        private void OnCancelCommand()
        {
            NavigationService?.NavigateToCollections();
            // Logged after the navigation request, with the original parameters and no date.
            _analyticsLogger.LogAction("exit-collection-confirmation", _input.AnalyticsParameters, false);
        }

        public interface INavigationService
        {
            void Dismiss();
            void NavigateToCollections();
        }
    }
}
