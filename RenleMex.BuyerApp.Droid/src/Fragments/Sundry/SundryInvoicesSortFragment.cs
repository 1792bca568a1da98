/*
 * Shows sort options, grouped into sections, in an expanded bottom-sheet dialog driven by
 * SundryInvoicesSortViewModel. The input arrives as JSON in the arguments, and OnCreate builds a
 * new view model from it. OnCreateView builds a grouped adapter over SortOptionViewModels using
 * the header and item factories below. A tapped item reaches the view model through a binding on
 * the adapter's SelectedItem, and the apply and cancel buttons run commands. While the fragment is
 * started, the view model can call OnSortOptionApplied to post the chosen key as a fragment
 * result, or OnDismiss to close the dialog without one.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.ViewModels;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.ViewHolders.Sundry;
using Google.Android.Material.BottomSheet;
using GalaSoft.MvvmLight.Helpers;
using static Org.Ixretix.Stickyheaders.SectioningAdapter;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Sundry;

namespace RenleMex.BuyerApp.Droid.Fragments.Sundry
{
	public class SundryInvoicesSortFragment : BottomSheetDialogFragment, SundryInvoicesSortViewModel.INavigationService
	{
		const string InputKey = "sundrySortInput";

		TextView _title;
		private Button _applySortOptionButton;
		private Button _cancelSortOptionButton;

		private RecyclerView _recyclerView;
		/// <summary>
		/// Built from SortOptionViewModels, so section and item indices used by the bind methods
		/// refer to that same collection.
		/// </summary>
		private ObservingGroupedRecyclerViewAdapter<SundryInvoiceSortOptionGroupViewModel, SundryInvoiceSortOptionViewModel> _sortOptionsAdapter;

		SundryInvoicesSortViewModel _viewModel;

		public static SundryInvoicesSortFragment NewInstance(SundryInvoicesSortViewModel.Input input)
		{
			var fragment = new SundryInvoicesSortFragment
			{
				Arguments = new Bundle()
			};
			fragment.Arguments.PutAsSerializedJson(InputKey, input);
			return fragment;
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			var input = Arguments.GetFromSerializedJson<SundryInvoicesSortViewModel.Input>(InputKey);
			_viewModel = DependencyLocator.Current.CreateSundryInvoicesSortViewModel(input);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// The view is inflated with no parent, so the dialog decides where it is attached.
			var view = View.Inflate(Context, Resource.Layout.fragment_sundry_invoice_sort, null);

			_title = view.FindViewById<TextView>(Resource.Id.title);
			_applySortOptionButton = view.FindViewById<Button>(Resource.Id.applySortOptionsButton);
			_cancelSortOptionButton = view.FindViewById<Button>(Resource.Id.cancelSortOptionsButton);
			_sortOptionsAdapter = _viewModel.SortOptionViewModels
						 .GetRecyclerViewAdapter(
										 CreateSortGroupHeader,
										 BindSortGroupHeader,
										 CreateSortOptionViewHolder,
										 BindSortOptionViewHolder
								 );
			_recyclerView = view.FindViewById<RecyclerView>(Resource.Id.sundryInvoiceSortRecyclerView);
			_recyclerView.SetLayoutManager(new LinearLayoutManager(this.Context));
			_recyclerView.SetAdapter(_sortOptionsAdapter);

			SetBindings();

			return view;
		}

		public override void OnResume()
		{
			base.OnResume();

			// Walks up from the content view to the first ancestor whose CoordinatorLayout
			// parameters carry a BottomSheetBehavior. That ancestor's behaviour controls the
			// sheet.
			var behavior = BottomSheetBehavior.From(FindBottomSheetBehaviorView(this.View));

			// With SkipCollapsed set, the sheet opens fully expanded and goes straight from
			// expanded to hidden.
			behavior.SkipCollapsed = true;
			behavior.State = BottomSheetBehavior.StateExpanded;
			// The sheet is capped at the dimension's pixel width, so it does not stretch across
			// wide or landscape screens.
			behavior.MaxWidth = Resources.GetDimensionPixelSize(Resource.Dimension.max_width_phone_landscape);
		}

		public override void OnStart()
		{
			base.OnStart();

			_viewModel.NavigationService = this;
		}

		public override void OnStop()
		{
			base.OnStop();

			_viewModel.NavigationService = null;
		}

		public void OnSortOptionApplied(string sortOptionKey)
		{
			// The dialog is dismissed first, and the key is then posted to listeners on the
			// activity's fragment manager under this class name.
			Dismiss();

			var bundle = new Bundle();
			bundle.PutString("sortOption", sortOptionKey);
			Activity.SupportFragmentManager.SetFragmentResult(nameof(SundryInvoicesSortFragment), bundle);
		}

		/// <summary>
		/// This dismisses without posting a result, so result listeners receive nothing for a
		/// cancel.
		/// </summary>
		public void OnDismiss() => Dismiss();

		#region Sort Group View Holder Setup

		private HeaderViewHolder CreateSortGroupHeader(ViewGroup parent, int viewType) => new SundrySortGroupViewHolder(LayoutInflater.Inflate(Resource.Layout.item_sundry_invoices_sort_group_header, parent, false));

		/// <summary>
		/// The section index selects the group, and the group's Key is what the header holder
		/// binds.
		/// </summary>
		private void BindSortGroupHeader(HeaderViewHolder viewHolder, int sectionIndex, int itemIndex) => (viewHolder as SundrySortGroupViewHolder).Bind(_viewModel.SortOptionViewModels[sectionIndex].Key);

		#endregion

		#region Sort Option View Holder Setup

		private ItemViewHolder CreateSortOptionViewHolder(ViewGroup parent, int viewType) => new SundrySortOptionViewHolder(LayoutInflater.Inflate(Resource.Layout.item_sundry_invoices_sort_option, parent, false));

		private void BindSortOptionViewHolder(ItemViewHolder viewHolder, int sectionIndex, int itemIndex, int viewType)
		{
			// Indexes the group by section and then the option by item.
			var sortOption = _viewModel.SortOptionViewModels[sectionIndex][itemIndex];

			(viewHolder as SundrySortOptionViewHolder).Bind(sortOption);
		}

		#endregion

		readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();
		readonly List<Binding> _bindings = new List<Binding>();

		private void SetBindings()
		{
			_title.Text = _viewModel.Title;
			_applySortOptionButton.Text = _viewModel.ApplyButtonTitle;
			_cancelSortOptionButton.Text = _viewModel.CancelButtonTitle;

			// A change of the adapter's selection is forwarded by OnItemTapped to the view model's
			// selection command.
			_bindings.Add(this.SetBinding(() => _sortOptionsAdapter.SelectedItem).WhenSourceChanges(OnItemTapped));

			_eventToCommandInfo.Add(_applySortOptionButton.SetDetachableCommand(_viewModel.ApplySortCommand));
			_eventToCommandInfo.Add(_cancelSortOptionButton.SetDetachableCommand(_viewModel.CancelCommand));
		}

		void OnItemTapped()
		{
			_viewModel.SortOptionSelectedCommand.Execute(_sortOptionsAdapter.SelectedItem);
		}

		/// <summary>
		/// Recursive walk up the parent chain. It returns null when the chain ends, because the top
		/// of a view hierarchy has a parent that is not a View, so the cast yields null.
		/// </summary>
		private View FindBottomSheetBehaviorView(View view)
		{
			if (view == null)
			{
				return null;
			}

			var layoutParams = view.LayoutParameters;

			// Both conditions must hold: a CoordinatorLayout child whose behaviour is something
			// else is skipped, and the walk continues upward.
			if (layoutParams is AndroidX.CoordinatorLayout.Widget.CoordinatorLayout.LayoutParams x && x.Behavior is BottomSheetBehavior)
			{
				return view;
			}

			return FindBottomSheetBehaviorView(view.Parent as View);
		}
	}
}
