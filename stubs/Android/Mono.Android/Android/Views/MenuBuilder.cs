// Stand-in for the menu that toolbars and navigation bars hold: items kept in order, Changed raised when they change (see stubs/Android/README.md).
using Android.Content;
using Java.Lang;

namespace Android.Views
{
    public partial class MenuBuilder : Java.Lang.Object, IMenu
    {
        readonly List<MenuItemImpl> _items = new List<MenuItemImpl>();
        /// <summary>
        /// The context is not kept, whereas Android's MenuBuilder holds it for its resources.
        /// </summary>
        public MenuBuilder(Context context)
        {
        }

        public event EventHandler Changed;

        internal void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);

        public IMenuItem Add(int groupId, int itemId, int order, ICharSequence title)
        {
            var item = new MenuItemImpl(this, itemId, order, title);
            _items.Insert(_items.FindLastIndex(i => i.Order <= order) + 1, item);
            OnChanged();
            return item;
        }

        public void Clear()
        {
            _items.Clear();
            OnChanged();
        }

        /// <summary>
        /// This stub has no submenus, so only the menu's own items are searched; Android's
        /// MenuBuilder also looks inside each item's submenu.
        /// </summary>
        public IMenuItem FindItem(int id) => _items.FirstOrDefault(i => i.ItemId == id);

        public IMenuItem GetItem(int index) => _items[index];

        public int Size() => _items.Count;
    }

    public partial class MenuItemImpl : Java.Lang.Object, IMenuItem
    {
        readonly MenuBuilder _menu;

        internal MenuItemImpl(MenuBuilder menu, int itemId, int order, ICharSequence title)
        {
            _menu = menu;
            ItemId = itemId;
            Order = order;
            TitleFormatted = title;
        }

        public int ItemId { get; }

        internal int Order { get; }

        public ICharSequence TitleFormatted { get; private set; }

        public View ActionView { get; private set; }

        public bool IsVisible { get; private set; } = true;

        public bool IsEnabled { get; private set; } = true;

        public bool IsChecked { get; private set; }

        IMenuItem Changed(Action change)
        {
            change();
            _menu.OnChanged();
            return this;
        }

        public IMenuItem SetTitle(ICharSequence title) => Changed(() => TitleFormatted = title);

        public IMenuItem SetActionView(View view) => Changed(() => ActionView = view);

        public IMenuItem SetVisible(bool visible) => Changed(() => IsVisible = visible);

        public IMenuItem SetEnabled(bool enabled) => Changed(() => IsEnabled = enabled);

        public IMenuItem SetChecked(bool @checked) => Changed(() => IsChecked = @checked);
    }
}
