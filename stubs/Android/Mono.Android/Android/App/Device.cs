// Stand-in for the Android device and system the app runs on: its task stack, dialogs, toasts,
// notifications, clipboard and other apps, as the host (start program, tests) reads and drives them (see stubs/Android/README.md).
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Widget;

namespace Android.App
{
    /// <summary>
    /// Host: the stand-in device. Everything here runs on the main thread (the thread running
    /// Looper.MainLooper); StartActivity, Finish and the like post their work to the main queue,
    /// so run the queue (Looper.MainLooper.RunPending or RunUntil) to see their effect.
    /// </summary>
    public static partial class Device
    {
        // The other apps of the device, each taking some intents and only recording them; the PDF viewer has the package the app asks for.
        static readonly (string Package, Func<Intent, bool> Takes)[] OtherApps =
        {
            ("standin.browser", i => i.Action == Intent.ActionView && i.Data?.Scheme is "http" or "https"),
            ("com.google.android.apps.docs", i => i.Action == Intent.ActionView && i.Type == "application/pdf"),
            ("standin.appstore", i => i.Action == Intent.ActionView && i.Data?.Scheme == "market"),
            ("standin.email", i => (i.Action is Intent.ActionSendto or Intent.ActionView && i.Data?.Scheme == "mailto") || (i.Action == Intent.ActionSend && i.Type == "message/rfc822")),
            ("standin.dialer", i => (i.Action == Intent.ActionDial || i.Action == Intent.ActionCall) && i.Data?.Scheme == "tel"),
            ("standin.settings", i => i.Action?.StartsWith("android.settings.") == true),
        };

        static readonly List<Activity> TaskStack = new List<Activity>();
        static readonly Handler MainHandler = new Handler(Looper.MainLooper);
        static List<(Type Type, ActivityAttribute Activity, IntentFilterAttribute[] Filters)> _manifest = new();
        static Assembly _manifestAssembly;
        static Application _application;

        internal static readonly List<Dialog> ShownDialogs = new List<Dialog>();
        internal static readonly List<Toast> ShownToasts = new List<Toast>();
        internal static readonly List<(string Tag, int Id, Notification Notification)> PostedNotifications = new List<(string, int, Notification)>();

        public static Activity TopActivity => TaskStack.LastOrDefault();

        /// <summary>The dialogs showing over the front activity (an activity started over a dialog's own covers it), in the order they were shown; the last is in front.</summary>
        public static IReadOnlyList<Dialog> Dialogs => ShownDialogs.Where(d => d.Context is not Activity a || a == TopActivity).ToList();

        /// <summary>Every toast shown, in order.</summary>
        public static IReadOnlyList<Toast> Toasts => ShownToasts;

        /// <summary>The notifications posted and not cancelled, in order.</summary>
        public static IReadOnlyList<Notification> Notifications
        {
            get
            {
                lock (PostedNotifications)
                    return PostedNotifications.Select(n => n.Notification).ToList();
            }
        }

        /// <summary>The intents handed to other apps (see OtherApps), in order, each with the app that took it as its Component.</summary>
        public static List<Intent> ExternalIntents { get; } = new List<Intent>();

        public static Application Application => _application ??= new Application();

        /// <summary>Creates the app's Application class, makes it the application context and runs its OnCreate.</summary>
        public static Application StartApplication(Type applicationType)
        {
            var constructor = applicationType.GetConstructor(Type.EmptyTypes);
            _application = (Application)(constructor != null
                ? constructor.Invoke(null)
                : Activator.CreateInstance(applicationType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer }, null));
            _application.OnCreate();
            return _application;
        }

        /// <summary>Opens an address as a link tapped in another app: an ACTION_VIEW intent with it as data.</summary>
        public static void Open(string url) => Application.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(url)).AddFlags(ActivityFlags.NewTask));

        /// <summary>The back key: the front dialog gets it if one shows, else the front activity.</summary>
        public static void Back()
        {
            if (Dialogs.Count > 0)
                Dialogs[^1].DispatchBack();
            else
                TopActivity?.OnBackPressed();
        }

        /// <summary>Taps the n-th posted notification: sends its content intent, and cancels it if it auto-cancels.</summary>
        public static void TapNotification(int index)
        {
            (string Tag, int Id, Notification Notification) posted;
            lock (PostedNotifications)
            {
                posted = PostedNotifications[index];
                if ((posted.Notification.Flags & NotificationFlags.AutoCancel) != 0)
                    PostedNotifications.RemoveAt(index);
            }
            posted.Notification.ContentIntent?.Send();
        }

        internal static Java.Lang.Object GetSystemService(Context context, string name)
        {
            switch (name)
            {
                case Context.NotificationService: return NotificationManager.Instance;
                case Context.ClipboardService: return Clipboard;
                case Context.InputMethodService: return InputMethods;
                default: return null;
            }
        }

        /// <summary>The clipboard, which the app gets as its ClipboardService.</summary>
        public static ClipboardManager Clipboard { get; } = new ClipboardManager();

        static readonly Android.Views.InputMethods.InputMethodManager InputMethods = new Android.Views.InputMethods.InputMethodManager();

        /// <summary>The app's activities with what their attributes declare, read from the app's assembly.</summary>
        static List<(Type Type, ActivityAttribute Activity, IntentFilterAttribute[] Filters)> Manifest
        {
            get
            {
                var assembly = Android.Content.Res.Resources.AppAssembly;
                if (assembly != _manifestAssembly)
                    (_manifest, _manifestAssembly) = (ReadManifest(assembly), assembly);
                return _manifest;
            }
        }

        static List<(Type Type, ActivityAttribute Activity, IntentFilterAttribute[] Filters)> ReadManifest(Assembly assembly) =>
            Types(assembly)
                .Where(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>() != null)
                .Select(t => (t, t.GetCustomAttribute<ActivityAttribute>(), t.GetCustomAttributes<IntentFilterAttribute>().ToArray()))
                .ToList();

        static IEnumerable<Type> Types(Assembly assembly)
        {
            try
            {
                return assembly?.GetTypes() ?? Type.EmptyTypes;
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        internal static ComponentName Resolve(Intent intent)
        {
            if (intent.Component != null)
            {
                var type = intent.Component.Type ?? Manifest.Select(m => m.Type).FirstOrDefault(t => t.FullName == intent.Component.ClassName);
                return type == null ? null : new ComponentName(intent.Component.PackageName, type);
            }
            var app = Application.PackageName;
            var match = Manifest.FirstOrDefault(m => (m.Activity.MainLauncher && intent.Action == Intent.ActionMain && (intent.Categories?.All(c => c == Intent.CategoryLauncher || c == Intent.CategoryDefault) ?? true))
                || m.Filters.Any(f => Matches(f, intent)));
            if (match.Type != null && (intent.Package ?? app) == app)
                return new ComponentName(app, match.Type);
            var other = OtherApps.FirstOrDefault(a => (intent.Package ?? a.Package) == a.Package && a.Takes(intent)).Package;
            return other == null ? null : new ComponentName(other, other);
        }

        static bool Matches(IntentFilterAttribute filter, Intent intent)
        {
            if (!filter.Actions.Contains(intent.Action))
                return false;
            if (intent.Categories?.Any(c => c != Intent.CategoryDefault && !(filter.Categories ?? Array.Empty<string>()).Contains(c)) == true)
                return false;
            var schemes = (filter.DataSchemes ?? Array.Empty<string>()).Append(filter.DataScheme).Where(s => s != null).ToList();
            if (schemes.Count == 0)
                return intent.Data == null;
            var data = intent.Data;
            var hosts = (filter.DataHosts ?? Array.Empty<string>()).Append(filter.DataHost).Where(h => h != null).ToList();
            var prefixes = (filter.DataPathPrefixes ?? Array.Empty<string>()).Append(filter.DataPathPrefix).Where(p => p != null).ToList();
            return data != null && schemes.Contains(data.Scheme)
                && (hosts.Count == 0 || hosts.Contains(data.Host))
                && (filter.DataPort == null || data.Port.ToString() == filter.DataPort)
                && (prefixes.Count == 0 || prefixes.Any(p => (data.Path ?? "").StartsWith(p)))
                && (filter.DataPath == null || data.Path == filter.DataPath);
        }

        internal static void StartActivity(Context context, Intent intent, Activity caller, int requestCode)
        {
            // The chooser offers the apps that take its target; the user picks the first.
            if (intent.Action == Intent.ActionChooser)
                intent = intent.Target;
            var component = Resolve(intent) ?? throw new ActivityNotFoundException($"No Activity found to handle {intent}");
            if (component.Type == null)
            {
                ExternalIntents.Add(new Intent(intent) { Component = component });
                return;
            }
            var started = new Intent(intent) { Component = component };
            MainHandler.Post(() => Launch(component.Type, started, caller, requestCode));
        }

        static void Launch(Type type, Intent intent, Activity caller, int requestCode)
        {
            var declared = Manifest.FirstOrDefault(m => m.Type == type).Activity;
            var mode = declared?.LaunchMode ?? LaunchMode.Multiple;
            var flags = intent.Flags;
            if ((flags & (ActivityFlags.NewTask | ActivityFlags.ClearTask)) == (ActivityFlags.NewTask | ActivityFlags.ClearTask))
            {
                while (TaskStack.Count > 0)
                    Remove(TaskStack[^1]);
            }
            else if ((flags & ActivityFlags.ClearTop) != 0 || mode == LaunchMode.SingleTask || mode == LaunchMode.SingleInstance)
            {
                var existing = TaskStack.LastOrDefault(a => a.GetType() == type);
                if (existing != null)
                {
                    while (TaskStack[^1] != existing)
                        Remove(TaskStack[^1]);
                    if ((flags & ActivityFlags.SingleTop) != 0 || mode != LaunchMode.Multiple)
                    {
                        Renew(existing, intent);
                        return;
                    }
                    Remove(existing);
                }
            }
            else if (((flags & ActivityFlags.SingleTop) != 0 || mode == LaunchMode.SingleTop) && TopActivity?.GetType() == type)
            {
                Renew(TopActivity, intent);
                return;
            }

            var below = TopActivity;
            below?.Pause();
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            activity.Title = declared?.Label;
            activity.Caller = caller;
            activity.RequestCode = requestCode;
            TaskStack.Add(activity);
            activity.PerformCreate();
            if (!activity.IsFinishing)
            {
                activity.MoveTo(Activity.Resumed);
                // A dialog-themed activity leaves the one below it visible: paused, not stopped.
                if (declared?.Theme?.Contains("Dialog") != true)
                    below?.MoveTo(Activity.Created);
            }
        }

        static void Renew(Activity activity, Intent intent)
        {
            activity.Pause();
            activity.NewIntent(intent);
            activity.MoveTo(Activity.Resumed);
        }

        /// <summary>The dialogs of a destroyed activity go with its window, as on a device (their listeners are not told).</summary>
        internal static void RemoveDialogsOf(Activity activity) => ShownDialogs.RemoveAll(d => d.Context == activity);

        static void Remove(Activity activity)
        {
            activity.IsFinishing = true;
            TaskStack.Remove(activity);
            activity.MoveTo(Activity.Destroyed);
        }

        internal static void Finish(Activity activity)
        {
            MainHandler.Post(() =>
            {
                var index = TaskStack.IndexOf(activity);
                if (index < 0)
                    return;
                activity.Pause();
                TaskStack.RemoveAt(index);
                if (activity.Caller != null && activity.RequestCode >= 0 && !activity.Caller.IsDestroyed)
                    activity.Caller.DeliverResult(activity.RequestCode, activity.ResultCode, activity.ResultData);
                if (index == TaskStack.Count)
                    TopActivity?.MoveTo(Activity.Resumed);
                activity.MoveTo(Activity.Destroyed);
            });
        }
    }
}
