// Stand-in for AndroidX.AppCompat.App.AppCompatDialogFragment (see stubs/Android/README.md).
using Android.OS;
using AndroidX.Fragment.App;

namespace AndroidX.AppCompat.App
{
    public partial class AppCompatDialogFragment : DialogFragment
    {
        public AppCompatDialogFragment()
        {
        }

        public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState) => new AppCompatDialog(Context, Theme);
    }
}
