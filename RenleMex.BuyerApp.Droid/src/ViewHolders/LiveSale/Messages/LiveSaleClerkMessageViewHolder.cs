/*
 * Sticky-header list item that shows a clerk message's text. Bind copies MessageContent once and
 * returns early when given the view model already shown, including when both are null. Passing any
 * other message view model type makes the cast fail.
 */
using Android.Widget;
using RenleMex.BuyerApp.Core.ViewModels.LiveSale.Messages;
using static Org.Ixretix.Stickyheaders.SectioningAdapter;

namespace RenleMex.BuyerApp.Droid.ViewHolders.LiveSale.Messages
{
    public class LiveSaleClerkMessageViewHolder : ItemViewHolder, ILiveSaleMessageCell
    {
        private LiveSaleClerkMessageViewModel _viewModel;
        private TextView _clerkMessageTextView;

        public LiveSaleClerkMessageViewHolder(Android.Views.View view) : base(view)
        {
            _clerkMessageTextView = view.FindViewById<TextView>(Resource.Id.liveSaleMessageAdapter_clerkMessage_messageTextView);
        }

        public void Bind(ILiveSaleMessageViewModel cellViewModel)
        {
            if (object.Equals(_viewModel, cellViewModel))
            {
                return;
            }

            _viewModel = (LiveSaleClerkMessageViewModel)cellViewModel;
            _clerkMessageTextView.Text = _viewModel.MessageContent;
        }
    }
}
