// Stand-in for the Picasso image loader: nothing is downloaded; Into reports success to its callback (or target).
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Widget;

namespace Square.Picasso
{
    public partial class Picasso : Java.Lang.Object
    {
        private static readonly Picasso _instance = new Picasso();

        public static Picasso Get() => _instance;

        public RequestCreator Load(string path) => new RequestCreator();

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
        internal RequestCreator()
        {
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

        /// <summary>
        /// Sets no image and calls OnSuccess at once, whereas Picasso calls it only after loading
        /// the image into the view, or calls OnError on failure.
        /// </summary>
        public void Into(ImageView target, ICallback callback) => callback?.OnSuccess();

        public void Into(ITarget target)
        {
            target.OnPrepareLoad(null);
            // The bitmap is null here, unlike Picasso, which hands the target the decoded bitmap.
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
