/*
 * Sticky-header list item that shows an animated loading indicator in the live-sale messages list.
 * Bind stores the view model and starts the image's drawable animation when the drawable is
 * animatable.
 */
using Android.Widget;
using RenleMex.BuyerApp.Core.ViewModels.LiveSale.Messages;
using RenleMex.BuyerApp.Droid.Extensions;
using static Org.Ixretix.Stickyheaders.SectioningAdapter;

namespace RenleMex.BuyerApp.Droid.ViewHolders.LiveSale.Messages
{
    public class LiveSaleLoadingMessageViewHolder : ItemViewHolder, ILiveSaleMessageCell
    {
        private LiveSaleLoadingMessageViewModel _viewModel;
        private ImageView _loadingMessageImageView;

        public LiveSaleLoadingMessageViewHolder(Android.Views.View view) : base(view)
        {
            _loadingMessageImageView = view.FindViewById<ImageView>(Resource.Id.liveSaleMessageAdapter_loadingMessage_imageView);
        }

        public void Bind(ILiveSaleMessageViewModel cellViewModel)
        {
            // A repeated Bind with the same view model returns here, so a running animation is not
            // restarted.
            if (object.Equals(_viewModel, cellViewModel))
            {
                return;
            }

            _viewModel = (LiveSaleLoadingMessageViewModel)cellViewModel;
            StartAnimation();
        }

        private void StartAnimation()
        {
            _loadingMessageImageView.StartDrawableAnimationIfAnimatable();
        }
    }
}
