// Stand-in for Android.Webkit.WebView: loads pages over HTTP (no drawing, no script); the host can
// follow a link or send a form, each navigation going through the WebViewClient (see stubs/Android/README.md).
using System.Net;
using System.Text.RegularExpressions;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Webkit
{
    public partial class WebView : View
    {
        static readonly HttpClient Http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = CookieManager.Instance.Cookies });

        readonly Dictionary<string, Java.Lang.Object> _javascriptInterfaces = new Dictionary<string, Java.Lang.Object>();
        int _navigation;

        public WebView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();

        public WebViewClient WebViewClient { get; private set; } = new WebViewClient();

        public string Url { get; private set; }

        public string Title { get; private set; }

        /// <summary>The loaded page's HTML, as the host reads it; empty for a page that is not HTTP.</summary>
        public string Html { get; private set; } = "";

        public void SetWebViewClient(WebViewClient client) => WebViewClient = client ?? new WebViewClient();

        /// <summary>Nothing here plays video or shows page chrome, so the chrome client is never asked.</summary>
        public void SetWebChromeClient(WebChromeClient client)
        {
        }

        /// <summary>
        /// The object is only kept by name; with no script engine no page can reach it, while
        /// Android exposes it to the page's JavaScript from the next load on.
        /// </summary>
        public void AddJavascriptInterface(Java.Lang.Object @object, string name) => _javascriptInterfaces[name] = @object;

        public void RemoveJavascriptInterface(string name) => _javascriptInterfaces.Remove(name);

        /// <summary>No script engine runs on the stand-in: the callback gets null.</summary>
        public void EvaluateJavascript(string script, IValueCallback resultCallback)
        {
            if (resultCallback != null)
                new Handler(Looper.MainLooper).Post(() => resultCallback.OnReceiveValue(null));
        }

        public void LoadUrl(string url) => LoadUrl(url, null);

        public void LoadUrl(string url, IDictionary<string, string> additionalHttpHeaders) => Navigate(url, HttpMethod.Get, null, additionalHttpHeaders, false);

        /// <summary>Host: the user taps the page's link with this text (the first whose text is or holds it).</summary>
        public void FollowLink(string linkText)
        {
            var links = Regex.Matches(Html, @"<a\b[^>]*\bhref\s*=\s*[""']([^""']*)[""'][^>]*>(.*?)</a>", RegexOptions.Singleline | RegexOptions.IgnoreCase)
                .Select(m => (Href: WebUtility.HtmlDecode(m.Groups[1].Value), Text: Text(m.Groups[2].Value))).ToList();
            var link = links.FirstOrDefault(l => l.Text == linkText.Trim());
            if (link.Href == null)
                link = links.FirstOrDefault(l => l.Text.Contains(linkText.Trim()));
            if (link.Href == null)
                throw new InvalidOperationException($"The page {Url} has no link \"{linkText}\".");
            Navigate(Absolute(link.Href), HttpMethod.Get, null, null, true);
        }

        /// <summary>
        /// Host: the user sends the page's n-th form, with its fields' values and the given ones;
        /// a GET form goes through ShouldOverrideUrlLoading, a POST form does not, as on a device.
        /// </summary>
        public void SubmitForm(int index = 0, IDictionary<string, string> values = null)
        {
            var form = Regex.Matches(Html, @"<form\b([^>]*)>(.*?)</form>", RegexOptions.Singleline | RegexOptions.IgnoreCase)[index];
            string Attribute(string attributes, string name) => Regex.Match(attributes, $@"\b{name}\s*=\s*[""']([^""']*)[""']", RegexOptions.IgnoreCase) is { Success: true } m ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
            var fields = new List<KeyValuePair<string, string>>();
            foreach (Match input in Regex.Matches(form.Groups[2].Value, @"<(input|textarea)\b([^>]*)>", RegexOptions.IgnoreCase))
            {
                var name = Attribute(input.Groups[2].Value, "name");
                if (name != null)
                    fields.Add(KeyValuePair.Create(name, Attribute(input.Groups[2].Value, "value") ?? ""));
            }
            foreach (var value in values ?? new Dictionary<string, string>())
            {
                fields.RemoveAll(f => f.Key == value.Key);
                fields.Add(value);
            }
            var action = Absolute(Attribute(form.Groups[1].Value, "action") ?? Url);
            if (string.Equals(Attribute(form.Groups[1].Value, "method"), "post", StringComparison.OrdinalIgnoreCase))
                Navigate(action, HttpMethod.Post, new FormUrlEncodedContent(fields), null, false);
            else
                Navigate(action.Split('?')[0] + "?" + string.Join("&", fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value))), HttpMethod.Get, null, null, true);
        }

        string Absolute(string href) => Url == null ? href : new System.Uri(new System.Uri(Url), href).ToString();

        static string Text(string html) => WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(html, "<[^>]*>", ""), @"\s+", " ")).Trim();

        void Navigate(string url, HttpMethod method, HttpContent content, IDictionary<string, string> headers, bool byUser) =>
            new Handler(Looper.MainLooper).Post(async () => await Load(url, method, content, headers, byUser));

        async Task Load(string url, HttpMethod method, HttpContent content, IDictionary<string, string> headers, bool byUser)
        {
            var navigation = ++_navigation;
            if (byUser && WebViewClient.ShouldOverrideUrlLoading(this, new WebResourceRequest(url)))
                return;
            Url = url;
            // The favicon is always null here; Android passes the page's favicon when one is
            // already stored.
            WebViewClient.OnPageStarted(this, url, null);
            var html = "";
            try
            {
                for (var redirects = 0; url.StartsWith("http:") || url.StartsWith("https:"); redirects++)
                {
                    var request = new HttpRequestMessage(method, url) { Content = content };
                    if (Settings.UserAgentString != null)
                        request.Headers.UserAgent.ParseAdd(Settings.UserAgentString);
                    foreach (var header in headers ?? new Dictionary<string, string>())
                        request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    using var response = await Http.SendAsync(request);
                    if (navigation != _navigation)
                        return;
                    // After 20 redirects the 3xx response's own body becomes the page, where
                    // Chromium stops with a too-many-redirects error.
                    if ((int)response.StatusCode / 100 == 3 && response.Headers.Location != null && redirects < 20)
                    {
                        url = new System.Uri(new System.Uri(url), response.Headers.Location).ToString();
                        if (WebViewClient.ShouldOverrideUrlLoading(this, new WebResourceRequest(url)))
                            return;
                        Url = url;
                        method = HttpMethod.Get;
                        content = null;
                        continue;
                    }
                    html = await response.Content.ReadAsStringAsync();
                    if (navigation != _navigation)
                        return;
                    break;
                }
            }
            catch (HttpRequestException)
            {
                if (navigation != _navigation)
                    return;
                // Only a request that fails outright reaches OnReceivedError, and the error
                // carries no code or description; a 4xx or 5xx status loads as a normal page,
                // where Android would also call onReceivedHttpError.
                WebViewClient.OnReceivedError(this, new WebResourceRequest(url), new WebResourceError());
            }
            Html = html;
            Title = Regex.Match(html, @"<title>(.*?)</title>", RegexOptions.Singleline | RegexOptions.IgnoreCase) is { Success: true } title ? Text(title.Groups[1].Value) : url;
            WebViewClient.OnPageFinished(this, url);
        }
    }

    public partial class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => ShouldOverrideUrlLoading(view, request.Url.ToString());

        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;

        public virtual void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon)
        {
        }

        public virtual void OnPageFinished(WebView view, string url)
        {
        }

        public virtual void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
        {
        }
    }

    public partial class WebChromeClient : Java.Lang.Object
    {
        public virtual Android.Graphics.Bitmap DefaultVideoPoster => null;
    }

    public partial class WebSettings : Java.Lang.Object
    {
        internal WebSettings()
        {
        }

        public bool JavaScriptEnabled { get; set; }

        public bool DomStorageEnabled { get; set; }

        public bool MediaPlaybackRequiresUserGesture { get; set; } = true;

        /// <summary>
        /// Null unless set, so requests go out with no User-Agent header; Android returns the
        /// device's default user agent string.
        /// </summary>
        public string UserAgentString { get; set; }
    }

    public partial interface IWebResourceRequest : IJavaObject
    {
        Android.Net.Uri Url { get; }
    }

    sealed class WebResourceRequest : Java.Lang.Object, IWebResourceRequest
    {
        /// <summary>
        /// Only the URL is carried; Android's request also gives the method, the headers and
        /// whether it is a redirect, a main-frame load or a user gesture.
        /// </summary>
        public WebResourceRequest(string url)
        {
            Url = Android.Net.Uri.Parse(url);
        }

        public Android.Net.Uri Url { get; }
    }

    public partial class WebResourceError : Java.Lang.Object
    {
        internal WebResourceError()
        {
        }
    }

    public partial interface IValueCallback : IJavaObject
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed partial class JavascriptInterfaceAttribute : Attribute
    {
    }

    public partial class CookieManager : Java.Lang.Object
    {
        CookieManager()
        {
        }

        public static CookieManager Instance { get; } = new CookieManager();

        /// <summary>The cookies the stand-in's web views send and keep.</summary>
        internal CookieContainer Cookies { get; } = new CookieContainer();

        public void SetCookie(string url, string value, IValueCallback callback)
        {
            Cookies.SetCookies(new System.Uri(url), value.TrimEnd(' ', ';'));
            // The callback gets null here; Android passes a Boolean telling whether the cookie was
            // set.
            if (callback != null)
                new Handler(Looper.MainLooper).Post(() => callback.OnReceiveValue(null));
        }
    }
}
