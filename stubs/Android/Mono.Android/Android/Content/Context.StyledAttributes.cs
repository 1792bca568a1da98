// Stand-in for Android.Content.Context's styled attributes, views' part (see stubs/Android/README.md).
using Android.Content.Res;
using Android.Util;

namespace Android.Content
{
    public abstract partial class Context
    {
        public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs) => Theme.ObtainStyledAttributes(set, attrs, 0, 0);
    }
}
