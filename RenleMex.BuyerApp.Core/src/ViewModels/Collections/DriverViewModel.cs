/*
 * Backs one editable collector entry. The name, email and notes setters raise change notifications
 * and then report to a listener held through a weak reference, so the entry does not keep its
 * owner alive. Email validity is computed on every read from a regular expression. The changed
 * flags are set only when CheckUpdatedFields or MarkAsNew is called.
 */
using System;
using System.Text.RegularExpressions;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Resx;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.Collections
{
    public class DriverViewModel : ViewModelBase
    {

        public interface IDriverCellListener
        {
            void OnRemoveTapped(DriverViewModel currentCell);
            void OnCollectorsNameChanged();
            void OnCollectorsEmailChanged();
            void OnCollectorsNotesChanged();
        }

        const string EmailAddressRegex = @"^$|^[\w!#$%&'*+\-/=?\^_`{|}~]+(\.[\w!#$%&'*+\-/=?\^_`{|}~]+)*@((([\-\w]+\.)+[a-zA-Z]{2,4})|(([0-9]{1,3}\.){3}[0-9]{1,3}))$";
        /// <summary>
        /// Weak, so the owner can be collected while entries still exist. Listener then yields
        /// null.
        /// </summary>
        private WeakReference<IDriverCellListener> _listenerReference;

        public DriverViewModel(IDriverCellListener listener)
        {
            RemoveDriverCommand = new RelayCommand(OnRemoveButtonTapped);
            _listenerReference = new WeakReference<IDriverCellListener>(listener);
        }

        private string _collectorName = string.Empty;
        public string Name
        {
            get
            {
                return _collectorName;
            }
            set
            {
                Set(ref _collectorName, value);
                // The listener must still be alive whenever a setter runs, because Listener is
                // used here without a null check.
                Listener.OnCollectorsNameChanged();
            }
        }

        private string _collectorEmail = string.Empty;
        public string Email
        {
            get
            {
                return _collectorEmail;
            }
            set
            {
                Set(ref _collectorEmail, value);
                // ShouldDisplayInvalidEmailAddressMessage is computed from Email, so it is
                // announced by hand after every email change.
                RaisePropertyChanged(nameof(ShouldDisplayInvalidEmailAddressMessage));
                Listener.OnCollectorsEmailChanged();
            }
        }

        private string _notes = string.Empty;
        public string Notes
        {
            get
            {
                return _notes;
            }
            set
            {
                Set(ref _notes, value);
                Listener.OnCollectorsNotesChanged();
            }
        }
        #region CheckFields
        /// <summary>
        /// False until CheckUpdatedFields or MarkAsNew runs; editing the fields alone does not
        /// update them.
        /// </summary>
        public bool NameChanged { get; private set; } = false;
        public bool NotesChanged { get; private set; } = false;

        public bool EmailChanged { get; private set; } = false;
        #endregion

        public string CollectorHintText => AppResources.CollectorPlaceholderText;
        public string EmailHintText => AppResources.EmailPlaceholderText;
        public string NotesHintText => AppResources.NotesPlaceholderText;

        public string CollectorOrCompanyText => AppResources.MandatoryCollectorOrCompanyText;
        public string MandatorySymbolPlaceholder => AppResources.MandatorySymbolPlaceholder;
        public string EmailText => AppResources.EmailText;
        public string InvalidEmailAddressText => AppResources.InvalidEmailAddressMessage;
        public string NotesText => AppResources.NotesText;
        public string ConfirmationCollectorText => string.Format(AppResources.CollectionSummaryMainCollector, Name);

        public bool ShouldDisplayConfirmationNotes => !string.IsNullOrEmpty(Notes);

        public bool ShouldDisplayConfirmationEmail => !string.IsNullOrEmpty(Email);

        /// <summary>
        /// The input is trimmed before matching. A whitespace-only email such as "  " trims to
        /// empty, matches the empty alternative and shows no error.
        /// </summary>
        public bool ShouldDisplayInvalidEmailAddressMessage => !string.IsNullOrEmpty(Email) && !Regex.IsMatch(Email.Trim(), EmailAddressRegex);


        public RelayCommand RemoveDriverCommand { get; }

        internal string InitialName { get; set; }

        private IDriverCellListener Listener
        {
            get
            {
                // Yields null if the listener was collected or null was passed to the constructor.
                _listenerReference.TryGetTarget(out IDriverCellListener listener);
                return listener;
            }
        }
        /// <summary>
        /// Uses ordinary string inequality. For example, initial notes of null compared with the
        /// default empty Notes count as changed. initialCollector must be non-null.
        /// </summary>
        public void CheckUpdatedFields(CollectionAgent initialCollector)
        {
            NameChanged = initialCollector.Name != Name;
            NotesChanged = initialCollector.Notes != Notes;
            EmailChanged = initialCollector.Email != Email;
        }

        /// <summary>
        /// A new collector always counts as a name change. Notes and email count only when they are
        /// filled in.
        /// </summary>
        public void MarkAsNew()
        {
            NameChanged = true;
            NotesChanged = !string.IsNullOrEmpty(Notes);
            EmailChanged = !string.IsNullOrEmpty(Email);
        }

        private void OnRemoveButtonTapped()
        {
            Listener.OnRemoveTapped(this);
        }
    }
}
