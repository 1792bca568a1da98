/*
 * Shows a paged list of delivery vehicles driven by DeliveryVehiclesViewModel, and acts as that
 * view model's navigation service for email, sorting, payment and purchases. OnCreate restores the
 * Input from the arguments and creates the view model. OnCreateView builds a recycler adapter over
 * the view model's DeliveryCells with a header and an optional loading footer, then wires the
 * bindings. ViewState flags choose which child of the ViewAnimator is shown. The fragment
 * registers itself as the navigation service in OnStart and clears it in OnStop. Payment runs
 * through an activity-result launcher whose result is handled in OnActivityResult.
 */
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Activity.Result;
using AndroidX.Activity.Result.Contract;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Deliveries;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Droid.Activities;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Fragments.RalteMex;
using RenleMex.BuyerApp.Droid.Helpers;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using RenleMex.BuyerApp.Droid.ViewHolders.Deliveries;
using RenleMex.BuyerApp.Droid.ViewHolders.RalteMex;
using RenleMex.BuyerApp.Droid.ViewHolders.Search;
using RenleMex.BuyerApp.Droid.Views;
using GalaSoft.MvvmLight.Helpers;
using static AndroidX.Activity.Result.Contract.ActivityResultContracts;
using static RenleMex.BuyerApp.Core.ViewModels.Deliveries.DeliveryVehiclesViewModel;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace RenleMex.BuyerApp.Droid.Fragments.Deliveries
{
    public class DeliveryVehiclesFragment : NavigationChildFragment, INavigationService
    {
        /// <summary>
        /// NewInstance writes the serialized Input under this key and OnCreate reads it back, so
        /// both must use the same key.
        /// </summary>
        private const string InputKey = "DeliveryVehiclesInputKey";
        /// <summary>
        /// Holds each binding created in SetBindings so the fragment keeps a reference to it for
        /// the fragment's lifetime.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();
        private DeliveryVehiclesViewModel _viewModel;

        /// <summary>
        /// Registered in OnCreate and used by NavigateToPayment, so payment results come back to
        /// OnActivityResult.
        /// </summary>
        private ActivityResultLauncher _resultLauncher;

        #region View Attributes
        /// <summary>
        /// Root of the inflated layout; each visibility handler picks one of its children by view
        /// id.
        /// </summary>
        private ViewAnimator _viewAnimator;

        private NoContentView _noContentView;
        private LoadingView _loadingView;
        private ErrorView _errorView;

        private ActionBarFilterButton _sortButton;
        private RecyclerView _vehiclesRecyclerView;

        /// <summary>
        /// A single footer instance; CreateFooter hands back this same object every time.
        /// </summary>
        private LoadingMoreFooterViewHolder _footerViewHolder;
        private ObservingPlainRecyclerViewAdapter<DeliveryVehicleCellViewModel> _vehiclesRecyclerViewAdapter;
        #endregion

        /// <summary>
        /// The input travels as JSON in the fragment arguments, so it is available again when
        /// Android recreates the fragment from its arguments.
        /// </summary>
        public static DeliveryVehiclesFragment NewInstance(Input input)
        {
            var arguments = new Bundle();
            arguments.PutAsSerializedJson(InputKey, input);

            return new DeliveryVehiclesFragment { Arguments = arguments };
        }

        public void NavigateToEmail()
        {
            // Builds a mailto URI from CasErrorEmail; if no installed app can handle it, nothing
            // happens.
            var intent = new Intent(Intent.ActionSendto, Android.Net.Uri.Parse("mailto:" + _viewModel.CasErrorEmail));
            if (Activity.CanResolveActivity(intent))
            {
                Activity.StartActivity(intent);
            }
        }

        public void NavigateToSortOptions()
        {
            // The popup lists SortOptions anchored to the sort button; the chosen row index maps
            // back into the same list in OnSortOptionSelected.
            new SortOptionsListPopupWindow(Activity, OnSortOptionSelected).ShowPopup(_viewModel.SortOptions, _sortButton);
        }

        public void NavigateToPayment(PaymentViewModel.PaymentInput input)
        {
            var intent = PaymentActivity.NewIntent(Activity, input);
            _resultLauncher.Launch(intent);
            Activity.OverrideTransition(Resource.Animation.nothing, Resource.Animation.small_to_medium, true);
        }

        public void NavigateToPurchases()
        {
            // Clears the navigation stack down to its root before presenting purchases, so the
            // purchases screen sits directly on the root.
            NavigationParent.PopToRoot();
            NavigationParent.PresentFragment(PurchasesFragment.NewInstance());
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var input = Arguments.GetFromSerializedJson<Input>(InputKey);
            _viewModel = ViewModelProviders.Of(this).Get<DeliveryVehiclesViewModel>(() => DependencyLocator.Current.CreateDeliveryVehiclesViewModel(input));
            _viewModel.ViewDidLoad();

            // AndroidX requires activity-result registration before the fragment is started, which
            // is why this is done in OnCreate and not at launch time.
            _resultLauncher = RegisterForActivityResult(new StartActivityForResult(), new OnActivityResultCallback(OnActivityResult));
            MenuId = Resource.Menu.DeliveriesMenu;
        }

        public override void OnStart()
        {
            base.OnStart();
            // Set before ViewWillAppear so anything that call triggers can already navigate;
            // cleared again in OnStop.
            _viewModel.NavigationService = this;
            _viewModel.ViewWillAppear();
        }

        public override void OnResume()
        {
            base.OnResume();
            // Attaches the sort button to the parent toolbar's menu item when needed and refreshes
            // its title on each resume.
            UpdateSortButton();
        }

        public override void OnStop()
        {
            base.OnStop();
            _viewModel.NavigationService = null;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.delivery_vehicles_fragment, container, false);
            // The layout root must be a ViewAnimator; otherwise this cast yields null and the
            // state handlers fail.
            _viewAnimator = view as ViewAnimator;
            _noContentView = view.FindViewById<NoContentView>(Resource.Id.no_deliveries);
            _loadingView = view.FindViewById<LoadingView>(Resource.Id.loading);
            _errorView = view.FindViewById<ErrorView>(Resource.Id.error);
            // The sort button is created in code, not taken from the layout; UpdateSortButton
            // places it in the toolbar.
            _sortButton = new ActionBarFilterButton(Context);
            _vehiclesRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.delivery_vehicles);
            _vehiclesRecyclerView.SetLayoutManager(new LinearLayoutManager(Context));

            // Inflated against the recycler view for layout parameters but not attached; the
            // adapter gets it through CreateFooter.
            var footerView = LayoutInflater.Inflate(Resource.Layout.loading_more_footer_view, _vehiclesRecyclerView, false);
            _footerViewHolder = new LoadingMoreFooterViewHolder(footerView) { ViewBackground = null };

            // The adapter is built over DeliveryCells, using the two callbacks below for vehicle
            // rows.
            _vehiclesRecyclerViewAdapter = _viewModel.DeliveryCells.GetRecyclerViewAdapter<DeliveryVehicleCellViewModel>(
                CreateVehicleViewHolder, BindVehicleViewHolder);

            _vehiclesRecyclerView.SetAdapter(_vehiclesRecyclerViewAdapter);
            _vehiclesRecyclerView.AddItemDecoration(new TransparentVerticalItemDecoration());

            // Must follow adapter creation because it sets delegates on the adapter, and
            // SetBindings needs the footer holder made above.
            SetupHeader();
            SetBindings();

            return view;
        }

        private void OnActivityResult(Java.Lang.Object result)
        {
            // A result without data, such as a cancelled activity, gives null here, and the ==
            // true check then sends it to OnPaymentFinished.
            if ((result as ActivityResult).Data?.GetBooleanExtra("DidPressPurchasesButtonKey", false) == true)
            {
                (NavigationParent as NavigationFragment)?.ChildFragmentManager.PopBackStack(nameof(RalteMexFragment), 0);
                // PopBackStack with a name and flag 0 removes the entries above the
                // RalteMexFragment entry and keeps that entry, then purchases is presented on top.
                NavigationParent.PresentFragment(PurchasesFragment.NewInstance());
            }
            else
            {
                _viewModel.OnPaymentFinished();
            }
        }

        private void SetBindings()
        {
            // These texts are copied once; only the values bound below follow later changes.
            Title = _viewModel.Title;
            _loadingView.Title = _viewModel.LoadingText;
            _noContentView.Text = _viewModel.NoContentText;
            _noContentView.SetTitle(_viewModel.NoContentTitle);

            // Each handler acts only when its flag is true, so the animator shows whichever state
            // most recently turned on.
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.NoContent).WhenSourceChanges(HandleNoDeliveriesVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.Loading).WhenSourceChanges(HandleLoadingVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.Error).WhenSourceChanges(HandleErrorVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.HasContent).WhenSourceChanges(HandleDeliveriesListVisibilityChanged));
            // Copies HasPaginationError from the view model onto the footer's HasError.
            _bindings.Add(this.SetBinding(() => _viewModel.HasPaginationError, () => _footerViewHolder.HasError));
            // Re-runs SetupFooter when HasLoadedAllDeliveries changes, adding or clearing the
            // footer delegates.
            _bindings.Add(this.SetBinding(() => _viewModel.HasLoadedAllDeliveries).WhenSourceChanges(SetupFooter));

            _footerViewHolder.LoadingText = _viewModel.FooterLoadingLabelText;
            _footerViewHolder.ErrorText = _viewModel.FooterErrorLabelText;
            _footerViewHolder.RetryText = _viewModel.FooterRetryLabelText;

            // Each detachable command registration is kept in _eventToCommandInfo.
            _eventToCommandInfo.Add(_sortButton.SetDetachableClickCommand(_viewModel.SortButtonCommand));
            _eventToCommandInfo.Add(_footerViewHolder.SetDetachableRetryCommand(_viewModel.RetryLoadingPageCommand));
            _eventToCommandInfo.Add(_errorView.SetDetachableCommand(_viewModel.ErrorButtonTappedCommand));
        }

        private void SetupFooter()
        {
            // Footer delegates are set only while more pages remain; once everything is loaded,
            // both are cleared.
            if (!_viewModel.HasLoadedAllDeliveries)
            {
                _vehiclesRecyclerViewAdapter.CreateFooterDelegate = CreateFooter;
                _vehiclesRecyclerViewAdapter.BindFooterDelegate = BindFooter;
            }
            else
            {
                _vehiclesRecyclerViewAdapter.CreateFooterDelegate = null;
                _vehiclesRecyclerViewAdapter.BindFooterDelegate = null;
            }
        }

        private RecyclerView.ViewHolder CreateFooter(ViewGroup parent, int position)
        {
            // Returns the shared holder; parent and position are ignored.
            return _footerViewHolder;
        }

        private void BindFooter(RecyclerView.ViewHolder footerViewHolder) { /* No need for displaying anything in footer */ }

        private void SetupHeader()
        {
            _vehiclesRecyclerViewAdapter.CreateHeaderDelegate = CreateHeaderViewHolder;
            _vehiclesRecyclerViewAdapter.BindHeaderDelegate = BindHeaderViewHolder;
        }

        private RecyclerView.ViewHolder CreateHeaderViewHolder(ViewGroup parent, int type)
        {
            // Builds a new header holder on each call, which binds to the whole screen view model.
            return new ItemCountHeaderViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.delivery_header_cell, parent, false));
        }

        private void BindHeaderViewHolder(RecyclerView.ViewHolder viewHolder)
        {
            (viewHolder as ItemCountHeaderViewHolder).Bind(_viewModel);
        }

        private RecyclerView.ViewHolder CreateVehicleViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.Inflate(Resource.Layout.delivery_vehicle_cell, parent, false);
            return new DeliveryVehicleViewHolder(view);
        }

        private void BindVehicleViewHolder(RecyclerView.ViewHolder viewHolder, DeliveryVehicleCellViewModel viewModel, int position)
        {
            (viewHolder as DeliveryVehicleViewHolder).Bind(viewModel);
            // Binding the last cell requests the next page; with 20 cells, binding position 19
            // calls OnListScrolledToBottom.
            if (position == _viewModel.DeliveryCells.Count - 1) _viewModel.OnListScrolledToBottom();
        }

        private void HandleDeliveriesListVisibilityChanged()
        {
            if (_viewModel.ViewState.HasContent)
            {
                // Like the other handlers, this ignores the false case and leaves hiding to
                // whichever state becomes true next.
                _viewAnimator.SetDisplayedChildById(Resource.Id.delivery_vehicles);
            }
        }

        private void HandleErrorVisibilityChanged()
        {
            if (_viewModel.ViewState.Error)
            {
                // The CAS variant labels the action button with the email address, which is the
                // value NavigateToEmail sends to.
                if (_viewModel.ShouldDisplayCasErrorView)
                {
                    _errorView.SetImage(Resource.Drawable.cas_search);
                    _errorView.TitleText = _viewModel.CasErrorTitle;
                    _errorView.MessageText = _viewModel.CasErrorMessage;
                    _errorView.ActionButtonText = _viewModel.CasErrorEmail;
                }
                else
                {
                    _errorView.SetImage(Resource.Drawable.error);
                    _errorView.TitleText = _viewModel.DefaultErrorTitle;
                    _errorView.MessageText = _viewModel.DefaultErrorMessage;
                    // The default variant labels the same action button with the retry title; both
                    // variants go through ErrorButtonTappedCommand.
                    _errorView.ActionButtonText = _viewModel.RetryButtonTitle;
                }

                _viewAnimator.SetDisplayedChildById(Resource.Id.error);
            }
        }

        private void HandleLoadingVisibilityChanged()
        {
            if (_viewModel.ViewState.Loading)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.loading);
            }
        }

        private void HandleNoDeliveriesVisibilityChanged()
        {
            if (_viewModel.ViewState.NoContent)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.no_deliveries);
            }
        }

        private void OnSortOptionSelected(AdapterView adapterView, View view, int position, long id)
        {
            // The position is an index into SortOptions, the same list the popup in
            // NavigateToSortOptions displayed.
            _viewModel.ApplySortCommand.Execute(_viewModel.SortOptions[position]);
        }

        private void UpdateSortButton()
        {
            var sortMenuItem = NavigationParent.Toolbar.Menu.FindItem(Resource.Id.menu_sort);
            // The button is attached only if the item exists and has no action view yet, so later
            // resumes only refresh the title.
            if (sortMenuItem != null && sortMenuItem.ActionView == null)
            {
                sortMenuItem.SetActionView(_sortButton);
            }

            _sortButton.Title = _viewModel.SortButtonTitle;
        }
    }
}
