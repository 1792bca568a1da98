// Stand-in for AndroidX.AppCompat.App.AppCompatDialogFragment (see stubs/Android/README.md).
using Android.OS;
using Android.Runtime;
using AndroidX.Fragment.App;

namespace AndroidX.AppCompat.App
{
    public partial class AppCompatDialogFragment : DialogFragment
    {
        public AppCompatDialogFragment()
        {
        }

        protected AppCompatDialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState) => new AppCompatDialog(Context, Theme);
    }
}
