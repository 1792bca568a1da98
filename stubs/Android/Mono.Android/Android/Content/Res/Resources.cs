// Stand-in for Android.Content.Res.Resources: answers from the app's R.txt and Resources/values/*.xml,
// shipped as manifest resources of the app's assembly (see stubs/Android/README.md).
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Android.Util;

namespace Android.Content.Res
{
    public partial class Resources : Java.Lang.Object
    {
        static Assembly _appAssembly;
        static Resources _app;

        readonly Dictionary<int, (string Type, string Name)> _names = new Dictionary<int, (string, string)>();
        readonly Dictionary<(string Type, string Name), int> _ids = new Dictionary<(string, string), int>();
        readonly Dictionary<(string Type, string Name), string> _values = new Dictionary<(string, string), string>();

        /// <summary>
        /// Host: the app's assembly, the one holding the manifest resources R.txt and Resources/...;
        /// by default the first loaded assembly that has R.txt.
        /// </summary>
        public static Assembly AppAssembly
        {
            get => _appAssembly ??= AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => !a.IsDynamic && a.GetManifestResourceInfo("R.txt") != null);
            set
            {
                _appAssembly = value;
                _app = null;
            }
        }

        /// <summary>The app's resources, read once from AppAssembly.</summary>
        internal static Resources App => _app ?? (AppAssembly != null ? _app = new Resources(AppAssembly) : new Resources(null));

        Resources(Assembly assembly)
        {
            if (assembly == null)
                return;
            foreach (var line in ReadText(assembly, "R.txt")?.Split('\n') ?? Array.Empty<string>())
            {
                var parts = line.Trim().Split(' ');
                if (parts.Length == 4 && parts[0] == "int" && parts[3].StartsWith("0x"))
                {
                    var id = int.Parse(parts[3].Substring(2), NumberStyles.HexNumber);
                    _names[id] = (parts[1], parts[2]);
                    _ids[(parts[1], parts[2])] = id;
                }
            }
            foreach (var name in assembly.GetManifestResourceNames().Where(n => n.StartsWith("Resources/values/") && n.EndsWith(".xml")))
            {
                foreach (var element in XDocument.Parse(ReadText(assembly, name)).Root.Elements())
                {
                    var type = element.Name.LocalName == "item" ? (string)element.Attribute("type") : element.Name.LocalName;
                    var key = (string)element.Attribute("name");
                    if (type != null && key != null && !element.HasElements)
                        _values[(type == "integer" ? "integer" : type, key)] = element.Value;
                    else if (type == "string" && key != null)
                        _values[(type, key)] = string.Concat(element.DescendantNodes().OfType<XText>().Select(t => t.Value));
                }
            }
        }

        static string ReadText(Assembly assembly, string name)
        {
            using var stream = assembly.GetManifestResourceStream(name);
            return stream == null ? null : new StreamReader(stream).ReadToEnd();
        }

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        public int GetIdentifier(string name, string defType, string defPackage)
        {
            var match = Regex.Match(name, @"^@?(?:\+?(?:[\w.]+:)?(\w+)/)?(\w+)$");
            var type = match.Groups[1].Success ? match.Groups[1].Value : defType;
            return match.Success && _ids.TryGetValue((type, match.Groups[2].Value), out var id) ? id : 0;
        }

        public string GetResourceEntryName(int resid) => Name(resid).Name;

        public string GetResourceTypeName(int resid) => Name(resid).Type;

        public virtual string GetString(int id) => Unescape(Value(id, "string"));

        /// <summary>The app's integers and the framework's short animation time (200 ms).</summary>
        public virtual int GetInteger(int id) => id == Android.Resource.Integer.ConfigShortAnimTime ? 200 : int.Parse(Value(id, "integer"), CultureInfo.InvariantCulture);

        public virtual float GetDimension(int id) => ParseDimension(Value(id, "dimen"));

        public virtual int GetDimensionPixelSize(int id)
        {
            var value = GetDimension(id);
            // Math.Round rounds halves to even, so 2.5 px gives 2 here, where Android rounds
            // halves away from zero and gives 3. As on Android, a nonzero value that rounds to 0
            // still gives 1 or -1.
            var size = (int)Math.Round(value);
            return size == 0 && value != 0 ? Math.Sign(value) : size;
        }

        /// <summary>The colour (ARGB) the resource gives; a selector gives its default colour.</summary>
        public virtual Android.Graphics.Color GetColor(int id, Theme theme) => new Android.Graphics.Color(GetColorStateList(id, theme).DefaultColor);

        /// <summary>
        /// The list holds one colour only: a selector's states are dropped and the theme argument
        /// is ignored.
        /// </summary>
        public virtual ColorStateList GetColorStateList(int id, Theme theme) => ColorStateList.ValueOf(new Android.Graphics.Color(ParseColor(ColorValue(Name(id).Name))));

        /// <summary>A colour resource gives a ColorDrawable; any other drawable is blank.</summary>
        public virtual Android.Graphics.Drawables.Drawable GetDrawable(int id, Theme theme) => Name(id).Type == "color"
            ? new Android.Graphics.Drawables.ColorDrawable(GetColor(id, theme))
            : new Android.Graphics.Drawables.ResourceDrawable();

        /// <summary>The app's resource file (layout, menu, raw …) that the id names; null if none.</summary>
        public virtual Stream OpenRawResource(int id)
        {
            var (type, name) = Name(id);
            var prefix = $"Resources/{type}/{name}.";
            var resource = AppAssembly.GetManifestResourceNames().FirstOrDefault(n => n.StartsWith(prefix)) ?? throw new NotFoundException($"Resource ID #0x{id:x}");
            return AppAssembly.GetManifestResourceStream(resource);
        }

        (string Type, string Name) Name(int id) => _names.TryGetValue(id, out var name) ? name : throw new NotFoundException($"Resource ID #0x{id:x}");

        string Value(int id, string type)
        {
            var name = Name(id);
            return Resolve(name.Type == type ? name.Name : throw new NotFoundException($"Resource ID #0x{id:x} type #{name.Type} is not valid"), type);
        }

        string Resolve(string name, string type)
        {
            var value = _values.TryGetValue((type, name), out var found) ? found.Trim() : throw new NotFoundException($"{type}/{name}");
            var reference = Regex.Match(value, @"^@(\w+)/(\w+)$");
            return reference.Success ? Resolve(reference.Groups[2].Value, reference.Groups[1].Value) : value;
        }

        string ColorValue(string name)
        {
            if (_values.ContainsKey(("color", name)))
                return Resolve(name, "color");
            var selector = ReadText(AppAssembly, $"Resources/color/{name}.xml") ?? throw new NotFoundException($"color/{name}");
            var items = XDocument.Parse(selector).Root.Elements("item").ToList();
            var item = items.FirstOrDefault(i => !i.Attributes().Any(a => a.Name.LocalName.StartsWith("state_"))) ?? items.First();
            var color = item.Attributes().First(a => a.Name.LocalName == "color").Value;
            var reference = Regex.Match(color, @"^@color/(\w+)$");
            return reference.Success ? ColorValue(reference.Groups[1].Value) : color;
        }

        static int ParseColor(string value)
        {
            switch (value)
            {
                // Only these three framework colours are known here, so any other @android:color
                // reference fails in the hex parse below.
                case "@android:color/white": return unchecked((int)0xFFFFFFFF);
                case "@android:color/black": return unchecked((int)0xFF000000);
                case "@android:color/transparent": return 0;
            }
            var hex = value.TrimStart('#');
            if (hex.Length <= 4)
                hex = string.Concat(hex.Select(c => new string(c, 2)));
            var argb = uint.Parse(hex, NumberStyles.HexNumber);
            return unchecked((int)(hex.Length == 6 ? 0xFF000000 | argb : argb));
        }

        float ParseDimension(string value)
        {
            var match = Regex.Match(value, @"^(-?[\d.]+)\s*(dp|dip|sp|px|pt|in|mm)?$");
            var number = float.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
            switch (match.Groups[2].Value)
            {
                case "dp": case "dip": return number * DisplayMetrics.Density;
                case "sp": return number * DisplayMetrics.ScaledDensity;
                case "pt": return number * DisplayMetrics.Xdpi / 72;
                case "in": return number * DisplayMetrics.Xdpi;
                case "mm": return number * DisplayMetrics.Xdpi / 25.4f;
                default: return number;
            }
        }

        static string Unescape(string value)
        {
            if (value.Length >= 2 && value[0] == '"' && value[^1] == '"')
                return value.Substring(1, value.Length - 2);
            return Regex.Replace(value, @"\\(.)", m => m.Groups[1].Value == "n" ? "\n" : m.Groups[1].Value == "t" ? "\t" : m.Groups[1].Value);
        }

        public sealed partial class Theme : Java.Lang.Object
        {
        }

        public partial class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException(string name) : base(name)
            {
            }
        }
    }

    public partial class ColorStateList : Java.Lang.Object
    {
        ColorStateList(int color)
        {
            DefaultColor = color;
        }

        public int DefaultColor { get; }

        public static ColorStateList ValueOf(Android.Graphics.Color color) => new ColorStateList(color);
    }
}
