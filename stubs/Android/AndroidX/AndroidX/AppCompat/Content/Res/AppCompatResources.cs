// Stand-in for AndroidX.AppCompat.Content.Res.AppCompatResources (see stubs/Android/README.md).
using Android.Content;
using Android.Graphics.Drawables;
using AndroidX.Core.Content;

namespace AndroidX.AppCompat.Content.Res
{
    public sealed partial class AppCompatResources : Java.Lang.Object
    {
        AppCompatResources()
        {
        }

        public static Drawable GetDrawable(Context context, int resId) => ContextCompat.GetDrawable(context, resId);
    }
}
