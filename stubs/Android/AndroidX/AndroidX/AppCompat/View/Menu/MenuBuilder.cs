// Stand-in for AndroidX.AppCompat.View.Menu's MenuBuilder and MenuItemImpl (see stubs/Android/README.md): the menu that toolbars and navigation bars hold; a change is reported to its holder.
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Java.Lang;

namespace AndroidX.AppCompat.View.Menu
{
    public partial class MenuBuilder : Java.Lang.Object, IMenu
    {
        readonly List<MenuItemImpl> _items = new List<MenuItemImpl>();

        public MenuBuilder(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        internal event Action Changed;

        internal IReadOnlyList<MenuItemImpl> Items => _items;

        internal void OnChanged() => Changed?.Invoke();

        public IMenuItem Add(ICharSequence title) => Add(0, 0, 0, title);

        public IMenuItem Add(int titleRes) => Add(0, 0, 0, titleRes);

        public IMenuItem Add(int groupId, int itemId, int order, int titleRes) => Add(groupId, itemId, order, new Java.Lang.String(Context.GetString(titleRes)));

        public IMenuItem Add(int groupId, int itemId, int order, ICharSequence title)
        {
            var item = new MenuItemImpl(this, groupId, itemId, order, title);
            var index = _items.FindLastIndex(i => i.Order <= order) + 1;
            _items.Insert(index, item);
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

    public sealed partial class MenuItemImpl : Java.Lang.Object, IMenuItem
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

        public Android.Views.View ActionView { get; private set; }

        public bool IsVisible { get; private set; } = true;

        public bool IsEnabled { get; private set; } = true;

        public bool IsCheckable { get; private set; }

        public bool IsChecked { get; private set; }

        public IMenuItem SetTitle(ICharSequence title) => Set(() => TitleFormatted = title);

        public IMenuItem SetTitle(int title) => SetTitle(new Java.Lang.String(_menu.Context.GetString(title)));

        public IMenuItem SetIcon(Drawable icon) => Set(() => Icon = icon);

        public IMenuItem SetIcon(int iconRes) => SetIcon(_menu.Context.GetDrawable(iconRes));

        public IMenuItem SetActionView(Android.Views.View view) => Set(() => ActionView = view);

        public IMenuItem SetVisible(bool visible) => Set(() => IsVisible = visible);

        public IMenuItem SetEnabled(bool enabled) => Set(() => IsEnabled = enabled);

        public IMenuItem SetCheckable(bool checkable) => Set(() => IsCheckable = checkable);

        public IMenuItem SetChecked(bool @checked) => Set(() => IsChecked = @checked);

        public override string ToString() => TitleFormatted?.ToString();

        IMenuItem Set(Action set)
        {
            set();
            _menu.OnChanged();
            return this;
        }
    }
}
