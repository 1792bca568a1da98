// Stand-in for AndroidX.Fragment.App.IFragmentResultListener (see stubs/Android/README.md).
using Android.OS;
using Android.Runtime;

namespace AndroidX.Fragment.App
{
    public partial interface IFragmentResultListener : IJavaObject
    {
        void OnFragmentResult(string requestKey, Bundle result);
    }
}
