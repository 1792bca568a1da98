/*
 * Shows a paged list of purchases with a count header, a loading footer, filter chips, a
 * payment-unavailable banner and separate loading, error and empty states. OnCreate gets the view
 * model, restores the sort/filter state from the saved bundle before ViewDidLoad, and
 * OnSaveInstanceState writes that state back as JSON. OnCreateView builds a recycler adapter over
 * the view model's PurchaseCells, wires header and footer delegates, sets up bindings and command
 * links, and registers for filter-sheet results. The view model drives navigation through this
 * fragment only between OnStart and OnStop. Binding the last cell asks the view model for the next
 * page.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Filters;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using BindingConverters = RenleMex.BuyerApp.Droid.Helpers.BindingConverters;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using RenleMex.BuyerApp.Droid.Views;
using GalaSoft.MvvmLight.Helpers;
using Android.Content;
using Android.Net;
using RenleMex.BuyerApp.Core.Views.Navigation;
using RenleMex.BuyerApp.Droid.ViewHolders.RalteMex;
using AndroidX.Lifecycle;
using RenleMex.BuyerApp.Droid.ViewHolders.Search;
using Google.Android.Material.BottomSheet;
using AndroidX.Transitions;

namespace RenleMex.BuyerApp.Droid.Fragments.RalteMex
{
    public class PurchasesFragment : NavigationChildFragment, PurchasesViewModel.INavigationService, IFragmentResultListener
    {
        /// <summary>
        /// Bundle key under which the sort/filter state is stored as serialized JSON across
        /// recreation.
        /// </summary>
        private const string SortFilterStateBundleKey = "SortFilterState";
        private const string DateRangeKey = "dateRange";

        /// <summary>
        /// Bindings and command links made in SetBindings. Both lists are detached in OnDestroyView
        /// so a destroyed view is no longer updated by the view model.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        private PurchasesViewModel _viewModel;

        private ViewAnimator _viewAnimator;
        private LoadingView _loadingView;
        private ErrorView _errorView;
        private NoContentView _noContentView;
        private ActionBarFilterButton _filterButton;
        private FilterChipsView _filterChipsView;
        private LinearLayout _purchasesLayout;
        private ServicesUnavailableBannerView _paymentUnavailableBanner;
        /// <summary>
        /// A single footer holder is created per view. CreateFooter hands back this same instance,
        /// so the bindings and retry command set in SetBindings stay on the footer that is shown.
        /// </summary>
        private LoadingMoreFooterViewHolder _footerViewHolder;

        private RecyclerView _purchasesRecyclerView;
        private ObservingPlainRecyclerViewAdapter<PurchaseCellViewModel> _recyclerViewAdapter;

        public static PurchasesFragment NewInstance() => new PurchasesFragment();

		/// <summary>
		/// Handles results registered under "GenericFilterHomeFragment" in OnCreateView. The two
		/// bundle keys are checked separately, so a bundle holding both reports the dismissal first
		/// and then applies the filters.
		/// </summary>
		public void OnFragmentResult(string requestKey, Bundle bundle)
		{
			if (requestKey == "GenericFilterHomeFragment")
			{
				if (bundle.ContainsKey("isDismissed"))
				{
					_viewModel.OnFiltersDismissed();
				}

				if (bundle.ContainsKey("filters"))
				{
                    // Filters arrive as JSON for a map from filter name to its selected values.
                    // The sort option and date range come as plain strings.
                    var filters = bundle.GetFromSerializedJson<Dictionary<string, List<string>>>("filters");
                    var sortOption = bundle.GetString("sortOption");
                    var dateRange = bundle.GetString("selectedDateRange");
                    _viewModel.OnFiltersApplied(filters,sortOption,dateRange);
                }
			}
        }

        public void NavigateToFilters(PurchasesFilterViewModel.PurchasesFilterInput input)
        {
            // Opens the filter sheet. Its choices come back through OnFragmentResult instead of a
            // direct callback.
            GenericFilterHomeFragment.NewInstance(input)
                    .Show(ParentFragmentManager, nameof(GenericFilterHomeFragment));
        }

        public void NavigateToPurchaseDetails(PurchaseDetailsViewInput purchaseDetailsViewInput)
        {
            var fragment = PurchaseDetailsFragment.NewInstance(purchaseDetailsViewInput);
            NavigationParent.PresentFragment(fragment);
        }

        public void NavigateToPostSaleVehicleDetails(VehicleDetailsViewInput input)
        {
            var fragment = VehicleDetails.VehicleDetailsFragment.NewInstance(input);

            NavigationParent.PresentFragment(fragment);
        }

        public void NavigateToEmail()
        {
            // Builds a mailto URI from the view model's CAS error address.
            var intent = new Intent(Intent.ActionSendto, Android.Net.Uri.Parse("mailto:" + _viewModel.CasErrorEmail));
            // Starting an intent that no app can handle would throw. Without a matching app,
            // nothing happens.
            if (Activity.CanResolveActivity(intent))
            {
                Activity.StartActivity(intent);
            }
        }

        public void NavigateToInvoiceDetails(InvoiceDetailsViewModel.Input input)
        {
            // Invoice details open as a dialog on the child fragment manager rather than being
            // pushed onto the navigation parent.
            InvoiceDetailsFragment.NewInstance(input)
                .Show(ChildFragmentManager, nameof(InvoiceDetailsFragment));
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _viewModel = ViewModelProviders.Of(this)
                .Get<PurchasesViewModel>(DependencyLocator.Current.CreatePurchasesViewModel);
            // The saved state is restored before ViewDidLoad, so the first load after recreation
            // uses the restored sort and filters.
            if (savedInstanceState is not null)
            {
                var state = savedInstanceState.GetFromSerializedJson<GenericSortFilterState>(SortFilterStateBundleKey);
                _viewModel.SetupWithState(state);
            }
            _viewModel.ViewDidLoad();
            // Selects the menu that holds the search_filter item, which UpdateFilterButton later
            // fills with the filter button.
            MenuId = Resource.Menu.search_menu;
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            var state = _viewModel.GetCurrentState();
            outState.PutAsSerializedJson(SortFilterStateBundleKey, state);
        }

        public override void OnStart()
        {
            base.OnStart();

            _viewModel.NavigationService = this;
            // Runs on every start, not only the first, so the view model can refresh each time the
            // screen returns.
            _viewModel.ViewWillAppear();
        }

        public override void OnStop()
        {
            base.OnStop();

            _viewModel.NavigationService = null;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Runs on each resume. It attaches the filter button to the toolbar item when needed
            // and refreshes its title from the view model.
            UpdateFilterButton();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_raltemex_purchases, container, false);

            _viewAnimator = view.FindViewById<ViewAnimator>(Resource.Id.big_content_view_animator);
            _loadingView = view.FindViewById<LoadingView>(Resource.Id.loading_raltemex_purchases);
            _errorView = view.FindViewById<ErrorView>(Resource.Id.error_raltemex_purchases);
            _noContentView = view.FindViewById<NoContentView>(Resource.Id.no_content_raltemex_purchases);
            _paymentUnavailableBanner = view.FindViewById<ServicesUnavailableBannerView>(Resource.Id.paymentUnavailableBanner);
            _purchasesLayout = view.FindViewById<LinearLayout>(Resource.Id.ralteMex_purchases_layout);
            // The filter button is built in code, not found in the layout. UpdateFilterButton
            // places it as the toolbar item's action view.
            _filterButton = new ActionBarFilterButton(Context);
            _filterChipsView = view.FindViewById<FilterChipsView>(Resource.Id.ralteMexFilterChips);
            _purchasesRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.raltemex_purchases_list);
            _purchasesRecyclerView.SetLayoutManager(new LinearLayoutManager(Context));
            // The recycler is passed as parent only for layout params (attach is false); the
            // adapter adds the footer through CreateFooter.
            var footerView = LayoutInflater.Inflate(Resource.Layout.cell_loading_more_pagination, _purchasesRecyclerView, false);
            _footerViewHolder = new LoadingMoreFooterViewHolder(footerView);
            _footerViewHolder.ViewBackground = null;
            // The adapter is built from the view model's cell collection, with create and bind
            // callbacks for cells; header and footer delegates are added after.
            _recyclerViewAdapter = _viewModel.PurchaseCells.GetRecyclerViewAdapter(CreateCellViewHolder, BindCellViewHolder);
            _purchasesRecyclerView.SetAdapter(_recyclerViewAdapter);

            _purchasesRecyclerView.AddItemDecoration(new TransparentVerticalItemDecoration());

            SetupHeader();

            SetBindings();

            // Passing this fragment as the lifecycle owner ties the listener to its lifecycle;
            // results under this key reach OnFragmentResult.
            Activity.SupportFragmentManager.SetFragmentResultListener("GenericFilterHomeFragment", this, this);

            return view;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            _bindings.DetachAll();
            _eventToCommandInfo.DetachAll();
            // The adapter is disposed with the view because OnCreateView builds a fresh one each
            // time.
            _recyclerViewAdapter.SafeDispose();
        }

        /// <summary>
        /// Reloads the list by rerunning the view model's initial load.
        /// </summary>
        public void RefreshPurchasesList()
        {
            _viewModel.ViewDidLoad();
        }

        private void SetupHeader()
        {
            _recyclerViewAdapter.CreateHeaderDelegate = CreateHeaderViewHolder;
            _recyclerViewAdapter.BindHeaderDelegate = BindHeaderViewHolder;
        }

        private RecyclerView.ViewHolder CreateHeaderViewHolder(ViewGroup parent, int type)
        {
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.cell_purchases_count_header, parent, false);
            return new ItemCountHeaderViewHolder(view);
        }

        private void BindHeaderViewHolder(RecyclerView.ViewHolder viewHolder)
        {
            (viewHolder as ItemCountHeaderViewHolder).Bind(_viewModel);
        }

        /// <summary>
        /// Binding the last cell triggers the next page. For example, with 20 cells, binding
        /// position 19 calls OnListScrolledToBottom.
        /// </summary>
        private void BindCellViewHolder(RecyclerView.ViewHolder viewHolder, PurchaseCellViewModel viewModel, int position)
        {
            (viewHolder as PurchaseCellViewHolder).Bind(viewModel);

            // Handle pagination when we reach the end of the purchases list
            if (position == _viewModel.PurchaseCells.Count - 1)
            {
                _viewModel.OnListScrolledToBottom();
            }
        }

        private RecyclerView.ViewHolder CreateCellViewHolder(ViewGroup parent, int type)
        {
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.cell_raltemex_purchase, parent, false);
            return new PurchaseCellViewHolder(view);
        }

        private void SetBindings()
        {
            Title = _viewModel.Title;
            _loadingView.Title = _viewModel.LoadingText;
            _noContentView.SetImageResource(Resource.Drawable.illustration_empty_accepted_cars);
            SetupPaymentUnavailableBannerView();
            _filterChipsView.Bind(_viewModel.FilterChipCellsViewModel);

            // The title goes through a callback because the no-content view exposes SetTitle as a
            // method, not as a bindable property.
            _bindings.Add(this.SetBinding(() => _viewModel.NoContentTitle).WhenSourceChanges(() =>
            {
                _noContentView.SetTitle(_viewModel.NoContentTitle);
            }));
			_bindings.Add(this.SetBinding(() => _viewModel.NoContentText, () => _noContentView.Text));

			// The source is the adapter, so a tapped item flows into the view model's
			// SelectedItem.
			_bindings.Add(this.SetBinding(() => _recyclerViewAdapter.SelectedItem, () => _viewModel.SelectedItem));

			// Filter chips show only while filters are applied. The converter turns false into
			// Gone, so the chips take no space.
			_bindings.Add(this.SetBinding(() => _viewModel.FilterChipCellsViewModel.HasAppliedFilters, () => _filterChipsView.Visibility)
				.ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));

			// Each of the four list-state handlers acts only when its own flag turns true, and
			// each picks one child of the view animator. Turning a flag false changes nothing by
			// itself.
			_bindings.Add(this.SetBinding(() => _viewModel.ListViewState.Loading).WhenSourceChanges(HandleLoadingVisibilityChanged));
			_bindings.Add(this.SetBinding(() => _viewModel.ListViewState.Error).WhenSourceChanges(HandleErrorVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.ListViewState.HasContent).WhenSourceChanges(HandlePurchasesVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.ListViewState.NoContent).WhenSourceChanges(HandleZeroPurchasesVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplayPaymentServicesUnavailable).WhenSourceChanges(HandlePaymentServiceAvailabilityChanged));
            // Drives the footer's error look from the view model's pagination error flag.
            _bindings.Add(this.SetBinding(() => _viewModel.HasPaginationError, () => _footerViewHolder.HasError));
			// Adds or removes the footer whenever the "all purchases loaded" flag changes.
			_bindings.Add(this.SetBinding(() => _viewModel.HasLoadedAllPurchases).WhenSourceChanges(SetupFooter));

            // Footer texts are copied once rather than bound, so they are read only when the view
            // is created.
            _footerViewHolder.LoadingText = _viewModel.FooterLoadingLabelText;
            _footerViewHolder.ErrorText = _viewModel.FooterErrorLabelText;
            _footerViewHolder.RetryText = _viewModel.FooterRetryLabelText;

            _eventToCommandInfo.Add(_filterButton.SetDetachableClickCommand(_viewModel.FilterTappedCommand));
            _eventToCommandInfo.Add(_footerViewHolder.SetDetachableRetryCommand(_viewModel.RetryLoadingPageCommand));
            _eventToCommandInfo.Add(_errorView.SetDetachableCommand(_viewModel.ErrorButtonTappedCommand));
        }

        /// <summary>
        /// Shows or hides the banner from the view model flag, then requests a ChangeBounds
        /// transition on the purchases layout.
        /// </summary>
        private void HandlePaymentServiceAvailabilityChanged()
        {
            if (_viewModel.ShouldDisplayPaymentServicesUnavailable)
            {
                _paymentUnavailableBanner.Visibility = ViewStates.Visible;
            }
            else
            {
                _paymentUnavailableBanner.Visibility = ViewStates.Gone;
            }
            
            TransitionManager.BeginDelayedTransition(_purchasesLayout, new ChangeBounds());
        }

        private void SetupPaymentUnavailableBannerView()
        {
            _paymentUnavailableBanner.Title = _viewModel.PaymentServiceUnavailableTitle;
            _paymentUnavailableBanner.Text = _viewModel.PaymentServiceUnavailableText;
            _paymentUnavailableBanner.SetContactButton(_viewModel.PaymentServiceUnavailableContactButtonTitle, _viewModel.PaymentServiceUnavailableContactLink);
            _paymentUnavailableBanner.RefreshButtonTitle = _viewModel.PaymentServiceUnavailableRefreshButtonTitle;
            _paymentUnavailableBanner.DismissButtonTitle = _viewModel.PaymentServiceUnavailableDismissButtonTitle;
            _paymentUnavailableBanner.DismissCommand = _viewModel.DismissPaymentUnavailableTappedCommand;
            _paymentUnavailableBanner.RefreshCommand = _viewModel.RefreshTappedCommand;
        }

        /// <summary>
        /// Clearing both delegates removes the loading footer once every page is loaded. Setting
        /// them again brings it back when more pages remain.
        /// </summary>
        private void SetupFooter()
        {
            if (_viewModel.HasLoadedAllPurchases)
            {
                _recyclerViewAdapter.CreateFooterDelegate = null;
                _recyclerViewAdapter.BindFooterDelegate = null;
            }
            else
            {
                _recyclerViewAdapter.CreateFooterDelegate = CreateFooter;
                _recyclerViewAdapter.BindFooterDelegate = BindFooter;
            }
        }

        private RecyclerView.ViewHolder CreateFooter(ViewGroup parent, int position) => _footerViewHolder;

        /// <summary>
        /// Left empty because the footer's state is kept current by the bindings and commands set
        /// in SetBindings.
        /// </summary>
        private void BindFooter(RecyclerView.ViewHolder footerViewHolder)
        {
        }

        private void HandleLoadingVisibilityChanged()
        {
            if (_viewModel.ListViewState.Loading)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.loading_raltemex_purchases);
            }
        }

        private void HandleErrorVisibilityChanged()
        {
            if (_viewModel.ListViewState.Error)
            {
                // A CAS error shows the connection illustration and puts the email address on the
                // action button. Any other error shows the generic message with a retry title.
                if (_viewModel.ShouldDisplayCasErrorView)
                {
                    _errorView.SetImage(Resource.Drawable.illustration_connection_error);
                    _errorView.TitleText = _viewModel.CasErrorTitle;
                    _errorView.MessageText = _viewModel.CasErrorMessage;
                    _errorView.ActionButtonText = _viewModel.CasErrorEmail;
                }
                else
                {
                    _errorView.SetImage(Resource.Drawable.illustration_sorry);
                    _errorView.TitleText = _viewModel.DefaultErrorTitle;
                    _errorView.MessageText = _viewModel.DefaultErrorMessage;
                    _errorView.ActionButtonText = _viewModel.RetryButtonTitle;
                }
                
                _viewAnimator.SetDisplayedChildById(Resource.Id.error_raltemex_purchases);
            }
        }

        private void HandlePurchasesVisibilityChanged()
        {
            // Both the content and no-content states show the same purchases layout. They differ
            // only in whether the list or the no-content view is visible inside it.
            if (_viewModel.ListViewState.HasContent)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.ralteMex_purchases_layout);
                _purchasesRecyclerView.Visibility = ViewStates.Visible;
                _noContentView.Visibility = ViewStates.Gone;
            }
        }

        private void HandleZeroPurchasesVisibilityChanged()
        {
            if (_viewModel.ListViewState.NoContent)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.ralteMex_purchases_layout);
                _purchasesRecyclerView.Visibility = ViewStates.Gone;
                _noContentView.Visibility = ViewStates.Visible;
            }
        }

        private void UpdateFilterButton()
        {
            // The action view is set only when the item has none yet, so repeated resumes reuse
            // the same button. The title is still refreshed every time.
            var item = NavigationParent.Toolbar.Menu.FindItem(Resource.Id.search_filter);
            if (item is not null && item.ActionView is null)
            {
                item.SetActionView(_filterButton);
            }

            _filterButton.Title = _viewModel.FilterButtonTitle;
        }
    }
}
