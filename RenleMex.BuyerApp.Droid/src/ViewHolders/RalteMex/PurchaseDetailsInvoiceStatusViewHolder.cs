/*
 * Shows the invoice status block of a purchase's details: texts, a payment status icon, either a
 * payment status panel or a multi-step invoice progress view, and a view-invoice button wired to
 * its command. The constructor looks up views and assigns the stepper's three step icons once,
 * since they do not depend on the row's data. Bind does nothing for the same view model. Otherwise
 * it detaches bindings, click handlers and the stepper's own binding, stores the new view model
 * and runs the private Bind. That private Bind copies the values and binds the stepper to
 * MultiStepProcessViewModel.
 */
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using BindingConverters = RenleMex.BuyerApp.Droid.Helpers.BindingConverters;
using RenleMex.BuyerApp.Droid.Views;
using GalaSoft.MvvmLight.Helpers;
using System.Collections.Generic;
using AndroidX.RecyclerView.Widget;
using static RenleMex.BuyerApp.Core.ViewModels.RalteMex.PurchaseCellViewModel;

namespace RenleMex.BuyerApp.Droid.ViewHolders.RalteMex
{
    public class PurchaseDetailsInvoiceStatusViewHolder : RecyclerView.ViewHolder, IPurchaseDetailsCell
    {
        private LinearLayout _limitedAccessBanner;
        private TextView _limitedAccessTitle;
        private TextView _limitedAccessMessage;
        private LinearLayout _paymentStatusView;
        private ImageView _paymentStatusImageView;
        private TextView _paymentStatusTitle;
        private MultipleStepProcessView _purchaseInvoiceStatusView;
        private TextView _purchaseStatusText;
        private TextView _purchaseStatusInvoiceButton;
        private PurchaseDetailsInvoiceStatusCellViewModel _viewModel;
        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        public PurchaseDetailsInvoiceStatusViewHolder(View view) : base(view)
        {
            _limitedAccessBanner = view.FindViewById<LinearLayout>(Resource.Id.limitedAccessBanner);
            _limitedAccessTitle = view.FindViewById<TextView>(Resource.Id.limitedAccessTitle);
            _limitedAccessMessage = view.FindViewById<TextView>(Resource.Id.limitedAccessMessage);
            _paymentStatusView = view.FindViewById<LinearLayout>(Resource.Id.paymentStatusView);
            _paymentStatusImageView = view.FindViewById<ImageView>(Resource.Id.paymentStatusImageView);
            _paymentStatusTitle = view.FindViewById<TextView>(Resource.Id.paymentStatusTitle);
            _purchaseStatusText = view.FindViewById<TextView>(Resource.Id.purchaseStatusText);
            _purchaseStatusInvoiceButton = view.FindViewById<TextView>(Resource.Id.purchaseStatusInvoiceButton);
            _purchaseInvoiceStatusView = view.FindViewById<MultipleStepProcessView>(Resource.Id.purchaseInvoiceStatusView);
            // Must run after _purchaseInvoiceStatusView is looked up, because it sets that view's
            // icons. Later rebinds leave these icons in place.
            SetStepperIcons();
        }

        public void Bind(IPurchaseDetailsCellViewModel cellViewModel)
        {
            if (object.Equals(_viewModel, cellViewModel))
            {
                return;
            }

            // Only reached for a different view model; a repeat Bind with the same one keeps the
            // existing handlers.
            Unbind();

            _viewModel = (PurchaseDetailsInvoiceStatusCellViewModel)cellViewModel;
            Bind();
        }

        private void Unbind()
        {
            _bindings.DetachAll();
            _eventToCommandInfo.DetachAll();
            // The stepper is unbound together with this holder's own handles, so its previous step
            // model is released before a new one is bound.
            _purchaseInvoiceStatusView.Unbind();
        }

        private void Bind()
        {
            // Runs first and may leave the image unchanged; see SetPaymentStatusIcon.
            SetPaymentStatusIcon();
            _limitedAccessTitle.Text = _viewModel.LimitedAccessTitle;
            _limitedAccessMessage.Text = _viewModel.LimitedAccessMessage;
            _paymentStatusTitle.Text = _viewModel.InvoiceStatusTitle;
            _purchaseStatusText.Text = _viewModel.InvoiceStatusAdditionalText;
            _purchaseStatusInvoiceButton.Text = _viewModel.InvoiceStatusButtonTitle;
            _purchaseStatusText.Visibility = BindingConverters.VisibilityGoneConverter(_viewModel.ShouldDisplayAdditionalText);
            _purchaseStatusInvoiceButton.Visibility = BindingConverters.VisibilityGoneConverter(_viewModel.ShouldDisplayInvoiceStatusButton);
            // The stepper takes the negated flag and the payment status panel takes the flag
            // itself. When ShouldDisplayPaymentStatusView is true the panel shows; when it is
            // false the stepper shows.
            _purchaseInvoiceStatusView.Visibility = BindingConverters.VisibilityGoneConverter(!_viewModel.ShouldDisplayPaymentStatusView);
            _paymentStatusView.Visibility = BindingConverters.VisibilityGoneConverter(_viewModel.ShouldDisplayPaymentStatusView);
            _eventToCommandInfo.Add(_purchaseStatusInvoiceButton.SetDetachableClickCommand(_viewModel.ViewInvoiceCommand));
            // The stepper is bound last, after its visibility is set. The stepper Unbind call in
            // Unbind undoes this binding.
            _purchaseInvoiceStatusView.Bind(_viewModel.MultiStepProcessViewModel);
        }

        private void SetPaymentStatusIcon()
        {
            // Two independent checks: Provisional gets the close-to-completion icon and Complete
            // gets the green tick. Any other invoice type sets nothing, so the image keeps
            // whatever an earlier bind left there.
            if (_viewModel.InvoiceTypeVM == InvoiceTypeViewModel.Provisional)
            {
                _paymentStatusImageView.SetImageResource(Resource.Drawable.iconStatusCloseToCompletion);
            }

            if (_viewModel.InvoiceTypeVM == InvoiceTypeViewModel.Complete)
            {
                _paymentStatusImageView.SetImageResource(Resource.Drawable.circleTickGreen32);
            }
        }

        /// <summary>
        /// Called once from the constructor. Each step state (past, present, future) gets its own
        /// 24-size drawable from the item view's context.
        /// </summary>
        private void SetStepperIcons()
        {
#pragma warning disable CS0618 
            _purchaseInvoiceStatusView.StepperPastIcon = ItemView.Context.GetDrawable(Resource.Drawable.iconStepCompleted24);
            _purchaseInvoiceStatusView.StepperPresentIcon = ItemView.Context.GetDrawable(Resource.Drawable.iconStepActive24);
            _purchaseInvoiceStatusView.StepperFutureIcon = ItemView.Context.GetDrawable(Resource.Drawable.iconStepFuture24);
#pragma warning restore CS0618 
        }
    }
}
