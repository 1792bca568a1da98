// Stand-in for Android.Views' menus: IMenu, IMenuItem and MenuInflater reading the app's Resources/menu/*.xml (see stubs/Android/README.md).
using System.Xml.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Java.Lang;

namespace Android.Views
{
    public partial interface IMenu : IJavaObject
    {
        IMenuItem Add(int groupId, int itemId, int order, ICharSequence title);

        void Clear();

        IMenuItem FindItem(int id);
    }

    public partial interface IMenuItem : IJavaObject
    {
        int ItemId { get; }

        ICharSequence TitleFormatted { get; }

        View ActionView { get; }

        bool IsVisible { get; }

        bool IsEnabled { get; }

        bool IsChecked { get; }

        IMenuItem SetTitle(ICharSequence title);

        IMenuItem SetActionView(View view);

        IMenuItem SetVisible(bool visible);

        IMenuItem SetEnabled(bool enabled);

        IMenuItem SetChecked(bool @checked);
    }

    public static partial class IMenuExtensions
    {
        public static IMenuItem Add(this IMenu menu, int groupId, int itemId, int order, string title) => menu.Add(groupId, itemId, order, new Java.Lang.String(title));
    }

    public static partial class IMenuItemExtensions
    {
        public static IMenuItem SetTitle(this IMenuItem menuItem, string title) => menuItem.SetTitle(new Java.Lang.String(title));
    }

    /// <summary>Adds the items of a Resources/menu file (id, title, visible, enabled, checked, orderInCategory) to a menu.</summary>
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
            // Each item element, nested ones included, is added straight to this menu with group
            // 0; Android's MenuInflater takes the group from an enclosing group element and puts
            // the items of a nested menu into a submenu.
            foreach (var element in root.Descendants("item"))
            {
                var attrs = new XmlAttributeSet(element, $"res/menu/{resources.GetResourceEntryName(menuRes)}.xml");
                var order = int.TryParse(attrs.Android("orderInCategory"), out var o) ? o : 0;
                var item = menu.Add(0, XmlAttributeSet.ResourceId(resources, attrs.Android("id")), order, XmlAttributeSet.Text(resources, attrs.Android("title")));
                if (XmlAttributeSet.Boolean(attrs.Android("visible")) is bool visible)
                    item.SetVisible(visible);
                if (XmlAttributeSet.Boolean(attrs.Android("enabled")) is bool enabled)
                    item.SetEnabled(enabled);
                if (XmlAttributeSet.Boolean(attrs.Android("checked")) is bool isChecked)
                    item.SetChecked(isChecked);
            }
        }
    }
}
