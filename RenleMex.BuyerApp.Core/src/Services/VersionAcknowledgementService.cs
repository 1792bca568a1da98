/*
 * Checks the installed app version against the versions the API reports and shows a release-notes
 * dialog when an update is due. The constructor hooks the weak reauthentication event, so each
 * weak reauthentication starts a fire-and-forget check. The check fetches the latest and minimum
 * version codes for PlatformName and ignores any fetch failure. An installed version below the
 * minimum gets a mandatory dialog on every check. A newer optional version is offered once,
 * tracked by the highest version code stored in app settings.
 */
using System;
using System.Threading.Tasks;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Api.Requests.BuyerApi;
using RenleMex.BuyerApp.Core.Helpers;
using Plugin.Settings.Abstractions;

namespace RenleMex.BuyerApp.Core.Services
{
    /// <summary>
    /// Data handed to the dialog service; IsMandatory is true only when the installed version is
    /// below the server's minimum.
    /// </summary>
    public class VersionAcknowledgementInput
    {
        public string VersionName { get; set; }

        public string ReleaseNotes { get; set; }

        public bool IsMandatory { get; set; }
    }

    public class VersionAcknowledgementService : IVersionAcknowledgementService
    {
        /// <summary>
        /// Settings key for the highest latest-version code already offered as an optional update,
        /// kept across app restarts so the same version is not offered twice.
        /// </summary>
        private const string LastPresentedVersionCodeKey = "LastPresentedVersionCodeKey";

        private readonly IApiClient _apiClient;
        private readonly ICurrentAppVersion _currentAppVersion;
        private readonly IVersionAcknowledgementDialogService _versionAcknowledgementDialogService;
        private readonly ISettings _appSettings;

        public VersionAcknowledgementService(
            IApiClient apiClient,
            ISettings appSettings,
            ICurrentAppVersion currentAppVersion,
            ISessionReauthenticationService sessionReauthenticationService,
            IVersionAcknowledgementDialogService versionAcknowledgementDialogService)
        {
            _apiClient = apiClient;
            _currentAppVersion = currentAppVersion;
            _versionAcknowledgementDialogService = versionAcknowledgementDialogService;
            _appSettings = appSettings;

            // Each weak reauthentication triggers a version check through CheckApplicationVersion.
            sessionReauthenticationService.WeakReauthenticated += CheckApplicationVersion;
        }

        public string PlatformName { get; set; }

        private int CurrentVersionCode
        {
            get { return _currentAppVersion.VersionCode; }
        }

        private int LastPresentedVersionCode
        {
            get
            {
                // Defaults to 0 when nothing is stored, so on first run any latest version above
                // the installed one is offered.
                return _appSettings.GetValueOrDefault(LastPresentedVersionCodeKey, 0);
            }
            set
            {
                _appSettings.AddOrUpdateValue(LastPresentedVersionCodeKey, value);
            }
        }

        /// <summary>
        /// Being async void, callers cannot await this or see its result; fetch failures return
        /// quietly without showing any dialog.
        /// </summary>
        public virtual async void CheckApplicationVersionThroughFireAndForget()
        {
            AppVersions appVersions = null;
            try
            {
                appVersions = await FetchAppVersionsAsync();
            }
            catch
            {
                return;
            }

            var latestVersionCode = appVersions.Latest.VersionCode;
            var minVersionCode = appVersions.Minimum.VersionCode;

            // The mandatory case does not update LastPresentedVersionCode, so with installed 10,
            // minimum 12 and latest 15 the dialog reappears on every check.
            if (CurrentVersionCode < minVersionCode)
            {
                DisplayVersionAckowledgementDialog(appVersions.Latest, isMandatory: true);
            }
            else if (latestVersionCode > CurrentVersionCode 
                     && latestVersionCode > LastPresentedVersionCode)
            {
                // Stored before showing: with installed 10, latest 12 and stored 0, code 12 is
                // saved and the dialog shows; the next check skips it because 12 > 12 is false,
                // until latest becomes 13.
                LastPresentedVersionCode = latestVersionCode;
                DisplayVersionAckowledgementDialog(appVersions.Latest, isMandatory: false);
            }
        }

        private void DisplayVersionAckowledgementDialog(AppVersion appVersion, bool isMandatory)
        {
            var input = new VersionAcknowledgementInput
            {
                ReleaseNotes = appVersion.RealeaseNotes,
                VersionName = appVersion.VersionName,
                IsMandatory = isMandatory
            };

            _versionAcknowledgementDialogService.ShowDialog(input);
        }

        private async Task<AppVersions> FetchAppVersionsAsync()
        {
            // Exceptions from ExecuteAsync propagate to
            // CheckApplicationVersionThroughFireAndForget, which swallows them.
            var response = await _apiClient.ExecuteAsync(new AppVersionsRequest(PlatformName));

            return response.DeserializedResponse;
        }

        /// <summary>
        /// Adapts the event signature to the parameterless check.
        /// </summary>
        private void CheckApplicationVersion(object sender, EventArgs e)
        {
            CheckApplicationVersionThroughFireAndForget();
        }
    }
}
