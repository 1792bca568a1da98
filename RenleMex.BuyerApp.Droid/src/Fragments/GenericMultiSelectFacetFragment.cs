/*
 * Shows a screen for choosing several values of one filter facet, driven by a view model built
 * from the input passed to NewInstance. NewInstance stores that input as JSON in the fragment
 * arguments, and OnCreate parses it back and starts the view model before OnCreateView builds the
 * list adapter from it. Between OnStart and OnStop the fragment serves as the view model's
 * navigation service, and DismissScreenWithSelection hands the chosen values back as a fragment
 * result. Each flag in the view state switches which child the ViewAnimator shows. OnDestroyView
 * detaches the bindings and command hookups made in SetBindings.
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
using AndroidX.AppCompat.App;

namespace RenleMex.BuyerApp.Droid.Fragments
{
    public class GenericMultiSelectFacetFragment : Fragment, GenericMultiSelectFacetViewModel.INavigationService
    {
        /// <summary>
        /// NewInstance writes the serialized input under this key and OnCreate reads it back, so
        /// both must use the same key.
        /// </summary>
        private const string InputKey = "filterFacetInput";

        /// <summary>
        /// Holds every binding made in SetBindings so that OnDestroyView can detach them. Each call
        /// to OnCreateView adds a new set.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();
        /// <summary>
        /// Command hookups for the error view and the two buttons, detached together with the
        /// bindings.
        /// </summary>
        private readonly List<Core.Helpers.EventToCommandInfo> _eventToCommandInfo = new List<Core.Helpers.EventToCommandInfo>();
        
        private GenericMultiSelectFacetViewModel _viewModel;

        private ViewAnimator _viewAnimator;
        private LoadingView _loadingView;
        private ErrorView _errorView;
        private NoContentView _noContentView;
        private ViewGroup _clearFiltersButtonLayout;
        private TextView _clearFiltersButtonText;
        private Button _applyFiltersButton;
        private RecyclerView _recyclerView;
        private ObservingPlainRecyclerViewAdapter<GenericFacetValueViewModel> _facetValuesRecyclerViewAdapter;
        private MaterialToolbar _toolbar;

        /// <summary>
        /// The input travels as a JSON string inside Arguments rather than in a field, so it is
        /// still there when Android recreates the fragment.
        /// </summary>
        public static GenericMultiSelectFacetFragment NewInstance(BaseMultiselectFacetInput input)
        {
            var bundle = new Bundle();
            bundle.PutAsSerializedJson(InputKey, input);

            return new GenericMultiSelectFacetFragment { Arguments = bundle };
        }
        
        /// <summary>
        /// Listeners on the activity's SupportFragmentManager receive this under the key
        /// "GenericMultiSelectFacetFragment" and must read "currentFacet", "resultsCount" and the
        /// JSON string "selectedValues" by these exact names. This method does not remove the
        /// fragment.
        /// </summary>
        public void DismissScreenWithSelection(string currentFacet, List<string> selectedValues, int resultsCount)
        {
            var bundle = new Bundle();
            bundle.PutString("currentFacet", currentFacet);
            bundle.PutInt("resultsCount", resultsCount);
            bundle.PutAsSerializedJson("selectedValues", selectedValues);
            Activity.SupportFragmentManager.SetFragmentResult(nameof(GenericMultiSelectFacetFragment), bundle);
        }

        /// <summary>
        /// Runs before OnCreateView, so the view model and its FacetValueCells already exist when
        /// the adapter is built.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var data = Arguments.GetString(InputKey);
            var input = SortFilterInputParser.ParseMultiSelectInput(data);
            _viewModel = DependencyLocator.Current.CreateGenericMultiSelectFacetViewModel(input);
            _viewModel.ViewDidLoad();
        }

        public override void OnStart()
        {
            base.OnStart();
            // Registered only while the fragment is started and cleared in OnStop, so the view
            // model does not navigate through a stopped fragment.
            _viewModel.NavigationService = this;
        }

        public override void OnStop()
        {
            base.OnStop();
            _viewModel.NavigationService = null;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_filter_facets, container, false);

            _viewAnimator = view.FindViewById<ViewAnimator>(Resource.Id.filterResultsContentAnimator);
            _loadingView = view.FindViewById<LoadingView>(Resource.Id.loadingView);
            _errorView = view.FindViewById<ErrorView>(Resource.Id.errorView);
            _noContentView = view.FindViewById<NoContentView>(Resource.Id.noContentView);
            _noContentView.SetImageResource(Resource.Drawable.illo_orange_hatchback);

            // The adapter observes FacetValueCells, making rows with CreateFacetViewHolder and
            // filling them with BindFacetViewHolder.
            _facetValuesRecyclerViewAdapter = _viewModel.FacetValueCells
                .GetRecyclerViewAdapter(CreateFacetViewHolder, BindFacetViewHolder);

            _recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);
            _recyclerView.SetLayoutManager(new LinearLayoutManager(Context));
            _recyclerView.SetAdapter(_facetValuesRecyclerViewAdapter);

            _clearFiltersButtonLayout = view.FindViewById<ViewGroup>(Resource.Id.clearButton);
            _clearFiltersButtonText = view.FindViewById<TextView>(Resource.Id.clearButtonText);
            _applyFiltersButton = view.FindViewById<Button>(Resource.Id.bottomButton);

            // The toolbar becomes the host activity's support action bar with an up arrow. This
            // requires the activity to be an AppCompatActivity.
            _toolbar = view.FindViewById<MaterialToolbar>(Resource.Id.toolbar);
            (Activity as AppCompatActivity).SetSupportActionBar(_toolbar);
            (Activity as AppCompatActivity).SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // Must run after every view field above is assigned, because SetBindings writes to all
            // of them.
            SetBindings();

            _toolbar.NavigationClick += HandleBackPressed;
            
            return view;
        }

        /// <summary>
        /// Detaching stops the view model from driving views that no longer exist. The next
        /// OnCreateView binds again from scratch.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();

            _bindings.DetachAll();
            _eventToCommandInfo.DetachAll();
        }

        /// <summary>
        /// The cast relies on CreateFacetViewHolder always creating a GenericFacetValueViewHolder.
        /// </summary>
        private void BindFacetViewHolder(RecyclerView.ViewHolder viewHolder, GenericFacetValueViewModel viewModel, int position)
        {
            var facetCell = viewHolder as GenericFacetValueViewHolder;
            facetCell.Bind(viewModel);
        }

        private RecyclerView.ViewHolder CreateFacetViewHolder(ViewGroup parent, int position)
        {
            var view = LayoutInflater.Inflate(Resource.Layout.cell_filter_facet_selected, parent, false);
            return new GenericFacetValueViewHolder(view);
        }

        /// <summary>
        /// Page texts are copied once, since only the view-state flags are bound. Each flag is
        /// bound so that a change runs its handler.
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

            // Each handler acts only when its flag becomes true. For example, Loading turning
            // false leaves the current child shown until another flag such as HasContent turns
            // true and swaps it.
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.Loading).WhenSourceChanges(HandleLoadingVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.Error).WhenSourceChanges(HandleErrorVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.HasContent).WhenSourceChanges(HandleFacetsVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.NoContent).WhenSourceChanges(HandleNoContentVisibilityChanged));

            _eventToCommandInfo.Add(_errorView.SetDetachableCommand(_viewModel.TryAgainCommand));
            _eventToCommandInfo.Add(_applyFiltersButton.SetDetachableCommand(_viewModel.ApplySelectedFacetsCommand));
            _eventToCommandInfo.Add(_clearFiltersButtonLayout.SetDetachableClickCommand(_viewModel.ClearSelectedFacetsCommand));
        }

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
        /// Dismissal is left to the parent, which must be a GenericFilterHomeFragment.
        /// </summary>
        private void HandleBackPressed(object sender, AndroidX.AppCompat.Widget.Toolbar.NavigationClickEventArgs e)
        {
            (ParentFragment as GenericFilterHomeFragment).DismissFacets();
        }
    }
}
