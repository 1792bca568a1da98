/*
 * Lists the user's saved searches and switches a ViewAnimator between loading, error, no-content
 * and list children based on the view model's single CurrentState. The view model is kept per
 * fragment by ViewModelProviders and is the fragment's navigation target only between OnStart and
 * OnStop, while its appear callbacks run on every resume. Rows are swipeable cells that share one
 * lifecycle listener, so the list's scroll handler can close whichever cell is open. A tapped row
 * is passed to ItemTappedCommand, and delete failures appear in a sliding snackbar driven by
 * ShouldDisplayErrorSnackbar.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.Data;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Core.Views.Navigation;
using static RenleMex.BuyerApp.Core.Views.ViewState;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using RenleMex.BuyerApp.Droid.ViewHolders.Search;
using RenleMex.BuyerApp.Droid.Views;
using GalaSoft.MvvmLight.Helpers;
using RenleMex.BuyerApp.Core;
using Binding = GalaSoft.MvvmLight.Helpers.Binding;

namespace RenleMex.BuyerApp.Droid.Fragments.Search
{
    public class SavedSearchesFragment : Fragment, SavedSearchesViewModel.INavigationService, ISearchResultsNavigationService
    {
        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();
        private ViewAnimator _viewAnimator;
        private NewDesignErrorView _errorView;
        private LoadingView _loadingView;
        private SlidingViewContainer _errorSlidingContainer;
        private ActionableNoContentView _noContentView;
        private SnackbarView _deleteErrorSnackbarView;
        private SavedSearchesViewModel _viewModel;
        private ObservingPlainRecyclerViewAdapter<SavedSearchCellViewModel> _recyclerViewAdapter;
        private AndroidX.RecyclerView.Widget.RecyclerView _recyclerView;
        /// <summary>
        /// One listener is shared by every cell holder and tracks the cell that is currently open.
        /// It is a field, so it lives as long as the fragment instance, across view recreation.
        /// </summary>
        private ISwipeableCellLifecycleListener _swipeableCellLifecycleListener = new SwipeableCellLifecycleListener();

        public static SavedSearchesFragment NewInstance()
        {
            return new SavedSearchesFragment();
        }

        /// <summary>
        /// Requires the parent fragment to implement IFacetedSearchContainer.
        /// </summary>
        public void NavigateToSearchTab()
        {
            (ParentFragment as IFacetedSearchContainer).OpenFacetedSearch();
        }

        public void NavigateToSearchResults(SearchResultsInput input)
        {
            // If no navigation root fragment is found, nothing is presented.
            var navigationFragment = this.FindNavigationRootFragment();

            if (navigationFragment != null)
            {
                var fragment = SearchResultsFragment.NewInstance(input);
                navigationFragment?.NavigationParent.PresentFragment(fragment);
            }
        }

        /// <summary>
        /// Only the row at adapter position 0 is animated, and only when its holder is currently
        /// laid out; otherwise the call does nothing.
        /// </summary>
        public void ShowSwipeAnimation()
        {
            (_recyclerView.FindViewHolderForAdapterPosition(0) as
                SavedSearchCellViewHolder)?.AnimateTranslation();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Returns the view model already held for this fragment if one exists, so saved-search
            // state survives recreation.
            _viewModel =
                ViewModelProviders.Of(this).Get(DependencyLocator.Current.CreateSavedSearchesViewModel);
        }

        public override void OnStart()
        {
            base.OnStart();

            // The appear callbacks are in OnResume rather than here, so they also run when the
            // screen resumes without being stopped.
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

            // ViewWillAppear then ViewDidAppear run on every resume.
            _viewModel?.ViewWillAppear();
            _viewModel?.ViewDidAppear();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_saved_searches, container, false);
            // The layout's root view is itself the ViewAnimator whose children the state handler
            // switches.
            _viewAnimator = view as ViewAnimator;
            _loadingView = view.FindViewById<LoadingView>(Resource.Id.loadingIndicator);
            _errorView = view.FindViewById<NewDesignErrorView>(Resource.Id.errorView);
            _noContentView = view.FindViewById<ActionableNoContentView>(Resource.Id.noContentView);
            _errorSlidingContainer = view.FindViewById<SlidingViewContainer>(Resource.Id.errorSlidingContainer);
            _deleteErrorSnackbarView = view.FindViewById<SnackbarView>(Resource.Id.deleteErrorSnackbarView);

            _recyclerViewAdapter = _viewModel.SavedSearches.GetRecyclerViewAdapter(
                CreateCellViewHolder,
                BindCellViewHolder);

            _recyclerView = view.FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.savedSearchRecyclerView);

            _recyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            _recyclerView.SetAdapter(_recyclerViewAdapter);
            // Any scroll callback closes the open swiped cell with animation, so a revealed row
            // does not stay open while the list moves.
            _recyclerView.AddOnScrollListener(new OnScrollListener(
                dy =>
                {
                    _swipeableCellLifecycleListener.CurrentlyOpenCell?.Close(animated: true);
                }));

            SetBindings();
            ApplyTheme();
            return view;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            _bindings.DetachAll();
            _eventToCommandInfo.DetachAll();

            // Disposed because a new adapter is built on the next OnCreateView.
            _recyclerViewAdapter.SafeDispose();
        }

        private void SetBindings()
        {
            _loadingView.ApplyNewDesignSystemTheme();
            _loadingView.SetBackgroundColor(Resource.Color.regular_white);

            _errorView.SetImage(Resource.Drawable.img_error);
            _errorView.SetBackgroundColor(Resource.Color.regular_white);
            _errorView.SetSecondaryButtonVisibility(false);
            _errorView.PrimaryButtonText = _viewModel.ErrorButtonTitle;

            // One binding on CurrentState drives all four children through HandleViewStateChanged.
            _bindings.Add(this.SetBinding(
                    () => _viewModel.ViewState.CurrentState)
                .WhenSourceChanges(HandleViewStateChanged));
            _bindings.Add(
                this.SetBinding(
                    () => _viewModel.LoadingText,
                    () => _loadingView.Title));
            _bindings.Add(
                this.SetBinding(
                    () => _viewModel.NoSavedSearchesTitle,
                    () => _noContentView.Title));
            _bindings.Add(
                this.SetBinding(
                    () => _viewModel.NoSavedSearchesDetails,
                    () => _noContentView.Message));
            _bindings.Add(
                this.SetBinding(
                    () => _viewModel.NoSavedSearchesButtonTitle,
                    () => _noContentView.ActionButtonText));
            // Unlike a two-way binding into the view model, a selection change here runs
            // ItemTappedCommand with the selected item through OnItemTapped.
            _bindings.Add(this.SetBinding(
                    () => _recyclerViewAdapter.SelectedItem)
                        .WhenSourceChanges(OnItemTapped));
            _bindings.Add(
                this.SetBinding(
                        () => _viewModel.ShouldDisplayErrorSnackbar)
                        .WhenSourceChanges(HandleErrorSnackbarVisibility));

            // The no-content button runs SearchVehiclesCommand, and the error view's primary
            // button reloads the list.
            _eventToCommandInfo.Add(_noContentView.SetDetachableButtonCommand(_viewModel.SearchVehiclesCommand));
            _eventToCommandInfo.Add(_errorView.SetPrimaryDetachableCommand(_viewModel.RetryLoadingSavedSearchesCommand));
        }

        private void HandleErrorSnackbarVisibility()
        {
            // The message and icon are set before the container is shown, so the snackbar opens
            // with the current text.
            if (_viewModel.ShouldDisplayErrorSnackbar)
            {
                _deleteErrorSnackbarView.Message = _viewModel.DeleteErrorMessage;
                _deleteErrorSnackbarView.SetIconResource(Resource.Drawable.ic_danger);
                _errorSlidingContainer.ShowAnimated(false);
            }
            else
            {
                _errorSlidingContainer.HideAnimated(false);
            }
        }

        private void OnItemTapped()
        {
            // Runs for each change of SelectedItem, including when the adapter sets it to null.
            _viewModel.ItemTappedCommand.Execute(_recyclerViewAdapter.SelectedItem);
        }

        private void BindCellViewHolder(
            RecyclerView.ViewHolder viewHolder,
            SavedSearchCellViewModel viewModel,
            int position)
        {
            (viewHolder as SavedSearchCellViewHolder)?.Bind(viewModel);
        }

        private RecyclerView.ViewHolder CreateCellViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.row_saved_searches, parent, false);
            // Each holder gets the shared listener so that opening one cell is recorded where the
            // scroll handler can close it.
            return new SavedSearchCellViewHolder(view, _swipeableCellLifecycleListener);
        }

        /// <summary>
        /// A state other than these four leaves the displayed child unchanged. The ids must match
        /// the children of fragment_saved_searches.
        /// </summary>
        private void HandleViewStateChanged()
        {
            if (_viewModel.ViewState.CurrentState == State.Loading)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.loadingIndicator);
            }
            else if (_viewModel.ViewState.CurrentState == State.Error)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.errorView);
            }
            else if (_viewModel.ViewState.CurrentState == State.NoContent)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.noContentView);
            }
            else if (_viewModel.ViewState.CurrentState == State.Content)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.savedSearchRecyclerView);
            }
        }

        /// <summary>
        /// Called once per view creation, after SetBindings.
        /// </summary>
        private void ApplyTheme()
        {
            _noContentView.SetImageResource(Resource.Drawable.ic_empty);
        }
    }
}
