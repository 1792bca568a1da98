// Stand-in for the Adobe mobile SDK's callback and Target parameter types that the Target binding (Com.Adobe.Marketing.Mobile) and the app pass through.
using Android.Runtime;

namespace Com.Adobe.Marketing.Mobile
{
    public partial interface IAdobeCallback : IJavaObject
    {
        void Call(Java.Lang.Object p0);
    }

    public partial class TargetParameters : Java.Lang.Object
    {
        private TargetParameters()
        {
        }
    }
}
