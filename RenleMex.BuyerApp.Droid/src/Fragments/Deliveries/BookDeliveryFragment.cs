/*
 * Drives the delivery-booking screen: it shows a form backed by the BookDeliveryViewModel that
 * lives on the hosting BookDeliveryActivity, and it acts as that view model's navigation target.
 * OnCreateView finds every view and then calls SetBindings, which writes the fixed texts once and
 * registers MVVM Light bindings and command hookups; OnDestroyView detaches them again. OnStart
 * and OnStop attach and detach this fragment as ViewModel.NavigationService, so the view model can
 * only navigate through it while it is started. The root view is a ViewAnimator that switches
 * between its loading, error and form children as the ViewState flags change. The address book
 * opens as a child dialog, and the chosen address comes back through OnAddressSelected into the
 * view model.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Deliveries;
using RenleMex.BuyerApp.Droid.Activities;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using BindingConverters = RenleMex.BuyerApp.Droid.Helpers.BindingConverters;
using RenleMex.BuyerApp.Droid.Views;
using GalaSoft.MvvmLight.Helpers;
using System.Collections.Generic;
using System;
using static RenleMex.BuyerApp.Core.ViewModels.Deliveries.AddressBookViewModel;
using static RenleMex.BuyerApp.Core.ViewModels.Deliveries.DeliverySummaryViewModel;

namespace RenleMex.BuyerApp.Droid.Fragments.Deliveries
{
    /// <summary>
    /// Implements the view model's navigation interface and the address book's listener, so the
    /// view model and the child dialog both call back into this class.
    /// </summary>
    public class BookDeliveryFragment : Fragment, BookDeliveryViewModel.INavigationService, AddressBookFragment.IAddressBookFragmentListener
    {
        /// <summary>
        /// Bundle key under which NewInstance stores the JSON-serialized booking input.
        /// </summary>
        const string InputKey = "bookDeliveryInput";

        /// <summary>
        /// Collects every binding created in SetBindings so that OnDestroyView can detach all of
        /// them with one call.
        /// </summary>
        readonly List<Binding> _bindings = new List<Binding>();

        /// <summary>
        /// Collects the command hookups from SetBindings so that they are detached together with
        /// the bindings.
        /// </summary>
        readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        /// <summary>
        /// The inflated root view; which of its children is displayed reflects the loading, error
        /// or form state.
        /// </summary>
        ViewAnimator _viewAnimator;

        /// <summary>
        /// Reads the view model from the host activity on each access. It throws if the fragment is
        /// detached, because Activity is then null, or if the host is not a BookDeliveryActivity.
        /// Because the activity owns the view model, its state outlives this fragment's views.
        /// </summary>
        BookDeliveryViewModel ViewModel => ((BookDeliveryActivity)Activity).ViewModel;

        LoadingView _loadingView;
        ErrorView _errorView;

        TextView _locationLabelTextView;
        TextView _locationTextView;
        TextView _addressLabelTextView;

        ImageButton _editAddressButton;

        ViewGroup _noAddressLayout;
        TextView _noAddressTextView;
        TextView _addAddressButton;

        ViewGroup _currentAddressLayout;
        TextView _currentAddressTextView;
        TextView _currentPostCodeTextView;

        TextView _customerNameLabel;
        EditText _customerNameEditText;

        TextView _phoneNumberLabel;
        EditText _phoneNumberEditText;

        TextView _addNotesButton;
        EditText _notesEditText;

        TextView _deliveryPriceLabelTextView;
        TextView _deliveryPriceValueTextView;

        CheckBox _termsConditionsCheckbox;
        TextView _termsConditionsInfoTextView;
        TextView _termsConditionsButton;

        ViewGroup _addressesDisclaimerLayout;
        TextView _addressesDisclaimerMessage;

        ViewGroup _errorDisclaimerLayout;
        TextView _errorDisclaimerTitle;
        TextView _errorDisclaimerMessage;

        Button _bookDeliveryButton;
        Button _cancelButton;

        ErrorStateRelativeLayout _customerNameContainer;
        ErrorStateRelativeLayout _phoneNumberContainer;
        ErrorStateRelativeLayout _notesContainer;

        ViewGroup _editNotesContainer;

        TextView _customerNameErrorLabel;
        TextView _phoneNumberErrorLabel;
        TextView _notesErrorLabel;

        public static BookDeliveryFragment NewInstance(
            BookDeliveryViewModel.BookDeliveryInput input)
        {
            // Puts the input in the Arguments bundle rather than in a field, so the value survives
            // when Android re-creates the fragment.
            var fragment = new BookDeliveryFragment();
            var arguments = new Bundle();
            arguments.PutAsSerializedJson(InputKey, input);
            fragment.Arguments = arguments;

            return fragment;
        }

        public void Dismiss()
        {
            // Finishes the whole host activity, not just this fragment; the null-conditional makes
            // the call do nothing if the fragment is already detached.
            Activity?.Finish();
        }

        public void NavigateToTermsAndConditionsWebPage(string url)
        {
            BuyerApp.Current.OpenUrl(url);
        }

        /// <summary>
        /// Opens the address book as a dialog on the child fragment manager under a fixed tag. This
        /// class implements the address book listener, and the selected address arrives through
        /// OnAddressSelected.
        /// </summary>
        public void NavigateToAddressBook(AddressBookViewModel.Input input)
        {
            var addressBookFragment = AddressBookFragment.NewInstance(input);
            addressBookFragment.Show(ChildFragmentManager, nameof(AddressBookFragment));
        }

        public void OnAddressSelected(AddressResult addressResult)
        {
            // Passes the chosen address to the view model, which owns all address state; the
            // fragment does not change its views directly here.
            ViewModel.SetupWithAddressResult(addressResult);
        }

        public void NavigateToDeliverySummary(DeliverySummaryViewModel.DeliverySummaryInput input)
        {
            (Activity as BookDeliveryActivity)?.SetBookedResult(null);
            // Replaces this fragment in the shared container, which destroys this view;
            // OnDestroyView then detaches the bindings and handlers.
            var transaction = ParentFragmentManager.BeginTransaction();
            transaction.Replace(Resource.Id.fragmentContainer, DeliverySummaryFragment.NewInstance(input));
            transaction.Commit();
        }

        public void NavigateToPhone()
        {
            // Returns without dialling when the fragment is not attached to an activity.
            if (Activity is not { } activity) return;

            Extensions.ActivityExtensions.DialPhoneNumber(activity, ViewModel.CustomerServicePhoneNumber);
        }

        public override void OnStart()
        {
            // Registers the navigation service before ViewWillAppear, so any navigation the view
            // model starts while it appears reaches this fragment instead of a null service.
            base.OnStart();
            ViewModel.NavigationService = this;
            ViewModel.ViewWillAppear();
        }

        public override void OnStop()
        {
            base.OnStop();
            // Clears the service so that the view model cannot navigate through a fragment that is
            // no longer visible.
            ViewModel.NavigationService = null;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Passes false for attachToRoot because the fragment manager adds the returned view to
            // the container itself.
            var view = inflater.Inflate(Resource.Layout.fragment_book_delivery, container, false);

            // The as-cast yields null if the layout root is not a ViewAnimator; every later
            // SetDisplayedChildById call relies on it not being null.
            _viewAnimator = view as ViewAnimator;

            _loadingView = view.FindViewById<LoadingView>(Resource.Id.loadingView);
            _errorView = view.FindViewById<ErrorView>(Resource.Id.errorView);

            _locationLabelTextView = view.FindViewById<TextView>(Resource.Id.locationLabelTextView);
            _locationTextView = view.FindViewById<TextView>(Resource.Id.locationTextView);
            _addressLabelTextView = view.FindViewById<TextView>(Resource.Id.addressLabelTextView);

            _editAddressButton = view.FindViewById<ImageButton>(Resource.Id.editAddressButton);

            _noAddressLayout = view.FindViewById<ViewGroup>(Resource.Id.noAddressLayout);
            _noAddressTextView = view.FindViewById<TextView>(Resource.Id.noAddressTextView);
            _addAddressButton = view.FindViewById<TextView>(Resource.Id.addAddressButton);

            _currentAddressLayout = view.FindViewById<ViewGroup>(Resource.Id.currentAddressLayout);
            _currentAddressTextView = view.FindViewById<TextView>(Resource.Id.currentAddressTextView);
            _currentPostCodeTextView = view.FindViewById<TextView>(Resource.Id.currentPostCodeTextView);

            _customerNameLabel = view.FindViewById<TextView>(Resource.Id.customerNameLabel);
            _customerNameEditText = view.FindViewById<EditText>(Resource.Id.customerNameEditText);

            _phoneNumberLabel = view.FindViewById<TextView>(Resource.Id.phoneNumberLabel);
            _phoneNumberEditText = view.FindViewById<EditText>(Resource.Id.phoneNumberEditText);

            _addNotesButton = view.FindViewById<TextView>(Resource.Id.addNotesButton);
            _notesEditText = view.FindViewById<EditText>(Resource.Id.notesEditText);

            _customerNameContainer = view.FindViewById<Views.ErrorStateRelativeLayout>(Resource.Id.customerNameContainer);
            _phoneNumberContainer = view.FindViewById<Views.ErrorStateRelativeLayout>(Resource.Id.phoneNumberContainer);
            _notesContainer = view.FindViewById<Views.ErrorStateRelativeLayout>(Resource.Id.notesContainer);

            _editNotesContainer = view.FindViewById<ViewGroup>(Resource.Id.editNotesContainer);

            _customerNameErrorLabel = view.FindViewById<TextView>(Resource.Id.customerNameErrorLabel);
            _phoneNumberErrorLabel = view.FindViewById<TextView>(Resource.Id.phoneNumberErrorLabel);
            _notesErrorLabel = view.FindViewById<TextView>(Resource.Id.notesErrorLabel);

            _deliveryPriceLabelTextView = view.FindViewById<TextView>(Resource.Id.deliveryPriceLabelTextView);
            _deliveryPriceValueTextView = view.FindViewById<TextView>(Resource.Id.deliveryPriceValueTextView);

            _termsConditionsCheckbox = view.FindViewById<CheckBox>(Resource.Id.termsConditionsCheckbox);
            _termsConditionsInfoTextView = view.FindViewById<TextView>(Resource.Id.termsConditionsInfoTextView);
            // This handler is added by hand rather than through _eventToCommandInfo, so
            // OnDestroyView must remove it explicitly.
            _termsConditionsInfoTextView.Click += UpdateTermsAndConditionsCheckbox;
            _termsConditionsButton = view.FindViewById<TextView>(Resource.Id.termsConditionsButton);

            _bookDeliveryButton = view.FindViewById<Button>(Resource.Id.bookDeliveryButton);
            _cancelButton = view.FindViewById<Button>(Resource.Id.cancelButton);

            _addressesDisclaimerLayout = view.FindViewById<ViewGroup>(Resource.Id.addressesDisclaimerLayout);
            _addressesDisclaimerMessage = view.FindViewById<TextView>(Resource.Id.addressesDisclaimerMessage);

            _errorDisclaimerLayout = view.FindViewById<ViewGroup>(Resource.Id.errorDisclaimerLayout);
            _errorDisclaimerTitle = view.FindViewById<TextView>(Resource.Id.errorDisclaimerTitle);
            _errorDisclaimerMessage = view.FindViewById<TextView>(Resource.Id.errorDisclaimerMessage);

            // Must run after all the lookups above, because SetBindings dereferences every field.
            SetBindings();

            return view;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            // Detaches command hookups and bindings so that they no longer reach views of the
            // destroyed layout; a later OnCreateView builds them again.
            _eventToCommandInfo.DetachAll();
            _bindings.DetachAll();
            _termsConditionsInfoTextView.Click -= UpdateTermsAndConditionsCheckbox;
        }

        void SetBindings()
        {
            // These plain assignments run once per view creation and are not bindings, so later
            // changes to these view model properties do not reach the screen.
            Activity.Title = ViewModel.Title;
            _loadingView.Title = ViewModel.AddressQuoteRequestLoadingText;
            _locationLabelTextView.Text = ViewModel.VehicleLocationText;
            _locationTextView.Text = ViewModel.VehicleLocation;
            _addressLabelTextView.Text = ViewModel.DeliveryAddressText;
            _customerNameLabel.Text = ViewModel.CustomerNameText;
            _phoneNumberLabel.Text = ViewModel.PhoneNumberText;
            // Colours the mandatory-field placeholder in the three required labels; these calls
            // come after those labels receive their text above.
            _addressLabelTextView.ColorSubstring(ViewModel.MandatorySymbolPlaceholder, Resource.Color.mandatoryIcon);
            _customerNameLabel.ColorSubstring(ViewModel.MandatorySymbolPlaceholder, Resource.Color.mandatoryIcon);
            _phoneNumberLabel.ColorSubstring(ViewModel.MandatorySymbolPlaceholder, Resource.Color.mandatoryIcon);
            _addNotesButton.Text = ViewModel.AddNotesButtonTitle;
            _addressesDisclaimerMessage.Text = ViewModel.PendingPriceDisclaimerText;
            _errorDisclaimerTitle.Text = ViewModel.ErrorDisclaimerTitle;
            _errorDisclaimerMessage.Text = ViewModel.ErrorDisclaimerMessage;
            _deliveryPriceLabelTextView.Text = ViewModel.DeliveryTotalPriceText;
            _termsConditionsInfoTextView.Text = ViewModel.TermsAndConditionsInfo;
            _termsConditionsButton.Text = ViewModel.TermsAndConditionsButtonTitle;
            // All three fields share one validation message; the validation handlers only switch
            // each label's visibility.
            _customerNameErrorLabel.Text = ViewModel.DeliveryFieldValidationError;
            _phoneNumberErrorLabel.Text = ViewModel.DeliveryFieldValidationError;
            _notesErrorLabel.Text = ViewModel.DeliveryFieldValidationError;
            // Address state needs four views toggled together, so it uses a callback rather than a
            // property binding.
            _bindings.Add(this.SetBinding(() => ViewModel.HasSelectedAddress).WhenSourceChanges(() =>
            {
                HandleAddressSelectionChanged();
            }));
            _bindings.Add(this.SetBinding(() => ViewModel.SelectedDeliveryAddress, () => _currentAddressTextView.Text));
            _bindings.Add(this.SetBinding(() => ViewModel.SelectedDeliveryAddressPostcode, () => _currentPostCodeTextView.Text));
            _bindings.Add(this.SetBinding(() => ViewModel.NoSavedAddressesDisclaimerMessage, () => _noAddressTextView.Text));
            _bindings.Add(this.SetBinding(() => ViewModel.AddAnAddressButtonTitle, () => _addAddressButton.Text));
            _bindings.Add(this.SetBinding(() => ViewModel.DeliveryPrice, () => _deliveryPriceValueTextView.Text));
            _bindings.Add(this.SetBinding(() => ViewModel.RequestDeliveryButtonTitle, () => _bookDeliveryButton.Text));
            _bindings.Add(this.SetBinding(() => ViewModel.CancelButtonTitle, () => _cancelButton.Text));
            // Source and target are reversed compared with the bindings above: the value flows
            // from the checkbox into ViewModel.TermsAccepted. The info-text tap handler toggles
            // the same Checked property.
            _bindings.Add(this.SetBinding(() => _termsConditionsCheckbox.Checked, () => ViewModel.TermsAccepted));
            // Converts the boolean flag into a visibility value for the error disclaimer layout.
            _bindings.Add(this.SetBinding(() => ViewModel.ShouldDisplayErrorDisclaimer, () => _errorDisclaimerLayout.Visibility).ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));
            // Each ViewState flag has its own handler, and each handler acts only when its flag
            // turns true. The displayed child is therefore chosen by whichever flag became true
            // last.
            _bindings.Add(this.SetBinding(() => ViewModel.ViewState.Loading).WhenSourceChanges(() =>
            {
                HandleLoadingVisibilityChanged();
            }));
            _bindings.Add(this.SetBinding(() => ViewModel.ViewState.Error).WhenSourceChanges(() =>
            {
                HandleErrorVisibilityChanged();
            }));
            _bindings.Add(this.SetBinding(() => ViewModel.ViewState.HasContent).WhenSourceChanges(() =>
            {
                HandleDeliveryFormVisibilityChanged();
            }));

            _bindings.Add(this.SetBinding(() => ViewModel.ShouldDisplayNotesSection).WhenSourceChanges(() =>
            {
                UpdateNotesSection();
            }));

            // Switches the font size between a known price and a pending price.
            _bindings.Add(this.SetBinding(() => ViewModel.HasDeliveryPrice).WhenSourceChanges(() =>
            {
                SetupDeliveryPriceSize();
            }));

            // The two-way bindings push user edits back into the view model, where the matching
            // validity flags bound below are computed.
            _bindings.Add(this.SetBinding(() => ViewModel.CustomerName, () => _customerNameEditText.Text, BindingMode.TwoWay));
            _bindings.Add(this.SetBinding(() => ViewModel.PhoneNumber, () => _phoneNumberEditText.Text, BindingMode.TwoWay));
            _bindings.Add(this.SetBinding(() => ViewModel.CurrentNote, () => _notesEditText.Text, BindingMode.TwoWay));

            _bindings.Add(this.SetBinding(() => ViewModel.CustomerNameValid).WhenSourceChanges(() => OnCustomerNameValidationChanged()));
            _bindings.Add(this.SetBinding(() => ViewModel.PhoneNumberValid).WhenSourceChanges(() => OnPhoneNumberValidationChanged()));
            _bindings.Add(this.SetBinding(() => ViewModel.NoteValid).WhenSourceChanges(() => OnNotesValidationChanged()));

            // Both the add-address and edit-address buttons run the same address book command;
            // which one is visible depends on HasSelectedAddress.
            _eventToCommandInfo.Add(_addAddressButton.SetDetachableClickCommand(ViewModel.AddressBookCommand));
            _eventToCommandInfo.Add(_editAddressButton.SetDetachableClickCommand(ViewModel.AddressBookCommand));
            _eventToCommandInfo.Add(_bookDeliveryButton.SetDetachableCommand(ViewModel.RequestDeliveryCommand));
            _eventToCommandInfo.Add(_cancelButton.SetDetachableCommand(ViewModel.CancelCommand));
            _eventToCommandInfo.Add(_errorView.SetDetachableCommand(ViewModel.ErrorButtonTappedCommand));
            _eventToCommandInfo.Add(_addNotesButton.SetDetachableClickCommand(ViewModel.AddNotesCommand));
            _eventToCommandInfo.Add(_termsConditionsButton.SetDetachableClickCommand(ViewModel.ViewTermsAndConditionsCommand));
        }

        void OnCustomerNameValidationChanged()
        {
            // The container's error state and the label visibility come from the same validity
            // flag, so the two always change together. The same pattern repeats for phone number
            // and notes.
            _customerNameContainer.HasError = !ViewModel.CustomerNameValid;
            _customerNameErrorLabel.Visibility = BindingConverters.VisibilityInvisibleConverter(!ViewModel.CustomerNameValid);
        }
        void OnPhoneNumberValidationChanged()
        {
            _phoneNumberContainer.HasError = !ViewModel.PhoneNumberValid;
            _phoneNumberErrorLabel.Visibility = BindingConverters.VisibilityInvisibleConverter(!ViewModel.PhoneNumberValid);
        }

        void OnNotesValidationChanged()
        {
            _notesContainer.HasError = !ViewModel.NoteValid;
            _notesErrorLabel.Visibility = BindingConverters.VisibilityInvisibleConverter(!ViewModel.NoteValid);
        }

        void SetupDeliveryPriceSize()
        {
            // For example, once a price is known, the larger price dimension is applied; while the
            // price is pending, the smaller one is used for the placeholder text.
            if (ViewModel.HasDeliveryPrice)
            {
                // GetDimension already returns pixels, so the unit passed must be Px; a scaled
                // unit would apply density scaling twice.
                _deliveryPriceValueTextView.SetTextSize(Android.Util.ComplexUnitType.Px, Context.Resources.GetDimension(Resource.Dimension.delivery_summary_textview_price_textSize));
                return;
            }

            _deliveryPriceValueTextView.SetTextSize(Android.Util.ComplexUnitType.Px, Context.Resources.GetDimension(Resource.Dimension.delivery_summary_textview_price_textSize_pendingPrice));
        }

        void UpdateNotesSection()
        {
            // When the notes section is shown, the add button is disabled and turned into a static
            // heading showing NotesText, and the edit container appears. Otherwise the button is
            // re-enabled with its add title and the editor is hidden.
            if (ViewModel.ShouldDisplayNotesSection)
            {
                _addNotesButton.Enabled = false;
                _addNotesButton.Text = ViewModel.NotesText;
                _addNotesButton.SetTextColor(Context.GetColorCompat(Resource.Color.lightBlack));
                _editNotesContainer.Visibility = ViewStates.Visible;
            }
            else
            {
                _addNotesButton.Enabled = true;
                _addNotesButton.Text = ViewModel.AddNotesButtonTitle;
                _editNotesContainer.Visibility = ViewStates.Gone;
            }
        }

        void HandleAddressSelectionChanged()
        {
            // A single flag drives two mutually exclusive groups: with no address, the empty-state
            // layout and pending-price disclaimer are shown; with an address, the current address
            // and its edit button are shown.
            _noAddressLayout.Visibility = !ViewModel.HasSelectedAddress ? ViewStates.Visible : ViewStates.Gone;
            _currentAddressLayout.Visibility = ViewModel.HasSelectedAddress ? ViewStates.Visible : ViewStates.Gone;
            _editAddressButton.Visibility = ViewModel.HasSelectedAddress ? ViewStates.Visible : ViewStates.Gone;
            _addressesDisclaimerLayout.Visibility = !ViewModel.HasSelectedAddress ? ViewStates.Visible : ViewStates.Gone;
        }

        void HandleDeliveryFormVisibilityChanged()
        {
            // Only acts when content becomes available; when the flag turns false, another state
            // handler changes the displayed child.
            if (ViewModel.ViewState.HasContent)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.deliverySummaryContainer);
            }
        }

        void HandleErrorVisibilityChanged()
        {
            if (ViewModel.ViewState.Error)
            {
                // The transport-calculator error uses its own icon and texts, including the action
                // button title; the address-quote error sets only icon, title and message. Content
                // is filled in before the error child is displayed.
                if (ViewModel.ShouldDisplayTransportCalculatorError)
                {
                    _errorView.SetImage(Resource.Drawable.ic_business_center);
                    _errorView.TitleText = ViewModel.ErrorTransportTitle;
                    _errorView.MessageText = ViewModel.ErrorTransportMessage;
                    _errorView.ActionButtonText = ViewModel.ErrorTransportButtonTitle;
                }
                else
                {
                    _errorView.SetImage(Resource.Drawable.ic_drive_eta);
                    _errorView.TitleText = ViewModel.AddressQuoteErrorStateTitle;
                    _errorView.MessageText = ViewModel.AddressQuoteErrorStateDetails;
                }
                _viewAnimator.SetDisplayedChildById(Resource.Id.errorView);
            }
        }

        void HandleLoadingVisibilityChanged()
        {
            // Shows the loading child; the text on the loading view was set once in SetBindings.
            if (ViewModel.ViewState.Loading)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.loadingView);
            }
        }

        /// <summary>
        /// Lets a tap on the explanatory text toggle the checkbox, so that the text works like part
        /// of the checkbox.
        /// </summary>
        void UpdateTermsAndConditionsCheckbox(object sender, EventArgs e)
        {
            _termsConditionsCheckbox.Checked = !_termsConditionsCheckbox.Checked;
        }
    }
}
