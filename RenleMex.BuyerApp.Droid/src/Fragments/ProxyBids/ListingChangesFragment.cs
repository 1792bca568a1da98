/*
 * Bottom sheet that lists the changes to a listing before a proxy bid is confirmed. From it the
 * user can confirm, edit the bid, or open terms and conditions. NewInstance serializes the input
 * as JSON into the arguments, and OnCreate restores it, gets the view model and registers the
 * terms launcher. OnCreateView sets fixed texts once and binds the ones that change. The view
 * model reaches this fragment's navigation methods only between OnStart and OnStop. Outcomes go to
 * the host activity as a fragment result keyed by the class name: a null bundle for confirmation
 * and an edit-bid bundle for editing.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Activity.Result;
using AndroidX.CoordinatorLayout.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.ProxyBids;
using RenleMex.BuyerApp.Core.Views.Navigation;
using RenleMex.BuyerApp.Droid.Activities;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using BindingConverters = RenleMex.BuyerApp.Droid.Helpers.BindingConverters;
using RenleMex.BuyerApp.Droid.ViewHolders.ProxyBids;
using GalaSoft.MvvmLight.Helpers;
using Google.Android.Material.BottomSheet;
using System.Collections.Generic;
using static Android.Views.View;

namespace RenleMex.BuyerApp.Droid.Fragments.ProxyBids
{
    /// <summary>
    /// Implements both navigation interfaces so the view model can dismiss the sheet, open terms
    /// and conditions, or hand off to bid editing through this fragment.
    /// </summary>
    public class ListingChangesFragment : BottomSheetDialogFragment, ListingChangesViewModel.INavigationService, ITermsAndConditionsNavigationService
    {
        /// <summary>
        /// Arguments key for the JSON-serialized input.
        /// </summary>
        private const string InputKey = "listingChangesInput";

        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        private ListingChangesViewModel _viewModel;

        private TextView _reviewBidTitle;
        private ImageButton _reviewBidDismissButton;
        private TextView _reviewBidHeaderText;
        private TextView _proxyBidLabel;
        private TextView _proxyBidValue;
        private TextView _exclFeesLabel;
        private View _loadingOverlay;
        private ViewGroup _errorLayout;
        private TextView _errorTitle;
        private TextView _errorText;
        private RecyclerView _changesRecyclerView;
        private ObservingPlainRecyclerViewAdapter<ListingChangeItemViewModel> _changesRecyclerViewAdapter;
        private Button _editBidButton;
        private Button _confirmBidButton;
        private TextView _reviewBidFooterText;

        /// <summary>
        /// Registered in OnCreate, because AndroidX requires registration before the fragment is
        /// started. NavigateToTermsAndConditions launches the terms screen with it.
        /// </summary>
        private AndroidX.Activity.Result.ActivityResultLauncher _termsAndConditionsResultLauncher;

        public static ListingChangesFragment NewInstance(ListingChangesViewModel.Input input)
        {
            var bundle = new Bundle();
            // Stored as JSON in the arguments, which stay with the fragment when it is recreated,
            // and read back in OnCreate with GetFromSerializedJson.
            bundle.PutAsSerializedJson(InputKey, input);

            return new ListingChangesFragment()
            {
                Arguments = bundle
            };
        }

        /// <summary>
        /// Explicit interface implementation, so only callers that hold the navigation interface
        /// can reach it.
        /// </summary>
        void ListingChangesViewModel.INavigationService.DismissWithConfirmation()
        {
            Dismiss();
            // A null bundle marks plain confirmation, while NavigateToEditBid sends a bundle under
            // the same key, so a listener on the activity's fragment manager can tell the two
            // outcomes apart.
            Activity.SupportFragmentManager.SetFragmentResult(nameof(ListingChangesFragment), null);
        }

        public void NavigateToTermsAndConditions(TermsAndConditionsViewInput termsAndConditionsViewInput)
        {
            var intent = TermsAndConditionsActivity.NewIntent(Context, termsAndConditionsViewInput);
            // The outcome comes back through OnTermsConditionsActivityResult.
            _termsAndConditionsResultLauncher.Launch(intent);
        }

        public void NavigateToEditBid(VehicleDetailsViewInput input)
        {
            Dismiss();

            var bundle = new Bundle();
            // Whatever reads this result must use the same "vehicleDetailsInput" and "editBid"
            // keys.
            bundle.PutAsSerializedJson("vehicleDetailsInput", input);
            bundle.PutBoolean("editBid", true);

            // Sent on the activity's fragment manager, so the result does not depend on this
            // sheet, which has just been dismissed.
            Activity.SupportFragmentManager.SetFragmentResult(nameof(ListingChangesFragment), bundle);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var input = Arguments.GetFromSerializedJson<ListingChangesViewModel.Input>(InputKey);
            // The lambda builds the view model from the restored input when ViewModelProviders
            // needs a new one.
            _viewModel = ViewModelProviders.Of(this).Get(() => DependencyLocator.Current.CreateListingChangesViewModel(input));

            _termsAndConditionsResultLauncher = RegisterForActivityResult(
                new AndroidX.Activity.Result.Contract.ActivityResultContracts.StartActivityForResult(),
                new OnActivityResultCallback(result => OnTermsConditionsActivityResult(result)));
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflated without a parent because the dialog supplies the container itself.
            var view = inflater.Inflate(Resource.Layout.bsdf_listing_changes, null, false);

            _reviewBidTitle = view.FindViewById<TextView>(Resource.Id.reviewBidTitle);
            _reviewBidDismissButton = view.FindViewById<ImageButton>(Resource.Id.reviewBidDismiss);
            _reviewBidHeaderText = view.FindViewById<TextView>(Resource.Id.reviewBidHeaderText);
            _proxyBidLabel = view.FindViewById<TextView>(Resource.Id.proxyBidLabel);
            _proxyBidValue = view.FindViewById<TextView>(Resource.Id.proxyBidValue);
            _exclFeesLabel = view.FindViewById<TextView>(Resource.Id.exclFeesLabel);

            _changesRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerViewChanges);
            _changesRecyclerView.SetLayoutManager(new LinearLayoutManager(Context));
            _changesRecyclerViewAdapter = _viewModel.ChangeItems.GetRecyclerViewAdapter(
                    CreateChangeViewHolder,
                    BindChangeViewHolder);
            _changesRecyclerView.SetAdapter(_changesRecyclerViewAdapter);

            _editBidButton = view.FindViewById<Button>(Resource.Id.editBidButton);
            _confirmBidButton = view.FindViewById<Button>(Resource.Id.confirmBidButton);

            _reviewBidFooterText = view.FindViewById<TextView>(Resource.Id.reviewBidFooterText);

            _loadingOverlay = view.FindViewById<View>(Resource.Id.overlayLoading);
            _errorLayout = view.FindViewById<ViewGroup>(Resource.Id.layoutError);
            _errorTitle = view.FindViewById<TextView>(Resource.Id.errorTitle);
            _errorText = view.FindViewById<TextView>(Resource.Id.errorText);

            SetBindings();
            // A named handler rather than a lambda, so OnDestroyView can unsubscribe the same
            // delegate.
            _reviewBidDismissButton.Click += Dismiss;

            return view;
        }

        public override void OnStart()
        {
            base.OnStart();

            _viewModel.ViewWillAppear();
            // The service is set here and cleared in OnStop, so view model navigation reaches this
            // fragment only while it is started.
            _viewModel.NavigationService = this;
        }

        public override void OnStop()
        {
            base.OnStop();

            _viewModel.NavigationService = null;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            _bindings.DetachAll();
            _eventToCommandInfo.DetachAll();
            // Disposing the adapter stops it from observing ChangeItems once the view is gone.
            _changesRecyclerViewAdapter.SafeDispose();
            _reviewBidDismissButton.Click -= Dismiss;
        }

        public override void OnResume()
        {
            base.OnResume();

            // Done in OnResume, once the fragment view sits inside the dialog. The sheet opens
            // fully expanded, never stops collapsed, and its width is capped at bsdf_max_width.
            var bottomSheetBehavior = BottomSheetBehavior.From(FindBottomSheetBehaviorView(View));
            bottomSheetBehavior.SkipCollapsed = true;
            bottomSheetBehavior.State = BottomSheetBehavior.StateExpanded;
            bottomSheetBehavior.MaxWidth = Resources.GetDimensionPixelSize(Resource.Dimension.bsdf_max_width);
        }

        private void OnTermsConditionsActivityResult(Java.Lang.Object result)
        {
            var activityResult = result as ActivityResult;
            // Only an OK result whose data IsAcceptedIntent recognises reaches the view model. A
            // cancel or any other result does nothing.
            if (activityResult.ResultCode == (int)global::Android.App.Result.Ok && TermsAndConditionsActivity.IsAcceptedIntent(activityResult.Data))
            {
                _viewModel.OnTermsAndConditionsAccepted();
            }
        }

        private void SetBindings()
        {
            // These texts are set once and not bound, so later changes to these properties do not
            // show.
            _reviewBidTitle.Text = _viewModel.Title;
            _reviewBidHeaderText.Text = _viewModel.ListingChangesHeaderText;
            _proxyBidLabel.Text = _viewModel.ProxyBidLabel;
            _proxyBidValue.Text = _viewModel.ProxyBidPriceValue;
            _exclFeesLabel.Text = _viewModel.ExclusionaryFeesLabel;
            _editBidButton.Text = _viewModel.EditBitButtonTitle;

            _reviewBidFooterText.Text = _viewModel.ListingChangesFooterText;
            // Placed after the footer Text assignment because it acts on that text.
            _reviewBidFooterText.BoldSubstring(_viewModel.ConfirmFootlerPlaceholder);

            _errorTitle.Text = _viewModel.ErrorTitle;
            _errorText.Text = _viewModel.ErrorText;

            _bindings.Add(this.SetBinding(() => _viewModel.ConfirmBidButtonTitle, () => _confirmBidButton.Text));
            // The loading overlay, error layout and edit button follow their view model flags
            // through VisibilityGoneConverter and update as the flags change.
            _bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplayLoadingView, () => _loadingOverlay.Visibility).ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));
            _bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplayErrorView, () => _errorLayout.Visibility).ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));
            _bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplayEditBidButton, () => _editBidButton.Visibility).ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));

            // The confirm and edit buttons run their commands, and OnDestroyView detaches both
            // hookups.
            _eventToCommandInfo.Add(_confirmBidButton.SetDetachableCommand(_viewModel.ConfirmBidCommand));
            _eventToCommandInfo.Add(_editBidButton.SetDetachableCommand(_viewModel.EditBidCommand));
        }

        private void Dismiss(object sender, System.EventArgs e)
        {
            Dismiss();
        }

        private View FindBottomSheetBehaviorView(View view)
        {
            // Passing the root, where Parent is not a View and the cast gives null, ends the
            // search with null.
            if (view == null)
            {
                return null;
            }

            // Walks upward one parent per call. For example, the fragment root and its container
            // fail this test, and the first ancestor whose CoordinatorLayout params hold a
            // BottomSheetBehavior is returned.
            if (view.LayoutParameters is CoordinatorLayout.LayoutParams layoutParams &&
                layoutParams.Behavior is BottomSheetBehavior)
            {
                return view;
            }

            return FindBottomSheetBehaviorView(view.Parent as View);
        }

        /// <summary>
        /// The cast holds because CreateChangeViewHolder only creates ListingChangeItemViewHolder
        /// instances.
        /// </summary>
        private void BindChangeViewHolder(RecyclerView.ViewHolder viewHolder, ListingChangeItemViewModel viewModel, int position)
        {
            (viewHolder as ListingChangeItemViewHolder).Bind(viewModel);
        }

        private RecyclerView.ViewHolder CreateChangeViewHolder(ViewGroup parent, int viewType)
        {
            // Inflated against parent without attaching, so the cell gets the parent's layout
            // params and the RecyclerView adds it.
            return new ListingChangeItemViewHolder(LayoutInflater.Inflate(Resource.Layout.recyclerview_cell_listing_changes, parent, false));
        }
    }
}
