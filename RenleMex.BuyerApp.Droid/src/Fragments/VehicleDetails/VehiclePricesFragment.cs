/*
 * Lists a vehicle's prices grouped into sections with sticky headers, plus a description text and
 * a disclaimer footer. The input travels as JSON in the fragment arguments and is set on the view
 * model in OnCreate. OnCreateView builds a grouped adapter over PricesList from create and bind
 * delegates for headers, items and the footer. Title and description follow the view model through
 * MvvmLight bindings. The bindings and the adapter are released in OnDestroyView.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Views.Navigation;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using RenleMex.BuyerApp.Droid.ViewHolders;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using Org.Ixretix.Stickyheaders;
using GalaSoft.MvvmLight.Helpers;
using System.Collections.Generic;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using RenleMex.BuyerApp.Droid.ViewHolders.VehicleDetails;

namespace RenleMex.BuyerApp.Droid.Fragments.VehicleDetails
{
    public class VehiclePricesFragment : NavigationChildFragment
    {
        #region Fields

        /// <summary>
        /// NewInstance and OnCreate must share this key to pass the serialized
        /// VehiclePricesViewInput through the arguments bundle.
        /// </summary>
        const string ViewInputKey = "VehicleDetailsAllPricesViewInput";

        VehiclePricesViewModel? _viewModel;
        TextView? _vehicleDescriptionTextView;
        /// <summary>
        /// Built anew in each OnCreateView over PricesList and disposed in OnDestroyView.
        /// </summary>
        ObservingGroupedRecyclerViewAdapter<PriceGroupCellViewModel, PriceCellViewModel>? _pricesAdapter;
        /// <summary>
        /// Keeps the bindings from SetBindings referenced so they stay alive and can be detached in
        /// OnDestroyView.
        /// </summary>
        readonly List<Binding> _bindings = new();

        #endregion Fields

        #region Constructors

        #endregion Constructors

        #region Public Static Methods

        public static VehiclePricesFragment NewInstance(VehiclePricesViewInput vehicleDetailsAllPricesViewInput)
        {
            var fragment = new VehiclePricesFragment();
            var arguments = new Bundle();

            arguments.PutAsSerializedJson(ViewInputKey, vehicleDetailsAllPricesViewInput);
            fragment.Arguments = arguments;

            return fragment;
        }

        #endregion Public Static Methods

        #region Lifecycle

        public override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _viewModel = ViewModelProviders.Of(this).Get(DependencyLocator.Current.CreateVehicleDetailsAllPricesViewModel);

            _viewModel.Input = Arguments.GetFromSerializedJson<VehiclePricesViewInput>(ViewInputKey);
        }

        public override View? OnCreateView(LayoutInflater inflater, ViewGroup? container, Bundle? savedInstanceState)
        {
            var rootView = inflater.Inflate(Resource.Layout.fragment_vehicle_details_all_prices, container, false)!;
            _vehicleDescriptionTextView = rootView.FindViewById<TextView>(Resource.Id.all_prices_description_text_view)!;
            var priceRecyclerView = rootView.FindViewById<RecyclerView>(Resource.Id.all_prices_recycler)!;

            // The delegates map adapter indices back into PricesList. Section i uses PricesList[i]
            // and its Key as the header, and item j of that section is PricesList[i][j].
            _pricesAdapter = _viewModel!.PricesList.GetRecyclerViewAdapter(CreateHeaderViewHolder, 
                                                                          BindHeaderViewHolder, 
                                                                          CreateItemViewHolder, 
                                                                          BindItemViewHolder);
            // Footer delegates are set after the adapter exists and before it is attached to the
            // recycler view.
            SetupFooter();

            priceRecyclerView.AddItemDecoration(new TransparentVerticalItemDecoration());
            // The sticky-header layout manager works with the sectioning adapter's header holders
            // to keep section headers pinned while scrolling.
            priceRecyclerView.SetLayoutManager(new StickyHeaderLayoutManager());
            priceRecyclerView.SetAdapter(_pricesAdapter);
            
            SetBindings();
            return rootView;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            _bindings.DetachAll();
            // The adapter is disposed along with the view; the next OnCreateView builds a new one.
            _pricesAdapter.SafeDispose();
        }

        /// <summary>
        /// Runs on every start, after the view and bindings exist, so changes it makes to Title or
        /// Description reach the views through the bindings.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();
            _viewModel!.ViewWillAppear();
        }

        #endregion Lifecycle

        #region Others

        void SetupFooter()
        {
            _pricesAdapter!.BindFooterDelegate = BindFooterViewHolder;
            _pricesAdapter.CreateFooterDelegate = CreateFooterViewHolder;
        }

        SectioningAdapter.HeaderViewHolder CreateHeaderViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.From(parent.Context)!.Inflate(Resource.Layout.cell_vehicle_details_all_prices_header, parent, false)!;

            return new PriceSectionViewHolder(view);
        }

        SectioningAdapter.ItemViewHolder CreateItemViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.From(parent.Context)!.Inflate(Resource.Layout.cell_vehicle_details_all_prices_item, parent, false)!;

            return new PriceViewHolder(view);
        }

        /// <summary>
        /// The footer reuses the header view-holder type. Its background is set to the
        /// blue_selected colour.
        /// </summary>
        SectioningAdapter.HeaderViewHolder CreateFooterViewHolder(ViewGroup parent, int type)
        {
            var view = LayoutInflater.From(parent.Context)!.Inflate(Resource.Layout.cell_disclaimer_footer, parent, false)!;
            view.SetBackgroundColor(Context!.GetColorCompat(Resource.Color.blue_selected));
            return new DisclaimerFooterViewHolder(view);
        }

        /// <summary>
        /// The null-forgiving cast throws if the holder is of another type, so each create delegate
        /// must stay paired with its bind delegate.
        /// </summary>
        void BindHeaderViewHolder(SectioningAdapter.HeaderViewHolder headerViewHolder, int sectionIndex, int viewType)
        {
            (headerViewHolder as PriceSectionViewHolder)!.Bind(_viewModel!.PricesList[sectionIndex].Key);
        }

        /// <summary>
        /// For sectionIndex 1 and itemIndex 2, this binds the third price of the second group.
        /// </summary>
        void BindItemViewHolder(SectioningAdapter.ItemViewHolder itemViewHolder, int sectionIndex, int itemIndex, int viewType)
        {
            (itemViewHolder as PriceViewHolder)!.Bind(_viewModel!.PricesList[sectionIndex][itemIndex]);
        }

        /// <summary>
        /// The disclaimer text is read when the footer binds and is not observed afterwards.
        /// </summary>
        void BindFooterViewHolder(SectioningAdapter.HeaderViewHolder viewHolder)    
        {
            (viewHolder as DisclaimerFooterViewHolder)!.DisclaimerText = _viewModel!.GuidePricingCAPDisclaimer;
        }

        void SetBindings()
        {
            // Binds the view model's Title to the fragment title and its Description to the
            // description text view. The view must already exist, so this runs at the end of
            // OnCreateView.
            _bindings.Add(this.SetBinding(() => _viewModel!.Title,
                                          () => Title));
            _bindings.Add(this.SetBinding(() => _viewModel!.Description,
                                          () => _vehicleDescriptionTextView!.Text));
        }

        #endregion Others
    }
}
