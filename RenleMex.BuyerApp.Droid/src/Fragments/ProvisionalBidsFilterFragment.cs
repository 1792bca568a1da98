/*
 * Shows a bottom sheet that hosts a GenericRadioButtonFacetFragment in a child container, built
 * from input stored as JSON in the arguments. When the child posts a result under its class name,
 * the sheet re-posts the same bundle under its own name and dismisses itself. Every dismissal also
 * posts isDismissed=true under the GenericFilterHomeFragment key. The back key pops the child back
 * stack first and dismisses the sheet once that stack is empty.
 */
using Android.OS;
using Android.Views;
using Android.Content;
using AndroidX.Fragment.App;
using RenleMex.BuyerApp.Core.ViewModels.Filters;
using static RenleMex.BuyerApp.Droid.Extensions.BundleExtensions;
using static RenleMex.BuyerApp.Core.ViewModels.Filters.SortFilterInputParser;
using Google.Android.Material.BottomSheet;
using AndroidX.CoordinatorLayout.Widget;

namespace RenleMex.BuyerApp.Droid.Fragments
{
    public class ProvisionalBidsFilterFragment : BottomSheetDialogFragment, IFragmentResultListener
    {
        /// <summary>
        /// Public so that receivers of the GenericFilterHomeFragment result can read the flag.
        /// </summary>
        public const string IsDissmissedBundleKey = "isDismissed";

        private const string InputKey = "provisionalBidsFilterInput";

        private BaseRadioButtonFacetInput _input;

        /// <summary>
        /// The input travels as JSON in Arguments and is parsed back in OnCreate, so an instance
        /// built without this method has no input to read.
        /// </summary>
        public static ProvisionalBidsFilterFragment NewInstance(BaseRadioButtonFacetInput input)
        {
            var bundle = new Bundle();
            bundle.PutAsSerializedJson(InputKey, input);

            return new ProvisionalBidsFilterFragment {Arguments = bundle};
        }

        public void DismissFacets()
        {
            ChildFragmentManager.PopBackStackImmediate();
        }

        public void OnFragmentResult(string requestKey, Bundle bundle)
        {
            if (requestKey == nameof(GenericRadioButtonFacetFragment))
            {
                // Forwards the child's bundle unchanged, then closes the sheet, which also
                // triggers the dismissal result in OnDismiss.
                Activity.SupportFragmentManager.SetFragmentResult(nameof(ProvisionalBidsFilterFragment), bundle);
                Dismiss();
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var inputs = Arguments.GetString(InputKey);
            _input = SortFilterInputParser.ParseRadioButtonInputInput(inputs);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = View.Inflate(Context, Resource.Layout.layout_bid_container, null);

            var fragmentTransaction = ChildFragmentManager.BeginTransaction();
            // Not added to the back stack, so the child back stack starts empty and the first back
            // press dismisses the sheet.
            fragmentTransaction.Replace(
                Resource.Id.bidContainer,
                GenericRadioButtonFacetFragment.NewInstance(_input),
                nameof(GenericSortFilterFragment));

            fragmentTransaction.Commit();
            Activity.SupportFragmentManager.SetFragmentResultListener(nameof(GenericRadioButtonFacetFragment), this, this);

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            // BottomSheetBehavior is attached to an ancestor of this fragment's view, so the
            // helper walks upward to find it. The sheet is then fully expanded and skips the
            // collapsed state.
            var bottomSheetBehavior = BottomSheetBehavior.From(FindBottomSheetBehaviorView(View));
            bottomSheetBehavior.SkipCollapsed = true;
            bottomSheetBehavior.State = BottomSheetBehavior.StateExpanded;
            bottomSheetBehavior.MaxWidth = Resources.GetDimensionPixelSize(Resource.Dimension.bid_modal_width);

            // Routes the back key through OnBackPressed, so pushed facets are popped before the
            // sheet is dismissed.
            Dialog.SetOnKeyListener(new OnBackButtonKeyListener(OnBackPressed));
        }

        public override void OnDismiss(IDialogInterface dialog)
        {
            // Posted before the base dismissal, which happens on every dismissal path, including
            // the one after a forwarded selection.
            var result = new Bundle();
            result.PutBoolean(IsDissmissedBundleKey, true);
            Activity.SupportFragmentManager.SetFragmentResult(nameof(GenericFilterHomeFragment), result);

            base.OnDismiss(dialog);
        }

        private void OnBackPressed()
        {
            if (ChildFragmentManager.BackStackEntryCount > 0)
            {
                // This will pop the top fragment in the facet stack (if any).
                ChildFragmentManager.PopBackStackImmediate();
            }
            else
            {
                // Dismiss this fragment which will return to the FilterSort screen.
                Dismiss();
            }
        }

        /// <summary>
        /// Recurses through parent views until one has CoordinatorLayout parameters carrying a
        /// BottomSheetBehavior. It returns null if it reaches the top of the hierarchy without
        /// finding one.
        /// </summary>
        private View FindBottomSheetBehaviorView(View view)
        {
            if (view == null)
            {
                return null;
            }

            var layoutParams = view.LayoutParameters as CoordinatorLayout.LayoutParams;

            if (layoutParams?.Behavior is BottomSheetBehavior)
            {
                return view;
            }

            return FindBottomSheetBehaviorView(view.Parent as View);
        }
    }
}
