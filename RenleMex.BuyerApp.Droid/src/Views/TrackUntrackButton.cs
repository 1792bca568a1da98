using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace RenleMex.BuyerApp.Droid.Views
{
    /// <summary>
    /// The track / untrack button: an icon beside a title. The whole view takes the tap (Click).
    /// </summary>
    public class TrackUntrackButton : LinearLayout
    {
        private ImageView _imageView;
        private TextView _titleTextView;

        public TrackUntrackButton(Context context) : base(context) { Init(); }
        public TrackUntrackButton(Context context, IAttributeSet attrs) : base(context, attrs) { Init(); }
        protected TrackUntrackButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public string Title
        {
            get => _titleTextView.Text;
            set => _titleTextView.Text = value;
        }

        public void SetImageResource(int imageId)
        {
            _imageView.SetImageResource(imageId);
        }

        /// <summary>
        /// Keeps the title at least as wide as the given text, so the button keeps its width when
        /// its title changes between track and untrack.
        /// </summary>
        public void SetMininumLengthText(string text)
        {
            _titleTextView.SetMinWidth((int)Math.Ceiling(_titleTextView.Paint.MeasureText(text)));
        }

        private void Init()
        {
            Orientation = Orientation.Horizontal;
            Clickable = true;
            Inflate(Context, Resource.Layout.view_track_untrack_button, this);
            _imageView = FindViewById<ImageView>(Resource.Id.track_untrack_button_image);
            _titleTextView = FindViewById<TextView>(Resource.Id.track_untrack_button_title);
        }
    }
}
