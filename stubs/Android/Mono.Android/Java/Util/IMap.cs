// Stand-in for Java.Util of Android for .NET: java.util.Map, the Java type of the maps the bindings pass (see stubs/Android/README.md).
using Android.Runtime;

namespace Java.Util
{
    [Register("java/util/Map", "", "Java.Util.IMapInvoker")]
    public partial interface IMap : IJavaObject
    {
    }
}
