// Stand-in for Android.Content.Intent: action, data, flags, component, categories and extras kept (see stubs/Android/README.md).
using Android.OS;
using Uri = Android.Net.Uri;

namespace Android.Content
{
    public partial class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionCall = "android.intent.action.CALL";
        internal const string ActionSend = "android.intent.action.SEND";
        public const string ActionSendto = "android.intent.action.SENDTO";
        internal const string ActionChooser = "android.intent.action.CHOOSER";
        internal const string ExtraTitle = "android.intent.extra.TITLE";
        internal const string ExtraEmail = "android.intent.extra.EMAIL";
        internal const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";

        Bundle _extras;

        public Intent()
        {
        }

        public Intent(string action) : this(action, null)
        {
        }

        public Intent(string action, Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            Component = new ComponentName(packageContext, type);
        }

        public Intent(Intent o)
        {
            Action = o.Action;
            Data = o.Data;
            Type = o.Type;
            Package = o.Package;
            Component = o.Component;
            Flags = o.Flags;
            Categories = o.Categories == null ? null : new List<string>(o.Categories);
            _extras = o._extras == null ? null : new Bundle(o._extras);
            Target = o.Target;
        }

        /// <summary>The system's chooser for the target intent; it shows even when no app can take the target.</summary>
        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser).PutExtra(ExtraTitle, title);
            // The target is kept in a property and not in the EXTRA_INTENT extra that Android's
            // chooser uses, so Extras and HasExtra do not see it.
            chooser.Target = target;
            return chooser;
        }

        /// <summary>The intent a chooser offers to the apps.</summary>
        internal Intent Target { get; private set; }

        public string Action { get; set; }

        public Uri Data { get; set; }

        public string DataString => Data?.ToString();

        public string Type { get; set; }

        public string Package { get; set; }

        public ComponentName Component { get; set; }

        public ActivityFlags Flags { get; set; }

        public ICollection<string> Categories { get; private set; }

        /// <summary>A copy of the extras, or null when there are none.</summary>
        public Bundle Extras => _extras == null ? null : new Bundle(_extras);

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent SetData(Uri data)
        {
            Data = data;
            Type = null;
            return this;
        }

        public Intent SetDataAndType(Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }

        public Intent SetType(string type)
        {
            Data = null;
            Type = type;
            return this;
        }

        public Intent SetPackage(string packageName)
        {
            Package = packageName;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent AddCategory(string category)
        {
            (Categories ??= new List<string>()).Add(category);
            return this;
        }

        public bool HasExtra(string name) => _extras?.ContainsKey(name) ?? false;

        Intent Put(Action<Bundle> put)
        {
            put(_extras ??= new Bundle());
            return this;
        }

        public Intent PutExtra(string name, string value) => Put(b => b.PutString(name, value));

        public Intent PutExtra(string name, int value) => Put(b => b.PutInt(name, value));

        public Intent PutExtra(string name, bool value) => Put(b => b.PutBoolean(name, value));

        public Intent PutExtra(string name, string[] value) => Put(b => b.PutStringArray(name, value));

        public void RemoveExtra(string name) => _extras?.Remove(name);

        public string GetStringExtra(string name) => _extras?.GetString(name);

        public int GetIntExtra(string name, int defaultValue) => _extras?.GetInt(name, defaultValue) ?? defaultValue;

        public bool GetBooleanExtra(string name, bool defaultValue) => _extras?.GetBoolean(name, defaultValue) ?? defaultValue;

        /// <summary>The activity that would handle this intent (the app's or another app's), or null.</summary>
        public ComponentName ResolveActivity(PM.PackageManager pm) => App.Device.Resolve(this);

        /// <summary>
        /// Android leaves out fields that are not set, but every field is printed here: an empty
        /// value where it is null, and flg=0x0 when no flag is set.
        /// </summary>
        public override string ToString() => $"Intent {{ act={Action} dat={Data} typ={Type} flg=0x{(int)Flags:x} pkg={Package} cmp={Component?.FlattenToShortString()} }}";
    }

    public sealed partial class ComponentName : Java.Lang.Object
    {
        public ComponentName(string pkg, string cls)
        {
            PackageName = pkg;
            ClassName = cls;
        }

        /// <summary>
        /// A null context falls back to the app assembly's lower-case name here, where Android
        /// fails. The class name is the C# type's full name, not its Java name.
        /// </summary>
        public ComponentName(Context pkg, Type cls) : this(pkg?.PackageName ?? Res.Resources.AppAssembly?.GetName().Name.ToLowerInvariant(), cls)
        {
        }

        internal ComponentName(string pkg, Type cls) : this(pkg, cls.FullName)
        {
            Type = cls;
        }

        public string PackageName { get; }

        public string ClassName { get; }

        /// <summary>The activity's C# type, when it is one of the app's.</summary>
        public Type Type { get; }

        public string FlattenToShortString() => $"{PackageName}/{ClassName}";

        public override string ToString() => $"ComponentInfo{{{FlattenToShortString()}}}";
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTask = 0x8000,
        ClearTop = 0x4000000,
        NewTask = 0x10000000,
        SingleTop = 0x20000000,
    }

    public partial class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException(string message) : base(message)
        {
        }
    }
}
