/*
 * Footer row with a switch, its label and an optional info text below, kept in sync with a
 * RangeFooterToggleViewModel through bindings. Initialize inflates the layout into this view
 * through the hosting activity's inflater and finds the three children. Bind(viewModel) drops
 * earlier bindings, then ties the switch state both ways to ToggleState, the two texts to their
 * labels, and the info text's visibility to ShouldDisplayBottomText.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using BindingConverters = RenleMex.BuyerApp.Droid.Helpers.BindingConverters;
using GalaSoft.MvvmLight.Helpers;
using System.Collections.Generic;

namespace RenleMex.BuyerApp.Droid.Views
{
    public class RangeFooterToggleView : RelativeLayout
    {
        private SwitchCompat _switch;
        private TextView _switchTextView;
        private TextView _bottomInfoTextView;
        private RangeFooterToggleViewModel _viewModel;
        /// <summary>
        /// Bindings and command handlers owned by the current view model, detached together on
        /// rebind.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        public RangeFooterToggleView(Context context) : base(context)
        {
            Initialize();
        }

        public RangeFooterToggleView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public RangeFooterToggleView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        public void Bind(RangeFooterToggleViewModel viewModel)
        {
            Unbind();
            _viewModel = viewModel;
            Bind();
        }

        private void Bind()
        {
            // Two-way, so flipping the switch writes ToggleState and a ToggleState change moves
            // the switch.
            _bindings.Add(this.SetBinding(() => _viewModel.ToggleState,
                () => _switch.Checked,
                BindingMode.TwoWay));
            _bindings.Add(this.SetBinding(() => _viewModel.ToggleLabel,
                () => _switchTextView.Text));
            _bindings.Add(this.SetBinding(() => _viewModel.BottomLabel,
                () => _bottomInfoTextView.Text));
            // The converter turns the boolean flag into a view visibility.
            _bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplayBottomText,
                () => _bottomInfoTextView.Visibility)
                .ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));
        }

        private void Initialize()
        {
            // Context is cast to Activity, so this view can only be created with an activity
            // context; inflating with attach set to true adds the layout as children of this view.
            View root = ((Android.App.Activity)Context).LayoutInflater.Inflate(Resource.Layout.view_range_footer_toggle,
                 (ViewGroup)this, true);
            _switch = root.FindViewById<SwitchCompat>(Resource.Id.viewRangeFooterToggle_switch);
            _switchTextView = root.FindViewById<TextView>(Resource.Id.viewRangeFooterToggle_switchTextView);
            _bottomInfoTextView = root.FindViewById<TextView>(Resource.Id.viewRangeFooterToggle_bottomInfoTextView);
        }

        /// <summary>
        /// Called only from Bind(viewModel), so the previous view model's bindings stay live until
        /// the next Bind.
        /// </summary>
        private void Unbind()
        {
            _bindings.DetachAll();
            _eventToCommandInfo.DetachAll();
        }
    }
}
