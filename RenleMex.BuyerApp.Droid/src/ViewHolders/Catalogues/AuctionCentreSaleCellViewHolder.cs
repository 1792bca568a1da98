/*
 * Fills one recycler cell with an auction sale: its name, lot count, hall time text, the list of
 * vendors and the buttons wired to the view model's commands. The holder registers itself as the
 * view model's expandable layout, so the view model can call Expand, Collapse or their animated
 * forms. Bind(viewModel) first unbinds the previous view model, which clears that view model's
 * layout reference and detaches every binding and click command. After that it binds the new one.
 * Expanding measures the vendor list and the sale content and sets an explicit height on the root
 * layout, either at once or over 300 ms, while the arrow rotates between 0 and 180 degrees.
 */
using System;
using System.Collections.Generic;
using Android.Content.Res;
using Android.OS;
using Android.Transitions;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Catalogues;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using BindingConverters = RenleMex.BuyerApp.Droid.Helpers.BindingConverters;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using RenleMex.BuyerApp.Droid.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Helpers;

namespace RenleMex.BuyerApp.Droid.ViewHolders.Catalogues
{
    public class AuctionCentreSaleCellViewHolder : RecyclerView.ViewHolder, IVerticalDecoratedViewHolder, AuctionCentreSaleCellViewModel.IExpandableLayout, ISafeDisposable
    {
        /// <summary>
        /// The view model currently bound. It is null until the first Bind, and Unbind uses it to
        /// clear the old view model's ExpandableLayout before it is replaced.
        /// </summary>
        AuctionCentreSaleCellViewModel _viewModel;

        readonly TextView _saleNameTextView;
        readonly TextView _saleDetails;
        readonly TextView _lotCountTextView;
        readonly Button _enterSaleButton;
        readonly TextView _multiVendorTitleTextView;
        readonly ImageView _toggleMultiVendorButton;
        RelativeLayout _saleItemRootLayout;
        readonly LinearLayout _saleLayout;
        readonly RelativeLayout _multiVendorInfoLayout;
        LinearLayout _multiVendorListLayout;

        /// <summary>
        /// Bindings and click commands are kept so that every rebind and SafeDispose can detach
        /// them, and a recycled cell stops reacting to the view model it showed before.
        /// </summary>
        readonly List<Binding> _bindings = new List<Binding>();
        List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        public AuctionCentreSaleCellViewHolder(View view) : base(view)
        {
            _saleNameTextView = view.FindViewById<TextView>(Resource.Id.auctionNameTextView);
            _saleDetails = view.FindViewById<TextView>(Resource.Id.dateTimeTextView);
            _lotCountTextView = view.FindViewById<TextView>(Resource.Id.countTextView);
            _enterSaleButton = view.FindViewById<Button>(Resource.Id.enterSaleButton);
            _toggleMultiVendorButton = view.FindViewById<ImageView>(Resource.Id.arrowToggleImageView);

            _multiVendorTitleTextView = view.FindViewById<TextView>(Resource.Id.multiVendorTitleTextView);
            _multiVendorListLayout = view.FindViewById<LinearLayout>(Resource.Id.vendorsLayout);
            _multiVendorInfoLayout = view.FindViewById<RelativeLayout>(Resource.Id.multiVendorInfoLayout);
            _saleItemRootLayout = view.FindViewById<RelativeLayout>(Resource.Id.itemRootLayout);
            _saleLayout = view.FindViewById<LinearLayout>(Resource.Id.saleCellLayout);

            // Moves the sale layout to the end of the root's child order, so it is drawn over its
            // siblings while the root's height changes underneath it.
            _saleItemRootLayout.BringChildToFront(_saleLayout);
        }

        /// <summary>
        /// The cell has no top separator. Only the bottom separator comes from a dimension
        /// resource.
        /// </summary>
        public int TopSeparatorHeightInPixels => 0;

        public int BottomSeparatorHeightInPixels =>
            ItemView.Resources.GetDimensionPixelSize(Resource.Dimension.auction_list_cell_bottom_separator);

        public void SafeDispose()
        {
            Unbind();
        }

        public void ExpandAnimated()
        {
            // Both parts are measured to get their natural heights. fixedHeight is the collapsed
            // height: the sale content plus the root's top padding.
            _multiVendorListLayout.Measure(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            int listHeight = _multiVendorListLayout.MeasuredHeight;
            _saleLayout.Measure(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            int fixedHeight = _saleLayout.MeasuredHeight + _saleItemRootLayout.PaddingTop;
            // The root is pinned to the collapsed height before the list is made visible, so the
            // cell starts at its collapsed size and grows from there rather than jumping to full
            // size.
            _saleItemRootLayout.LayoutParameters.Height = fixedHeight;
            _multiVendorListLayout.Visibility = ViewStates.Visible;

            CustomExpandAnimation animation = new();
            animation.ApplyTransformationAction = (it, _) =>
            {
                // Example: listHeight 200 and fixedHeight 128 (sale 120 plus padding 8). At it =
                // 0.5 the height is 128 + 100 = 228 and the arrow is at 90 degrees. Within 0.0001
                // of 1 the exact listHeight is used, so truncation such as (int)(0.99999 * 200) =
                // 199 cannot leave the cell a pixel short.
                int dHeight = Math.Abs(it - 1) < 0.0001 ? listHeight : (int)(it * listHeight);

                _toggleMultiVendorButton.Rotation = 180 * it;

                _saleItemRootLayout.LayoutParameters.Height = fixedHeight + dHeight;
                _saleItemRootLayout.RequestLayout();
            };
            animation.Duration = 300;
            _saleItemRootLayout.StartAnimation(animation);
        }

        public void CollapseAnimated()
        {
            _multiVendorListLayout.Measure(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            int listHeight = _multiVendorListLayout.MeasuredHeight;

            _saleLayout.Measure(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            int fixedHeight = _saleLayout.MeasuredHeight + _saleItemRootLayout.PaddingTop;

            // The list stays visible while the cell shrinks. It is hidden only on the final step
            // below.
            _multiVendorListLayout.Visibility = ViewStates.Visible;

            CustomExpandAnimation animation = new();
            animation.ApplyTransformationAction = (it, _) =>
            {
                // With the same numbers, it = 0.25 gives dHeight 50, a height of 128 + (200 - 50)
                // = 278, and an arrow at 135 degrees.
                int dHeight = Math.Abs(it - 1) < 0.0001 ? listHeight : (int)(it * listHeight);

                _toggleMultiVendorButton.Rotation = 180 * (1 - it);

                // On the last step the list is hidden and the stored height is set to the collapsed
                // size of the visible content.
                if(dHeight == listHeight)
                {
                    _multiVendorListLayout.Visibility = ViewStates.Gone;
                    _saleItemRootLayout.LayoutParameters.Height = fixedHeight;
                    _saleItemRootLayout.RequestLayout();
                }
                else
                {
                    _saleItemRootLayout.LayoutParameters.Height = fixedHeight + (listHeight - dHeight);
                    _saleItemRootLayout.RequestLayout();
                }
            };
            animation.Duration = 300;
            _saleItemRootLayout.StartAnimation(animation);
        }

        /// <summary>
        /// Applies the expanded state at once, with no animation. UpdateExpandState uses this when
        /// a cell is bound or its text is refreshed.
        /// </summary>
        public void Expand()
        {
            _toggleMultiVendorButton.Rotation = 180;
            _multiVendorListLayout.Measure(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            int listHeight = _multiVendorListLayout.MeasuredHeight;
            _saleLayout.Measure(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            int fixedHeight = _saleLayout.MeasuredHeight + _saleItemRootLayout.PaddingTop;

            _multiVendorListLayout.Visibility = ViewStates.Visible;
            _saleItemRootLayout.LayoutParameters.Height = fixedHeight + listHeight;
            _saleItemRootLayout.RequestLayout();
        }

        public void Collapse()
        {
            // The list is set to Gone before the sale layout is measured, so the stored height
            // covers only the sale content and padding.
            _toggleMultiVendorButton.Rotation = 0;
            _multiVendorListLayout.Visibility = ViewStates.Gone;
            _saleLayout.Measure(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            int fixedHeight = _saleLayout.MeasuredHeight + _saleItemRootLayout.PaddingTop;
            _saleItemRootLayout.LayoutParameters.Height = fixedHeight;
            _saleItemRootLayout.RequestLayout();
        }

        public void Bind(AuctionCentreSaleCellViewModel viewModel)
        {
            // Unbind must run while _viewModel still holds the old view model, so that the old one
            // is the one that loses its ExpandableLayout reference.
            Unbind();
            _viewModel = viewModel;
            Bind();
        }

        void Unbind()
        {
            if(_viewModel is not null)
            {
                _viewModel.ExpandableLayout = null;
            }
            _eventToCommandInfo.DetachAll();
            _bindings.DetachAll();
        }

        void Bind()
        {
            // Lets the view model drive expanding and collapsing through this holder until the
            // next Unbind.
            _viewModel.ExpandableLayout = this;

            _saleNameTextView.Text = _viewModel.SaleName;
            _lotCountTextView.Text = _viewModel.LotsAvailable;

            _multiVendorTitleTextView.Text = _viewModel.MultiVendorListTitle;

            AddVendors();

            // The two visibility bindings turn false into Gone, so the hidden button or info row
            // takes no space.
            _bindings.Add(
                this.SetBinding(() => _viewModel.ShouldDisplayEnterSaleButton, () => _enterSaleButton.Visibility)
                    .ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));

            _bindings.Add(
                this.SetBinding(() => _viewModel.ShouldDisplayMultiVendorInfo, () => _multiVendorInfoLayout.Visibility)
                    .ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));

            _bindings.Add(
                this.SetBinding(() => _viewModel.LotsAvailable, () => _lotCountTextView.Text));

            // Each change of HorizontalHallTime posts UpdateSaleDetails, which chooses between the
            // horizontal and vertical hall time text.
            _bindings.Add(
                this.SetBinding(() => _viewModel.HorizontalHallTime).WhenSourceChanges(HandleHallTimeChanged));

            // Applies the view model's current expanded state without animation, so a reused cell
            // shows its own state straight away.
            UpdateExpandState();

            _enterSaleButton.Text = _viewModel.EnterSaleButtonTitle;
            // Each click command is stored so that Unbind can detach it before the cell is
            // rebound.
            _eventToCommandInfo.Add(_enterSaleButton.SetDetachableClickCommand(_viewModel.EnterSaleCommand));
            _eventToCommandInfo.Add(_lotCountTextView.SetDetachableClickCommand(_viewModel.NavigateToVehicleResultsCommand));
            _eventToCommandInfo.Add(_multiVendorInfoLayout.SetDetachableClickCommand(_viewModel.ExpandVendorsCommand));
        }

        void HandleHallTimeChanged()
        {
            // Posting moves the width check out of the binding callback and onto a later turn of
            // the UI queue, where it reads the text view's laid-out width.
            ItemView.Post(UpdateSaleDetails);
        }

        void UpdateSaleDetails()
        {
            // The horizontal text is used only if it fits on one line. For example, text that
            // measures 410 px in a view 360 px wide switches to the vertical form.
            if(_saleDetails.Paint.MeasureText(_viewModel.HorizontalHallTime) > _saleDetails.Width)
            {
                _saleDetails.Text = _viewModel.VerticalHallTime;
            }
            else
            {
                _saleDetails.Text = _viewModel.HorizontalHallTime;
            }

            if(_viewModel.IsSaleStarted)
            {
                // For a started sale only the highlighted part of the text gets the live colour.
                // Otherwise the whole text uses the body colour.
                _saleDetails.ColorSubstring(_viewModel.HighlightedHallTimeText, Resource.Color.saleLiveColor);
            }
            else
            {
                _saleDetails.SetTextColor(ItemView.Context.GetColorCompat(Resource.Color.bodyDark));
            }

            // The collapsed height is measured from the sale layout, and that height can change
            // when the text switches form. Re-applying the expand state recomputes the root height
            // after the new text is set.
            ItemView.Post(UpdateExpandState);
        }

        void UpdateExpandState()
        {
            if(_viewModel.ShouldDisplayVendorList)
            {
                Expand();
            }
            else
            {
                Collapse();
            }
        }

        void AddVendors()
        {
            int vendorCount = _viewModel.Vendors.Count;

            // These two calls bring the child count in line with the vendor count, creating
            // missing children with CreateVendorView. The loop relies on the layout then holding
            // at least vendorCount children, each a VendorView, because it binds child i to vendor
            // i.
            _multiVendorListLayout.RemoveViewsIfNeeded(vendorCount);
            _multiVendorListLayout.AddViewsIfNeeded(vendorCount, CreateVendorView);

            for(int i = 0; i < vendorCount; i++)
            {
                (_multiVendorListLayout.GetChildAt(i) as VendorView).Bind(_viewModel.Vendors[i]);
            }
        }

        private View CreateVendorView()
        {
            return new VendorView(ItemView.Context);
        }
    }
}
