// Stand-in for AndroidX.AppCompat.Widget.Toolbar (see stubs/Android/README.md): title, navigation button and menu items are child views the host can read and tap.
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AndroidX.AppCompat.Widget
{
    public partial class Toolbar : FrameLayout
    {
        readonly ImageButton _navigationButton;
        readonly TextView _titleView;
        readonly LinearLayout _menuView;
        MenuBuilder _menu;
        bool _showsNavigation;

        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _navigationButton = new ImageButton(context) { Visibility = ViewStates.Gone };
            _navigationButton.Click += (sender, e) => NavigationClick?.Invoke(this, new NavigationClickEventArgs());
            _titleView = new TextView(context) { Visibility = ViewStates.Gone };
            _menuView = new LinearLayout(context) { Orientation = Orientation.Horizontal };
            AddView(_navigationButton);
            AddView(_titleView);
            AddView(_menuView);
        }

        public event EventHandler<NavigationClickEventArgs> NavigationClick;

        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

        public string Title
        {
            get => _titleView.Text;
            set
            {
                _titleView.Text = value;
                _titleView.Visibility = string.IsNullOrEmpty(value) ? ViewStates.Gone : ViewStates.Visible;
            }
        }

        internal TextView TitleView => _titleView;

        public Drawable NavigationIcon
        {
            get => _navigationButton.Drawable;
            set
            {
                _navigationButton.SetImageDrawable(value);
                _navigationButton.Visibility = value != null || _showsNavigation ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        internal bool ShowsNavigation
        {
            set
            {
                _showsNavigation = value;
                _navigationButton.Visibility = value || NavigationIcon != null ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        public IMenu Menu
        {
            get
            {
                if (_menu == null)
                {
                    _menu = new MenuBuilder(Context);
                    _menu.Changed += (sender, e) => ShowMenu();
                }
                return _menu;
            }
        }

        public void SetTitleTextColor(int color) => _titleView.SetTextColor(new Android.Graphics.Color(color));

        public void SetNavigationIcon(int resId) => NavigationIcon = resId == 0 ? null : Context.GetDrawable(resId);

        public void InflateMenu(int resId) => new MenuInflater(Context).Inflate(resId, Menu);

        // For the host: the user picks a menu item, as a tap on it (or in the overflow) would; an item shown as its action view gets the tap itself.
        public bool ClickMenuItem(int itemId)
        {
            var item = _menu?.FindItem(itemId);
            if (item == null || !item.IsVisible || !item.IsEnabled)
                return false;
            if (item.ActionView != null)
                return item.ActionView.PerformClick();
            var args = new MenuItemClickEventArgs(true, item);
            MenuItemClick?.Invoke(this, args);
            return args.Handled;
        }

        // Each visible item shows as its action view, or as a button with the item's id and title.
        void ShowMenu()
        {
            foreach (var view in Enumerable.Range(0, _menuView.ChildCount).Select(_menuView.GetChildAt).ToList())
                _menuView.RemoveView(view);
            // Every visible item gets its own view in the row in this stub, with no overflow menu;
            // AndroidX moves items that are not shown as actions, or don't fit, into an overflow.
            foreach (var item in Enumerable.Range(0, _menu.Size()).Select(_menu.GetItem).Where(i => i.IsVisible))
            {
                var view = item.ActionView;
                if (view == null)
                {
                    var button = new TextView(Context) { Id = item.ItemId, Text = item.TitleFormatted?.ToString(), Enabled = item.IsEnabled };
                    button.Click += (sender, e) => ClickMenuItem(item.ItemId);
                    view = button;
                }
                (view.Parent as ViewGroup)?.RemoveView(view);
                _menuView.AddView(view);
            }
        }

        public partial class NavigationClickEventArgs : EventArgs
        {
        }

        public partial class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(bool handled, IMenuItem item)
            {
                Handled = handled;
                Item = item;
            }

            public bool Handled { get; set; }

            public IMenuItem Item { get; }
        }
    }
}
