// Stand-in for the Android device that hosts the app: starts it as Android would, from its manifest,
// prints the screen in front as text and takes the user's touches as commands (see README.md).
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Views;
using Android.Views.InputMethods;
using Android.Webkit;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Biometric;
using AndroidX.Fragment.App;
using Firebase.Messaging;
using Google.Android.Material.Navigation;
using Google.Android.Material.Tabs;

namespace Android.Host
{
    public class AndroidHost
    {
        const string AndroidNs = "{http://schemas.android.com/apk/res/android}";

        // The framework's ids (android.R.id) of the parts of an alert dialog.
        static readonly Dictionary<int, string> FrameworkIds = new Dictionary<int, string>
        {
            [0x01020016] = "title", [0x0102000b] = "message", [0x01020019] = "button1", [0x0102001a] = "button2", [0x0102001b] = "button3",
        };

        // A phone screen's size, the front layer's root's when the host lays it out before a touch.
        const int ScreenWidth = 1080, ScreenHeight = 1920;

        readonly string _manifestPath;
        Type _launcherType;
        int _toastsSeen, _intentsSeen;
        ClipData _clipSeen;

        public AndroidHost(string manifestPath = null)
        {
            _manifestPath = manifestPath ?? Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");
        }

        /// <summary>How long the main thread runs after a command at most, waiting for the app to settle.</summary>
        public TimeSpan StepTimeout { get; set; } = TimeSpan.FromSeconds(20);

        public bool Stopped { get; private set; }

        /// <summary>Reads the manifest, creates the application and runs its OnCreate, starts the MAIN/LAUNCHER activity; returns the screen.</summary>
        public string Start()
        {
            _ = HttpWatch.InFlight;
            var manifest = XDocument.Load(_manifestPath).Root;
            var application = manifest.Element("application");
            var assembly = Assembly.Load("RenleMex.BuyerApp.Droid");
            Android.Content.Res.Resources.AppAssembly = assembly;
            var launcher = application.Elements("activity").Single(a => a.Elements("intent-filter").Any(f =>
                f.Elements("action").Any(e => (string)e.Attribute(AndroidNs + "name") == Intent.ActionMain)
                && f.Elements("category").Any(e => (string)e.Attribute(AndroidNs + "name") == Intent.CategoryLauncher)));
            var applicationType = ManifestType(assembly, (string)application.Attribute(AndroidNs + "name"));
            _launcherType = ManifestType(assembly, (string)launcher.Attribute(AndroidNs + "name"));
            new Handler(Looper.MainLooper).Post(() =>
            {
                Device.StartApplication(applicationType);
                Launch(ActivityFlags.NewTask);
            });
            return Step(() => { });
        }

        /// <summary>The launcher icon tapped: the MAIN/LAUNCHER activity started in a new task (ClearTask: after the old one was closed).</summary>
        void Launch(ActivityFlags flags) => Device.Application.StartActivity(new Intent(Device.Application, _launcherType).SetAction(Intent.ActionMain)
            .AddCategory(Intent.CategoryLauncher).AddFlags(flags));

        /// <summary>A class of the manifest: the C# full name, with the namespace lower-cased as Android for .NET names it.</summary>
        static Type ManifestType(Assembly assembly, string name) =>
            assembly.GetTypes().SingleOrDefault(t => t.FullName == name || $"{t.Namespace?.ToLowerInvariant()}.{t.Name}" == name)
                ?? throw new InvalidOperationException($"The manifest names {name}, which {assembly.GetName().Name} does not hold (yet).");

        /// <summary>Runs one command line (see README.md) and returns the screen after it.</summary>
        public string Send(string command)
        {
            var parts = command.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            var verb = parts.FirstOrDefault() ?? "screen";
            var rest = parts.Length > 1 ? parts[1].Trim() : "";
            switch (verb)
            {
                case "tap":
                    var tap = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    return Step(() => Tap(tap[0], tap.Length > 1 ? int.Parse(tap[1]) : 0));
                case "type":
                    var type = Target(rest);
                    return Step(() => Focus(type.Id, type.N).Text = type.Text);
                case "key":
                    var key = Target(rest);
                    return Step(() => Focus(key.Id, key.N).OnEditorAction(Enum.TryParse<ImeAction>(key.Text, true, out var action) ? action : throw new ArgumentException("key <id> [n] search|done")));
                case "swipe":
                    var swipe = Target(rest);
                    return Step(() => Swipe(Find(swipe.Id, swipe.N), swipe.Text));
                case "link":
                    var link = Target(rest);
                    return Step(() => Link((TextView)Find(link.Id, link.N), link.Text));
                case "launch":
                    return Step(() => Launch(ActivityFlags.NewTask | ActivityFlags.ClearTask));
                case "wait":
                    return Step(() => { }, TimeSpan.FromSeconds(double.Parse(rest, CultureInfo.InvariantCulture)));
                case "back":
                    return Step(Device.Back);
                case "menu":
                    return Step(() => Menu(rest));
                case "notification":
                    var index = int.Parse(rest);
                    return Step(() => Device.TapNotification(index < Device.Notifications.Count ? index : throw new ArgumentException($"No notification {index}.")));
                case "push":
                    var push = FirebaseMessagingService.DeliverMessage(Pairs(rest));
                    Looper.MainLooper.RunUntil(() => push.IsCompleted, StepTimeout);
                    return Step(() => push.GetAwaiter().GetResult());
                case "open":
                    return Step(() => Device.Open(rest));
                case "web":
                    return Step(() => WebView().FollowLink(rest));
                case "form":
                    return Step(() => WebView().SubmitForm(0, Pairs(rest)));
                case "biometric":
                    var prompt = BiometricPrompt.Current ?? throw new InvalidOperationException("No biometric prompt is showing.");
                    return Step(rest switch { "pass" => prompt.Pass, "fail" => prompt.Fail, "cancel" => prompt.Cancel, _ => throw new ArgumentException("biometric pass|fail|cancel") });
                case "quit":
                    Stopped = true;
                    return "";
                case "screen":
                    return Screen();
                default:
                    return $"unknown command: {command}\n";
            }
        }

        /// <summary>Posts the action to the main thread and runs the queue for the time given, then until the app settles; returns the screen, or the error first.</summary>
        string Step(Action action, TimeSpan wait = default)
        {
            string error = null;
            new Handler(Looper.MainLooper).Post(() =>
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    error = $"! {e.GetType().Name}: {e.Message}\n";
                }
            });
            // Work that throws is reported, and the rest of the queue still runs.
            var waited = Stopwatch.StartNew();
            for (var failures = 0; failures < 10; failures++)
            {
                try
                {
                    Looper.MainLooper.RunUntil(() => waited.Elapsed >= wait, Timeout.InfiniteTimeSpan);
                    Settle();
                    break;
                }
                catch (Exception e)
                {
                    var trace = e.StackTrace?.Split('\n').Take(3).Select(l => $"  {l.Trim()}\n") ?? Enumerable.Empty<string>();
                    error += $"! the app failed: {e.GetType().Name}: {e.Message}\n{string.Concat(trace)}";
                }
            }
            return error + Screen();
        }

        /// <summary>Runs the main thread until nothing is due on it soon and no HTTP request is under way for a moment.</summary>
        public void Settle()
        {
            var quiet = Stopwatch.StartNew();
            Looper.MainLooper.RunUntil(() =>
            {
                if (!Looper.MainLooper.IsIdle(TimeSpan.FromMilliseconds(500)) || HttpWatch.InFlight > 0)
                    quiet.Restart();
                return quiet.ElapsedMilliseconds >= 250;
            }, StepTimeout);
        }

        /// <summary>Runs the main thread, between commands, until the condition holds.</summary>
        public void RunUntil(Func<bool> condition) => Looper.MainLooper.RunUntil(condition, Timeout.InfiniteTimeSpan);

        /// <summary>"&lt;id&gt; [n] &lt;text&gt;": a number after the id is the index when more follows it.</summary>
        static (string Id, int N, string Text) Target(string text)
        {
            var match = Regex.Match(text, @"^(\S+)(?:\s+(\d+)(?=\s+\S))?\s*(.*)$");
            return (match.Groups[1].Value, match.Groups[2].Success ? int.Parse(match.Groups[2].Value) : 0, match.Groups[3].Value);
        }

        static Dictionary<string, string> Pairs(string text) =>
            Regex.Matches(text, @"([^\s=]+)=(?:""([^""]*)""|(\S*))").ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value);

        // The layers of the screen, the front one last: the activity in front, its dialogs, the popups.
        static List<(string Name, View Root, Dialog Dialog)> Layers()
        {
            var layers = new List<(string, View, Dialog)>();
            var activity = Device.TopActivity;
            if (activity != null)
                layers.Add(($"activity {activity.GetType().Name}", activity.Window.DecorView, null));
            foreach (var dialog in Device.Dialogs)
            {
                var fragment = Fragments().OfType<DialogFragment>().FirstOrDefault(f => f.Dialog == dialog);
                var title = string.IsNullOrEmpty(dialog.Title) ? "" : $" \"{dialog.Title}\"";
                layers.Add(($"dialog {(fragment ?? (object)dialog).GetType().Name}{title}", dialog.Window.DecorView, dialog));
            }
            foreach (var popup in ListPopupWindow.Showing)
                layers.Add(("popup", popup.ListView, null));
            return layers;
        }

        static IEnumerable<Fragment> Fragments()
        {
            IEnumerable<Fragment> All(FragmentManager manager) => manager.Fragments.SelectMany(f => All(f.ChildFragmentManager).Prepend(f));
            return Device.TopActivity is FragmentActivity activity ? All(activity.SupportFragmentManager).ToList() : Enumerable.Empty<Fragment>();
        }

        static IEnumerable<View> Visible(View view)
        {
            if (view == null || view.Visibility != ViewStates.Visible)
                yield break;
            yield return view;
            if (view is ViewGroup group)
                for (var i = 0; i < group.ChildCount; i++)
                    foreach (var child in Visible(group.GetChildAt(i)))
                        yield return child;
        }

        /// <summary>The visible views of the front layer, which alone takes touches: a popup, else the last dialog, else the activity in front.</summary>
        static IEnumerable<View> FrontViews() => Visible(Layers().LastOrDefault().Root);

        /// <summary>The id of that name, the app's or the framework's.</summary>
        static int Id(string name)
        {
            var id = Device.Application.Resources.GetIdentifier(name, "id", null);
            if (id == 0)
                id = FrameworkIds.FirstOrDefault(f => f.Value == name).Key;
            return id != 0 ? id : throw new ArgumentException($"No id named {name}.");
        }

        static string IdName(int id)
        {
            if (id == View.NoId || id == 0)
                return "-";
            if (FrameworkIds.TryGetValue(id, out var name))
                return name;
            try
            {
                return Device.Application.Resources.GetResourceEntryName(id);
            }
            catch (Android.Content.Res.Resources.NotFoundException)
            {
                return $"#{id}";
            }
        }

        /// <summary>The n-th visible view with that id on the front layer, which alone takes touches; "tab" names a TabLayout's tabs, which have no id.</summary>
        static View Find(string idName, int n)
        {
            var layer = Layers().LastOrDefault();
            var id = idName == "tab" ? View.NoId : Id(idName);
            return Visible(layer.Root).Where(v => idName == "tab" ? v is TabLayout.TabView : v.Id == id).ElementAtOrDefault(n)
                ?? throw new ArgumentException($"No visible view {idName} #{n} on the front layer ({layer.Name ?? "none"}).");
        }

        static void Tap(string idName, int n)
        {
            if (Device.Dialogs.LastOrDefault() is Android.App.AlertDialog alert && Regex.Match(idName, "^button([123])$") is { Success: true } button)
            {
                alert.TapButton(button.Groups[1].Value switch { "1" => DialogButtonType.Positive, "2" => DialogButtonType.Negative, _ => DialogButtonType.Neutral });
                return;
            }
            Touch(Find(idName, n), (MotionEventActions.Down, 0.5f, 0.5f), (MotionEventActions.Up, 0.5f, 0.5f));
        }

        /// <summary>A field the user taps into: it takes the focus, and the keyboard types into it.</summary>
        static TextView Focus(string idName, int n)
        {
            var field = (TextView)Find(idName, n);
            field.RequestFocus();
            return field;
        }

        /// <summary>A finger drawn across the view, from a tenth of it in to a tenth from the other side, in ten moves.</summary>
        static void Swipe(View view, string direction)
        {
            var (x0, y0, x1, y1) = direction switch
            {
                "left" => (0.9f, 0.5f, 0.1f, 0.5f),
                "right" => (0.1f, 0.5f, 0.9f, 0.5f),
                "up" => (0.5f, 0.9f, 0.5f, 0.1f),
                "down" => (0.5f, 0.1f, 0.5f, 0.9f),
                _ => throw new ArgumentException("swipe <id> [n] left|right|up|down"),
            };
            Touch(view, Enumerable.Range(0, 12).Select(i => (i == 0 ? MotionEventActions.Down : i == 11 ? MotionEventActions.Up : MotionEventActions.Move,
                x0 + (x1 - x0) * Math.Min(i, 10) / 10, y0 + (y1 - y0) * Math.Min(i, 10) / 10)).ToArray());
        }

        /// <summary>
        /// Lays out the front layer as Android has before a finger lands: each visible view not yet sized fills its parent (the app's layouts
        /// are all match_parent wide), the root the screen; every view then sits at its parent's origin, so a point of one is the same of all.
        /// </summary>
        static void LayOut()
        {
            foreach (var view in FrontViews().Where(v => v.Width == 0))
            {
                var parent = view.Parent as View;
                view.Layout(0, 0, parent?.Width ?? ScreenWidth, parent?.Height ?? ScreenHeight);
            }
        }

        /// <summary>
        /// A finger on the view, at points given as fractions of its size, after the front layer is laid out. Dispatched as Android does from the
        /// root down, the way to the touched view standing in for the hit test: while a view below has the touch (and on the down), each group on
        /// the way may intercept it, the view below then getting a cancel; the down goes to the first view from the touched one up that takes it
        /// (its touch listener or OnTouchEvent), and the rest of the touch follows it.
        /// </summary>
        static void Touch(View touched, params (MotionEventActions Action, float X, float Y)[] events)
        {
            LayOut();
            var path = new List<View>();
            for (var view = touched; view != null; view = view.Parent as View)
                path.Insert(0, view);
            var below = new bool[path.Count];
            bool Dispatch(int i, MotionEvent e)
            {
                if (i == path.Count - 1 || path[i] is not ViewGroup group)
                    return path[i].DispatchTouchEvent(e);
                var down = e.ActionMasked == MotionEventActions.Down;
                if (down)
                    below[i] = false;
                if (down || below[i])
                {
                    if (!group.OnInterceptTouchEvent(e))
                    {
                        if (!down)
                            return Dispatch(i + 1, e);
                        if (Dispatch(i + 1, e))
                            return below[i] = true;
                    }
                    else if (below[i])
                    {
                        below[i] = false;
                        Dispatch(i + 1, MotionEvent.Obtain(0, 0, MotionEventActions.Cancel, e.GetX(), e.GetY(), 0));
                        return true;
                    }
                }
                return group.DispatchTouchEvent(e);
            }
            foreach (var (action, x, y) in events)
                Dispatch(0, MotionEvent.Obtain(0, 0, action, touched.Width * x, touched.Height * y, 0));
        }

        /// <summary>A tap on the link with that text in the view's text: as LinkMovementMethod does, the clickable span under it is clicked.</summary>
        static void Link(TextView view, string text)
        {
            var link = Links(view).FirstOrDefault(l => l.Text == text).Span ?? throw new ArgumentException($"No link \"{text}\" in {IdName(view.Id)}.");
            link.OnClick(view);
        }

        /// <summary>The links a view's text shows, with the text they cover; none unless the view has LinkMovementMethod, which alone makes them tappable.</summary>
        static IEnumerable<(string Text, ClickableSpan Span)> Links(TextView view) =>
            view.MovementMethod is LinkMovementMethod && view.TextFormatted is ISpanned spanned
                ? spanned.GetSpans(0, view.Text.Length, null).OfType<ClickableSpan>().Select(s => (view.Text[spanned.GetSpanStart(s)..spanned.GetSpanEnd(s)], s))
                : Enumerable.Empty<(string, ClickableSpan)>();

        /// <summary>Picks the item with that id in a bottom navigation or toolbar menu on the front layer.</summary>
        static void Menu(string idName)
        {
            var id = Id(idName);
            foreach (var view in FrontViews())
            {
                if (view is NavigationBarView navigation && navigation.Menu.FindItem(id) != null)
                {
                    navigation.SelectedItemId = id;
                    return;
                }
                if (view is Toolbar toolbar && toolbar.Menu.FindItem(id) != null)
                {
                    toolbar.ClickMenuItem(id);
                    return;
                }
            }
            throw new ArgumentException($"No menu on the screen has an item {idName}.");
        }

        static WebView WebView() => Layers().SelectMany(l => Visible(l.Root)).OfType<WebView>().LastOrDefault()
            ?? throw new InvalidOperationException("No web view is on the screen.");

        /// <summary>The screen as text: each layer, front last, with its visible views; then what else the device shows.</summary>
        public string Screen()
        {
            var text = new StringBuilder();
            var layers = Layers();
            if (layers.Count == 0)
                text.AppendLine("home screen (no activity of the app in front)");
            var fragments = Fragments().Where(f => f.View != null).GroupBy(f => f.View).ToDictionary(g => g.Key, g => g.First());
            foreach (var layer in layers)
            {
                text.AppendLine(layer.Name);
                if (layer.Root != null)
                    Describe(layer.Root, 1, text, fragments);
                if (layer.Dialog is Android.App.AlertDialog alert)
                {
                    if (!string.IsNullOrEmpty(alert.Message))
                        text.AppendLine($"  message \"{alert.Message}\"");
                    foreach (var (type, index) in new[] { (DialogButtonType.Positive, 1), (DialogButtonType.Negative, 2), (DialogButtonType.Neutral, 3) })
                        if (alert.GetButtonText(type) is string label)
                            text.AppendLine($"  button{index} Button \"{label}\"");
                }
            }
            foreach (var toast in Device.Toasts.Skip(_toastsSeen))
                text.AppendLine($"toast \"{toast.Text}\"");
            _toastsSeen = Device.Toasts.Count;
            if (Device.Clipboard.PrimaryClip is { } clip && clip != _clipSeen)
                text.AppendLine($"clipboard \"{clip.Text}\"");
            _clipSeen = Device.Clipboard.PrimaryClip;
            foreach (var intent in Device.ExternalIntents.Skip(_intentsSeen))
            {
                var (app, extras) = (intent.Component.PackageName, intent.Extras);
                text.AppendLine(app == "standin.browser" ? $"browser {intent.DataString}"
                    : $"intent to {app}: {intent.Action} {intent.DataString}{(intent.Type == null ? "" : $" ({intent.Type})")}"
                        + string.Concat(extras?.KeySet().Select(k => $" {k}=\"{extras.GetString(k) ?? string.Join(", ", extras.GetStringArray(k) ?? [])}\"") ?? []));
            }
            _intentsSeen = Device.ExternalIntents.Count;
            var notifications = Device.Notifications;
            for (var i = 0; i < notifications.Count; i++)
                text.AppendLine($"notification {i} \"{notifications[i]}\"");
            if (BiometricPrompt.Current != null)
                text.AppendLine("biometric prompt showing");
            return text.ToString();
        }

        // A view's line: id name, class, text (or hint), checked and enabled state; views without id, text or children of note are left out.
        static void Describe(View view, int depth, StringBuilder text, Dictionary<View, Fragment> fragments)
        {
            if (view.Visibility != ViewStates.Visible)
                return;
            if (fragments.TryGetValue(view, out var fragment))
                text.Append(' ', depth++ * 2).AppendLine($"fragment {fragment.GetType().Name}");
            var line = new StringBuilder();
            if (view is TextView textView)
            {
                line.Append($" \"{textView.Text?.Replace("\n", "\\n")}\"");
                if (string.IsNullOrEmpty(textView.Text) && !string.IsNullOrEmpty(textView.Hint))
                    line.Append($" hint \"{textView.Hint}\"");
            }
            if (view is ICheckable checkable)
                line.Append(checkable.Checked ? " checked" : " unchecked");
            foreach (var state in view.DrawableState.Where(s => s != 0))
                line.Append(' ').Append(Device.Application.Resources.GetResourceEntryName(state));
            if (view.Selected)
                line.Append(" selected");
            if (!view.Enabled)
                line.Append(" disabled");
            if (view is TextView linked)
                foreach (var (link, _) in Links(linked))
                    line.Append($"\n{new string(' ', depth * 2 + 2)}link \"{link}\"");
            if (view is WebView web)
            {
                line.Append($" {web.Url} \"{web.Title}\"");
                foreach (Match link in Regex.Matches(web.Html, @"<a\b[^>]*>(.*?)</a>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
                    line.Append($"\n{new string(' ', depth * 2 + 2)}link \"{Regex.Replace(Regex.Replace(link.Groups[1].Value, "<[^>]*>", ""), @"\s+", " ").Trim()}\"");
            }
            var tab = view is TabLayout.TabView;
            var shown = tab || view.Id != View.NoId || line.Length > 0;
            if (shown)
                text.Append(' ', depth * 2).Append(tab ? "tab" : IdName(view.Id)).Append(' ').Append(view.GetType().Name).Append(line).AppendLine();
            if (view is not ViewGroup group)
                return;
            var rows = view is AndroidX.RecyclerView.Widget.RecyclerView;
            for (var i = 0; i < group.ChildCount; i++)
            {
                if (rows)
                    text.Append(' ', (depth + 1) * 2).AppendLine($"row {i}");
                Describe(group.GetChildAt(i), depth + (shown ? 1 : 0) + (rows ? 1 : 0), text, fragments);
            }
        }
    }

    /// <summary>
    /// Counts the app's HTTP requests under way (every HttpClient reports them through its diagnostic
    /// listener), less those open for over 5 s: streams and long polls that settle only when closed.
    /// </summary>
    static class HttpWatch
    {
        static readonly ConcurrentDictionary<object, Stopwatch> Requests = new ConcurrentDictionary<object, Stopwatch>();
        static readonly IDisposable Subscription = DiagnosticListener.AllListeners.Subscribe(new Listeners());

        public static int InFlight
        {
            get
            {
                _ = Subscription;
                return Requests.Values.Count(r => r.Elapsed < TimeSpan.FromSeconds(5));
            }
        }

        sealed class Listeners : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(this, (name, request, context) => true);
            }

            public void OnNext(KeyValuePair<string, object> e)
            {
                var request = e.Value?.GetType().GetProperty("Request")?.GetValue(e.Value);
                if (request == null)
                    return;
                if (e.Key == "System.Net.Http.HttpRequestOut.Start")
                    Requests[request] = Stopwatch.StartNew();
                else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
                    Requests.TryRemove(request, out _);
            }

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }
        }
    }
}
