/*
 * Report button that shows an image with either an OK badge or up to two coloured count badges.
 * Bind copies a ReportItemViewModel into the badges once. It does not observe the model, so Bind
 * must be called again after the data changes. The image can be set from XML through a styleable
 * attribute, and it falls back to pdf_icon.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using RenleMex.BuyerApp.Droid.Extensions;

namespace RenleMex.BuyerApp.Droid.Views
{
    public class AssuredReportSummaryView : RelativeLayout
    {
        private ImageView _reportSummaryImageView;
        private View _okBadge;
        private TextView _firstBadgeCount;
        private TextView _secondBadgeCount;

        private ReportItemViewModel _viewModel;

        /// <summary>
        /// Without attributes, the image keeps whatever the layout defines.
        /// </summary>
        public AssuredReportSummaryView(Context context) : base(context)
        {
            Initialize();
        }

        public AssuredReportSummaryView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(attrs);
        }

        public AssuredReportSummaryView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(attrs);
        }

        /// <summary>
        /// Both counts are written even when SetupBadgeVisibility hides them.
        /// </summary>
        public void Bind(ReportItemViewModel viewModel)
        {
            _viewModel = viewModel;

            SetupBadgeVisibility();

            _firstBadgeCount.Text = _viewModel.PrimaryCount.ToString();
            _secondBadgeCount.Text = _viewModel.SecondCount.ToString();
        }

        /// <summary>
        /// Grey shows only the OK badge. Red gives the first count a red border, and any other
        /// colour gives it a yellow border. The second count shows only when the colour is not grey
        /// and HasSecondCount is true.
        /// </summary>
        private void SetupBadgeVisibility()
        {
            if (_viewModel.PrimaryCountColor == ItemColor.Grey)
            {
                _okBadge.Visibility = ViewStates.Visible;
                _firstBadgeCount.Visibility = ViewStates.Gone;
                _secondBadgeCount.Visibility = ViewStates.Gone;
            }
            else
            {
                _okBadge.Visibility = ViewStates.Gone;
                _firstBadgeCount.Visibility = ViewStates.Visible;
                _firstBadgeCount.Background = _viewModel.PrimaryCountColor == ItemColor.Red ? Context.GetDrawableCompat(Resource.Drawable.red_rounded_border) : Context.GetDrawableCompat(Resource.Drawable.yellow_rounded_border);
                _secondBadgeCount.Visibility = _viewModel.HasSecondCount ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        private void Initialize(IAttributeSet attrs = null)
        {
            // The cast requires an Activity context. Any other context throws
            // InvalidCastException.
            var inflater = ((Android.App.Activity)Context).LayoutInflater;
            var view = inflater.Inflate(
                Resource.Layout.report_assured_pdf_viewer_button,
                this, true);
            _reportSummaryImageView = view.FindViewById<ImageView>(Resource.Id.image_button_pdfViewer);
            _firstBadgeCount = view.FindViewById<TextView>(Resource.Id.firstBadge);
            _okBadge = view.FindViewById<View>(Resource.Id.okAssuredReport);
            _secondBadgeCount = view.FindViewById<TextView>(Resource.Id.secondBadge);

            if (attrs != null)
            {
                var styledAttributes = Context.ObtainStyledAttributes(attrs, Resource.Styleable.AssuredReportSummaryView);
                // Index 0 is the first attribute in the AssuredReportSummaryView styleable. If it
                // is unset, pdf_icon is used.
                var image = styledAttributes.GetResourceId(0, Resource.Drawable.pdf_icon);
                _reportSummaryImageView.SetImageResource(image);

                // Recycle returns the TypedArray for reuse, so styledAttributes must not be read
                // after this.
                styledAttributes.Recycle();
            }
        }
    }
}
