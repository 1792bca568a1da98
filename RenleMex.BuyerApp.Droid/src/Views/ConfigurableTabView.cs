/*
 * Horizontal row of tabs driven by a SingleSelectionTabViewModel. Bind fits the number of child
 * ConfigurableTabElementViews to Values and binds each child to the value at the same index. A
 * tapped child calls TabSelected, which writes the choice back to SelectedValue. ConfigureTab
 * styles one existing child, so it should be called after Bind.
 */
using Android.Content;
using Android.Content.Res;
using Android.Util;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.ViewModels;
using RenleMex.BuyerApp.Droid.Extensions;
using GalaSoft.MvvmLight.Helpers;
using Binding = GalaSoft.MvvmLight.Helpers.Binding;

namespace RenleMex.BuyerApp.Droid.Views
{
    public class ConfigurableTabView : LinearLayout
    {
        private SingleSelectionTabViewModel _viewModel;

        public ConfigurableTabView(Context context) : base(context)
        {
            Initialize();
        }

        public ConfigurableTabView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public ConfigurableTabView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        public void Bind(SingleSelectionTabViewModel viewModel)
        {
            _viewModel = viewModel;

            this.AddViewsIfNeeded(viewModel.Values.Count, CreateTab);
            this.RemoveViewsIfNeeded(viewModel.Values.Count);

            // Each child up to Values.Count is cast to ConfigurableTabElementView, so the two
            // calls above must leave at least that many children of that type.
            for (var i = 0; i < viewModel.Values.Count; ++i)
            {
                (GetChildAt(i) as ConfigurableTabElementView).Bind(viewModel.Values[i]);
            }
        }

        public void TabSelected(SelectableTabViewModel tabViewModel)
        {
            _viewModel.SelectedValue = tabViewModel;
        }

        /// <summary>
        /// tabTextColour and tabIconColour are colour state list resources, so colours can follow
        /// the selected state. With icon 0, the icon view is left as it was and tabIconColour is
        /// ignored.
        /// </summary>
        public void ConfigureTab(int position, int tabTextColour, int background, int icon = 0, int tabIconColour = 0)
        {
            var view = this.GetChildAt(position);
            var textView = view.FindViewById<TextView>(Resource.Id.textView);
            var tabIcon = view.FindViewById<ImageView>(Resource.Id.icon);

            view.Background = Context.GetDrawableCompat(background);
            textView.SetTextColor(Context.GetColorStateList(tabTextColour));

            if (icon != 0)
            {
                tabIcon.Visibility = ViewStates.Visible;
                tabIcon.SetImageDrawable(Context.GetDrawable(icon));
                tabIcon.ImageTintList = Context.GetColorStateList(tabIconColour);
            }
        }

        private View CreateTab()
        {
            return new ConfigurableTabElementView(Context);
        }

        private void Initialize()
        {
        }
    }
}
