using Android.Views;
using AndroidX.Fragment.App;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Views;

namespace RenleMex.BuyerApp.Droid.Fragments
{
    /// <summary>
    /// A screen shown inside a NavigationFragment. It says what the shared toolbar and app bar show
    /// while it is on top (title, menu, colours, extra views); ConfigureToolbar applies that, and
    /// runs on every resume.
    /// </summary>
    public class NavigationChildFragment : Fragment
    {
        private string _title;
        private View _shownCenteredView;
        private INavigationParent _navigationParent;

        /// <summary>
        /// The nearest INavigationParent among the parent fragments, or null if there is none.
        /// Once found it is kept, so a screen that pops itself off (PopToRoot) still presents the
        /// next one through it.
        /// </summary>
        public INavigationParent NavigationParent
        {
            get
            {
                var parent = ParentFragment;
                while (parent != null && parent is not INavigationParent)
                {
                    parent = parent.ParentFragment;
                }

                return _navigationParent = parent as INavigationParent ?? _navigationParent;
            }
        }

        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                if (IsResumed && NavigationParent != null && CenteredView == null)
                {
                    NavigationParent.Toolbar.Title = value;
                }
            }
        }

        public int MenuId { get; set; }

        public View AppBarAdditionalView { get; set; }

        public View CenteredView { get; set; }

        public bool IsStatusBarDark { get; set; }

        public bool ShouldHideNavigationBar { get; set; }

        public int NavigationBarColorResource { get; set; } = Resource.Color.colorPrimary;

        public int NavigationBarIconColorResource { get; set; } = Resource.Color.colorWhite;

        public int NavigationBarTextColorResource { get; set; } = Resource.Color.colorWhite;

        public virtual void MenuItemClick(object sender, AndroidX.AppCompat.Widget.Toolbar.MenuItemClickEventArgs e)
        {
        }

        public override void OnResume()
        {
            base.OnResume();
            ConfigureToolbar();
        }

        public void ConfigureToolbar()
        {
            var parent = NavigationParent;
            if (parent == null)
            {
                return;
            }

            var toolbar = parent.Toolbar;
            var appBar = parent.AppBarLayout;
            toolbar.Visibility = ShouldHideNavigationBar ? ViewStates.Gone : ViewStates.Visible;
            appBar.Visibility = toolbar.Visibility;

            toolbar.Title = CenteredView == null ? Title : null;
            toolbar.SetBackgroundColor(Context.GetColorCompat(NavigationBarColorResource));
            toolbar.SetTitleTextColor(Context.GetColorCompat(NavigationBarTextColorResource));
            toolbar.NavigationIcon = parent.NumberOfChildren > 1 ? Context.GetDrawableCompat(Resource.Drawable.ic_navigation_back_arrow) : null;
            toolbar.NavigationIcon?.SetTint(Context.GetColorCompat(NavigationBarIconColorResource));

            toolbar.Menu.Clear();
            if (MenuId != 0)
            {
                toolbar.InflateMenu(MenuId);
            }

            // The app bar holds only the additional view of the screen on top.
            RemoveFromParent(_shownCenteredView);
            _shownCenteredView = CenteredView;
            if (CenteredView != null)
            {
                RemoveFromParent(CenteredView);
                toolbar.AddView(CenteredView);
            }

            appBar.RemoveAllViews();
            if (AppBarAdditionalView != null)
            {
                RemoveFromParent(AppBarAdditionalView);
                appBar.AddView(AppBarAdditionalView);
            }
        }

        public override void OnPause()
        {
            base.OnPause();
            RemoveFromParent(_shownCenteredView);
            RemoveFromParent(AppBarAdditionalView);
        }

        private static void RemoveFromParent(View view) => (view?.Parent as ViewGroup)?.RemoveView(view);
    }
}
