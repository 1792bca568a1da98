/*
 * Shows a bottom sheet that asks the user to confirm leaving the current flow. The title, message
 * and both button labels travel in the fragment's argument bundle, written by NewInstance and read
 * back in OnCreateView. The exit button finishes the hosting activity, while the continue button
 * only closes the sheet.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Google.Android.Material.BottomSheet;

namespace RenleMex.BuyerApp.Droid.Fragments
{
    public class CancelConfirmationBottomSheetDialogFragment : BottomSheetDialogFragment
    {
        private const string TitleExtra = "Title";
        private const string MessageExtra = "Message";
        private const string ExitButtonTitleExtra = "ExitButtonTitle";
        private const string ContinueButtonTitleExtra = "ContinueButtonTitle";

        /// <summary>
        /// The texts go into Arguments rather than fields because the framework keeps the argument
        /// bundle when it recreates the fragment, so a restored sheet shows the same texts.
        /// </summary>
        public static CancelConfirmationBottomSheetDialogFragment NewInstance(string title, string message, string exitButtonTitle, string continueButtonTitle)
        {
            var arguments = new Bundle();
            arguments.PutString(TitleExtra, title);
            arguments.PutString(MessageExtra, message);
            arguments.PutString(ExitButtonTitleExtra, exitButtonTitle);
            arguments.PutString(ContinueButtonTitleExtra, continueButtonTitle);

            return new CancelConfirmationBottomSheetDialogFragment
            {
                Arguments = arguments
            };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = View.Inflate(Context, Resource.Layout.layout_bottom_sheet_cancel_confirmation, null);
            var textViewTitle = view.FindViewById<TextView>(Resource.Id.textViewTitle);
            var textViewMessage = view.FindViewById<TextView>(Resource.Id.textViewTitleMessage);
            var buttonExit = view.FindViewById<Button>(Resource.Id.buttonExit);
            var buttonOk = view.FindViewById<Button>(Resource.Id.buttonOk);

            textViewTitle.Text = Arguments.GetString(TitleExtra);
            textViewMessage.Text = Arguments.GetString(MessageExtra);
            buttonExit.Text = Arguments.GetString(ExitButtonTitleExtra);
            buttonOk.Text = Arguments.GetString(ContinueButtonTitleExtra);

            // Finish closes the whole hosting activity, not just this sheet, so choosing exit
            // abandons the screen underneath as well.
            buttonExit.Click += (sender, e) => Activity.Finish();
            // Dismiss only removes the sheet and leaves the user on the activity behind it.
            buttonOk.Click += (sender, e) => Dismiss();

            return view;
        }
    }
}
