/*
 * Backs a prompt to update the app. Input supplies the version name, the release notes and whether
 * the update is mandatory, which picks the title and subtitle texts. The two commands hand off to
 * the navigation service, if one is set, to open the store or to dismiss.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.Startup
{
    using RenleMex.BuyerApp.Core.Services;
    using RenleMex.BuyerApp.Core.Views.Navigation;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;

    public class VersionAcknowledgementViewModel : ViewModelBase
    {
        public VersionAcknowledgementViewModel()
        {
            // keepTargetAlive false makes each command hold this view model only weakly, so the
            // commands alone do not keep it alive.
            UpdateCommand = new RelayCommand(NavigateToStore, keepTargetAlive: false);
            CancelCommand = new RelayCommand(Dismiss, keepTargetAlive: false);
        }

        public VersionAcknowledgementInput Input { get; set; }

        public IVersionAcknowledgementNavigationService NavigationService { get; set; }

        public RelayCommand UpdateCommand { get; }

        public RelayCommand CancelCommand { get; }

        public string Title => IsMandatoryUpdate
            ? Resx.AppResources.VersionAcknowledgementMandatoryTitle
            : Resx.AppResources.VersionAcknowledgementOptionalTitle;

        /// <summary>
        /// Subtitle, SubtitleHighlightedText and ReleaseNotes read Input directly, so Input must be
        /// set before they are read. Only IsMandatoryUpdate tolerates a null Input, treating it as
        /// an optional update.
        /// </summary>
        public string Subtitle => string.Format(SubtitleFormat, Input.VersionName);

        public string SubtitleHighlightedText => Input.VersionName;

        public string ReleaseNotes => Input.ReleaseNotes;

        public string UpdateButtonTitle => Resx.AppResources.VersionAcknowledgementPositiveButtonTitle;

        public string NegativeButtonTitle => Resx.AppResources.VersionAcknowledgementNegativeButtonTitle;

        public bool IsMandatoryUpdate => Input?.IsMandatory ?? false;

        /// <summary>
        /// The chosen template receives the version name as argument 0; SubtitleHighlightedText
        /// exposes that same name separately.
        /// </summary>
        private string SubtitleFormat => IsMandatoryUpdate
            ? Resx.AppResources.VersionAcknowledgementMandatorySubtitle
            : Resx.AppResources.VersionAcknowledgementOptionalSubtitle;

        public void Dismiss()
        {
            NavigationService?.Dismiss();
        }

        public void NavigateToStore()
        {
            NavigationService?.NavigateToStore();
        }
    }
}
