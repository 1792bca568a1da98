// Stand-in for Android.Graphics.Drawables.Shapes (see stubs/Android/README.md).
namespace Android.Graphics.Drawables.Shapes
{
    public abstract partial class Shape : Java.Lang.Object
    {
    }

    public partial class OvalShape : Shape
    {
    }
}
