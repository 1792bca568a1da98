/*
 * Buy-now confirmation panel: a vertical, centred layout inflated from view_buy_now_confirmation
 * showing a title, a subtitle with a highlighted price, details, an error line and OK and Cancel
 * buttons. Bind first detaches the previous model's bindings and commands, then copies the texts,
 * binds the error line's visibility to ShouldDisplayError and wires both buttons to the model's
 * commands. SafeDispose releases the button commands when the view is torn down.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails.Bidding;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using BindingConverters = RenleMex.BuyerApp.Droid.Helpers.BindingConverters;
using GalaSoft.MvvmLight.Helpers;

namespace RenleMex.BuyerApp.Droid.Views.VehicleDetails.Bidding
{
    public class BuyNowConfirmationView : LinearLayout, ISafeDisposable
    {
        private BuyNowConfirmationViewModel _viewModel;
        private TextView _titleLabel;
        private TextView _subtitleLabel;
        private TextView _messageLabel;
        private TextView _errorText;
        private Button _okButton;
        private Button _cancelButton;

        /// <summary>
        /// Click-to-command links for the two buttons, detached by Unbind and by SafeDispose.
        /// </summary>
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();
        /// <summary>
        /// Holds the error-visibility binding so the next Bind can detach it.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();

        public BuyNowConfirmationView(Context context) : base(context)
        {
            Initialize();
        }
        public BuyNowConfirmationView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }
        public BuyNowConfirmationView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        public void Bind(BuyNowConfirmationViewModel viewModel)
        {
            Unbind();

            _viewModel = viewModel;

            Bind();
        }

        public void SafeDispose()
        {
            _eventToCommandInfo.DetachAll();
        }

        private void Bind()
        {
            _titleLabel.Text = _viewModel.Title;
            _subtitleLabel.Text = _viewModel.Subtitle;
            // Runs after the subtitle text is set and is given only the price string, enlarging
            // that part by a factor of 1.1 and then colouring it with the alpine colour.
            _subtitleLabel.ResizeSubstring(_viewModel.Price, 1.1f);
            _subtitleLabel.ColorSubstring(_viewModel.Price, Resource.Color.alpine);
            _messageLabel.Text = _viewModel.Details;
            _errorText.Text = _viewModel.ErrorConfirmationText;
            _cancelButton.Text = _viewModel.CancelButtonText;
            _okButton.Text = _viewModel.OkButtonText;

            //Visibility
            _bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplayError, () => _errorText.Visibility)
                .ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));

            // Commands
            _eventToCommandInfo.DetachAll();
            // Cancel and OK each get one command per Bind, since earlier links were cleared first.
            _eventToCommandInfo.Add(_cancelButton.SetDetachableClickCommand(_viewModel.CancelCommand));
            _eventToCommandInfo.Add(_okButton.SetDetachableClickCommand(_viewModel.OkCommand));
        }

        private void Unbind()
        {
            _bindings.DetachAll();
            _eventToCommandInfo.DetachAll();
        }

        private void Initialize()
        {
            Orientation = Orientation.Vertical;
            SetGravity(GravityFlags.CenterHorizontal);

            // Requires the context to be an Activity: the as-cast yields null otherwise and
            // reading LayoutInflater throws. With attachToRoot true the inflated children are
            // added to this layout.
            View view = (Context as Android.App.Activity).LayoutInflater.Inflate(Resource.Layout.view_buy_now_confirmation, this, true);

            _titleLabel = view.FindViewById<TextView>(Resource.Id.textview_conf_buynow_title);
            _subtitleLabel = view.FindViewById<TextView>(Resource.Id.textview_conf_buynow_subtitle);
            _messageLabel = view.FindViewById<TextView>(Resource.Id.textview_conf_buynow_message);
            _errorText = view.FindViewById<TextView>(Resource.Id.textview_conf_buynow_error);
            _okButton = view.FindViewById<Button>(Resource.Id.button_buynow_agreement_ok);
            _cancelButton = view.FindViewById<Button>(Resource.Id.button_buynow_cancel);
        }
    }
}
