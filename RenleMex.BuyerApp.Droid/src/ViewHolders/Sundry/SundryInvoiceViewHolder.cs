/*
 * Fills one invoice card in a list from a SundryInvoiceCellViewModel. It shows a status label with
 * matching colour, icon and background; the invoice number, type, amount and due date; a bold tag
 * for each fee description and another for each registration item. A tap on the card runs
 * SeeDetailsTappedCommand. All text is copied once at Bind, not bound, so later view-model changes
 * show only after the next Bind. Tag views are reused across binds, with each child's text
 * overwritten in order, and only the click command link is tracked for detaching.
 */
using System.Collections.Generic;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Core.ViewModels.Sundry;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using Google.Android.Flexbox;

namespace RenleMex.BuyerApp.Droid.ViewHolders.Sundry
{
    public class SundryInvoiceViewHolder : RecyclerView.ViewHolder, IVerticalDecoratedViewHolder
    {
        private SundryInvoiceCellViewModel _viewModel;
        private ViewGroup _rootView;
        private TextView _statusLabel;
        private RelativeLayout _statusBackground;
        private ImageView _statusIcon;
        private TextView _invoiceNumberTextView;
        private TextView _invoiceType;
        private TextView _totalInvoiceValue;
        private LinearLayout _chargeReasonValues;
        private TextView _dueOnDate;
        private FlexboxLayout _vrmLayout;

        /// <summary>
        /// Command links created in Bind, handed to DetachAll in Unbind before the next invoice is
        /// shown.
        /// </summary>
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        public SundryInvoiceViewHolder(View view) : base(view)
        {
            _rootView = view.FindViewById<ViewGroup>(Resource.Id.root);
            _statusLabel = view.FindViewById<TextView>(Resource.Id.sundryInvoiceStatusLabel);
            _statusIcon = view.FindViewById<ImageView>(Resource.Id.sundryInvoiceStatusImageView);
            _statusBackground = view.FindViewById<RelativeLayout>(Resource.Id.sundryInvoiceStatusBackground);
            _invoiceNumberTextView = view.FindViewById<TextView>(Resource.Id.sundryInvoiceNumberValueTextView);
            _invoiceType = view.FindViewById<TextView>(Resource.Id.sundryInvoiceTypeTextView);
            _totalInvoiceValue = view.FindViewById<TextView>(Resource.Id.sundryInvoiceTotalValue);
            _chargeReasonValues = view.FindViewById<LinearLayout>(Resource.Id.sundryInvoiceChargeReasonValues);
            _dueOnDate = view.FindViewById<TextView>(Resource.Id.sundryInvoiceDueOnDate);
            _vrmLayout = view.FindViewById<FlexboxLayout>(Resource.Id.layout_purchase_item_information_vrm_list);
        }
        
        public int TopSeparatorHeightInPixels => ItemView.Resources.GetDimensionPixelSize(Resource.Dimension.divider_heightWithMargins_12dp);
        public int BottomSeparatorHeightInPixels => ItemView.Resources.GetDimensionPixelSize(Resource.Dimension.divider_heightWithMargins_12dp);

        public void Bind(SundryInvoiceCellViewModel viewModel)
        {
            // Detaches the previous invoice's click command before the root view is linked to the
            // new one below.
            Unbind();
            
            _viewModel = viewModel;
            
            _statusLabel.Text = _viewModel.InvoiceStatusText;
            _invoiceNumberTextView.Text = _viewModel.InvoiceNumber;
            _invoiceType.Text = _viewModel.InvoiceTypeText;
            _totalInvoiceValue.Text = _viewModel.InvoiceAmount;
            _dueOnDate.Text = _viewModel.InvoiceDueDate;
            
            // These three steps read _viewModel, so they must come after it is replaced.
            FormatPaymentStatus();
            AddChargeReasons();
            AddRegistrationNumbers();

            // Recorded so the next Unbind can detach it.
            _eventToCommandInfo.Add(_rootView.SetDetachableClickCommand(_viewModel.SeeDetailsTappedCommand));
        }

        private void AddRegistrationNumbers()
        {
            // Both helpers get the item count so the loop below finds a child for each index; for
            // example, 3 items are written to children 0, 1 and 2, and an empty list writes no
            // text.
            var numberListViewToAddCount = _viewModel.RegistrationItems.Count;
            _vrmLayout.RemoveViewsIfNeeded(numberListViewToAddCount);
            _vrmLayout.AddViewsIfNeeded(numberListViewToAddCount, CreateRegNumberView);

            for (var index = 0; index < numberListViewToAddCount; index++)
            {
                // Each child is cast to TextView, matching what CreateRegNumberView builds.
                var viewGroup = _vrmLayout.GetChildAt(index) as TextView;
                viewGroup.Text = _viewModel.RegistrationItems[index];
            }
        }

        private View CreateRegNumberView()
        {
            var layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
            // Converts dp to pixels by multiplying by the display density and truncating: at
            // density 1.75, 6 dp becomes 10 px, 8 dp becomes 14 px and 16 dp becomes 28 px.
            var scale = ItemView.Resources.DisplayMetrics.Density;
            var dpHorizontalPadding = (int)(8 * scale);
            var dpHorizontalPaddingWithMargins = (int)(16 * scale);
            var dpVerticalPadding = (int)(6 * scale);
            layoutParams.MarginEnd = dpHorizontalPaddingWithMargins;
            layoutParams.BottomMargin = dpVerticalPadding;
            var textView = new TextView(ItemView.Context)
            {
                Typeface = Typeface.DefaultBold,
                Background = ItemView.Context.GetDrawableCompat(Resource.Drawable.border_grey_1dp_4dp_corners)
            };
            textView.SetTextColor(ItemView.Context.GetColorCompat(Resource.Color.OBROVIO_slatestone));
            // Padding order is left, top, right, bottom, so the left side gets the wider 16 dp
            // value and the right side 8 dp. The same 16 dp also separates the tags as the end
            // margin.
            textView.SetPadding(dpHorizontalPaddingWithMargins, dpVerticalPadding, dpHorizontalPadding, dpVerticalPadding);
            textView.LayoutParameters = layoutParams;
            return textView;
        }

        private void AddChargeReasons()
        {
            // Same reuse pattern as AddRegistrationNumbers, driven by FeesDescription instead of
            // RegistrationItems.
            var viewsToAddCount = _viewModel.FeesDescription.Count;
            _chargeReasonValues.RemoveViewsIfNeeded(viewsToAddCount);
            _chargeReasonValues.AddViewsIfNeeded(viewsToAddCount, CreateChargeReasonView);

            for (var index = 0; index < viewsToAddCount; index++)
            {
                var viewGroup = _chargeReasonValues.GetChildAt(index) as TextView;
                viewGroup.Text = _viewModel.FeesDescription[index];
            }
        }
        
        private View CreateChargeReasonView()
        {
            var layoutParams = new LinearLayout.LayoutParams( LinearLayout.LayoutParams.WrapContent,  LinearLayout.LayoutParams.WrapContent);
            var scale = ItemView.Resources.DisplayMetrics.Density;
            var dpHorizontalPadding = (int)(8 * scale);
            var dpVerticalPadding = (int)(4 * scale);
            // Charge tags are spaced by a start margin instead of an end margin, with 8 dp
            // horizontal and 4 dp vertical padding.
            layoutParams.MarginStart = dpHorizontalPadding;
            var textView = new TextView(ItemView.Context)
            {
                Typeface = Typeface.DefaultBold,
                Background = ItemView.Context.GetDrawableCompat(Resource.Drawable.border_facet_item_selected_1dp_4dp_corners)
            };
            textView.SetTextColor(ItemView.Context.GetColorCompat(Resource.Color.OBROVIO_slatestone));
            textView.SetPadding(dpHorizontalPadding, dpVerticalPadding, dpHorizontalPadding, dpVerticalPadding);
            textView.LayoutParameters = layoutParams;
            return textView;
        }

        private void FormatPaymentStatus()
        {
            // Only Unpaid selects OBROVIO_fizzyLime, the cheque icon and its border drawable;
            // every other value falls to OBROVIO_landRover, the tick icon and the other border.
            var unpaidInvoice = _viewModel.InvoiceTypeViewModel == PurchaseCellViewModel.InvoiceTypeViewModel.Unpaid;
            var labelColor = unpaidInvoice ? Resource.Color.OBROVIO_fizzyLime : Resource.Color.OBROVIO_landRover;
            // Holds a drawable resource id, not a colour, and is applied as the status container's
            // background.
            var backgroundColor = unpaidInvoice ? Resource.Drawable.border_fizzly_stock_1dp_12dp_corners : Resource.Drawable.border_land_rover_1dp_12dp_corners;
            var statusIconImage = unpaidInvoice ? Resource.Drawable.Icon_sundry_cheque_dark : Resource.Drawable.Icon_sundry_tick_dark;

            _statusLabel.SetTextColor(ItemView.Context.GetColorCompat(labelColor));
            _statusIcon.SetImageResource(statusIconImage);
            _statusBackground.Background = ItemView.Context.GetDrawableCompat(backgroundColor);
        }
        
        private void Unbind()
        {
            // Only the command links are detached; tag views and texts stay in place for the next
            // Bind to overwrite.
            _eventToCommandInfo.DetachAll();
        }
    }
}
