/*
 * Shows a purchase's details as a list of mixed cell types and acts as the view model's navigation
 * target for invoice details, the image gallery and the PDF report. NewInstance stores the input
 * as serialized JSON in the fragment arguments. OnCreate copies it into the view model only when
 * the view model has none yet. The fragment is the NavigationService only between OnStart and
 * OnStop. The gallery is opened through a result launcher registered in OnCreate, and the last
 * viewed index it returns goes back to the view model.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.Activity.Result;
using AndroidX.Activity.Result.Contract;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Constants;
using RenleMex.BuyerApp.Core.ViewModels;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Core.Views.Navigation;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Activities;
using RenleMex.BuyerApp.Droid.Helpers;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using GalaSoft.MvvmLight.Helpers;
using Activity = Android.App.Activity;

namespace RenleMex.BuyerApp.Droid.Fragments.RalteMex
{
    [Register(Classes.DroidFragmentsRalteMex + nameof(PurchaseDetailsFragment))]
    public class PurchaseDetailsFragment : NavigationChildFragment, 
        PurchaseDetailsViewModel.INavigationService,
        IVehicleImageGalleryNavigationService,
        IVehicleDetailsReportNavigationService
    {
        /// <summary>
        /// Bundle key under which NewInstance writes the serialized input and OnCreate reads it
        /// back.
        /// </summary>
        private const string ViewInputKey = "VehicleDetailsViewInput";

        private PurchaseDetailsViewModel _viewModel;
        private ActivityResultLauncher _resultLauncher;
        private ObservingPlainRecyclerViewAdapter<IPurchaseDetailsCellViewModel> _recyclerViewAdapter;

        public static PurchaseDetailsFragment NewInstance(PurchaseDetailsViewInput purchaseDetailsViewInput)
        {
            var fragment = new PurchaseDetailsFragment();

            var args = new Bundle();
            // The input is kept in the arguments bundle, which Android retains, so it is still
            // there when the fragment is recreated.
            args.PutAsSerializedJson(ViewInputKey, purchaseDetailsViewInput);
            fragment.Arguments = args;

            return fragment;
        }

        #region IVehicleDetailsReportNavigationService

        /// <summary>
        /// Opens the report's ReportUri as a PDF through the host activity, cast to
        /// AppCompatActivity.
        /// </summary>
        public void NavigateToReport(VehicleDetailsReportViewInput vehicleDetailsReportViewInput)
        {
            (Activity as AppCompatActivity).OpenPdf(vehicleDetailsReportViewInput.ReportUri);
        }

        #endregion

        #region IVehicleImageGalleryNavigationService

        public void NavigateToImageGallery(VehicleImageGalleryInput vehicleImageGalleryInput)
        {
            var imageGalleryActivityIntent = VehicleImageGalleryActivity.NewIntent(Activity, vehicleImageGalleryInput);
            // Launching through _resultLauncher sends the gallery's result to OnActivityResult.
            _resultLauncher.Launch(imageGalleryActivityIntent);
        }

        #endregion
        
        public void NavigateToInvoiceDetails(InvoiceDetailsViewModel.Input input)
        {
            var invoiceDetailsFragment = InvoiceDetailsFragment.NewInstance(input);
            // Invoice details are shown as a dialog in the child fragment manager under a fixed
            // tag.
            invoiceDetailsFragment.Show(ChildFragmentManager, "InvoiceDetailsFragment");
        }

        #region Overriden Methods

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _viewModel = ViewModelProviders
                .Of(this)
                .Get(DependencyLocator.Current.CreatePurchaseDetailsViewModel);

            // The launcher is registered in OnCreate, before the fragment is started, as AndroidX
            // requires.
            _resultLauncher = RegisterForActivityResult(new ActivityResultContracts.StartActivityForResult(), new OnActivityResultCallback(OnActivityResult));

            // A view model kept across recreation already has its input, so the arguments are read
            // only when it is null.
            if (_viewModel.Input == null)
            {
                _viewModel.Input = Arguments.GetFromSerializedJson<PurchaseDetailsViewInput>(ViewInputKey);
            }
        }

        public override void OnStart()
        {
            base.OnStart();

            // The navigation service is set before ViewWillAppear, so navigation the view model
            // requests during that call reaches this fragment.
            _viewModel.NavigationService = this;

            _viewModel.ViewWillAppear();
        }

        public override void OnStop()
        {
            base.OnStop();

            _viewModel.NavigationService = null;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var root = inflater.Inflate(Resource.Layout.fragment_purchase_details, container, false);
            var recyclerView = root.FindViewById<RecyclerView>(Resource.Id.purchase_details_fragment_recycler_view);

            recyclerView.AddItemDecoration(new TransparentVerticalItemDecoration());
            recyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            _recyclerViewAdapter = _viewModel.CellViewModels.GetRecyclerViewAdapter(CreateCellViewHolder, BindCellViewHolder);
            // Each cell's CellType becomes its view type. CreateCellViewHolder casts that number
            // back to PurchaseDetailsCellType to pick the matching holder.
            _recyclerViewAdapter.ItemViewTypeMapping = viewModel => (int)viewModel.CellType;
            recyclerView.SetAdapter(_recyclerViewAdapter);

            SetBindings();

            return root;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            // The adapter is disposed after the base call, and the next OnCreateView builds a new
            // one.
            _recyclerViewAdapter.SafeDispose();
        }

        #endregion

        #region Private Methods

        private void OnActivityResult(Java.Lang.Object result)
        {
            // Only results whose data intent carries LastIndexKey are forwarded. A result with no
            // data, such as a cancelled one, is ignored, and the fallback of 0 is not used because
            // the key was checked.
            if (result is ActivityResult activityResult &&
                activityResult.Data?.HasExtra(VehicleImageGalleryActivity.LastIndexKey) == true)
            {
                _viewModel.OnImageGalleryDismissed(activityResult.Data.GetIntExtra(VehicleImageGalleryActivity.LastIndexKey, 0));
            }
        }

        #endregion

        #region Private Helpers

        private void BindCellViewHolder(RecyclerView.ViewHolder holder, IPurchaseDetailsCellViewModel listItem, int position)
        {
            // A holder that does not implement IPurchaseDetailsCell stays unbound, because of the
            // as-cast and the null-conditional call.
            var purchaseDetailsCell = holder as IPurchaseDetailsCell;
            purchaseDetailsCell?.Bind(listItem);
        }

        private RecyclerView.ViewHolder CreateCellViewHolder(ViewGroup parent, int type)
        {
            return ((PurchaseDetailsCellType)type).CreateCellViewHolder(parent);
        }

        private void SetBindings()
        {
            // Only the title is applied, copied once from the view model rather than bound.
            Title = _viewModel.Title;
        }

        #endregion
    }
}
