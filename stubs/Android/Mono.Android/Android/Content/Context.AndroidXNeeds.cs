// Stand-in members the AndroidX stand-in needs until the owning area lands them (see stubs/Android/README.md).
using Android.Graphics.Drawables;

namespace Android.Content
{
    public abstract partial class Context
    {
        public Drawable GetDrawable(int id) => Resources.GetDrawable(id, Theme);
    }
}

namespace Android.Content.Res
{
    public partial class Resources
    {
        public virtual Drawable GetDrawable(int id, Theme theme) => null;
    }
}
