/*
 * Hosts the sort and filter flow in a bottom sheet. On first creation it places a
 * GenericSortFilterFragment in its container, and facet taps from that child push a radio,
 * multi-select or grouped facet screen onto the child back stack. Facet screens and the
 * sort/filter screen report back through fragment results on the activity's fragment manager,
 * keyed by their type names, and this fragment listens for all four keys. A facet result pops the
 * facet screen and forwards its values to the sort/filter child. A sort/filter result is
 * republished under this fragment's name, and then the sheet closes.
 */
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidX.CoordinatorLayout.Widget;
using AndroidX.Fragment.App;
using RenleMex.BuyerApp.Core.ViewModels.Filters;
using RenleMex.BuyerApp.Droid.Extensions;
using Google.Android.Material.BottomSheet;

namespace RenleMex.BuyerApp.Droid.Fragments
{
    public class GenericFilterHomeFragment : BottomSheetDialogFragment, GenericSortFilterFragment.ISelectFacetFragmentListener, IFragmentResultListener
    {
        /// <summary>
        /// Set to true in the result published from OnDismiss, so a receiver can tell a plain close
        /// apart from a bundle carrying filters.
        /// </summary>
        public const string IsDissmissedBundleKey = "isDismissed";
        public const string FiltersBundleKey = "filters";
        /// <summary>
        /// Argument key under which NewInstance stores the input as JSON.
        /// </summary>
        private const string InputKey = "claimsFilterInput";
        /// <summary>
        /// Parsed from the arguments in OnCreate and handed to the sort/filter child when it is
        /// first created.
        /// </summary>
        private BaseFilterInput _input;

        /// <summary>
        /// Found by the tag used in OnCreateView; it is null before that transaction has been
        /// added.
        /// </summary>
        private GenericSortFilterFragment SortFilterFragment => ChildFragmentManager.FindFragmentByTag(nameof(GenericSortFilterFragment)) as GenericSortFilterFragment;

        public static GenericFilterHomeFragment NewInstance(BaseFilterInput input)
        {
            var fragment = new GenericFilterHomeFragment
            {
                Arguments = new Bundle()
            };
            fragment.Arguments.PutAsSerializedJson(InputKey, input);
            return fragment;
        }

        public void DismissFacets()
        {
            ChildFragmentManager.PopBackStackImmediate();
        }

        /// <summary>
        /// Each facet tap replaces the container content and adds the transaction to the back
        /// stack, so popping the stack brings back the sort/filter screen. The other two facet
        /// handlers follow the same pattern.
        /// </summary>
        public void OnSingleSelectFacetTapped(BaseRadioButtonFacetInput input)
        {
            var transaction = ChildFragmentManager.BeginTransaction();
            transaction.Replace(Resource.Id.container, GenericRadioButtonFacetFragment.NewInstance(input), nameof(GenericRadioButtonFacetFragment));
            transaction.AddToBackStack(null);
            transaction.Commit();
        }

        public void OnMultiSelectFacetTapped(BaseMultiselectFacetInput input)
        {
            var transaction = ChildFragmentManager.BeginTransaction();
            transaction.Replace(Resource.Id.container, GenericMultiSelectFacetFragment.NewInstance(input), nameof(GenericMultiSelectFacetFragment));
            transaction.AddToBackStack(null);
            transaction.Commit();
        }

        public void OnGroupedMultiselectFacetTapped(BaseGroupedMultiselectFacetInput input)
        {
            var transaction = ChildFragmentManager.BeginTransaction();
            transaction.Replace(Resource.Id.container, GenericGroupedMultiSelectFacetFragment.NewInstance(input), nameof(GenericGroupedMultiSelectFacetFragment));
            transaction.AddToBackStack(null);
            transaction.Commit();
        }

        public void OnFragmentResult(string requestKey, Bundle bundle)
        {
            if (requestKey is nameof(GenericRadioButtonFacetFragment) or nameof(GenericMultiSelectFacetFragment) or nameof(GenericGroupedMultiSelectFacetFragment))
            {
                // The facet screen is popped first so that the sort/filter fragment is back in the
                // container before it receives the values.
                ChildFragmentManager.PopBackStackImmediate();
                var currentFacet = bundle.GetString("currentFacet", string.Empty);
                // Falls back to -1 when the bundle has no count.
                var count = bundle.GetInt("resultsCount", -1);
                var selectedValues = bundle.GetFromSerializedJson<List<string>>("selectedValues");
                var fragment = ChildFragmentManager.FindFragmentByTag(nameof(GenericSortFilterFragment)) as GenericSortFilterFragment;
                fragment.OnValuesReceived(currentFacet, count, selectedValues);
            }

            if (requestKey is nameof(GenericSortFilterFragment))
            {
                // Passes the same bundle on under this fragment's name to whoever listens on the
                // activity. Dismiss then leads to OnDismiss, which publishes a second result under
                // the same key carrying only the dismissed flag.
                Activity.SupportFragmentManager.SetFragmentResult(nameof(GenericFilterHomeFragment), bundle);
                Dismiss();
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var serializedInput = Arguments.GetString(InputKey);
            _input = SortFilterInputParser.ParseFilterInput(serializedInput);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = View.Inflate(Context, Resource.Layout.fragment_generic_filter_container, null);

            // The child is added only when none exists. After recreation the child fragment
            // manager restores the existing one, and adding another would create a duplicate.
            if (SortFilterFragment is null)
            {
                var transaction = ChildFragmentManager.BeginTransaction();
                transaction.Replace(Resource.Id.container, GenericSortFilterFragment.NewInstance(_input), nameof(GenericSortFilterFragment));
                transaction.Commit();
            }

            // The listeners are registered on the activity's manager because the facet fragments
            // publish there. Passing this fragment as lifecycle owner ties the listeners to its
            // lifecycle, and each call replaces any earlier listener for that key.
            Activity.SupportFragmentManager.SetFragmentResultListener(nameof(GenericMultiSelectFacetFragment), this, this);
            Activity.SupportFragmentManager.SetFragmentResultListener(nameof(GenericRadioButtonFacetFragment), this, this);
            Activity.SupportFragmentManager.SetFragmentResultListener(nameof(GenericGroupedMultiSelectFacetFragment), this, this);
            Activity.SupportFragmentManager.SetFragmentResultListener(nameof(GenericSortFilterFragment), this, this);

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // The view that carries the BottomSheetBehavior is an ancestor of this fragment's
            // view, so the search walks upward from View.
            var sheetBehavior = BottomSheetBehavior.From(FindBottomSheetBehaviorView(View)!);
            // Skipping the collapsed state together with StateExpanded opens the sheet at full
            // height, and dragging it down closes it instead of leaving it half shown.
            sheetBehavior.SkipCollapsed = true;
            sheetBehavior.State = BottomSheetBehavior.StateExpanded;
            sheetBehavior.MaxWidth = Resources.GetDimensionPixelSize(Resource.Dimension.max_width_column);
            // Back key presses are routed to OnBackPressed so back leaves a facet screen before it
            // closes the sheet.
            Dialog.SetOnKeyListener(new OnBackButtonKeyListener(OnBackPressed));
        }

        public override void OnDismiss(IDialogInterface dialog)
        {
            // Published on every dismissal, including the one that follows applying filters.
            var result = new Bundle();
            result.PutBoolean(IsDissmissedBundleKey, true);
            Activity.SupportFragmentManager.SetFragmentResult(nameof(GenericFilterHomeFragment), result);
            base.OnDismiss(dialog);
        }

        private void OnBackPressed()
        {
            // A back stack entry means a facet screen is on top; popping it returns to the
            // sort/filter screen.
            if (ChildFragmentManager.BackStackEntryCount > 0)
            {
                ChildFragmentManager.PopBackStackImmediate();
            }
            else
            {
                Dismiss();
            }
        }

        /// <summary>
        /// Climbs parent by parent until a view whose CoordinatorLayout layout params hold a
        /// BottomSheetBehavior, and returns null once it runs out of parents.
        /// </summary>
        private View FindBottomSheetBehaviorView(View view)
        {
            if (view is null) return null;
            if ((view.LayoutParameters as CoordinatorLayout.LayoutParams)?.Behavior is BottomSheetBehavior) return view;
            return FindBottomSheetBehaviorView(view.Parent as View);
        }
    }
}
