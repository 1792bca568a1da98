/*
 * Drives the live-sale bidding panel by inflating a fixed layout, caching its subviews, and then,
 * once Bind receives a view model, mirroring that model's state onto them through MvvmLight
 * bindings. Section visibility and most texts are bound straight to view properties. The amount
 * label, the hammer status and the slider's bottom text colour are instead refreshed by handler
 * methods that read the view model when the bound property changes. Sliding the place-bid control
 * runs the view model's PlaceBidCommand. Bind must be called before any of this works, since all
 * three handlers dereference _viewModel.
 */
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.Data;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.ViewModels.LiveSale;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using GalaSoft.MvvmLight.Helpers;
using System;
using System.Collections.Generic;
using Binding = GalaSoft.MvvmLight.Helpers.Binding;

namespace RenleMex.BuyerApp.Droid.Views
{
    public class LiveSaleBiddingControlView : RelativeLayout
    {
        private RelativeLayout _biddingLayout;
        private LinearLayout _warningLayout;
        private ViewGroup _loadingVehicleLayout;
        private ProgressBar _hammerProgressBar;
        private TextView _hammerStatusText;
        private TextView _amountAndReserveText;
        private TextView _warningRegularText;
        private TextView _warningHighlightedText;
        private TextView _loadingNextVehicleText;
        private SlidingControl _placeBidButton;
        private LiveSaleBiddingControlViewModel _viewModel;
        /// <summary>
        /// Holds every binding created in SetBindings so they stay referenced for the life of the
        /// view; MvvmLight bindings that nothing references can be garbage collected and then stop
        /// updating.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();
        /// <summary>
        /// One animator is reused for every hammer progress change. Initialize gives it its target
        /// and duration, and UpdateHammerProgressAndText gives it a new end value each time.
        /// </summary>
        private ObjectAnimator _progressBarAnimator = new ObjectAnimator();

        public LiveSaleBiddingControlView(Context context) : base(context) { Initialize(); }
        public LiveSaleBiddingControlView(Context context, IAttributeSet attrs) : base(context, attrs) { Initialize(); }
        public LiveSaleBiddingControlView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Initialize(); }
        public LiveSaleBiddingControlView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { Initialize(); }
        /// <summary>
        /// Runtime wrapping constructor: Initialize is not run here, so the cached subviews stay
        /// null.
        /// </summary>
        protected LiveSaleBiddingControlView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public void ResetSlidingView()
        {
            _placeBidButton.ResetSlider();
        }

        /// <summary>
        /// Nothing on the panel updates until this runs, because SetBindings is what connects every
        /// view to the model.
        /// </summary>
        public void Bind(LiveSaleBiddingControlViewModel viewModel)
        {
            _viewModel = viewModel;
            SetBindings();
        }

        /// <summary>
        /// Context is cast to an Activity to reach its LayoutInflater, so the view must be created
        /// with an Activity context or the cast throws. Inflating with attachToRoot true makes the
        /// layout's views children of this view, which is why FindViewById finds them straight
        /// after.
        /// </summary>
        private void Initialize()
        {
            ((Android.App.Activity)Context).LayoutInflater.Inflate(Resource.Layout.live_sale_biddingcontrol, this, true);
            _biddingLayout = FindViewById<RelativeLayout>(Resource.Id.BiddingLayout);
            _warningLayout = FindViewById<LinearLayout>(Resource.Id.WarningLayout);
            _loadingVehicleLayout = FindViewById<ViewGroup>(Resource.Id.LoadingVehicleLayout);
            _hammerStatusText = FindViewById<TextView>(Resource.Id.HammerStatusText);
            _amountAndReserveText = FindViewById<TextView>(Resource.Id.AmountAndReserveText);
            _placeBidButton = FindViewById<SlidingControl>(Resource.Id.PlaceBidContainer);
            _warningRegularText = FindViewById<TextView>(Resource.Id.WarningRegularText);
            _warningHighlightedText = FindViewById<TextView>(Resource.Id.WarningHighlightedText);
            _hammerProgressBar = FindViewById<ProgressBar>(Resource.Id.HammerProgressBar);
            _loadingNextVehicleText = FindViewById<TextView>(Resource.Id.LoadingNextVehicleText);

            _progressBarAnimator.SetTarget(_hammerProgressBar);
            _progressBarAnimator.SetDuration(Context.Resources.GetInteger(Android.Resource.Integer.ConfigShortAnimTime));
        }

        private void SetBindings()
        {
            // The bid, warning and fetching-vehicle sections are shown or hidden through the
            // shared visibility converter.
            _bindings.Add(this.SetBinding(() => _viewModel.BiddingControlState.Bid, () => _biddingLayout.Visibility)
                .ConvertSourceToTarget(BindingConverters.VisibilityInvisibleConverter));

            _bindings.Add(this.SetBinding(() => _viewModel.BiddingControlState.Warning, () => _warningLayout.Visibility)
                .ConvertSourceToTarget(BindingConverters.VisibilityInvisibleConverter));

            _bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplayFetchingVehicleDetails, () => _loadingVehicleLayout.Visibility)
                .ConvertSourceToTarget(BindingConverters.VisibilityInvisibleConverter));

            // A handler is used where one change must update several properties, such as text plus
            // colour, which a plain property binding cannot do.
            _bindings.Add(this.SetBinding<string>(() => _viewModel.AmountWithReserveStatusText).WhenSourceChanges(UpdateAmountWithReserveStatusLabel));

            _bindings.Add(this.SetBinding<HammerStatus>(() => _viewModel.HammerStatus).WhenSourceChanges(UpdateHammerProgressAndText));

            _bindings.Add(this.SetBinding(() => _viewModel.WarningRegularMessage, () => _warningRegularText.Text));
            _bindings.Add(this.SetBinding(() => _viewModel.WarningHighlightedMessage, () => _warningHighlightedText.Text));
            _bindings.Add(this.SetBinding(() => _viewModel.LoadingNextVehicleText, () => _loadingNextVehicleText.Text));

            _bindings.Add(this.SetBinding(() => _viewModel.SlidingControlSlidingText, () => _placeBidButton.SlidingControlSlidingText));
            _bindings.Add(this.SetBinding(() => _viewModel.SlidingControlBottomText, () => _placeBidButton.SlidingControlBottomText));

            _bindings.Add(this.SetBinding(() => _viewModel.SlidingControlBottomTextColor)
                .WhenSourceChanges(UpdateSlidingControlTextColor));

            // Ties the slider's Slid event to the command, so completing a slide executes
            // PlaceBidCommand.
            _placeBidButton.SetCommand(nameof(SlidingControl.Slid), _viewModel.PlaceBidCommand);
        }

        private void UpdateSlidingControlTextColor()
        {
            // Only the HighestBidder value gets the green colour; any other value falls back to white.
            if (_viewModel.SlidingControlBottomTextColor == SlidingControlBottomTextColor.HighestBidder)
            {
                _placeBidButton.BottomTextColor = Context.GetColorCompat(Resource.Color.enabled_green);
            }
            else
            {
                _placeBidButton.BottomTextColor = Color.White;
            }
        }

        /// <summary>
        /// Progress is scaled by 100 and truncated toward zero, so a HammerProgress of 0.456 gives
        /// 45.
        /// </summary>
        private void UpdateHammerProgressAndText()
        {
            _hammerStatusText.Text = _viewModel.HammerStatusText;
            _hammerStatusText.SetTextColor(_viewModel.HammerStatus.GetColor(this.Context));
            var backgroundTintList = Android.Content.Res.ColorStateList.ValueOf(_viewModel.HammerStatus.GetColor(Context));

            var progressBarProgress = (int)(_viewModel.HammerProgress * 100);

            // Progress beyond about 0.001 animates to the new value, while a value at or near
            // zero, such as a reset, is set directly so the bar drops at once instead of sliding
            // back. Either branch cancels a running animation first so it cannot overwrite the new
            // value.
            if (Math.Abs(_viewModel.HammerProgress) > 0.001f)
            {
                _progressBarAnimator.Cancel();
                // With a single value, ObjectAnimator reads the bar's current progress as the
                // start, so it glides from wherever it is now.
                _progressBarAnimator.SetValues(PropertyValuesHolder.OfInt(("progress"), progressBarProgress));
                _progressBarAnimator.Start();
            }
            else
            {
                _progressBarAnimator.Cancel();
                _hammerProgressBar.Progress = progressBarProgress;
            }

            // The tint uses the same status colour as the text, so the bar and label match.
            _hammerProgressBar.ProgressTintList = backgroundTintList;
        }

        /// <summary>
        /// The whole label takes the reserve-status colour, and then the part matching AmountText
        /// is bolded within the combined text.
        /// </summary>
        private void UpdateAmountWithReserveStatusLabel()
        {
            _amountAndReserveText.Text = _viewModel.AmountWithReserveStatusText;
            _amountAndReserveText.SetTextColor(_viewModel.ReserveStatusViewModel.GetColor(Context));
            _amountAndReserveText.BoldSubstring(_viewModel.AmountText);
        }
    }
}
