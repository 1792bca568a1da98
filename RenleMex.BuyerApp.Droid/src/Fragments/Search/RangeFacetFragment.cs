/*
 * Shows a range facet's values in a RecyclerView and switches a ViewAnimator between loading,
 * empty, error and list children as the view model's ViewState flags change. The view model is
 * kept per fragment by ViewModelProviders, and its Input is read from the serialized arguments
 * only while still null, so ViewDidLoad runs once per view model even when the fragment is
 * recreated. The fragment is the view model's navigation service only between OnStart and OnStop.
 * Results travel through the activity's fragment manager: it listens for
 * SingleSelectFacetFragment's result and forwards the chosen value to the view model, and it posts
 * its own SelectedFacet before popping itself.
 */
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Lifecycle;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.Data;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using RenleMex.BuyerApp.Core.Views.Navigation;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using RenleMex.BuyerApp.Droid.ViewHolders.Search;
using RenleMex.BuyerApp.Droid.Views;
using GalaSoft.MvvmLight.Helpers;
using RenleMex.BuyerApp.Core;
using AndroidX.Fragment.App;

namespace RenleMex.BuyerApp.Droid.Fragments.Search
{
    public class RangeFacetFragment
        : NavigationChildFragment, RangeFacetViewModel.INavigationService, ISingleSelectFacetNavigationService, IFragmentResultListener
    {
        /// <summary>
        /// Key under which NewInstance stores the serialized input and OnCreate reads it back.
        /// </summary>
        private const string ViewInputKey = nameof(RangeFacetInput);

        /// <summary>
        /// This key and ContentIdKey name the entries read from SingleSelectFacetFragment's result
        /// bundle, so they must match what that fragment writes.
        /// </summary>
        private const string ExtrasKey = "extras";
        private const string ContentIdKey = "contentId";
        /// <summary>
        /// Bindings are collected here and in _eventToCommandInfo so OnDestroyView can detach all
        /// of them together.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();
        private RangeFacetViewModel _viewModel;
        private NoContentView _emptyView;
        private LoadingView _loadingView;
        private NewDesignErrorView _errorView;
        private ViewAnimator _rootView;
        private Button _applyButton;
        private TextView _resetButton;
        /// <summary>
        /// Rebuilt in every OnCreateView and disposed in OnDestroyView.
        /// </summary>
        private ObservingPlainRecyclerViewAdapter<RangeFacetValueCellViewModel> _recyclerViewAdapter;

        /// <summary>
        /// The input is stored as JSON in the arguments, which the framework keeps when it
        /// recreates the fragment, so OnCreate can read it back.
        /// </summary>
        public static RangeFacetFragment NewInstance(RangeFacetInput rangeFacetInput)
        {
            var fragment = new RangeFacetFragment();
            var args = new Bundle();

            args.PutAsSerializedJson(ViewInputKey, rangeFacetInput);
            fragment.Arguments = args;
            return fragment;
        }

        /// <summary>
        /// The result is posted before the screen is popped. The listener registered on the
        /// activity's fragment manager receives the bundle under the key
        /// nameof(RangeFacetFragment), so that key and the SelectedFacet key must match what the
        /// caller reads.
        /// </summary>
        public void DismissScreenWithSelectedFacet(SelectedFacet selectedFacet)
        {
            var resultData = new Bundle();

            resultData.PutAsSerializedJson(nameof(SelectedFacet), selectedFacet);

            Activity.SupportFragmentManager.SetFragmentResult(nameof(RangeFacetFragment), resultData);
            // Popped last: a popped fragment has no activity.
            NavigationParent.Pop();
        }

        /// <summary>
        /// The chosen value comes back through OnFragmentResult.
        /// </summary>
        public void NavigateToFacet(SingleSelectFacetInput input)
        {
            var fragment = SingleSelectFacetFragment.NewInstance(input);
            NavigationParent.PresentFragment(fragment);
        }

        public void OnFragmentResult(string requestKey, Bundle bundle)
        {
            // Only results under SingleSelectFacetFragment's key are handled, and any other
            // request key is ignored.
            if (requestKey == nameof(SingleSelectFacetFragment))
            {
                var contentId = bundle.GetString(ContentIdKey);
                var extras = bundle.GetFromSerializedJson<IReadOnlyDictionary<string, string>>(ExtrasKey);
                _viewModel.OnValueSelected(contentId, extras);
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Get returns the view model already held for this fragment if there is one, so the
            // factory runs only the first time.
            _viewModel = ViewModelProviders.Of(this).Get(DependencyLocator.Current.CreateRangeFacetViewModel);

            // A null Input marks a new view model. A retained one already has its Input and has
            // already loaded, so the guard keeps ViewDidLoad from running twice. Input must be set
            // before ViewDidLoad.
            if (_viewModel.Input == null)
            {
                _viewModel.Input = Arguments.GetFromSerializedJson<RangeFacetInput>(ViewInputKey);
                _viewModel.ViewDidLoad();
            }
        }

        public override void OnStart()
        {
            base.OnStart();

            // Set before ViewWillAppear so any navigation requested during that call reaches this
            // fragment.
            _viewModel.NavigationService = this;
            _viewModel.ViewWillAppear();
        }

        public override void OnStop()
        {
            base.OnStop();

            // Cleared so the view model cannot navigate while the screen is stopped.
            _viewModel.NavigationService = null;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_range_facet, container, false);

            NavigationBarTextColorResource = Resource.Color.light_slate;
            NavigationBarIconColorResource = Resource.Color.light_slate;

            _rootView = view.FindViewById<ViewAnimator>(Resource.Id.rootView);
            _applyButton = view.FindViewById<Button>(Resource.Id.applyButton);
            _resetButton = view.FindViewById<TextView>(Resource.Id.resetButton);

            var recyclerView = view.FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.recyclerView);

            recyclerView.AddItemDecoration(new TransparentVerticalItemDecoration());

            // The adapter observes FacetValues, so changes to that collection reach the list.
            _recyclerViewAdapter = _viewModel.FacetValues.GetRecyclerViewAdapter(
                CreateCellViewHolder,
                BindCellViewHolder);

            // Read once per view creation; a later change to ShouldDisplayFooter neither adds nor
            // removes the footer until the view is rebuilt.
            if (_viewModel.ShouldDisplayFooter)
            {
                _recyclerViewAdapter.CreateFooterDelegate = CreateFooterViewHolder;
                _recyclerViewAdapter.BindFooterDelegate = BindFooterViewHolder;
            }

            recyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            recyclerView.SetAdapter(_recyclerViewAdapter);

            _emptyView = view.FindViewById<NoContentView>(Resource.Id.emptyListIndicator);
            _loadingView = view.FindViewById<LoadingView>(Resource.Id.loadingIndicator);
            _errorView = view.FindViewById<NewDesignErrorView>(Resource.Id.errorView);

            SetBindings();
            ApplyTheme();

            // The fragment is also the lifecycle owner, so AndroidX delivers the result only while
            // this fragment is at least started. Registering the same key again on a later
            // OnCreateView replaces the earlier listener.
            Activity.SupportFragmentManager.SetFragmentResultListener(nameof(SingleSelectFacetFragment), this, this);

            return view;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            // Bindings are detached before the adapter is disposed, so no binding reads the
            // adapter after it is gone.
            _bindings.DetachAll();
            _eventToCommandInfo.DetachAll();

            _recyclerViewAdapter.SafeDispose();
        }

        private void SetBindings()
        {
            _emptyView.ApplyNewDesignSystemTheme();
            _emptyView.SetBackgroundColor(Resource.Color.regular_white);

            _loadingView.ApplyNewDesignSystemTheme();
            _loadingView.SetBackgroundColor(Resource.Color.regular_white);

            _errorView.SetBackgroundColor(Resource.Color.regular_white);
            _errorView.SetSecondaryButtonVisibility(false);
            // Static texts are copied once, because they are not bound and so are not updated
            // later.
            _errorView.PrimaryButtonText = _viewModel.RetryButtonText;

            _applyButton.Text = _viewModel.DoneButtonTitle;
            _resetButton.Text = _viewModel.ResetButtonTitle;

            // Each ViewState flag has its own binding, and its handler acts only when the flag is
            // true. The displayed child therefore follows whichever flag last turned true, and a
            // flag turning false leaves the animator unchanged.
            _bindings.Add(this.SetBinding(
                () => _viewModel.ViewState.Loading)
                .WhenSourceChanges(HandleLoadingVisibilityChanged));

            _bindings.Add(this.SetBinding(
                () => _viewModel.ViewState.NoContent)
                .WhenSourceChanges(HandleEmptyListVisibilityChanged));

            _bindings.Add(this.SetBinding(
                () => _viewModel.ViewState.HasContent)
                .WhenSourceChanges(HandleFacetValuesListVisibilityChanged));

            _bindings.Add(this.SetBinding(
                () => _viewModel.ViewState.Error)
                .WhenSourceChanges(HandleErrorVisibilityChanged));

            _bindings.Add(this.SetBinding(
                () => _viewModel.Title,
                () => Title));

            // Source is the adapter and target is the view model, so a tapped row is pushed into
            // _viewModel.SelectedItem.
            _bindings.Add(this.SetBinding(
                () => _recyclerViewAdapter.SelectedItem,
                () => _viewModel.SelectedItem));

            _bindings.Add(this.SetBinding(
                () => _viewModel.NoFiltersFoundText,
                () => _emptyView.Text));

            _bindings.Add(this.SetBinding(
                () => _viewModel.LoadingText,
                () => _loadingView.Title));

            // Apply runs DoneTappedCommand, Reset runs ClearFacetsCommand, and the error view's
            // primary button retries the load. All three are detached in OnDestroyView.
            _eventToCommandInfo.Add(_applyButton.SetDetachableCommand(_viewModel.DoneTappedCommand));
            _eventToCommandInfo.Add(_resetButton.SetDetachableClickCommand(_viewModel.ClearFacetsCommand));
            _eventToCommandInfo.Add(_errorView.SetPrimaryDetachableCommand(_viewModel.RetryLoadingFacetValuesCommand));
        }

        private RecyclerView.ViewHolder CreateCellViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.row_range_facet_value, parent, false);
            return new RangeFacetValueCellViewHolder(view);
        }

        /// <summary>
        /// The as cast with ?. skips any holder that is not a value cell instead of throwing.
        /// </summary>
        private void BindCellViewHolder(RecyclerView.ViewHolder viewHolder, RangeFacetValueCellViewModel viewModel, int position)
        {
            (viewHolder as RangeFacetValueCellViewHolder)?.Bind(viewModel);
        }

        /// <summary>
        /// The footer is bound to the whole screen view model, not to a single value cell.
        /// </summary>
        private RecyclerView.ViewHolder CreateFooterViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.row_range_input, parent, false);
            return new RangeFacetFooterViewHolder(view);
        }

        private void BindFooterViewHolder(RecyclerView.ViewHolder viewHolder)
        {
            (viewHolder as RangeFacetFooterViewHolder)?.Bind(_viewModel);
        }

        /// <summary>
        /// This handler and the three below it switch the animator by child id, so the ids must
        /// match the children in fragment_range_facet.
        /// </summary>
        private void HandleLoadingVisibilityChanged()
        {
            if (_viewModel.ViewState.Loading)
            {
                _rootView.SetDisplayedChildById(Resource.Id.loadingIndicator);
            }
        }

        private void HandleEmptyListVisibilityChanged()
        {
            if (_viewModel.ViewState.NoContent)
            {
                _rootView.SetDisplayedChildById(Resource.Id.emptyListIndicator);
            }
        }

        private void HandleFacetValuesListVisibilityChanged()
        {
            if (_viewModel.ViewState.HasContent)
            {
                _rootView.SetDisplayedChildById(Resource.Id.recyclerView);
            }
        }

        private void HandleErrorVisibilityChanged()
        {
            if (_viewModel.ViewState.Error)
            {
                _rootView.SetDisplayedChildById(Resource.Id.errorView);
            }
        }

        /// <summary>
        /// Called after SetBindings, once per view creation.
        /// </summary>
        private void ApplyTheme()
        {
            _emptyView.SetImageResource(Resource.Drawable.ic_empty);
        }
    }
}
