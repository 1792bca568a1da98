// Stand-in for Google.Android.Material.Dialog.MaterialAlertDialogBuilder (see stubs/Android/README.md): AppCompat's AlertDialog.Builder.
using Android.Content;

namespace Google.Android.Material.Dialog
{
    public partial class MaterialAlertDialogBuilder : AndroidX.AppCompat.App.AlertDialog.Builder
    {
        /// <summary>
        /// No Material theme overlay or background is applied, unlike Material's builder.
        /// </summary>
        public MaterialAlertDialogBuilder(Context context) : base(context)
        {
        }
    }
}
