// Stand-in for Google.Android.Material.BottomSheet: BottomSheetDialog, BottomSheetDialogFragment and BottomSheetBehavior (see stubs/Android/README.md).
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.CoordinatorLayout.Widget;

namespace Google.Android.Material.BottomSheet
{
    // The content sits in a sheet (a FrameLayout with the behaviour in its CoordinatorLayout.LayoutParams) inside a CoordinatorLayout.
    public partial class BottomSheetDialog : AppCompatDialog
    {
        public BottomSheetDialog(Context context, int theme) : base(context, theme)
        {
            Behavior = new BottomSheetBehavior();
            Behavior.StateChanged += state =>
            {
                if (state == BottomSheetBehavior.StateHidden)
                    Cancel();
            };
        }

        public BottomSheetBehavior Behavior { get; }

        /// <summary>
        /// No view is added outside the sheet, so a touch outside does not cancel this dialog as it
        /// does Material's.
        /// </summary>
        public override void SetContentView(View view)
        {
            var coordinator = new CoordinatorLayout(Context);
            var sheet = new FrameLayout(Context) { LayoutParameters = new CoordinatorLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) { Behavior = Behavior } };
            coordinator.AddView(sheet);
            sheet.AddView(view);
            base.SetContentView(coordinator);
        }
    }

    public partial class BottomSheetDialogFragment : AppCompatDialogFragment
    {
        public BottomSheetDialogFragment()
        {
        }

        public override global::Android.App.Dialog OnCreateDialog(Bundle savedInstanceState) => new BottomSheetDialog(Context, Theme);
    }

    public partial class BottomSheetBehavior : CoordinatorLayout.Behavior
    {
        public const int StateExpanded = 3;
        internal const int StateHidden = 5;

        // STATE_COLLAPSED, where a sheet starts.
        int _state = 4;

        internal event Action<int> StateChanged;

        public int State
        {
            get => _state;
            // The state is set at once with no settling, and a hidden state is taken without the
            // hideable check the library's behaviour makes.
            set
            {
                if (_state == value)
                    return;
                _state = value;
                StateChanged?.Invoke(value);
            }
        }

        public bool SkipCollapsed { get; set; }

        public int MaxWidth { get; set; } = -1;

        public static BottomSheetBehavior From(View view)
            => (view?.LayoutParameters as CoordinatorLayout.LayoutParams)?.Behavior as BottomSheetBehavior
               ?? throw new ArgumentException("The view is not associated with BottomSheetBehavior");
    }
}
