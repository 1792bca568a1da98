// Stand-in for the Picasso image loader: nothing is downloaded; Into keeps the address for its view (or target) and reports success.
using System.Runtime.CompilerServices;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Widget;

namespace Square.Picasso
{
    public partial class Picasso : Java.Lang.Object
    {
        private static readonly Picasso _instance = new Picasso();
        private static readonly ConditionalWeakTable<ImageView, string> _addresses = new ConditionalWeakTable<ImageView, string>();

        public static Picasso Get() => _instance;

        /// <summary>The host's view of an image: the address last loaded into this view, or null.</summary>
        public static string AddressOf(ImageView view) => _addresses.TryGetValue(view, out var address) ? address : null;

        internal static void Keep(ImageView view, string address) => _addresses.AddOrUpdate(view, address);

        public RequestCreator Load(string path) => new RequestCreator(path);

        public void CancelRequest(ImageView view)
        {
        }

        public void CancelTag(Java.Lang.Object tag)
        {
        }

        public sealed partial class LoadedFrom : Java.Lang.Object
        {
            public static readonly LoadedFrom Network = new LoadedFrom();
        }
    }

    public partial class RequestCreator : Java.Lang.Object
    {
        private readonly string _path;

        internal RequestCreator(string path)
        {
            _path = path;
        }

        public RequestCreator Fit() => this;

        public RequestCreator CenterInside() => this;

        public RequestCreator Placeholder(int placeholderResId) => this;

        public RequestCreator Tag(Java.Lang.Object tag) => this;

        public RequestCreator Transform(ITransformation transformation) => this;

        public RequestCreator NetworkPolicy(NetworkPolicy policy, params NetworkPolicy[] additional) => this;

        public RequestCreator MemoryPolicy(MemoryPolicy policy, params MemoryPolicy[] additional) => this;

        public void Fetch()
        {
        }

        public void Into(ImageView target) => Into(target, null);

        public void Into(ImageView target, ICallback callback)
        {
            Picasso.Keep(target, _path);
            callback?.OnSuccess();
        }

        public void Into(ITarget target)
        {
            target.OnPrepareLoad(null);
            target.OnBitmapLoaded(null, Picasso.LoadedFrom.Network);
        }
    }

    public sealed partial class NetworkPolicy : Java.Lang.Object
    {
        public static readonly NetworkPolicy NoCache = new NetworkPolicy();
        public static readonly NetworkPolicy NoStore = new NetworkPolicy();
    }

    public sealed partial class MemoryPolicy : Java.Lang.Object
    {
        public static readonly MemoryPolicy NoCache = new MemoryPolicy();
    }

    public partial interface ICallback : IJavaObject
    {
        void OnSuccess();

        void OnError(Java.Lang.Exception p0);
    }

    public partial interface ITarget : IJavaObject
    {
        void OnBitmapLoaded(Bitmap bitmap, Picasso.LoadedFrom from);

        void OnBitmapFailed(Java.Lang.Exception e, Drawable errorDrawable);

        void OnPrepareLoad(Drawable placeHolderDrawable);
    }

    public partial interface ITransformation : IJavaObject
    {
        string Key { get; }

        Bitmap Transform(Bitmap source);
    }
}
