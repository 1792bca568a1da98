/*
 * Runs the vehicle search screen, with a search field, an error label and a focus overlay bound to
 * a view model, and a tabbed search child fragment below them. The view model is obtained in
 * OnCreate and uses this fragment for navigation only between OnStart and OnStop, presenting
 * results and details screens through the navigation parent. Bindings and command links are made
 * in OnCreateView and detached in OnDestroyView.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using RenleMex.BuyerApp.Core.Views.Navigation;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Fragments.Search;
using RenleMex.BuyerApp.Droid.Fragments.VehicleDetails;
using RenleMex.BuyerApp.Droid.Helpers;
using RenleMex.BuyerApp.Droid.Views;
using AndroidX.Fragment.App;
using RenleMex.BuyerApp.Core.Helpers;
using BindingConverters = RenleMex.BuyerApp.Core.Helpers.BindingConverters;
using RenleMex.BuyerApp.Core.Data;
using System.Diagnostics;

namespace RenleMex.BuyerApp.Droid.Fragments
{
    public class SearchVehicleFragment : NavigationChildFragment,
        SearchVehicleViewModel.INavigationService,
        IVehicleDetailsNavigationService,
        ISearchResultsNavigationService,
        Search.IFacetSelectedListener
    {
        /// <summary>
        /// Filled by SetBindings in OnCreateView and detached in OnDestroyView, so each view
        /// instance gets its own set.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        private SearchVehicleViewModel _viewModel;
        private SearchVehicleView _searchVehicleView;
        private TextView _errorTextView;
        private View _searchOverlay;

        /// <summary>
        /// Looked up by tag on each access, using the same tag as when the child is added in
        /// OnCreateView, so the result is null until that child exists.
        /// </summary>
        private TabbedSearchFragment TabbedSearchFragment =>
            ChildFragmentManager.FindFragmentByTag("TabbedSearchFragment") as TabbedSearchFragment;

        // Factory.

        public static SearchVehicleFragment NewInstance()
        {
            return new SearchVehicleFragment();
        }

        // SearchVehicleViewModel.INavigationService.

        public void NavigateToOldVehicleDetails(VehicleDetailsViewInput vehicleDetailsViewInput)
        {

        }
        public void NavigateToVehicleDetails(VehicleDetailsViewInput vehicleDetailsViewInput)
        {
            var vehicleDetailsFragment = VehicleDetailsFragment.NewInstance(vehicleDetailsViewInput);
            NavigationParent.PresentFragment(vehicleDetailsFragment);
        }

        public void NavigateToSearchResults(SearchResultsInput input)
        {
            var fragment = SearchResultsFragment.NewInstance(input);
            NavigationParent.PresentFragment(fragment);
        }

        /// <summary>
        /// Pops the top screen before handing the facet to the tabbed child, and the
        /// null-conditional skips the hand-off when that child cannot be found.
        /// </summary>
        public void DonePressedWithSelectedFacet(SelectedFacet selectedFacet)
        {
            NavigationParent.Pop();
            TabbedSearchFragment?.OnFacetSelectionFinished(selectedFacet);
        }

        public void OpenFacetedSearch()
        {
            TabbedSearchFragment.OpenFacetedSearch();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            ShouldHideNavigationBar = true;

            // The view model comes from the provider scoped to this fragment, with the locator's
            // factory method passed in for creating it.
            _viewModel = ViewModelProviders
                .Of(this)
                .Get(DependencyLocator.Current.CreateSearchVehicleViewModel);
        }

        public override void OnStart()
        {
            base.OnStart();

            // Set here and cleared in OnStop, so the view model navigates through this fragment
            // only while it is started.
            _viewModel.NavigationService = this;
        }

        public override void OnStop()
        {
            base.OnStop();

            _viewModel.NavigationService = null;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_search_vehicle, container, attachToRoot: false);

            _searchVehicleView = view.FindViewById<SearchVehicleView>(Resource.Id.SearchVehicleView);
            _searchOverlay = view.FindViewById(Resource.Id.SearchOverlay);
            _errorTextView = view.FindViewById<TextView>(Resource.Id.ErrorTextView);

            // The child may already exist, for example when the fragment manager restores it, so
            // one is added only when none is found; CommitNow makes it findable by tag right away.
            if (TabbedSearchFragment == null)
            {
                ChildFragmentManager.BeginTransaction()
                    .Replace(Resource.Id.FragmentsContainer, new TabbedSearchFragment(), "TabbedSearchFragment")
                    .CommitNow();
            }

            SetBindings();
            return view;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            _bindings.DetachAll();
            _eventToCommandInfo.DetachAll();
        }

        private void SetBindings()
        {
            _bindings.Add(this.SetBinding(() => _viewModel.SearchBarText, () => _searchVehicleView.EditText.Text, BindingMode.TwoWay));
            _bindings.Add(this.SetBinding(() => _viewModel.PlaceholderText, () => _searchVehicleView.Placeholder));
            _bindings.Add(this.SetBinding(() => _viewModel.IsSearchFieldFocused, () => _searchVehicleView.IsEditTextFocused, BindingMode.TwoWay));
            // A second binding on the same property reacts to its changes by showing the overlay
            // and hiding the keyboard.
            _bindings.Add(this.SetBinding(() => _viewModel.IsSearchFieldFocused).WhenSourceChanges(EditTextFocusChanged));
            // The search view is disabled while a connection is in progress.
            _bindings.Add(this.SetBinding(() => _viewModel.ConnectionInProgress, () => _searchVehicleView.Enabled)
                .ConvertSourceToTarget(BindingConverters.BooleanNegationConverter));
            _bindings.Add(this.SetBinding(() => _viewModel.ErrorMessage).WhenSourceChanges(HandleErrorMessageVisibility));

            // The view's DoneButtonPressed event runs SearchCommand and a click on the overlay
            // runs FocusOverlayTappedCommand, and both links are kept so they can be detached.
            _eventToCommandInfo.Add(_searchVehicleView.SetDetachableCommand(_viewModel.SearchCommand, nameof(_searchVehicleView.DoneButtonPressed)));
            _eventToCommandInfo.Add(_searchOverlay.SetDetachableClickCommand(_viewModel.FocusOverlayTappedCommand));
        }

        private void EditTextFocusChanged()
        {
            var editTextIsFocused = _viewModel.IsSearchFieldFocused;
            // The overlay is shown only while the field is focused, and losing focus also closes
            // the soft keyboard for the field's window.
            _searchOverlay.Visibility = editTextIsFocused ? ViewStates.Visible : ViewStates.Gone;
            if (!editTextIsFocused)
            {
                // Hide keyboard
                var imm = (Android.Views.InputMethods.InputMethodManager)Activity.GetSystemService(Android.Content.Context.InputMethodService);
                imm.HideSoftInputFromWindow(_searchVehicleView.EditText.WindowToken, 0);
            }
        }

        private void HandleErrorMessageVisibility()
        {
            // A null or empty message hides the label and clears the view's error state, and the
            // text is assigned either way.
            var hasError = !String.IsNullOrEmpty(_viewModel.ErrorMessage);

            _searchVehicleView.HasError = hasError;
            _errorTextView.Visibility = hasError ? ViewStates.Visible : ViewStates.Gone;
            _errorTextView.Text = _viewModel.ErrorMessage;
        }
    }
}
