// Stand-in for Android.Views' menus: IMenu, IMenuItem, MenuInflater reading the app's Resources/menu/*.xml, and a plain menu to hold the items (see stubs/Android/README.md).
using System.Xml.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Java.Lang;

namespace Android.Views
{
    public partial interface IMenu : IJavaObject
    {
        int Size();

        IMenuItem GetItem(int index);

        IMenuItem FindItem(int id);

        IMenuItem Add(int groupId, int itemId, int order, string title);

        void RemoveItem(int id);

        void Clear();
    }

    public partial interface IMenuItem : IJavaObject
    {
        int ItemId { get; }

        int GroupId { get; }

        int Order { get; }

        ICharSequence TitleFormatted { get; }

        bool IsVisible { get; }

        bool IsEnabled { get; }

        bool IsChecked { get; }

        bool IsCheckable { get; }

        View ActionView { get; }

        Drawable Icon { get; }

        IMenuItem SetTitle(string title);

        IMenuItem SetTitle(int title);

        IMenuItem SetVisible(bool visible);

        IMenuItem SetEnabled(bool enabled);

        IMenuItem SetChecked(bool @checked);

        IMenuItem SetCheckable(bool checkable);

        IMenuItem SetActionView(View view);

        IMenuItem SetIcon(int iconRes);

        IMenuItem SetIcon(Drawable icon);
    }

    /// <summary>A plain menu: its items in order, as a toolbar or bottom navigation holds them.</summary>
    public partial class MenuBuilder : Java.Lang.Object, IMenu
    {
        readonly List<IMenuItem> _items = new List<IMenuItem>();

        public MenuBuilder(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        /// <summary>Raised when an item is added, removed or changes (title, visibility, enabled, checked, action view).</summary>
        public event EventHandler Changed;

        internal void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);

        public int Size() => _items.Count;

        public IMenuItem GetItem(int index) => _items[index];

        public IMenuItem FindItem(int id) => _items.FirstOrDefault(i => i.ItemId == id);

        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItem(this, groupId, itemId, order, title);
            _items.Add(item);
            OnChanged();
            return item;
        }

        public IMenuItem Add(string title) => Add(0, 0, 0, title);

        public void RemoveItem(int id)
        {
            _items.RemoveAll(i => i.ItemId == id);
            OnChanged();
        }

        public void Clear()
        {
            _items.Clear();
            OnChanged();
        }

        sealed class MenuItem : Java.Lang.Object, IMenuItem
        {
            readonly MenuBuilder _menu;

            public MenuItem(MenuBuilder menu, int groupId, int itemId, int order, string title)
            {
                _menu = menu;
                (GroupId, ItemId, Order, Title) = (groupId, itemId, order, title);
            }

            public int ItemId { get; }

            public int GroupId { get; }

            public int Order { get; }

            public string Title { get; private set; }

            public ICharSequence TitleFormatted => new Java.Lang.String(Title);

            public bool IsVisible { get; private set; } = true;

            public bool IsEnabled { get; private set; } = true;

            public bool IsChecked { get; private set; }

            public bool IsCheckable { get; private set; }

            public View ActionView { get; private set; }

            public Drawable Icon { get; private set; }

            IMenuItem Change(Action change)
            {
                change();
                _menu.OnChanged();
                return this;
            }

            public IMenuItem SetTitle(string title) => Change(() => Title = title);

            public IMenuItem SetTitle(int title) => SetTitle(_menu.Context.GetString(title));

            public IMenuItem SetVisible(bool visible) => Change(() => IsVisible = visible);

            public IMenuItem SetEnabled(bool enabled) => Change(() => IsEnabled = enabled);

            public IMenuItem SetChecked(bool @checked) => Change(() => IsChecked = @checked);

            public IMenuItem SetCheckable(bool checkable) => Change(() => IsCheckable = checkable);

            public IMenuItem SetActionView(View view) => Change(() => ActionView = view);

            public IMenuItem SetIcon(int iconRes) => SetIcon(iconRes == 0 ? null : new ResourceDrawable(iconRes));

            public IMenuItem SetIcon(Drawable icon) => Change(() => Icon = icon);

            public override string ToString() => Title;
        }
    }

    /// <summary>Adds the items of a Resources/menu file (id, title, visible, enabled, checkable, checked, icon, orderInCategory) to a menu.</summary>
    public partial class MenuInflater : Java.Lang.Object
    {
        readonly Context _context;

        public MenuInflater(Context context)
        {
            _context = context;
        }

        public virtual void Inflate(int menuRes, IMenu menu)
        {
            var resources = _context.Resources;
            XElement root;
            using (var stream = resources.OpenRawResource(menuRes))
                root = XDocument.Load(stream).Root;
            foreach (var element in root.Descendants("item"))
            {
                var attrs = new XmlAttributeSet(element, $"res/menu/{resources.GetResourceEntryName(menuRes)}.xml");
                var group = element.Parent.Name.LocalName == "group" ? XmlAttributeSet.ResourceId(resources, new XmlAttributeSet(element.Parent, null).Android("id")) : 0;
                var order = int.TryParse(attrs.Android("orderInCategory"), out var o) ? o : 0;
                var item = menu.Add(group, XmlAttributeSet.ResourceId(resources, attrs.Android("id")), order, XmlAttributeSet.Text(resources, attrs.Android("title")));
                if (XmlAttributeSet.Boolean(attrs.Android("visible")) is bool visible)
                    item.SetVisible(visible);
                if (XmlAttributeSet.Boolean(attrs.Android("enabled")) is bool enabled)
                    item.SetEnabled(enabled);
                if (XmlAttributeSet.Boolean(attrs.Android("checkable")) is bool checkable)
                    item.SetCheckable(checkable);
                if (XmlAttributeSet.Boolean(attrs.Android("checked")) is bool isChecked)
                    item.SetChecked(isChecked);
                if (XmlAttributeSet.ResourceId(resources, attrs.Android("icon")) is var icon && icon != 0)
                    item.SetIcon(icon);
            }
        }
    }
}
