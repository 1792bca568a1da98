/*
 * Bid amount stepper: the plus and minus buttons run the view model's increment and decrement
 * commands, and the amount text follows FormattedAmount. Tapping the amount opens a dialog where
 * the user can type a value, which is parsed and written to Amount. Bind and Unbind keep the
 * bindings and click commands in two lists so they can all be detached when the view is rebound or
 * disposed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.AppCompat.App;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using RenleMex.BuyerApp.Droid.Extensions;
using GalaSoft.MvvmLight.Helpers;
using Binding = GalaSoft.MvvmLight.Helpers.Binding;

namespace RenleMex.BuyerApp.Droid.Views
{
    public class BidInputView : RelativeLayout, ISafeDisposable
    {
        private BidInputViewModel _viewModel;
        /// <summary>
        /// Holds every binding made by Bind, so Unbind can detach them together.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();

        private ImageView _decrementButton;
        private ImageView _incrementButton;
        private TextView _currentAmountTextView;
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        public BidInputView(Context context) : base(context)
        {
            Initialize();
        }

        public BidInputView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public BidInputView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        public BidInputView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize();
        }

        /// <summary>
        /// Runtime handle constructor: it skips Initialize, so the child views stay null on an
        /// instance made this way.
        /// </summary>
        protected BidInputView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        { }

        public void SafeDispose()
        {
            Unbind();
        }

        /// <summary>
        /// Unbinding first means that rebinding to a new view model, or binding the same one twice,
        /// never leaves old bindings or duplicate click commands attached.
        /// </summary>
        public void Bind(BidInputViewModel viewModel)
        {
            Unbind();

            _viewModel = viewModel;

            Bind();
        }

        /// <summary>
        /// _viewModel is kept, so the popup still reads from the last model after Unbind.
        /// </summary>
        public void Unbind()
        {
            _bindings.DetachAll();
            _eventToCommandInfo.DetachAll();
        }

        /// <summary>
        /// Needs an AppCompatActivity context and a bound view model. A new dialog is built on
        /// every call. The keyboard Done action and the confirm button both commit the text, while
        /// cancel discards it.
        /// </summary>
        public void DisplayInputPopup()
        {
            var layoutInflater = (Context as AppCompatActivity).LayoutInflater;
            var content = layoutInflater.Inflate(Resource.Layout.price_input_popup, null);
            var bidText = content.FindViewById<EditText>(Resource.Id.text_input);
            var cancel = content.FindViewById<Button>(Resource.Id.modal_close_button);
            var confirm = content.FindViewById<Button>(Resource.Id.modal_submit_button);
            var modalTitle = content.FindViewById<TextView>(Resource.Id.modal_title);
            var modalContent = content.FindViewById<TextView>(Resource.Id.modal_content);

            bidText.Text = _viewModel.UnformattedAmount;
            modalTitle.Text = _viewModel.InputDialogTitleText;
            modalContent.Text = _viewModel.InputDialogIncrementText;
            confirm.Text = _viewModel.DoneButtonText;
            cancel.Text = _viewModel.CancelButtonText;

            var alert = new AlertDialog.Builder(Context)
                .SetView(content)
                .Create();

            bidText.EditorAction += (sender, e) =>
            {
                if (e.ActionId == Android.Views.InputMethods.ImeAction.Done)
                {
                    UpdateAmount(bidText.Text);
                    alert.Dismiss();
                }
            };

            cancel.Click += (sender, e) =>
            {
                alert.Dismiss();
            };

            confirm.Click += (sender, e) =>
            {
                UpdateAmount(bidText.Text);
                alert.Dismiss();
            };


            bidText.RequestFocus();
            // Forces the soft keyboard open, together with the focus requested on the input above.
            alert.Window.SetSoftInputMode(Android.Views.SoftInput.StateAlwaysVisible);

            // Not cancelable, so back and outside taps do nothing. Only the buttons or Done close
            // it.
            alert.SetCancelable(false);
            alert.Show();
        }

        private void Bind()
        {
            _bindings.Add(this.SetBinding(() => _viewModel.FormattedAmount, () => _currentAmountTextView.Text));
            // No target, so ControlsEnabledChanged runs each time ControlsEnabled changes.
            _bindings.Add(this.SetBinding(() => _viewModel.ControlsEnabled).WhenSourceChanges(ControlsEnabledChanged));
            _eventToCommandInfo.Add(_incrementButton.SetDetachableClickCommand(_viewModel.IncrementCommand));
            _eventToCommandInfo.Add(_decrementButton.SetDetachableClickCommand(_viewModel.DecrementCommand));
        }

        /// <summary>
        /// A disabled TextView does not run its click handler, so turning controls off also stops
        /// the popup from opening.
        /// </summary>
        private void ControlsEnabledChanged()
        {
            if (_viewModel.ControlsEnabled)
            {
                _currentAmountTextView.Enabled = true;
                _currentAmountTextView.SetTextColor(Context.GetColorCompat(Resource.Color.very_dark_grey));
            }
            else
            {
                _currentAmountTextView.Enabled = false;
                _currentAmountTextView.SetTextColor(Context.GetColorCompat(Resource.Color.blue));
            }
        }

        private void Initialize()
        {
            var inflater = (Android.App.Activity)Context;
            inflater.LayoutInflater.Inflate(Resource.Layout.bid_input_view, this, true);

            _decrementButton = FindViewById<ImageView>(Resource.Id.buttonMinus);
            _incrementButton = FindViewById<ImageView>(Resource.Id.buttonPlus);
            _currentAmountTextView = FindViewById<TextView>(Resource.Id.textViewPLSummary);
            _currentAmountTextView.Click += (sender, e) =>
            {
                DisplayInputPopup();
            };
        }

        private void UpdateAmount(string text)
        {
            // Keeps digits and the decimal point, so "1,250" becomes 1250 and "12.50" gives 12.50.
            // Text with no digits fails to parse and sets Amount to 0.
            decimal.TryParse(new string(text.Where(c => char.IsDigit(c) || c == '.').ToArray()), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out decimal parsedAmount);
            // Text with more than one decimal point, such as "1.2.3", also fails to parse and
            // gives 0.
            _viewModel.Amount = parsedAmount;
        }
    }
}
