/*
 * Shows a screen for picking a single value of a filter facet from a radio-button list, driven by
 * a view model built from the input stored in the fragment arguments. OnCreate parses that input
 * and starts the view model before OnCreateView builds the adapter, so the adapter can use it. A
 * binding on the adapter's SelectedItem passes taps to the view model's ItemTappedCommand. The
 * view-state flags switch the ViewAnimator child, and DismissScreenWithSelection returns the
 * choice as a fragment result. The back arrow is added only when the parent's child back stack
 * holds at most one entry.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.OS;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.ViewModels.Filters;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.ViewHolders;
using RenleMex.BuyerApp.Droid.Views;
using Google.Android.Material.AppBar;
using GalaSoft.MvvmLight.Helpers;

namespace RenleMex.BuyerApp.Droid.Fragments
{
    public class GenericRadioButtonFacetFragment : Fragment, GenericRadioButtonViewModel.INavigationService
    {
        /// <summary>
        /// NewInstance writes the serialized input under this key and OnCreate reads it back, so
        /// both must use the same key.
        /// </summary>
        private const string InputKey = "filterFacetInput";

        /// <summary>
        /// Holds every binding made in SetBindings, including the one on the adapter's selection,
        /// so that OnDestroyView can detach them all.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly List<Core.Helpers.EventToCommandInfo> _eventToCommandInfo = new List<Core.Helpers.EventToCommandInfo>();
        
        /// <summary>
        /// Created in OnCreate and kept for the fragment's whole life. Views made later bind to
        /// this same instance.
        /// </summary>
        private GenericRadioButtonViewModel _viewModel;

        private ViewAnimator _viewAnimator;
        private LoadingView _loadingView;
        private ErrorView _errorView;
        private NoContentView _noContentView;
        private MaterialToolbar _toolbar;
        private ViewGroup _clearFiltersButtonLayout;
        private TextView _clearFiltersButtonText;
        private Button _applyFiltersButton;
        private RecyclerView _recyclerView;
        private ObservingPlainRecyclerViewAdapter<GenericFacetValueViewModel> _facetValuesRecyclerViewAdapter;

        /// <summary>
        /// The input travels as JSON in Arguments, so OnCreate can read it back even after Android
        /// recreates the fragment.
        /// </summary>
        public static GenericRadioButtonFacetFragment NewInstance(BaseRadioButtonFacetInput input)
        {
            var bundle = new Bundle();
            bundle.PutAsSerializedJson(InputKey, input);

            return new GenericRadioButtonFacetFragment { Arguments = bundle };
        }

        /// <summary>
        /// Listeners on the activity's SupportFragmentManager receive this under
        /// "GenericRadioButtonFacetFragment" with "currentFacet", "resultsCount" and a JSON
        /// "selectedValues" list. The list shape matches the multi-select screen even though the
        /// radio list selects a single item.
        /// </summary>
        public void DismissScreenWithSelection(string currentFacet, List<string> selectedValues, int resultsCount)
        {
            var bundle = new Bundle();
            bundle.PutString("currentFacet", currentFacet);
            bundle.PutInt("resultsCount", resultsCount);
            bundle.PutAsSerializedJson("selectedValues", selectedValues);
            Activity.SupportFragmentManager.SetFragmentResult(nameof(GenericRadioButtonFacetFragment), bundle);
        }

        /// <summary>
        /// Runs before OnCreateView, so FacetValueCells is ready when the adapter is built.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var data = Arguments.GetString(InputKey);
            var input = SortFilterInputParser.ParseRadioButtonInputInput(data);
            _viewModel = DependencyLocator.Current.CreateGenericSingleSelectRadioButtonViewModel(input);
            _viewModel.ViewDidLoad();
        }

        public override void OnStart()
        {
            base.OnStart();
            // Registered only between OnStart and OnStop, so the view model cannot call
            // DismissScreenWithSelection through a stopped fragment.
            _viewModel.NavigationService = this;
        }

        public override void OnStop()
        {
            base.OnStop();
            _viewModel.NavigationService = null;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_filter_facets_single, container, false);

            _viewAnimator = view.FindViewById<ViewAnimator>(Resource.Id.filterResultsContentAnimator);
            _loadingView = view.FindViewById<LoadingView>(Resource.Id.loadingView);
            _errorView = view.FindViewById<ErrorView>(Resource.Id.errorView);
            _noContentView = view.FindViewById<NoContentView>(Resource.Id.noContentView);
            _noContentView.SetImageResource(Resource.Drawable.illo_orange_hatchback);

            // The adapter observes FacetValueCells and exposes SelectedItem, which SetBindings
            // later binds to.
            _facetValuesRecyclerViewAdapter = _viewModel.FacetValueCells
                .GetRecyclerViewAdapter(CreateFacetViewHolder, BindFacetViewHolder);

            _recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);
            _recyclerView.SetLayoutManager(new LinearLayoutManager(Context));
            _recyclerView.SetAdapter(_facetValuesRecyclerViewAdapter);

            _clearFiltersButtonLayout = view.FindViewById<ViewGroup>(Resource.Id.clearButton);
            _clearFiltersButtonText = view.FindViewById<TextView>(Resource.Id.clearButtonText);
            _applyFiltersButton = view.FindViewById<Button>(Resource.Id.bottomButton);

            _toolbar = view.FindViewById<MaterialToolbar>(Resource.Id.toolbar);
            // SetBindings must come after every view lookup, because it writes to all of those
            // views.
            SetBindings();
            
            // With 0 or 1 entries in the parent's child back stack, the toolbar gets the back icon
            // and the click handler. With 2 or more entries it gets neither.
            if (ParentFragment.ChildFragmentManager.BackStackEntryCount <= 1)
            {
                _toolbar.SetNavigationIcon(Resource.Drawable.ic_navigation_back_arrow);
                _toolbar.NavigationClick += HandleBackPressed;
            }

            return view;
        }

        /// <summary>
        /// Detaching stops the view model and adapter from driving destroyed views. OnCreateView
        /// binds again on the next view.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();

            _bindings.DetachAll();
            _eventToCommandInfo.DetachAll();
        }

        /// <summary>
        /// The cast relies on CreateFacetViewHolder always creating a
        /// GenericRadioButtonFacetValueViewHolder.
        /// </summary>
        private void BindFacetViewHolder(RecyclerView.ViewHolder viewHolder, GenericFacetValueViewModel viewModel, int position)
        {
            var facetCell = viewHolder as GenericRadioButtonFacetValueViewHolder;
            facetCell.Bind(viewModel);
        }

        private RecyclerView.ViewHolder CreateFacetViewHolder(ViewGroup parent, int position)
        {
            var view = LayoutInflater.Inflate(Resource.Layout.cell_filter_facet_value_radio_button, parent, false);
            return new GenericRadioButtonFacetValueViewHolder(view);
        }

        /// <summary>
        /// Texts are copied once. The four view-state flags and the adapter's SelectedItem are
        /// bound so that each change runs its handler.
        /// </summary>
        private void SetBindings()
        {
            _toolbar.Title = _viewModel.PageTitle;
            _loadingView.Title = _viewModel.LoadingMessage;
            _errorView.TitleText = _viewModel.ErrorTitle;
            _errorView.MessageText = _viewModel.ErrorMessage;
            _noContentView.SetTitle(_viewModel.NoContentTitle);
            _noContentView.Text = _viewModel.NoContentMessage;
            _clearFiltersButtonText.Text = _viewModel.ClearFacetsButtonText;
            _applyFiltersButton.Text = _viewModel.ApplyFacetsButtonText;

            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.Loading).WhenSourceChanges(HandleLoadingVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.Error).WhenSourceChanges(HandleErrorVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.HasContent).WhenSourceChanges(HandleFacetsVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.NoContent).WhenSourceChanges(HandleNoContentVisibilityChanged));
            // This binding turns a row tap into a view-model command through UpdateSelection.
            _bindings.Add(this.SetBinding(() => _facetValuesRecyclerViewAdapter.SelectedItem).WhenSourceChanges(UpdateSelection));

            _eventToCommandInfo.Add(_errorView.SetDetachableCommand(_viewModel.TryAgainCommand));
            _eventToCommandInfo.Add(_applyFiltersButton.SetDetachableCommand(_viewModel.ApplySelectedFacetCommand));
            _eventToCommandInfo.Add(_clearFiltersButtonLayout.SetDetachableClickCommand(_viewModel.ClearSelectedFacetCommand));
        }

        /// <summary>
        /// The command runs only when an item is set and not already selected. A null selection and
        /// a tap on the already selected item are both ignored, so the command does not run twice
        /// for one choice.
        /// </summary>
        private void UpdateSelection()
        {
            if (_facetValuesRecyclerViewAdapter.SelectedItem != null
                && _facetValuesRecyclerViewAdapter.SelectedItem.IsSelected == false)
            {
                _viewModel.ItemTappedCommand.Execute(_facetValuesRecyclerViewAdapter.SelectedItem);
            }
        }

        /// <summary>
        /// Each visibility handler acts only when its flag turns true. A flag turning false leaves
        /// the child as it is until another flag turns true.
        /// </summary>
        private void HandleNoContentVisibilityChanged()
        {
            if (_viewModel.ViewState.NoContent)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.noContentView);
            }
        }

        private void HandleFacetsVisibilityChanged()
        {
            if (_viewModel.ViewState.HasContent)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.contentLayout);
            }
        }

        private void HandleErrorVisibilityChanged()
        {
            if (_viewModel.ViewState.Error)
            {
                // The error image is set again every time the error child is shown.
                _errorView.SetImage(Resource.Drawable.illo_red_car);
                _viewAnimator.SetDisplayedChildById(Resource.Id.errorView);
            }
        }

        private void HandleLoadingVisibilityChanged()
        {
            if (_viewModel.ViewState.Loading)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.loadingView);
            }
        }

        /// <summary>
        /// The null-conditional call makes this do nothing when the parent is not a
        /// GenericFilterHomeFragment.
        /// </summary>
        private void HandleBackPressed(object sender, AndroidX.AppCompat.Widget.Toolbar.NavigationClickEventArgs e)
        {
            (ParentFragment as GenericFilterHomeFragment)?.DismissFacets();
        }
    }
}
