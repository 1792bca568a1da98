// Stand-in for Android.Util.IAttributeSet (see stubs/Android/README.md).
namespace Android.Util
{
    public partial interface IAttributeSet
    {
    }
}
