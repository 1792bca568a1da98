/*
 * Model for an error entry in the live-sale message list. It shows fixed localized error and
 * button texts. Its retry command runs the action its creator passes in.
 */
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.LiveSale.Messages
{
    public class LiveSaleErrorMessageViewModel : ViewModelBase, ILiveSaleMessageViewModel
    {
        private bool _shouldDisplayRetryButton;

        public LiveSaleErrorMessageViewModel(Action retry)
        {
            RetryCommand = new RelayCommand(retry);
        }
        public RelayCommand RetryCommand { get; }
        public LiveSaleMessageType LiveSaleMessageType => LiveSaleMessageType.Error;
        public long MessageId { get; set; }
        public string ErrorMessageContent => Resx.AppResources.ClerkMessageErrorContent;
        public string ErrorButtonTitle => Resx.AppResources.Retry;

        public bool ShouldDisplayRetryButton
        {
            get => _shouldDisplayRetryButton;
            // Set raises PropertyChanged only when the value actually changes, so the bound retry
            // button updates only on real toggles.
            set => Set(ref _shouldDisplayRetryButton, value);
        }
    }
}
