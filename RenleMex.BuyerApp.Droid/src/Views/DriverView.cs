/*
 * Renders one collector entry form (name, email, notes and a remove button) by inflating the
 * AddDriver layout into this RelativeLayout and caching its child views. A caller attaches a
 * DriverViewModel through Bind, which first tears down earlier bindings, then copies label and
 * hint texts into the widgets once and creates live bindings for the editable fields and the email
 * error state. Every binding and click command made is kept in two lists that Unbind passes to
 * DetachAll, so the view can be rebound to another view model.
 */
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Helpers;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Collections;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using BindingConverters = RenleMex.BuyerApp.Droid.Helpers.BindingConverters;
using TextView = Android.Widget.TextView;

namespace RenleMex.BuyerApp.Droid.Views
{
    public class DriverView: RelativeLayout
    {
        private TextView _collectorNameLabel;
        private TextView _collectorEmailLabel;
        private TextView _collectorNoteLabel;
        private EditText _collectorNameEditText;
        private TextView _collectorEmailEditText;
        private ErrorStateRelativeLayout _collectorEmailContainer;
        private TextView _collectorEmailErrorText;
        private EditText _collectorNoteEditText;
        private ImageButton _removeCollectorButton;

        private DriverViewModel _viewModel;

        /// <summary>
        /// Every constructor calls Initialize, so the child view fields are set however the view is
        /// created.
        /// </summary>
        public DriverView(Context context) : base(context)
        {
            Initialize();
        }

        public DriverView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public DriverView(Context context, IAttributeSet attrs, int defStyle) :
            base(context, attrs, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// Focus moves to the name field first so the soft keyboard opens for that field.
        /// </summary>
        public void RequestFocusForCollectorField()
        {
            var inputMethodManager = (InputMethodManager)Context.GetSystemService(Context.InputMethodService);
            _collectorNameEditText.RequestFocus();
            inputMethodManager.ShowSoftInput(_collectorNameEditText, ShowFlags.None);
        }

        #region Bindings

        /// <summary>
        /// Holds every Binding created by Bind so Unbind can hand them to DetachAll.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();

        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        /// <summary>
        /// Unbind runs before the new view model is stored, so bindings and the click command tied
        /// to a previous view model are detached rather than left alongside the new ones.
        /// </summary>
        public void Bind(DriverViewModel viewModel)
        {
            Unbind();

            _viewModel = viewModel;
         
            Bind();
        }

        /// <summary>
        /// Hints and label texts are copied once, not bound, so later changes to those view model
        /// properties do not reach the widgets.
        /// </summary>
        private void Bind()
        {
            _collectorNameEditText.Hint = _viewModel.CollectorHintText;
            _collectorEmailEditText.Hint = _viewModel.EmailHintText;
            _collectorNoteEditText.Hint = _viewModel.NotesHintText;
            
            _collectorNameLabel.Text = _viewModel.CollectorOrCompanyText;
            // Called after Text is assigned; the mandatory placeholder inside the name label is
            // coloured with redApple.
            _collectorNameLabel.ColorSubstring(_viewModel.MandatorySymbolPlaceholder, Resource.Color.redApple);
            
            _collectorEmailLabel.Text = _viewModel.EmailText;
            _collectorNoteLabel.Text = _viewModel.NotesText;

            _collectorEmailErrorText.Text = _viewModel.InvalidEmailAddressText;

            // TwoWay keeps Name, Email and Notes and their edit texts in step in both directions.
            _bindings.Add(this.SetBinding(() => _viewModel.Name, () => _collectorNameEditText.Text, BindingMode.TwoWay));
            _bindings.Add(this.SetBinding(() => _viewModel.Email, () => _collectorEmailEditText.Text, BindingMode.TwoWay));
            _bindings.Add(this.SetBinding(() => _viewModel.Notes, () => _collectorNoteEditText.Text, BindingMode.TwoWay));

            // One flag drives two targets: the error text's visibility through the converter, and
            // the container's HasError state below, both one-way by default.
            _bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplayInvalidEmailAddressMessage, () => _collectorEmailErrorText.Visibility)
                .ConvertSourceToTarget(BindingConverters.VisibilityInvisibleConverter));

            _bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplayInvalidEmailAddressMessage, () => _collectorEmailContainer.HasError));

            // The returned info is stored so Unbind can detach the RemoveDriverCommand click
            // handler.
            _eventToCommandInfo.Add(_removeCollectorButton.SetDetachableClickCommand(_viewModel.RemoveDriverCommand));    
        }

        private void Unbind()
        {
            _bindings.DetachAll();
            _eventToCommandInfo.DetachAll();
        }

        #endregion Bindings

        private void Initialize()
        {
            // Inflating with attachToRoot true adds the AddDriver layout as children of this view;
            // the cast requires Context to be an Activity and throws otherwise.
            var view = ((Android.App.Activity) Context).LayoutInflater.Inflate(Resource.Layout.AddDriver, this, true);
            _collectorNameLabel = view.FindViewById<TextView>(Resource.Id.collectorNameTextView);
            _collectorEmailLabel = view.FindViewById<TextView>(Resource.Id.collectorEmailTextView);
            _collectorNoteLabel = view.FindViewById<TextView>(Resource.Id.collectorNoteTextView);
            _collectorNameEditText = view.FindViewById<EditText>(Resource.Id.collectorNameEditText);
            _collectorEmailContainer = view.FindViewById<ErrorStateRelativeLayout>(Resource.Id.emailErrorContainer);
            _collectorEmailErrorText = view.FindViewById<TextView>(Resource.Id.emailErrorTextView);
            _collectorEmailEditText = view.FindViewById<EditText>(Resource.Id.collectorEmailTextView2);
            _collectorNoteEditText = view.FindViewById<EditText>(Resource.Id.collectorNotesEditText);
            _removeCollectorButton = view.FindViewById<ImageButton>(Resource.Id.removeCollectorButton);
        }
    }
}
