/*
 * Backs a form that names and saves the current search query, optionally with stock alerts. Each
 * edit of SavedSearchName checks the name against a character pattern, the service's existing
 * saved names and a 50-character limit. It then sets at most one error message and refreshes
 * whether saving is allowed. Saving creates the search through the search service, logs an
 * analytics action, refreshes the service's saved-search list and asks the navigation service to
 * close the screen. SaveInProgress disables both commands for the whole save, and Input must be
 * set before a save runs.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.Search
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using RenleMex.ApiClient;
    using RenleMex.BuyerApp.Core.Analytics;
    using RenleMex.BuyerApp.Core.Resx;
    using RenleMex.BuyerApp.Core.Services;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;

    public class SaveSearchViewModel : ViewModelBase
    {
        private const string SaveSearchActionName = "Saved_search_successful";
        /// <summary>
        /// The pattern is anchored to the whole name and allows zero repeats, so an empty name
        /// matches; SaveSearchEnabled rejects blank names separately.
        /// </summary>
        private const string SearchNameRegex = "^[0-9- \\p{L}-_]{0,}$";

        private ISearchService _searchService;

        private string _savedSearchName;
        private string _errorText;
        private bool _saveInProgress;
        private bool _receiveStockAlerts;

        private SaveSearchInput _input;

        private IAnalyticsLogger _analyticsLogger;

        private void LogSavedSearchAction()
        {
            var values = new Dictionary<string, string>
            {
                ["EmailStock"] = $"{this.ReceiveStockAlerts}"
            };

            this._analyticsLogger.LogAction(SaveSearchActionName, values);
        }

        public SaveSearchViewModel(ISearchService searchService, IAnalyticsLogger analyticsLogger)
        {
            this._searchService = searchService;
            this._analyticsLogger = analyticsLogger;

            // Save can run only while SaveSearchEnabled is true, and Cancel is blocked while a
            // save is running, so the screen cannot be closed mid-request.
            this.SaveSearchCommand = new RelayCommand(async () => await this.SaveSearchAsync(), () => this.SaveSearchEnabled);
            this.CancelCommand = new RelayCommand(this.Dismiss, () => !this.SaveInProgress);
        }

        public SaveSearchViewModel.INavigationService NavigationService { get; set; }

        public RelayCommand SaveSearchCommand { get; }

        public RelayCommand CancelCommand { get; }

        public bool HasError => !string.IsNullOrEmpty(this.ErrorText);

        public string ErrorText
        {
            get => this._errorText;
            private set
            {
                // Set returns true only when the value actually changes, so HasError is
                // re-notified only then.
                if (Set(ref this._errorText, value))
                {
                    RaisePropertyChanged(nameof(this.HasError));
                }
            }
        }

        public string SaveSearchTitle => AppResources.SaveSearchTitle;

        public string SavedSearchNameTitle => AppResources.SaveSearchNameTitle;

        public string StockAlertsMessage => AppResources.StockAlertsMessage;

        public string StockAlertsDetails => AppResources.StockAlertsDetails;

        public string SaveSearchButtonTitle => AppResources.Save;

        public string CancelButtonTitle => AppResources.Cancel;

        public string SavedSearchName
        {
            // A null name reads as an empty string, so the regex, length and Trim checks never see
            // null.
            get => this._savedSearchName ?? string.Empty;
            set
            {
                this.UpdateFormField(ref this._savedSearchName, value, nameof(SaveSearchViewModel.SavedSearchName));

                // The checks are ranked: an invalid character wins over a name conflict, which
                // wins over length. For example, a 60-character name containing an invalid
                // character shows only the invalid-characters message. A valid, unique name of 50
                // characters or fewer clears the error.
                this.ErrorText = !this.IsSearchNameValid
                    ? AppResources.SaveSearchErrorInvalidCharacters
                    : (this.NameAlreadyExists
                        ? AppResources.SaveSearchErrorNameConflict
                        : (!this.IsNameLengthValid ? AppResources.SaveSearchInvalidCharacterCount : null));

                // This is raised even when UpdateFormField already raised it, so the command
                // re-queries SaveSearchEnabled after every edit.
                this.SaveSearchCommand.RaiseCanExecuteChanged();
            }
        }

        public bool SaveInProgress
        {
            get => this._saveInProgress;
            internal set
            {
                // Only a real change re-notifies SaveSearchEnabled and re-queries both commands;
                // that is how Save and Cancel are disabled during a save and re-enabled after it.
                if (this.Set(ref this._saveInProgress, value))
                {
                    this.RaisePropertyChanged(nameof(SaveSearchViewModel.SaveSearchEnabled));
                    this.CancelCommand.RaiseCanExecuteChanged();
                    this.SaveSearchCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool ReceiveStockAlerts
        {
            get => this._receiveStockAlerts;
            set => this.Set(ref this._receiveStockAlerts, value);
        }

        public SaveSearchInput Input
        {
            get => this._input;
            set => this._input = value;
        }

        public bool SaveSearchEnabled => !string.IsNullOrWhiteSpace(this.SavedSearchName) && !this.SaveInProgress && this.IsSearchNameValid && !this.NameAlreadyExists && this.IsNameLengthValid;

        private bool IsSearchNameValid => Regex.IsMatch(this.SavedSearchName, SearchNameRegex);

        /// <summary>
        /// Names are compared lower-cased and trimmed, so "My Search " conflicts with an existing
        /// "my search".
        /// </summary>
        private bool NameAlreadyExists => this._searchService.SavedSearches.Select(x => x.Name.ToLowerInvariant().Trim()).ToList().Contains(this.SavedSearchName.ToLowerInvariant().Trim());

        /// <summary>
        /// The raw name is counted, spaces included; 50 characters pass and 51 fail.
        /// </summary>
        private bool IsNameLengthValid => this.SavedSearchName.Length <= 50;

        public virtual async Task SaveSearchAsync()
        {
            try
            {
                // This is set before the request so both commands stay disabled for its whole
                // duration; any earlier error is cleared at the same time.
                this.SaveInProgress = true;
                this.ErrorText = null;

                await this._searchService.CreateSavedSearchAsync(this.SavedSearchName, this.Input.SearchQuery, this.ReceiveStockAlerts);
                LogSavedSearchAction();

                // The search is already created at this point, so a failed list refresh is ignored
                // and the screen still closes.
                try
                {
                    await this._searchService.FetchSavedSearchesAsync();
                }
                catch (ApiException){}

                this.NavigationService?.DismissScreenWithSaveSearchStatus();
            }
            catch (RequestCanceledDueToNoReauthException) { }
            catch (SearchNameAlreadyExistsException)
            {
                // A server-reported name conflict shows the conflict message. A cancelled
                // re-authentication shows nothing, and any other ApiException shows the generic
                // message.
                this.ErrorText = AppResources.SaveSearchErrorNameConflict;
            }
            catch (ApiException)
            {
                this.ErrorText = AppResources.SaveSearchErrorGeneric;
            }
            finally
            {
                // This runs on every outcome and re-enables the commands.
                this.SaveInProgress = false;
            }
        }

        private void UpdateFormField(ref string property, string value, string propertyName = null)
        {
            // The enabled state is captured before the change, so notifications fire only when it
            // actually flips.
            var wasPreviouslyEnabled = this.SaveSearchEnabled;

            this.Set(ref property, value, propertyName);

            if (wasPreviouslyEnabled != this.SaveSearchEnabled)
            {
                this.RaisePropertyChanged(nameof(SaveSearchViewModel.SaveSearchEnabled));
                this.SaveSearchCommand.RaiseCanExecuteChanged();
            }
        }

        private void Dismiss()
        {
            this.NavigationService?.Dismiss();
        }

        public class SaveSearchInput
        {
            public SearchQuery SearchQuery { get; set; }
        }

        /// <summary>
        /// Dismiss backs the Cancel command; DismissScreenWithSaveSearchStatus is called only after
        /// a successful create.
        /// </summary>
        public interface INavigationService
        {
            void Dismiss();

            void DismissScreenWithSaveSearchStatus();
        }
    }
}
