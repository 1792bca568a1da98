// Stand-in for the menu that toolbars and navigation bars hold: items kept in order, Changed raised when they change (see stubs/Android/README.md).
using Android.Content;
using Android.Graphics.Drawables;
using Java.Lang;

namespace Android.Views
{
    public partial class MenuBuilder : Java.Lang.Object, IMenu
    {
        readonly List<MenuItemImpl> _items = new List<MenuItemImpl>();
        readonly Context _context;

        public MenuBuilder(Context context)
        {
            _context = context;
        }

        public event EventHandler Changed;

        internal void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);

        public IMenuItem Add(ICharSequence title) => Add(0, 0, 0, title);

        public IMenuItem Add(int titleRes) => Add(0, 0, 0, titleRes);

        public IMenuItem Add(int groupId, int itemId, int order, int titleRes) => Add(groupId, itemId, order, new Java.Lang.String(_context.GetString(titleRes)));

        public IMenuItem Add(int groupId, int itemId, int order, ICharSequence title)
        {
            var item = new MenuItemImpl(this, groupId, itemId, order, title);
            _items.Insert(_items.FindLastIndex(i => i.Order <= order) + 1, item);
            OnChanged();
            return item;
        }

        public void Clear()
        {
            _items.Clear();
            OnChanged();
        }

        public void Close()
        {
        }

        public IMenuItem FindItem(int id) => _items.FirstOrDefault(i => i.ItemId == id);

        public IMenuItem GetItem(int index) => _items[index];

        public bool HasVisibleItems() => _items.Any(i => i.IsVisible);

        public void RemoveItem(int id)
        {
            _items.RemoveAll(i => i.ItemId == id);
            OnChanged();
        }

        public int Size() => _items.Count;
    }

    public partial class MenuItemImpl : Java.Lang.Object, IMenuItem
    {
        readonly MenuBuilder _menu;

        internal MenuItemImpl(MenuBuilder menu, int groupId, int itemId, int order, ICharSequence title)
        {
            _menu = menu;
            GroupId = groupId;
            ItemId = itemId;
            Order = order;
            TitleFormatted = title;
        }

        public int GroupId { get; }

        public int ItemId { get; }

        public int Order { get; }

        public ICharSequence TitleFormatted { get; private set; }

        public Drawable Icon { get; private set; }

        public View ActionView { get; private set; }

        public bool IsVisible { get; private set; } = true;

        public bool IsEnabled { get; private set; } = true;

        public bool IsCheckable { get; private set; }

        public bool IsChecked { get; private set; }

        IMenuItem Changed(Action change)
        {
            change();
            _menu.OnChanged();
            return this;
        }

        public IMenuItem SetTitle(ICharSequence title) => Changed(() => TitleFormatted = title);

        public IMenuItem SetTitle(int title) => SetTitle(new Java.Lang.String(ActionViewContext.GetString(title)));

        public IMenuItem SetIcon(Drawable icon) => Changed(() => Icon = icon);

        public IMenuItem SetIcon(int iconRes) => SetIcon(ActionViewContext.GetDrawable(iconRes));

        public IMenuItem SetActionView(View view) => Changed(() => ActionView = view);

        public IMenuItem SetVisible(bool visible) => Changed(() => IsVisible = visible);

        public IMenuItem SetEnabled(bool enabled) => Changed(() => IsEnabled = enabled);

        public IMenuItem SetCheckable(bool checkable) => Changed(() => IsCheckable = checkable);

        public IMenuItem SetChecked(bool @checked) => Changed(() => IsChecked = @checked);

        Context ActionViewContext => _menu.Context;
    }

    public partial class MenuBuilder
    {
        internal Context Context => _context;
    }
}
