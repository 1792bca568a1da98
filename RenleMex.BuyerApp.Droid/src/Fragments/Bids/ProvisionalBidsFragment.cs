/*
 * Shows the buyer's provisional bids as a filterable list and switches one ViewAnimator between
 * loading, error, no-content and list children according to flags in the view model's ViewState.
 * The view model is created in OnCreate. OnCreateView builds the list adapter from
 * DisplayedProvisionalBidVehicleCells, wires bindings and commands, and registers for the filter
 * sheet's results, which OnFragmentResult hands back to the view model. OnStart calls
 * ViewWillAppear and makes the fragment the view model's navigation service until OnStop. Bindings
 * and command links are detached in OnDestroyView, so the next OnCreateView starts with a fresh
 * set.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.ProvisionalBids;
using RenleMex.BuyerApp.Core.Views.Navigation;
using RenleMex.BuyerApp.Droid.Activities;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using RenleMex.BuyerApp.Droid.ViewHolders.Bids;
using RenleMex.BuyerApp.Droid.Views;
using GalaSoft.MvvmLight.Helpers;
using System.Collections.Generic;

namespace RenleMex.BuyerApp.Droid.Fragments.Bids
{
    public class ProvisionalBidsFragment : NavigationChildFragment, ProvisionalBidsViewModel.INavigationService, IVehicleDetailsReportNavigationService, IVehicleNoteNavigationService, IFragmentResultListener
    {
        public static ProvisionalBidsFragment NewInstance() => new ProvisionalBidsFragment();

        private ViewAnimator _viewAnimator;
        private NoContentView _noContentView;
        private LoadingView _loadingView;
        private ErrorView _errorView;
        private TextView _understandingProvisionalsButton;

        private ActionBarFilterButton _filterButton;

        private List<Binding> _bindings = new();
        private List<EventToCommandInfo> _eventToCommandInfo = new();

        private ProvisionalBidsViewModel _viewModel;
        private ObservingPlainRecyclerViewAdapter<ProvisionalBidVehicleViewModel> _recyclerViewAdapter;

        /// <summary>
        /// Opens the report URI as a PDF from the hosting activity, which the cast expects to be an
        /// AppCompatActivity.
        /// </summary>
        public void NavigateToReport(VehicleDetailsReportViewInput vehicleDetailsReportViewInput) => (Activity as AppCompatActivity).OpenPdf(vehicleDetailsReportViewInput.ReportUri);
        /// <summary>
        /// The info dialog is shown on ParentFragmentManager, while the explanation sheet and the
        /// filter sheet below go on ChildFragmentManager.
        /// </summary>
        public void OpenProvisionalBidInfo() => ProvisionalBidInfoDialogFragment.NewInstance().Show(ParentFragmentManager, "ProvisionalBidInfoDialogFragment");
        public void NavigateToVehicleNote(VehicleNoteViewInput vehicleNotesViewInput) => VehicleNoteActivity.NavigateToVehicleNoteActivity(Activity, vehicleNotesViewInput);

        public void NavigateToUnderstandingProvisionalBids() => UnderstandingProvisionalsFragment.NewInstance().Show(ChildFragmentManager, "UnderstandingProvisionalsFragment");

        public void OnFilterTapped(ProvisionalBidsFilterViewModelInput input) => ProvisionalBidsFilterFragment.NewInstance(input).Show(ChildFragmentManager, "ProvisionalBidsFilterFragment");

        public void OnFragmentResult(string key, Bundle bundle)
        {
            // This key matches the one registered in OnCreateView and the tag used in
            // OnFilterTapped. Results under any other key are ignored.
            if (key == "ProvisionalBidsFilterFragment")
            {
                // The two checks run independently, so a bundle holding both keys first reports
                // the dismissal and then applies the filters.
                if (bundle.ContainsKey("isDismissed"))
                {
                    _viewModel.OnFiltersDismissed();
                }

                if (bundle.ContainsKey("selectedValues"))
                {
                    var filters = bundle.GetFromSerializedJson<List<string>>("selectedValues");
                    _viewModel.OnFiltersApplied(filters);
                }
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _viewModel = ViewModelProviders.Of(this).Get(DependencyLocator.Current.CreateProvisionalBidsViewModel);

            // The filter button is created once per fragment rather than once per view, so it
            // outlives view recreation. UpdateFilterButton places it into the toolbar later.
            _filterButton = new ActionBarFilterButton(Context);
            MenuId = Resource.Menu.provisional_bids_menu;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_provisional_bids, container, false);
            // The layout's root is itself the ViewAnimator whose children are the loading, error,
            // no-content and list views.
            _viewAnimator = view as ViewAnimator;
            _noContentView = view.FindViewById<NoContentView>(Resource.Id.noContentView);
            _loadingView = view.FindViewById<LoadingView>(Resource.Id.loadingView);
            _errorView = view.FindViewById<ErrorView>(Resource.Id.errorView);
            _understandingProvisionalsButton = view.FindViewById<TextView>(Resource.Id.understandingProvisionalsButton);

            var recyclerView = view.FindViewById<RecyclerView>(Resource.Id.provisionalBidsRecyclerView);
            recyclerView.SetLayoutManager(new LinearLayoutManager(Context));

            _recyclerViewAdapter = _viewModel.DisplayedProvisionalBidVehicleCells.GetRecyclerViewAdapter(CreateCellViewHolder, BindCellViewHolder);
            recyclerView.SetAdapter(_recyclerViewAdapter);
            recyclerView.AddItemDecoration(new TransparentVerticalItemDecoration());

            SetBindings();

            // Registered on the activity's fragment manager with this fragment as lifecycle owner,
            // so results are delivered only while the fragment is at least started. The listener
            // is dropped when the fragment is destroyed.
            Activity.SupportFragmentManager.SetFragmentResultListener("ProvisionalBidsFilterFragment", this, this);

            return view;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            // SetBindings runs again on the next OnCreateView. Without detaching here, the old
            // view's bindings and click links would keep firing alongside the new ones.
            _bindings.DetachAll();
            _eventToCommandInfo.DetachAll();
        }

        public override void OnStart()
        {
            base.OnStart();

            // ViewWillAppear runs on every start, so coming back from another screen triggers it
            // again.
            _viewModel.ViewWillAppear();
            _viewModel.NavigationService = this;
        }

        public override void OnStop()
        {
            base.OnStop();

            _viewModel.NavigationService = null;
        }

        public override void OnResume()
        {
            base.OnResume();
             
            // Runs on every resume, so the button title reflects the view model's current
            // FilterButtonTitle.
            UpdateFilterButton();
        }

        private void SetBindings()
        {
            Title = _viewModel.Title;
            _loadingView.Title = _viewModel.LoadingTitle;

            _noContentView.Text = _viewModel.NoContentMessage;
            _noContentView.SetTitle(_viewModel.NoContentTitle);
            _noContentView.SetImageResource(Resource.Drawable.no_content);

            _understandingProvisionalsButton.Text = _viewModel.UnderstandingProvisionalBids;

            // Each handler acts only when its own flag is true, so the flag that becomes true
            // picks the displayed child and flags turning false change nothing. For example, going
            // from Loading to HasContent leaves the Loading handler idle while the HasContent
            // handler shows provisionalBidsContainer.
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.NoContent).WhenSourceChanges(HandleNoProxyBidsBidsVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.Loading).WhenSourceChanges(HandleLoadingVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.Error).WhenSourceChanges(HandleErrorVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.HasContent).WhenSourceChanges(HandleProvisionalBidsListVisibilityChanged));

            _eventToCommandInfo.Add(_errorView.SetDetachableCommand(_viewModel.ErrorButtonTappedCommand));

            _eventToCommandInfo.Add(_filterButton.SetDetachableClickCommand(_viewModel.FilterTappedCommand));
            _eventToCommandInfo.Add(_understandingProvisionalsButton.SetDetachableClickCommand(_viewModel.UnderstandingProvisionalBidsTappedCommand));
        }

        private void BindCellViewHolder(RecyclerView.ViewHolder viewHolder, ProvisionalBidVehicleViewModel viewModel, int position) => (viewHolder as ProvisionalBidVehicleViewHolder).Bind(viewModel);

        private RecyclerView.ViewHolder CreateCellViewHolder(ViewGroup parent, int type) => new ProvisionalBidVehicleViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.cell_provisional_bid, parent, false));

        private void HandleErrorVisibilityChanged()
        {
            // The error image and texts are filled in only when the error child is about to be
            // shown, so they pick up the view model's current values each time.
            if (_viewModel.ViewState.Error)
            {
                _errorView.SetImage(Resource.Drawable.error_internet_connection);
                _errorView.TitleText = _viewModel.ErrorTitle;
                _errorView.MessageText = _viewModel.ErrorMessage;
                _errorView.ActionButtonText = _viewModel.ErrorButtonTitle;

                _viewAnimator.SetDisplayedChildById(Resource.Id.errorView);
            }
        }

        private void HandleProvisionalBidsListVisibilityChanged()
        {
            if (_viewModel.ViewState.HasContent)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.provisionalBidsContainer);
            }
        }

        private void HandleLoadingVisibilityChanged()
        {
            if (_viewModel.ViewState.Loading)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.loadingView);
            }
        }

        private void HandleNoProxyBidsBidsVisibilityChanged()
        {
            if (_viewModel.ViewState.NoContent)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.noContentView);
            }
        }

        private void UpdateFilterButton()
        {
            var filterButtonItem = NavigationParent.Toolbar.Menu.FindItem(Resource.Id.filter);
            // The action view is attached only once, and later resumes find it already set and
            // skip this step. If the menu has no filter item, only the title is updated.
            if (filterButtonItem != null && filterButtonItem.ActionView == null)
            {
                filterButtonItem.SetActionView(_filterButton);
            }

            _filterButton.Title = _viewModel.FilterButtonTitle;
        }
    }
}
