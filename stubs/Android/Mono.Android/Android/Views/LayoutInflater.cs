// Stand-in for Android.Views.LayoutInflater: builds the view tree a layout of the app's resources declares (see stubs/Android/README.md).
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Util;

namespace Android.Views
{
    /// <summary>
    /// Reads Resources/layout/&lt;name&gt;.xml of the app's assembly. An element names a framework
    /// view by its short name (Android.Widget, Android.Views, Android.Webkit) or any other view by its
    /// C# full type name; each view is made through its (Context, IAttributeSet) constructor, then its
    /// plain attributes (id, text, hint, visibility, enabled, checked, layout size) are applied.
    /// include and merge work.
    /// </summary>
    public partial class LayoutInflater : Java.Lang.Object
    {
        static readonly string[] FrameworkPrefixes = { "Android.Widget.", "Android.Views.", "Android.Webkit." };
        static readonly Dictionary<string, ConstructorInfo> Constructors = new Dictionary<string, ConstructorInfo>();

        protected LayoutInflater(Context context)
        {
            Context = context;
        }

        public virtual Context Context { get; }

        /// <summary>
        /// Makes a new inflater on each call in this stub; Android returns the inflater the context
        /// gives as its layout inflater service.
        /// </summary>
        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var (element, file) = Load(resource);
            if (element.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot)
                    throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                InflateChildren(element, file, root);
                return root;
            }
            var attrs = new XmlAttributeSet(element, file);
            var view = CreateView(element, attrs);
            var layoutParams = root?.GenerateLayoutParams(attrs);
            if (layoutParams != null && !attachToRoot)
                view.LayoutParameters = layoutParams;
            InflateChildren(element, file, view);
            view.FinishInflate();
            if (root == null || !attachToRoot)
                return view;
            root.AddView(view, layoutParams);
            return root;
        }

        (XElement Element, string File) Load(int resource)
        {
            var resources = Context.Resources;
            var file = $"res/{resources.GetResourceTypeName(resource)}/{resources.GetResourceEntryName(resource)}.xml";
            using var stream = resources.OpenRawResource(resource);
            return (XDocument.Load(stream, LoadOptions.SetLineInfo).Root, file);
        }

        void InflateChildren(XElement element, string file, View parent)
        {
            foreach (var child in element.Elements())
            {
                // A child under a view that is not a group throws InflateException here; Android
                // casts the parent to ViewGroup and so throws ClassCastException.
                var group = parent as ViewGroup ?? throw new InflateException($"{file}: {parent.GetType().Name} cannot hold child views");
                switch (child.Name.LocalName)
                {
                    // Android gives the parent focus for requestFocus and sets a keyed tag on it
                    // for tag; this stub skips both elements.
                    case "requestFocus":
                    case "tag":
                        continue;
                    case "include":
                        Include(child, file, group);
                        continue;
                    case "merge":
                        throw new InflateException("<merge /> must be the root element");
                }
                var attrs = new XmlAttributeSet(child, file);
                var view = CreateView(child, attrs);
                var layoutParams = group.GenerateLayoutParams(attrs);
                InflateChildren(child, file, view);
                view.FinishInflate();
                group.AddView(view, layoutParams);
            }
        }

        /// <summary>include: the layout's views go into the parent; the include's id, visibility and layout size win over the included root's.</summary>
        void Include(XElement include, string file, ViewGroup parent)
        {
            var layout = XmlAttributeSet.ResourceId(Context.Resources, (string)include.Attribute("layout"));
            if (layout == 0)
                throw new InflateException($"{file}: you must specify a valid layout reference in an include");
            var (element, includedFile) = Load(layout);
            if (element.Name.LocalName == "merge")
            {
                InflateChildren(element, includedFile, parent);
                return;
            }
            var attrs = new XmlAttributeSet(element, includedFile);
            var view = CreateView(element, attrs);
            var includeAttrs = new XmlAttributeSet(include, file);
            var layoutParams = includeAttrs.Android("layout_width") != null && includeAttrs.Android("layout_height") != null
                ? parent.GenerateLayoutParams(includeAttrs)
                : parent.GenerateLayoutParams(attrs);
            InflateChildren(element, includedFile, view);
            view.FinishInflate();
            // Every plain attribute of the include is applied, tag, enabled, clickable and
            // contentDescription among them; Android takes only id and visibility from an include.
            view.ApplyAttributes(includeAttrs);
            parent.AddView(view, layoutParams);
        }

        View CreateView(XElement element, XmlAttributeSet attrs)
        {
            var name = element.Name.LocalName == "view" ? (string)element.Attribute("class") : element.Name.LocalName;
            View view;
            try
            {
                view = (View)Constructor(name).Invoke(new object[] { Context, attrs });
            }
            catch (TargetInvocationException e)
            {
                throw new InflateException($"Binary XML file {attrs.PositionDescription}: Error inflating class {name}", e.InnerException);
            }
            view.ApplyAttributes(attrs);
            return view;
        }

        static ConstructorInfo Constructor(string name)
        {
            lock (Constructors)
            {
                if (Constructors.TryGetValue(name, out var found))
                    return found;
                var candidates = name.Contains('.') ? new[] { name } : FrameworkPrefixes.Select(prefix => prefix + name).ToArray();
                var assemblies = AppDomain.CurrentDomain.GetAssemblies()
                    .Concat(Resources.AppAssembly?.GetReferencedAssemblies().Select(Assembly.Load) ?? Enumerable.Empty<Assembly>())
                    .Distinct();
                var type = candidates
                    .SelectMany(candidate => assemblies.Select(assembly => assembly.GetType(candidate)))
                    .FirstOrDefault(t => t != null && typeof(View).IsAssignableFrom(t))
                    ?? throw new InflateException($"Error inflating class {name}: no such view class");
                var constructor = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, new[] { typeof(Context), typeof(IAttributeSet) })
                    ?? throw new InflateException($"Error inflating class {name}: it has no (Context, IAttributeSet) constructor");
                return Constructors[name] = constructor;
            }
        }
    }

    public partial class InflateException : Exception
    {
        public InflateException(string message) : base(message)
        {
        }

        public InflateException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public partial class View
    {
        /// <summary>The plain attributes of a layout element: id, tag, visibility, enabled (text, hint and checked in the widgets that have them).</summary>
        internal virtual void ApplyAttributes(XmlAttributeSet attrs)
        {
            var resources = Context.Resources;
            if (attrs.Android("id") is string id)
                Id = XmlAttributeSet.ResourceId(resources, id) is var value && value != 0 ? value : Id;
            if (attrs.Android("tag") is string tag)
                Tag = new Java.Lang.String(XmlAttributeSet.Text(resources, tag));
            switch (attrs.Android("visibility"))
            {
                case "visible": Visibility = ViewStates.Visible; break;
                case "invisible": Visibility = ViewStates.Invisible; break;
                case "gone": Visibility = ViewStates.Gone; break;
            }
            if (XmlAttributeSet.Boolean(attrs.Android("enabled")) is bool enabled)
                Enabled = enabled;
            if (XmlAttributeSet.Boolean(attrs.Android("clickable")) is bool clickable)
                Clickable = clickable;
            if (attrs.Android("contentDescription") is string description)
                ContentDescription = XmlAttributeSet.Text(resources, description);
        }
    }
}
