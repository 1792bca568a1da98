/*
 * Header-type view holder for the sticky-header sectioning adapter that shows disclaimer text; the
 * DisclaimerText property reads and writes the text view found once in the constructor.
 */
using Android.Views;
using Android.Widget;

namespace RenleMex.BuyerApp.Droid.ViewHolders
{
    public class DisclaimerFooterViewHolder : Org.Ixretix.Stickyheaders.SectioningAdapter.HeaderViewHolder
    {
        private TextView _disclaimerTextView;

        public DisclaimerFooterViewHolder(View view) : base(view)
        {
            _disclaimerTextView = view.FindViewById<TextView>(Resource.Id.disclaimer_text_view);
        }

        public string DisclaimerText
        {
            get => _disclaimerTextView.Text;
            set => _disclaimerTextView.Text = value;
        }
    }
}
