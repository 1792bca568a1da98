/*
 * One tab inside ConfigurableTabView. It binds a SelectableTabViewModel's IsSelected to the view's
 * Selected state and its Title to the label. A tap reports the tab's view model back to the parent
 * tab view.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.ViewModels;
using RenleMex.BuyerApp.Droid.Extensions;
using GalaSoft.MvvmLight.Helpers;
using Binding = GalaSoft.MvvmLight.Helpers.Binding;

namespace RenleMex.BuyerApp.Droid.Views
{
    public class ConfigurableTabElementView : RelativeLayout
    {
        private TextView _tabText;
        private SelectableTabViewModel _viewModel;
        private readonly List<Binding> _bindings = new List<Binding>();

        public ConfigurableTabElementView(Context context) : base(context)
        {
            Initialize();
        }

        public ConfigurableTabElementView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public ConfigurableTabElementView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// Detaches the previous bindings first, so a reused element follows only its newest view
        /// model.
        /// </summary>
        internal void Bind(SelectableTabViewModel selectableTabViewModel)
        {
            _viewModel = selectableTabViewModel;

            _bindings.DetachAll();

            // Driving Selected lets selector backgrounds and colour state lists set by
            // ConfigurableTabView react to the selection.
            _bindings.Add(this.SetBinding(() => _viewModel.IsSelected, () => Selected));
            _bindings.Add(this.SetBinding(() => _viewModel.Title, () => _tabText.Text));
        }

        private void Initialize()
        {
            var inflater = ((Android.App.Activity)Context).LayoutInflater;
            var view = inflater.Inflate(Resource.Layout.configurable_tab_element_view, this, true);
            _tabText = view.FindViewById<TextView>(Resource.Id.textView);

            view.Click += OnSelected;
        }

        /// <summary>
        /// Must be a direct child of ConfigurableTabView. Otherwise the cast gives null and the
        /// call throws.
        /// </summary>
        private void OnSelected(object sender, System.EventArgs e)
        {
            (Parent as ConfigurableTabView).TabSelected(_viewModel);
        }
    }
}
