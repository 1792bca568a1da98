/*
 * Fills one onboarding pager page from an OnboardingPage: a "new" label, a title, details text and
 * an image resource looked up from the page's image value. SafeDispose clears the image from the
 * view.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Startup;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;

namespace RenleMex.BuyerApp.Droid.ViewHolders
{
    public class OnboardingPageCell : PagerAdapterViewHolder<OnboardingViewModel.OnboardingPage>, ISafeDisposable
    {
        private TextView _pageTitleTextView;
        private TextView _newLabelTextView;
        private TextView _pageDetailsTextView;
        private ImageView _imageView;

        public OnboardingPageCell(View view) : base(view)
        {
            _newLabelTextView = view.FindViewById<TextView>(Resource.Id.OnboardingPageCell_NewLabel);
            _pageTitleTextView = view.FindViewById<TextView>(Resource.Id.OnboardingPageCell_Title);
            _pageDetailsTextView = view.FindViewById<TextView>(Resource.Id.OnboardingPageCell_Details);
            _imageView = view.FindViewById<ImageView>(Resource.Id.OnboardingPageCell_Image);
        }

        public override void Bind(OnboardingViewModel.OnboardingPage element)
        {
            _newLabelTextView.Text = element.NewLabelText;
            // Invisible rather than Gone keeps the label's space in the layout when the page isn't
            // new.
            _newLabelTextView.Visibility = element.IsNew ? ViewStates.Visible : ViewStates.Invisible;
            _pageTitleTextView.Text = element.Title;
            _pageDetailsTextView.Text = element.Details;
            // GetImageId maps the page's image value to a drawable resource id.
            _imageView.SetImageResource(element.Image.GetImageId());
        }

        public void SafeDispose()
        {
            // Setting a null bitmap detaches whatever image the view was showing.
            _imageView.SetImageBitmap(null);
        }
    }
}
