// Stand-in for AndroidX.Core.Content.Resources.ResourcesCompat (see stubs/Android/README.md): answers from the given resources.
using Android.Content.Res;
using Android.Graphics.Drawables;

namespace AndroidX.Core.Content.Resources
{
    public sealed partial class ResourcesCompat : Java.Lang.Object
    {
        ResourcesCompat()
        {
        }

        public static int GetColor(Android.Content.Res.Resources res, int id, Android.Content.Res.Resources.Theme theme) => res.GetColor(id, theme);

        public static Drawable GetDrawable(Android.Content.Res.Resources res, int id, Android.Content.Res.Resources.Theme theme) => res.GetDrawable(id, theme);
    }
}
