// Stand-in for Google.Android.Material.Navigation.NavigationBarView (see stubs/Android/README.md): one tappable item view a menu item, with the item's id; selection raises ItemSelected or ItemReselected.
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Google.Android.Material.Navigation
{
    public abstract partial class NavigationBarView : FrameLayout
    {
        readonly LinearLayout _itemsView;
        MenuBuilder _menu;
        int _selectedItemId;

        protected NavigationBarView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _itemsView = new LinearLayout(context) { Orientation = Orientation.Horizontal };
            AddView(_itemsView);
        }

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public event EventHandler<ItemReselectedEventArgs> ItemReselected;

        /// <summary>
        /// This value is only stored, and the item views ignore it; -1 is the auto mode, as in
        /// Material.
        /// </summary>
        public int LabelVisibilityMode { get; set; } = -1;

        public IMenu Menu
        {
            get
            {
                if (_menu == null)
                {
                    _menu = new MenuBuilder(Context);
                    _menu.Changed += (sender, e) => ShowItems();
                }
                return _menu;
            }
        }

        public int SelectedItemId
        {
            get => _selectedItemId;
            set => Select(value);
        }

        public void InflateMenu(int resId)
        {
            new MenuInflater(Context).Inflate(resId, Menu);
            var first = Items.FirstOrDefault(i => i.IsVisible);
            if (_selectedItemId == 0 && first != null)
            {
                _selectedItemId = first.ItemId;
                first.SetChecked(true);
            }
        }

        // As a tap on the item's view: the selected item goes to ItemReselected while it has handlers, any other to ItemSelected, which may refuse it.
        void Select(int itemId)
        {
            var item = _menu?.FindItem(itemId);
            if (item == null)
                return;
            if (itemId == _selectedItemId && ItemReselected != null)
            {
                ItemReselected(this, new ItemReselectedEventArgs());
                return;
            }
            var args = new ItemSelectedEventArgs(true, item);
            ItemSelected?.Invoke(this, args);
            if (!args.Handled)
                return;
            _menu.FindItem(_selectedItemId)?.SetChecked(false);
            _selectedItemId = itemId;
            item.SetChecked(true);
        }

        IEnumerable<IMenuItem> Items => Enumerable.Range(0, _menu.Size()).Select(_menu.GetItem);

        void ShowItems()
        {
            _itemsView.RemoveAllViews();
            foreach (var item in Items.Where(i => i.IsVisible))
            {
                // Each view shows only the item's title, while Material's item views also show its
                // icon.
                var view = new TextView(Context) { Id = item.ItemId, Text = item.TitleFormatted?.ToString(), Enabled = item.IsEnabled, Selected = item.IsChecked };
                view.Click += (sender, e) => Select(item.ItemId);
                _itemsView.AddView(view);
            }
        }

        public partial class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(bool handled, IMenuItem item)
            {
                Handled = handled;
                Item = item;
            }

            public bool Handled { get; set; }

            public IMenuItem Item { get; }
        }

        public partial class ItemReselectedEventArgs : EventArgs
        {
        }
    }
}
