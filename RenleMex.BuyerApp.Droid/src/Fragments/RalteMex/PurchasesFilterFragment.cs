/*
 * Shows purchase filter options as a full-height bottom sheet, with the options grouped into
 * sections. NewInstance stores JSON-serialized input in the fragment arguments, and OnCreate reads
 * that input back to create the view model. OnCreateDialog then builds the sheet and fills a
 * RecyclerView from the view model's Facets through four callbacks, which create and bind headers
 * and cells. Taps on cells go to the view model's FilterTappedCommand. The view model can call
 * back through INavigationService only between OnStart and OnStop, and DismissScreenWithSelection
 * hands the chosen date range back as a fragment result.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using RenleMex.BuyerApp.Droid.ViewHolders.RalteMex;
using Google.Android.Material.BottomSheet;
using GalaSoft.MvvmLight.Helpers;
using static Org.Ixretix.Stickyheaders.SectioningAdapter;
using System.Collections.Generic;
using RenleMex.BuyerApp.Droid.Helpers;

namespace RenleMex.BuyerApp.Droid.Fragments.RalteMex
{
    public class PurchasesFilterFragment : BottomSheetDialogFragment, PurchasesFilterViewModel.INavigationService
    {
        /// <summary>
        /// Argument key for the serialized input; NewInstance and OnCreate must use the same key.
        /// </summary>
        const string InputKey = "purchasesFilterInput";

        ObservingGroupedRecyclerViewAdapter<PurchasesFilterGroupViewModel, PurchasesFilterCellViewModel> _recyclerViewAdapter;

        RecyclerView _recyclerView;
        TextView _titleTextView;
        TextView _doneButton;
        PurchasesFilterViewModel _viewModel;

        /// <summary>
        /// Keeps the bindings made in SetBindings referenced for as long as the fragment lives.
        /// </summary>
        readonly List<Binding> _bindings = new List<Binding>();

        /// <summary>
        /// The input travels in Arguments rather than a constructor, so it is still there when
        /// Android recreates the fragment from its Bundle.
        /// </summary>
        public static PurchasesFilterFragment NewInstance(PurchasesFilterViewModel.Input input)
        {
            var bundle = new Bundle();
            bundle.PutAsSerializedJson(InputKey, input);
            var fragment = new PurchasesFilterFragment();
            fragment.Arguments = bundle;

            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // OnCreate runs before OnCreateDialog, so _viewModel already exists when the sheet is
            // built.
            var input = Arguments.GetFromSerializedJson<PurchasesFilterViewModel.Input>(InputKey);
            _viewModel = Core.DependencyLocator.Current.CreatePurchasesFilterViewModel(input);
        }

        public override void OnStart()
        {
            base.OnStart();
            // Navigation is registered only while the fragment is started; OnStop clears it, so
            // the view model cannot dismiss a stopped fragment.
            _viewModel.NavigationService = this;
        }

        public override void OnStop()
        {
            base.OnStop();
            _viewModel.NavigationService = null;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var dialog = base.OnCreateDialog(savedInstanceState) as BottomSheetDialog;
            var view = View.Inflate(Context, Resource.Layout.purchases_filter_layout, null);

            dialog.SetContentView(view);

            // The sheet container is the parent of the content view, so this must come after
            // SetContentView, which attaches the view.
            var bottomSheetBehavior = BottomSheetBehavior.From(view.Parent as View);
            // With SkipCollapsed set, the sheet opens fully expanded and hides straight away when
            // dragged down, with no stop at peek height.
            bottomSheetBehavior.SkipCollapsed = true;
            bottomSheetBehavior.State = BottomSheetBehavior.StateExpanded;

            _recyclerView = view.FindViewById<RecyclerView>(Resource.Id.purchases_filter_sheet_recycler_view);
            _titleTextView = view.FindViewById<TextView>(Resource.Id.title);
            _doneButton = view.FindViewById<TextView>(Resource.Id.done);
            // Sections come from the Facets groups and rows from their items; the four callbacks
            // below create and bind the views for each.
            _recyclerViewAdapter = _viewModel.Facets.GetRecyclerViewAdapter(CreateHeaderGroupViewHolder,
                                                                                                  BindGroupViewHolder,
                                                                                                  CreateViewHolder,
                                                                                                  BindViewHolder);

            _recyclerView.AddItemDecoration(new FilledVerticalItemDecoration(Activity, Resource.Color.obrovio_separator));
            _recyclerView.SetLayoutManager(new LinearLayoutManager(Context));
            _recyclerView.SetAdapter(_recyclerViewAdapter);

            // Must run after the adapter is assigned, because one binding observes the adapter's
            // SelectedItem.
            SetBindings();

            return dialog;
        }

        public void DismissScreenWithSelection(string dateRange)
        {
            // Listeners registered for the key "PurchasesFilterFragment" receive the range under
            // the bundle key "dateRange".
            Dismiss();

            var bundle = new Bundle();
            bundle.PutString("dateRange", dateRange);
            Activity.SupportFragmentManager.SetFragmentResult("PurchasesFilterFragment", bundle);
        }

        void SetBindings()
        {
            // WhenSourceChanges calls OnItemTapped every time the adapter's SelectedItem changes.
            _bindings.Add(this.SetBinding(() => _recyclerViewAdapter.SelectedItem).WhenSourceChanges(OnItemTapped));
            _titleTextView.Text = _viewModel.Title;
            _doneButton.Text = _viewModel.DoneButtonText;
            _doneButton.SetCommand(nameof(_doneButton.Click), _viewModel.DoneCommand);
        }

        void OnItemTapped()
        {
            _viewModel.FilterTappedCommand.Execute(_recyclerViewAdapter.SelectedItem);
        }

        HeaderViewHolder CreateHeaderGroupViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.Inflate(Resource.Layout.purchase_filter_group_cell, parent, false);
            return new PurchasesFilterGroupViewHolder(view);
        }

        void BindGroupViewHolder(HeaderViewHolder viewHolder, int sectionIndex, int viewType)
        {
            // Each Facets entry is one section; its Key is the group view model shown in the
            // header.
            var groupViewModel = _viewModel.Facets[sectionIndex].Key;
            // The cast holds because CreateHeaderGroupViewHolder only ever creates
            // PurchasesFilterGroupViewHolder.
            var sectionHeaderViewHolder = viewHolder as PurchasesFilterGroupViewHolder;
            sectionHeaderViewHolder.Bind(groupViewModel);
        }

        ItemViewHolder CreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.Inflate(Resource.Layout.purchase_filter_cell, parent, false);
            return new PurchasesFilterViewHolder(view);
        }

        void BindViewHolder(RecyclerView.ViewHolder viewHolder, int sectionIndex, int itemIndex, int viewType)
        {
            var itemViewHolder = viewHolder as PurchasesFilterViewHolder;
            // Indexing by section and then by item gives the cell view model, e.g. Facets[1][2] is
            // the third cell of the second section.
            var itemViewModel = _viewModel.Facets[sectionIndex][itemIndex];
            itemViewHolder.Bind(itemViewModel);
        }
    }
}
