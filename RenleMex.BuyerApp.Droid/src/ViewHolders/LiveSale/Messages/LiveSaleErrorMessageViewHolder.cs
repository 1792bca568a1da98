/*
 * Shows a live-sale error message with a retry button. Each Bind detaches the earlier binding and
 * click handler, stores the new view model, sets the message and button texts, binds the button's
 * visibility to ShouldDisplayRetryButton and wires taps to RetryCommand. There is no same-instance
 * check, so every Bind rebuilds all of these. SafeDispose runs the same detach step.
 */
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.LiveSale.Messages;
using RenleMex.BuyerApp.Droid.Extensions;
using GalaSoft.MvvmLight.Helpers;
using System.Collections.Generic;
using static Org.Ixretix.Stickyheaders.SectioningAdapter;

namespace RenleMex.BuyerApp.Droid.ViewHolders.LiveSale.Messages
{
    public class LiveSaleErrorMessageViewHolder : ItemViewHolder, ILiveSaleMessageCell, ISafeDisposable
    {
        private LiveSaleErrorMessageViewModel _viewModel;
        private TextView _errorMessageTextView;
        private TextView _retryButton;

        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        public LiveSaleErrorMessageViewHolder(View view) : base(view)
        {
            _errorMessageTextView = view.FindViewById<TextView>(Resource.Id.liveSaleMessageAdapter_errorMessage_errorMessageTextView);
            _retryButton = view.FindViewById<TextView>(Resource.Id.liveSaleMessageAdapter_errorMessage_retryButton);
        }

        public void SafeDispose()
        {
            Unbind();
        }

        public void Bind(ILiveSaleMessageViewModel viewModel)
        {
            Unbind();
            _viewModel = (LiveSaleErrorMessageViewModel)viewModel;
            Bind();
        }

        private void Unbind()
        {
            _bindings.DetachAll();
            _eventToCommandInfo.DetachAll();
        }

        private void Bind()
        {
            // HandleRetryButtonVisibilityChanged reads the flag from _viewModel, so the view model
            // must be stored before this binding is created, as the public Bind does.
            _bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplayRetryButton).WhenSourceChanges(HandleRetryButtonVisibilityChanged));
            _errorMessageTextView.Text = _viewModel.ErrorMessageContent;
            _retryButton.Text = _viewModel.ErrorButtonTitle;
            _eventToCommandInfo.Add(_retryButton.SetDetachableClickCommand(_viewModel.RetryCommand));
        }

        private void HandleRetryButtonVisibilityChanged()
        {
            // True shows the button. False uses Gone rather than Invisible, so the button also
            // gives up its layout space.
            if (_viewModel.ShouldDisplayRetryButton)
            {
                _retryButton.Visibility = ViewStates.Visible;
            }
            else
            {
                _retryButton.Visibility = ViewStates.Gone;
            }
        }
    }
}
