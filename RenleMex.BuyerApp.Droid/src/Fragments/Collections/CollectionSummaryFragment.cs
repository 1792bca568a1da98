/*
 * Shows the summary of a booked vehicle collection. It combines a view model bound to its views, a
 * Google map with a marker at the collection site, and navigation callbacks that the view model
 * invokes. The booking input travels as JSON in the fragment arguments: NewInstance writes it, and
 * OnCreate reads it back to create the view model. OnCreateView builds the views, embeds the map
 * and wires bindings. OnDestroyView detaches the bindings, commands and collection handler, and
 * OnStart/OnStop attach and clear the fragment as the view model's navigation service.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Collections;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using RenleMex.BuyerApp.Droid.ViewHolders.Collections;
using RenleMex.BuyerApp.Droid.Views;
using Fragment = AndroidX.Fragment.App.Fragment;
using DependencyLocator = RenleMex.BuyerApp.Core.DependencyLocator;
using GalaSoft.MvvmLight.Helpers;
using CollectionSummaryViewModel = RenleMex.BuyerApp.Core.ViewModels.Collections.CollectionSummaryViewModel;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace RenleMex.BuyerApp.Droid.Fragments.Collections
{
    /// <summary>
    /// Serves as the view model's navigation service and as the map-ready callback, so both the
    /// view model and the map SDK call back into this fragment.
    /// </summary>
    public class CollectionSummaryFragment : NavigationChildFragment, CollectionSummaryViewModel.INavigationService, IOnMapReadyCallback
    {
        /// <summary>
        /// Argument key shared by NewInstance, which writes the serialized input, and OnCreate,
        /// which reads it; both must use the same key.
        /// </summary>
        private const string InputKey = "CollectionSummaryInput";

        private ViewAnimator _viewAnimator;
        private LoadingView _loadingView;
        private ErrorView _errorView;
        private TextView _bookingReferenceTextView;
        private TextView _locationTextView;
        private TextView _addressTextView;
        private TextView _collectionDateTextView;
        private ImageView _collectionMethodIcon;
        private TextView _collectionMethodTextView;
        private RecyclerView _vehicleListRecyclerView;
        private ViewGroup _collectorList;
        private TextView _branchMessageTitleTextView;
        private TextView _branchMessageTextView;
        private TextView _endMessageTitleTextView;
        private TextView _endMessageFirstParagraphTextView;
        private TextView _endMessageSecondParagraphTextView;
        private TextView _endMessageThirdParagraphTextView;
        private Button _backToCollectionsButton;

        /// <summary>
        /// Looks the map fragment up by the tag that OnCreateView gives it, so it stays null until
        /// that transaction has run.
        /// </summary>
        private SupportMapFragment MapFragment =>
            base.ChildFragmentManager.FindFragmentByTag("SupportMapFragment") as SupportMapFragment;
        /// <summary>
        /// Stays null until OnMapReady; MoveToLocationOnMap does nothing while it is null.
        /// </summary>
        private GoogleMap _googleMap;

        /// <summary>
        /// Click-to-command links collected so OnDestroyView can detach them all at once.
        /// </summary>
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();
        /// <summary>
        /// Bindings kept so OnDestroyView can detach them and the view model stops updating views
        /// that no longer exist.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();

        private ObservingPlainRecyclerViewAdapter<BookCollectionVehicleViewModel> _bookedVehiclesListAdapter;
        private CollectionSummaryViewModel _viewModel;
        private FragmentContainerView _mapFragmentContainer;
        private LinearLayout _mapActionsLayout;

        /// <summary>
        /// Stores the input in the arguments bundle rather than a field, so OnCreate can read it
        /// back when it runs.
        /// </summary>
        public static CollectionSummaryFragment NewInstance(CollectionSummaryViewModel.CollectionSummaryInput input)
        {
            var fragment = new CollectionSummaryFragment();
            var bundle = new Bundle();
            bundle.PutAsSerializedJson(InputKey, input);
            fragment.Arguments = bundle;
            return fragment;
        }

        /// <summary>
        /// The map and the address can become ready in either order, so both callbacks go through
        /// MoveToLocationOnMap, and the marker is placed only once both are present.
        /// </summary>
        public void OnMapReady(GoogleMap googleMap)
        {
            _googleMap = googleMap;

            MoveToLocationOnMap();
        }

        public void OnAddressReady()
        {
            MoveToLocationOnMap();
        }

        /// <summary>
        /// Builds a geo URI whose label is the location name; for example latitude 51.5, longitude
        /// -0.1 and location "North Depot" give "geo:0,0?q=51.5,-0.1(North+Depot)".
        /// </summary>
        public void NavigateToMap(double latitude, double longitude)
        {
            var uri = Android.Net.Uri.Parse($"geo:0,0?q={latitude},{longitude}({EncodeLocationNameForMaps()})");
            var intent = new Intent(Intent.ActionView, uri);
            // Restricts the intent to the Google Maps app package; if no activity resolves it, for
            // example because that app is missing, the call silently does nothing.
            intent.SetPackage("com.google.android.apps.maps");

            if (intent.ResolveActivity(Context.PackageManager) != null)
            {
                StartActivity(intent);
            }
        }

        public void NavigateToPhone(string phoneNumber)
        {
            // Activity is null while the fragment is detached, and in that case the dial request
            // is dropped.
            var activity = Activity;
            if (activity == null)
            {
                return;
            }

            activity.DialPhoneNumber(phoneNumber);
        }

        public void NavigateToCollections()
        {
            // Without a navigation parent there is no stack to pop, so closing the whole activity
            // is the way back.
            if (NavigationParent == null)
            {
                Activity.Finish();
                return;
            }

            NavigationParent?.Pop();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Reads the input that NewInstance serialized under the same key.
            var input = Arguments.GetFromSerializedJson<CollectionSummaryViewModel.CollectionSummaryInput>(InputKey);

            // The view model comes from the fragment's provider, and the lambda creates one from
            // the input through the dependency locator.
            _viewModel = ViewModelProviders.Of(this).Get(
                () => DependencyLocator.Current.CreateCollectionSummaryViewModel(input));

            // Called on every OnCreate, after the view model has been obtained.
            _viewModel.ViewDidLoad();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_collection_summary, container, false);

            _viewAnimator = view.FindViewById<ViewAnimator>(Resource.Id.viewAnimator);
            _loadingView = view.FindViewById<LoadingView>(Resource.Id.loadingView);
            _errorView = view.FindViewById<ErrorView>(Resource.Id.errorView);
            _bookingReferenceTextView = view.FindViewById<TextView>(Resource.Id.bookingReferenceTextView);
            _locationTextView = view.FindViewById<TextView>(Resource.Id.locationTextView);
            _addressTextView = view.FindViewById<TextView>(Resource.Id.addressTextView);
            _collectionDateTextView = view.FindViewById<TextView>(Resource.Id.collectionDateTextView);
            _collectionMethodIcon = view.FindViewById<ImageView>(Resource.Id.collectionMethodIcon);
            _collectionMethodTextView = view.FindViewById<TextView>(Resource.Id.collectionMethodTextView);
            _collectorList = view.FindViewById<ViewGroup>(Resource.Id.collectorsLayout);
            _vehicleListRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.vehiclesListRecyclerView);

            _bookedVehiclesListAdapter = _viewModel.BookedVehicles.GetRecyclerViewAdapter(
                CreateVehicleViewHolder,
                BindVehicleViewHolder);

            _vehicleListRecyclerView.SetAdapter(_bookedVehiclesListAdapter);
            _vehicleListRecyclerView.SetLayoutManager(new LinearLayoutManager(Context));
            // A null animator turns off item change animations for the vehicle list.
            _vehicleListRecyclerView.SetItemAnimator(null);

            _branchMessageTitleTextView = view.FindViewById<TextView>(Resource.Id.branchMessageTitleTextView);
            _branchMessageTextView = view.FindViewById<TextView>(Resource.Id.branchMessageTextView);
            _endMessageTitleTextView = view.FindViewById<TextView>(Resource.Id.endMessageTitleTextView);
            _endMessageFirstParagraphTextView = view.FindViewById<TextView>(Resource.Id.endMessageFirstParagraphTextView);
            _endMessageSecondParagraphTextView = view.FindViewById<TextView>(Resource.Id.endMessageSecondParagraphTextView);
            _endMessageThirdParagraphTextView = view.FindViewById<TextView>(Resource.Id.endMessageThirdParagraphTextView);
            _backToCollectionsButton = view.FindViewById<Button>(Resource.Id.backToCollectionsButton);
            // SetupMapActions needs this layout, so the lookup must come before that call.
            _mapActionsLayout = view.FindViewById<LinearLayout>(Resource.Id.mapActionsContainer);
            SetupMapActions();
            _mapFragmentContainer = view.FindViewById<FragmentContainerView>(Resource.Id.googleMapFragmentContainer);

            // CommitNow runs the transaction synchronously; that is why the MapFragment lookup by
            // the same tag on the next statement already finds the map fragment.
            ChildFragmentManager.BeginTransaction()
                .Replace(Resource.Id.googleMapFragmentContainer, SupportMapFragment.NewInstance(), "SupportMapFragment")
                .CommitNow();

            MapFragment.GetMapAsync(this);

            SetBindings();

            return view;
        }

        /// <summary>
        /// Undoes the subscriptions made in OnCreateView, so a later OnCreateView on the same view
        /// model does not leave handlers pointing at dead views.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();

            _viewModel.MapActions.CollectionChanged -= OnMapActionsCollectionChanged;
            _bindings.DetachAll();
            _eventToCommandInfo.DetachAll();
        }

        public override void OnStart()
        {
            base.OnStart();
            // The view model can reach this fragment for navigation only between OnStart and
            // OnStop; outside that window its service is null.
            _viewModel.NavigationService = this;
        }

        public override void OnStop()
        {
            base.OnStop();
            _viewModel.NavigationService = null;
        }

        /// <summary>
        /// The three view-state bindings each switch the animator only when CurrentState matches
        /// their own state, so the displayed child always follows CurrentState.
        /// </summary>
        private void SetBindings()
        {
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.Loading)
                .WhenSourceChanges(HandleLoadingVisibilityChanged));

            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.HasContent)
                .WhenSourceChanges(HandleCollectionSummaryVisibilityChanged));

            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.Error)
                .WhenSourceChanges(HandleErrorViewVisibilityChanged));

            // These texts are assigned once, not bound, so later changes in the view model do not
            // reach them; only the address and branch message below are bound.
            Title = _viewModel.CollectionSummaryPageTitle;
            _locationTextView.Text = _viewModel.Location;
            _collectionDateTextView.Text = _viewModel.CollectionDate;
            _collectionMethodTextView.Text = _viewModel.CollectionMethodText;
            _branchMessageTitleTextView.Text = _viewModel.BranchMessageTitle;
            _backToCollectionsButton.Text = _viewModel.BackButtonTitle;

            _bindings.Add(this.SetBinding(() => _viewModel.FormattedAddress, () => _addressTextView.Text));
            _bindings.Add(this.SetBinding(() => _viewModel.BranchMessage, () => _branchMessageTextView.Text));

            // The error view's retry action runs the view model's address retry command.
            _errorView.SetCommand(_viewModel.RetryLoadingAddressCommand);

            _eventToCommandInfo.Add(_backToCollectionsButton.SetDetachableClickCommand(_viewModel.BackButtonCommand));

            SetupCollectorsList();
            SetupBookingReference();
            SetupCollectionMethodIcon();
            SetupEndMessage();
        }

        private void SetupMapActions()
        {
            // Clears any children the inflated layout already holds before adding one view per
            // current map action.
            _mapActionsLayout.RemoveAllViews();

            foreach (var mapActionViewModel in _viewModel.MapActions)
            {
                var mapActionView = new MapActionViewHolder(_mapActionsLayout);
                mapActionView.Bind(mapActionViewModel);
                _mapActionsLayout.AddView(mapActionView.RootView);
            }

            // Later additions and removals are mirrored by OnMapActionsCollectionChanged;
            // OnDestroyView removes this handler.
            _viewModel.MapActions.CollectionChanged += OnMapActionsCollectionChanged;
        }

        private void OnMapActionsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
           // Inserts the new view at the same index as the item, so the layout order matches the
           // collection order.
           if(e.Action == NotifyCollectionChangedAction.Add)
            {
                var addedViewModel = _viewModel.MapActions[e.NewStartingIndex];
                var actionView = new MapActionViewHolder(_mapActionsLayout);
                actionView.Bind(addedViewModel);
                _mapActionsLayout.AddView(actionView.RootView, e.NewStartingIndex);
            }

            // Removes the view at the item's old index; other collection actions leave the layout
            // unchanged.
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                _mapActionsLayout.RemoveViewAt(e.OldStartingIndex);
            }
        }

        private void HandleCollectionSummaryVisibilityChanged()
        {
            if (_viewModel.ViewState.CurrentState == Core.Views.ViewState.State.Content)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.collectionSummaryScrollView);
            }
        }

        private void HandleLoadingVisibilityChanged()
        {
            if (_viewModel.ViewState.CurrentState == Core.Views.ViewState.State.Loading)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.loadingView);
            }
        }

        private void HandleErrorViewVisibilityChanged()
        {
            if (_viewModel.ViewState.CurrentState == Core.Views.ViewState.State.Error)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.errorView);
            }
        }

        private void SetupCollectionMethodIcon()
        {
            // Any method type other than the three listed falls back to the collection icon.
            switch (_viewModel.CollectionMethodImageType)
            {
                case CollectionSummaryViewModel.CollectionMethodType.Collection:
                    _collectionMethodIcon.SetImageResource(Resource.Drawable.ic_collection);
                    break;
                case CollectionSummaryViewModel.CollectionMethodType.Drop:
                    _collectionMethodIcon.SetImageResource(Resource.Drawable.ic_drop_off);
                    break;
                case CollectionSummaryViewModel.CollectionMethodType.Delivery:
                    _collectionMethodIcon.SetImageResource(Resource.Drawable.ic_delivery);
                    break;
                default:
                    _collectionMethodIcon.SetImageResource(Resource.Drawable.ic_collection);
                    break;
            }
        }

        private void SetupCollectorsList()
        {
            var collectorsCount = _viewModel.CollectionAgents.Count;
            // Adds one driver view per collection agent, in list order, after any children already
            // in the layout.
            for (var index = 0; index < collectorsCount; index++)
            {
                var view = new ConfirmationDriverView(Context);
                view.Bind(_viewModel.CollectionAgents[index]);
                _collectorList.AddView(view);
            }
        }

        private void SetupBookingReference()
        {
            // The full text is set first so that the booking reference inside it can then be made
            // bold.
            _bookingReferenceTextView.Text = _viewModel.BookingReferenceText;
            _bookingReferenceTextView.BoldSubstring(_viewModel.BookingReference);
        }

        private void SetupEndMessage()
        {
            _endMessageTitleTextView.Text = _viewModel.EndMessageTitle;
            _endMessageFirstParagraphTextView.Text = _viewModel.EndMessageFirstParagraph;
            _endMessageSecondParagraphTextView.Text = _viewModel.EndMessageSecondParagraph;
            _endMessageThirdParagraphTextView.Text = _viewModel.EndMessageThirdParagraph;

            // The storage fees placeholder in the first paragraph becomes an underlined link in
            // the primary colour, and the next calls bold each paragraph's placeholder text.
            _endMessageFirstParagraphTextView.AddUnderlineLink(
                _viewModel.StorageFeesLinkPlaceholder,
                _viewModel.StorageFeesLink,
                Resource.Color.colorPrimary
            );
            _endMessageFirstParagraphTextView.BoldSubstring(_viewModel.EndMessageFirstParagraphPlaceholder);
            _endMessageSecondParagraphTextView.BoldSubstring(_viewModel.EndMessageSecondParagraphPlaceholder);
            _endMessageThirdParagraphTextView.BoldSubstring(_viewModel.EndMessageThirdParagraphPlaceholder);
        }

        /// <summary>
        /// The cast relies on CreateVehicleViewHolder producing BookCollectionVehicleViewHolder;
        /// any other holder type would leave a null here.
        /// </summary>
        private void BindVehicleViewHolder(RecyclerView.ViewHolder viewHolder, BookCollectionVehicleViewModel viewModel, int position)
        {
            (viewHolder as BookCollectionVehicleViewHolder).Bind(viewModel);
        }

        private RecyclerView.ViewHolder CreateVehicleViewHolder(ViewGroup parent, int viewType)
        {
            return new BookCollectionVehicleViewHolder(LayoutInflater.Inflate(Resource.Layout.row_book_collection_vehicle, parent, false));
        }

        private string EncodeLocationNameForMaps()
        {
            // Replaces spaces with '+' so that the name can sit as the label inside the geo URI
            // built by NavigateToMap.
            return _viewModel.Location.Replace(" ", "+");
        }

        private void MoveToLocationOnMap()
        {
            // Returns until both the address and the map are ready; the second of OnMapReady and
            // OnAddressReady to arrive is the one that draws.
            if (!_viewModel.LocationReady || _googleMap == null)
            {
                return;
            }

            // Applies the raw style resource, adds a marker titled with the location, and centres
            // the camera on it at zoom level 15.
            _googleMap.SetMapStyle(MapStyleOptions.LoadRawResourceStyle(Context, Resource.Raw.map_style));
            var location = new LatLng(_viewModel.Latitude, _viewModel.Longitude);
            var markerOptions = new MarkerOptions();
            markerOptions.SetPosition(location);
            markerOptions.SetTitle(_viewModel.Location);
            markerOptions.SetIcon(GetMarkerBitmapDescriptor());
            _googleMap.AddMarker(markerOptions);
            _googleMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(location, 15));
        }

        /// <summary>
        /// Renders the car drawable into a bitmap because the marker icon is built from a bitmap.
        /// </summary>
        private BitmapDescriptor GetMarkerBitmapDescriptor()
        {
            var drawable = Context.GetDrawableCompat(Resource.Drawable.ic_car_expanded_mapview);
            // The bitmap takes the drawable's intrinsic size, and ARGB_8888 keeps full colour with
            // alpha, so transparent areas stay transparent on the map.
            var resourceBitmap = Bitmap.CreateBitmap(
                drawable.IntrinsicWidth,
                drawable.IntrinsicHeight,
                Bitmap.Config.Argb8888
            );

            var canvas = new Canvas(resourceBitmap);
            // The bounds fill the whole canvas, so the drawable is drawn at exactly the bitmap's
            // size.
            drawable.SetBounds(0, 0, canvas.Width, canvas.Height);
            drawable.Draw(canvas);

            return BitmapDescriptorFactory.FromBitmap(resourceBitmap);
        }
    }
}
