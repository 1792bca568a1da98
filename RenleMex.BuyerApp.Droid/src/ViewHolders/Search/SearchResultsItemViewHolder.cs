/*
 * Displays one vehicle search result as a card in a RecyclerView. The constructor looks up every
 * child view once, and Bind(viewModel) fills them from a SearchResultsVehicleCellViewModel each
 * time the holder is reused. Reuse starts with Unbind, which releases the click commands and data
 * bindings collected in two lists and disposes the previous image carousel adapter. Bind then
 * builds a new adapter and reruns SetupBasicInfo for the new view model. Most values are copied
 * once per bind; only the tracking state stays live through bindings, and the carousel page is
 * written back to the view model as the user swipes.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.ViewPager.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using RenleMex.BuyerApp.Droid.ViewHolders.VehicleDetails;
using RenleMex.BuyerApp.Droid.Views;
using _Microsoft.Android.Resource.Designer;
using GalaSoft.MvvmLight.Helpers;
using Google.Android.Material.Tabs;
using static Android.Views.View;

namespace RenleMex.BuyerApp.Droid.ViewHolders.Search
{
    /// <summary>
    /// Implements ISelectableViewHolder so card taps can be forwarded with the bound view model,
    /// and IVerticalDecoratedViewHolder so an item decoration can ask for separator heights.
    /// </summary>
    public class SearchResultsItemViewHolder : RecyclerView.ViewHolder, ISelectableViewHolder<SearchResultsVehicleCellViewModel>,
        IVerticalDecoratedViewHolder
    {
        /// <summary>
        /// Both separators use the same SeparatorHeight dimension, converted to whole pixels for
        /// the current screen density.
        /// </summary>
        public int TopSeparatorHeightInPixels => ItemView.Resources.GetDimensionPixelSize(ResourceConstant.Dimension.SeparatorHeight);

        public int BottomSeparatorHeightInPixels => ItemView.Resources.GetDimensionPixelSize(ResourceConstant.Dimension.SeparatorHeight);

        /// <summary>
        /// Must be assigned before the card is first tapped, because ItemSelected calls it without
        /// a null check.
        /// </summary>
        public IItemSelectedListener<SearchResultsVehicleCellViewModel> ItemSelectedListener { get; set; }

        /// <summary>
        /// Replaced on each Bind. The click handler added in the constructor and OnImageSwiped read
        /// this field when their event fires, so they act on the view model bound at that moment.
        /// </summary>
        private SearchResultsVehicleCellViewModel _viewModel;
        private View _view;

        private WrapContentViewPager _imageCarousel;
        private TabLayout _imageCarouselDotIndicator;

        private TextView _recentlyAddedTextView;

        private TextView _lotNumberTextView;
        private TextView _makeModelTextView;
        private TextView _descriptionTextView;
        private TextView _registrationNumberTextView;
        private TextView _mileageValueTextView;

        private ViewGroup _numberOfOwnersRootView;
        private TextView _numberOfOwnersTextView;

        private ImageView _logBookIcon;
        private TextView _logBookTextView;

        private ImageView _serviceHistoryIcon;
        private TextView _serviceHistoryTextView;

        #region BuyNow

        private ViewGroup _buyNowSection;
        private TextView _buyNowTitle;
        private TextView _buyNowValue;

        #endregion

        #region HPI

        private ViewGroup _hpiSection;

        private TextView _hpiRatingTextView;
        private TextView _hpiValueTextView;
        private TextView _hpiLabelTextView;

        #endregion

        #region PriceGuide

        private TextView _capCleanLabelTextView;
        private TextView _capCleanValueTextView;

        #endregion

        #region TimeAndDate

        private TextView _saleTypeNameTextView;
        private ImageView _saleTypeImageView;
        private TextView _saleDateTextView;

        #endregion

        #region ConditionReport

        private ViewGroup _conditionReportSection;
        private TextView _conditionReportTitle;
        private ImageView _gradeIcon;
        private ImageView _conditionReportArrow;

        #endregion

        #region EV Guided Condition Grade

        private ViewGroup _evBatterySection;
        private TextView _evBatteryTitle;
        private ImageView _evBatteryIcon;

        #endregion

        #region Mechanical Report

        private ViewGroup _mechanicalReportSection;
        private ViewGroup _mechanicalReportBreakdown;
        private TextView _mechanicalReportTitle;
        private ImageView _mechanicalReportGenericIcon;
        private ImageView _mechanicalReportArrow;

        #endregion

        #region AssuredReport

        private AssuredReportSummaryView _engineView;
        private AssuredReportSummaryView _transmissionView;
        private AssuredReportSummaryView _othersView;
        private AssuredReportSummaryView _tyresView;
        private AssuredReportSummaryView _fluidsView;
        private AssuredReportSummaryView _lightsView;

        #endregion

        #region Notes

        private RelativeLayout _notesSection;
        private CheckableImageView _trackUntrackButton;
        private TextView _noteTextView;

        #endregion

        private ViewGroup _rootView;
        private Context _context;

        /// <summary>
        /// Created anew for every bind and disposed in Unbind, so each view model gets its own
        /// carousel adapter over its ImageViewModels.
        /// </summary>
        private ObservingViewPagerAdapter<VehicleDetailsImageViewModel> _imagesViewPagerAdapter;

        /// <summary>
        /// Collect every click command and binding made in SetupBasicInfo so Unbind can detach them
        /// together before the holder is reused; without this, a recycled card would keep running
        /// commands of the view model it showed before.
        /// </summary>
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();
        private readonly List<GalaSoft.MvvmLight.Helpers.Binding> _bindings = new List<GalaSoft.MvvmLight.Helpers.Binding>();

        public SearchResultsItemViewHolder(View view) : base(view)
        {
            _view = view;

            _imageCarousel = _view.FindViewById<WrapContentViewPager>(Resource.Id.image_carousel);
            _imageCarouselDotIndicator = _view.FindViewById<TabLayout>(Resource.Id.image_carousel_dot_indicator);
            // The true argument makes the dot tabs repopulate whenever the pager's adapter
            // changes, which matters because Bind swaps in a new adapter each time.
            _imageCarouselDotIndicator.SetupWithViewPager(_imageCarousel, true);

            _recentlyAddedTextView = _view.FindViewById<TextView>(Resource.Id.recently_added);

            _lotNumberTextView = _view.FindViewById<TextView>(Resource.Id.lot_number);
            _makeModelTextView = _view.FindViewById<TextView>(Resource.Id.make_model);
            _descriptionTextView = _view.FindViewById<TextView>(Resource.Id.description);
            _registrationNumberTextView = _view.FindViewById<TextView>(Resource.Id.registration_number);
            _mileageValueTextView = _view.FindViewById<TextView>(Resource.Id.mileage_value);

            _numberOfOwnersRootView = _view.FindViewById<ViewGroup>(Resource.Id.owners_root);
            _numberOfOwnersTextView = _view.FindViewById<TextView>(Resource.Id.owners);

            _logBookIcon = _view.FindViewById<ImageView>(Resource.Id.logbook_icon);
            _logBookTextView = _view.FindViewById<TextView>(Resource.Id.logbook_text_view);

            _serviceHistoryIcon = _view.FindViewById<ImageView>(Resource.Id.service_history_icon);
            _serviceHistoryTextView = _view.FindViewById<TextView>(Resource.Id.service_history_text_view);

            _capCleanLabelTextView = _view.FindViewById<TextView>(Resource.Id.cap_clean_label);
            _capCleanValueTextView = _view.FindViewById<TextView>(Resource.Id.cap_clean_value);

            _hpiSection = _view.FindViewById<ViewGroup>(Resource.Id.hpi_section);
            _hpiRatingTextView = _view.FindViewById<TextView>(Resource.Id.hpi_rating);
            _hpiValueTextView = _view.FindViewById<TextView>(Resource.Id.hpi_value);
            _hpiLabelTextView = _view.FindViewById<TextView>(Resource.Id.hpi_label);

            _buyNowSection = _view.FindViewById<ViewGroup>(Resource.Id.buy_now_section);
            _buyNowTitle = _view.FindViewById<TextView>(Resource.Id.buy_now_title);
            _buyNowValue = _view.FindViewById<TextView>(Resource.Id.buy_now_value);

            _saleTypeImageView = _view.FindViewById<ImageView>(Resource.Id.sale_type_icon);
            _saleTypeNameTextView = _view.FindViewById<TextView>(Resource.Id.sale_type_text_view);
            _saleDateTextView = _view.FindViewById<TextView>(Resource.Id.sale_date);

            _gradeIcon = _view.FindViewById<ImageView>(Resource.Id.condition_report_button);

            _notesSection = _view.FindViewById<RelativeLayout>(Resource.Id.notes_section);
            _trackUntrackButton = _view.FindViewById<CheckableImageView>(Resource.Id.favourite_button);
            _noteTextView = _view.FindViewById<TextView>(Resource.Id.notes);

            _conditionReportTitle = view.FindViewById<TextView>(Resource.Id.vehicle_state_condition_report_title);
            _conditionReportSection = view.FindViewById<ViewGroup>(Resource.Id.vehicle_state_condition_report_root);
            _conditionReportArrow = view.FindViewById<ImageView>(Resource.Id.vehicle_state_condition_report_arrow);

            _evBatterySection = _view.FindViewById<ViewGroup>(Resource.Id.vehicle_state_electric_battery_root);
            _evBatteryTitle = _view.FindViewById<TextView>(Resource.Id.vehicle_state_electric_battery_title);
            _evBatteryIcon = _view.FindViewById<ImageView>(Resource.Id.vehicle_state_electric_battery_icon);

            _mechanicalReportSection = _view.FindViewById<ViewGroup>(Resource.Id.vehicle_state_mechanical_report_root);
            _mechanicalReportBreakdown = _view.FindViewById<ViewGroup>(Resource.Id.vehicle_state_mechanical_report_breakdown);
            _mechanicalReportTitle = view.FindViewById<TextView>(Resource.Id.vehicle_state_mechanical_report_title);
            _mechanicalReportGenericIcon = view.FindViewById<ImageView>(Resource.Id.vehicle_state_mechanical_report_generic_icon);
            _mechanicalReportArrow = view.FindViewById<ImageView>(Resource.Id.vehicle_state_mechanical_report_arrow);

            _engineView = view.FindViewById<AssuredReportSummaryView>(Resource.Id.vehicle_state_mechanical_report_status_engine);
            _transmissionView = view.FindViewById<AssuredReportSummaryView>(Resource.Id.vehicle_state_mechanical_report_status_transmission);
            _lightsView = view.FindViewById<AssuredReportSummaryView>(Resource.Id.vehicle_state_mechanical_report_status_lights);
            _tyresView = view.FindViewById<AssuredReportSummaryView>(Resource.Id.vehicle_state_mechanical_report_status_tyres);
            _othersView = view.FindViewById<AssuredReportSummaryView>(Resource.Id.vehicle_state_mechanical_report_status_other);
            _fluidsView = view.FindViewById<AssuredReportSummaryView>(Resource.Id.vehicle_state_mechanical_report_status_fluids);

            _rootView = _view.FindViewById<ViewGroup>(Resource.Id.search_result_root);
            _context = view.Context;

            // Wired once here rather than in Bind, because the holder lives across many binds and
            // the handler reads _viewModel only when clicked.
            _rootView.Click += ItemSelected;
        }

        /// <summary>
        /// Entry point for each reuse. Unbind must run before the field is replaced so the old view
        /// model's bindings are released, and then Bind attaches everything to the new one.
        /// </summary>
        public void Bind(SearchResultsVehicleCellViewModel viewModel)
        {
            Unbind();
            _viewModel = viewModel;
            Bind();
        }

        private void Unbind()
        {
            _eventToCommandInfo.DetachAll();
            _bindings.DetachAll();
            // Null on the first bind, hence the null-conditional call.
            _imagesViewPagerAdapter?.SafeDispose();
        }

        private void Bind()
        {
            _imagesViewPagerAdapter = new ObservingViewPagerAdapter<VehicleDetailsImageViewModel>
            {
                DataSource = _viewModel.ImageViewModels,
                OnCreateViewHolderDelegate = OnCreateViewHolder
            };
            // A tap reported by the image adapter runs the view model's carousel command with no
            // parameter.
            _imagesViewPagerAdapter.ItemClick = () =>
            {
                _viewModel.CarouselImagesCommand.Execute(null);
            };

            _imageCarousel.Adapter = _imagesViewPagerAdapter;
            // Restores the page last viewed for this view model. For example, after a swipe to the
            // third image (index 2) and a scroll that takes the card off screen, rebinding the
            // same view model reopens index 2.
            _imageCarousel.SetCurrentItem(_viewModel.CurrentImage, true);

            // PageScrolled fires while the user swipes, so CurrentImage follows the visible page
            // and survives recycling.
            _imageCarousel.PageScrolled += OnImageSwiped;

            SetupBasicInfo();
        }

        private void OnImageSwiped(object sender, ViewPager.PageScrolledEventArgs e)
        {
            // CurrentItem is the pager's current page index; because this runs on every scroll
            // callback, the same value may be written many times during one swipe.
            _viewModel.CurrentImage = _imageCarousel.CurrentItem;
        }

        private PagerAdapterViewHolder<VehicleDetailsImageViewModel> OnCreateViewHolder(ViewGroup parent)
        {
            var context = parent.Context;
            // attachToRoot is false, so the pager is used only for layout parameters and the
            // inflated view is returned here without being added to it.
            var view = LayoutInflater.From(context).Inflate(Resource.Layout.VehicleDetailsImageCellViewHolder, parent, false);
            return new VehicleDetailsImageCellViewHolder(view);
        }

        /// <summary>
        /// Copies the view model's values into the views once per bind. Apart from the two
        /// tracking-state bindings at the end, later changes to these properties are not shown
        /// until the next Bind.
        /// </summary>
        private void SetupBasicInfo()
        {
            _recentlyAddedTextView.Text = _viewModel.RecentlyAddedText;
            _recentlyAddedTextView.Visibility = _viewModel.IsRecentlyAdded ? ViewStates.Visible : ViewStates.Gone;
            _lotNumberTextView.Visibility = _viewModel.ShouldDisplayLotNumber ? ViewStates.Visible : ViewStates.Gone;
            _lotNumberTextView.Text = _viewModel.LotNumber;
            _makeModelTextView.Text = _viewModel.FirstLineDescription;
            _descriptionTextView.Text = _viewModel.SecondLineDescription;
            _descriptionTextView.Visibility =
                _viewModel.ShouldDisplaySecondaryDescription ? ViewStates.Visible : ViewStates.Gone;
            _registrationNumberTextView.Text = _viewModel.RegistrationNumber;
            _mileageValueTextView.Text = _viewModel.MileageValueStatus;

            _numberOfOwnersTextView.Text = _viewModel.NumberOfOwners;
            _numberOfOwnersRootView.Visibility = _viewModel.ShouldDisplayOwners ? ViewStates.Visible : ViewStates.Gone;

            // Log Book
            _logBookTextView.Text = _viewModel.LogBook;
            SetupLogBookIcon();

            // Service History
            _serviceHistoryTextView.Text = _viewModel.ServiceHistory;
            SetupServiceHistoryIcon();

            // BuyNow
            _buyNowTitle.Text = _viewModel.BuyNowLabel;
            _buyNowValue.Text = _viewModel.BuyNowPrice;

            // HPI
            _hpiRatingTextView.Text = _viewModel.HpiRating;
            _hpiValueTextView.Text = _viewModel.HpiValue;
            _hpiLabelTextView.Text = _viewModel.HpiLabel;

            // Price Guide
            _capCleanLabelTextView.Text = _viewModel.CapPriceLabel;
            _capCleanValueTextView.Text = _viewModel.CapPriceValue;

            // Sale Date And Location
            _saleTypeNameTextView.Text = _viewModel.SaleTypeName;
            // The sale type icon is hidden when the sale type name is null or empty, so the icon
            // never appears without its label.
            _saleTypeImageView.Visibility = string.IsNullOrEmpty(_viewModel.SaleTypeName) ? ViewStates.Gone : ViewStates.Visible;
            _saleDateTextView.Text = _viewModel.SaleTimeAndLocationInformation;

            // Grade
            _gradeIcon.SetBackgroundResource(_viewModel.Grade.GetDrawableVectorId());
            // The arrow appears only when HasConditionReport is true; the section's click command
            // is attached either way.
            _conditionReportArrow.Visibility = _viewModel.HasConditionReport ? ViewStates.Visible : ViewStates.Gone;
            _conditionReportTitle.Text = _viewModel.CosmeticGradeTitle;

            // Electric Battery
            _evBatterySection.Visibility =
                _viewModel.ShouldDisplayEVBatteryGrade ? ViewStates.Visible : ViewStates.Gone;
            _evBatteryTitle.Text = _viewModel.EVBatteryTitle;

            _evBatteryIcon.SetImageResource(_viewModel.EVBatteryGrade.GetBatteryGradeIconResId());

            _mechanicalReportTitle.Text = _viewModel.MechanicalReportTitle;
            
            _mechanicalReportArrow.Visibility = _viewModel.HasMechanicalReport ? ViewStates.Visible : ViewStates.Gone;

            _mechanicalReportBreakdown.Visibility = _viewModel.ShouldDisplayMechanicalReportBreakdown
                ? ViewStates.Visible
                : ViewStates.Gone;

            // One of two presentations is configured: the six-item breakdown, or a single generic
            // icon that shows whether a mechanical report exists.
            if (_viewModel.ShouldDisplayMechanicalReportBreakdown)
            {
                ConfigureAssuredIcons();
            }
            else
            {
                // Without a breakdown, a done icon marks an existing mechanical report and a
                // no-report icon marks its absence.
                var drawable = _viewModel.HasMechanicalReport
                    ? Resource.Drawable.vehicle_detail_mechanical_done
                    : Resource.Drawable.vehicle_state_no_mechanical;

                _mechanicalReportGenericIcon.SetImageResource(drawable);
            }

            // Notes
            _notesSection.Visibility = _viewModel.ShouldDisplayNotes ? ViewStates.Visible : ViewStates.Gone;

            // HPI and Buy Now are hidden with Invisible instead of Gone, which keeps their space
            // in the layout, so nearby fields do not shift when either one is absent.
            _hpiSection.Visibility = _viewModel.ShouldDisplayHpiSection ? ViewStates.Visible : ViewStates.Invisible;
            _buyNowSection.Visibility = _viewModel.ShouldDisplayBuyNowPrice ? ViewStates.Visible : ViewStates.Invisible;
            _noteTextView.Text = _viewModel.VehicleNote;

            _imageCarouselDotIndicator.Visibility = _viewModel.ShouldDisplayImagesDotIndicator ? ViewStates.Visible : ViewStates.Gone;

            // These two bindings stay live after Bind returns: changes to VehicleTrackingState
            // update the button's checked state and its accessibility description without a
            // rebind.
            _bindings.Add(
                this.SetBinding(() => _viewModel.VehicleTrackingState, () => _trackUntrackButton.IsChecked)
                    .ConvertSourceToTarget(IsVehicleTracked)
            );

            _bindings.Add(
                this.SetBinding(() => _viewModel.VehicleTrackingState, () => _trackUntrackButton.ContentDescription)
                    .ConvertSourceToTarget((trackingState) => trackingState.GetSearchContentDescription())
            );

            // Each tappable area runs its own view model command, and each returned handle goes
            // into _eventToCommandInfo so Unbind can detach it.
            _eventToCommandInfo.Add(_trackUntrackButton.SetDetachableClickCommand(_viewModel.TrackUntrackCommand));

            _eventToCommandInfo.Add(_conditionReportSection.SetDetachableClickCommand(_viewModel.ConditionReportCommand));
            _eventToCommandInfo.Add(_evBatterySection.SetDetachableClickCommand(_viewModel.ViewEVDetailsCommand));
            _eventToCommandInfo.Add(_mechanicalReportSection.SetDetachableClickCommand(_viewModel.MechanicalReportCommand));
            _eventToCommandInfo.Add(_notesSection.SetDetachableClickCommand(_viewModel.NoteCommand));
            _eventToCommandInfo.Add(_hpiLabelTextView.SetDetachableClickCommand(_viewModel.HpiTappedCommand));
        }

        private void SetupLogBookIcon()
        {
            // When there is no log book, the cross is shown untinted; otherwise the tick is tinted
            // green.
            var icon = _viewModel.ShouldDisplayNoLogBookIcon ? Resource.Drawable.cross : Resource.Drawable.tick;
            var drawable = ItemView.Context.GetDrawableCompat(icon);

            if (!_viewModel.ShouldDisplayNoLogBookIcon)
            {
                // The cast converts the result of GetColorCompat to the int that SetTint takes.
                drawable.SetTint((int) ItemView.Context.GetColorCompat(Resource.Color.obrovio_green));
            }

            _logBookIcon.SetImageDrawable(drawable);
        }

        /// <summary>
        /// Same pattern as SetupLogBookIcon, driven by ShouldDisplayNoServiceHistoryIcon.
        /// </summary>
        private void SetupServiceHistoryIcon()
        {
            var icon = _viewModel.ShouldDisplayNoServiceHistoryIcon ? Resource.Drawable.cross : Resource.Drawable.tick;
            var drawable = ItemView.Context.GetDrawableCompat(icon);

            if (!_viewModel.ShouldDisplayNoServiceHistoryIcon)
            {
                drawable.SetTint((int) ItemView.Context.GetColorCompat(Resource.Color.obrovio_green));
            }

            _serviceHistoryIcon.SetImageDrawable(drawable);
        }

        /// <summary>
        /// Requires ReportItems to hold at least six entries in the order engine, transmission,
        /// fluids, lights, others, tyres; a shorter list throws an out-of-range exception. Called
        /// only when the breakdown is displayed.
        /// </summary>
        private void ConfigureAssuredIcons()
        {
            _engineView.Bind(_viewModel.ReportItems[0]);
            _transmissionView.Bind(_viewModel.ReportItems[1]);
            _fluidsView.Bind(_viewModel.ReportItems[2]);
            _lightsView.Bind(_viewModel.ReportItems[3]);
            _othersView.Bind(_viewModel.ReportItems[4]);
            _tyresView.Bind(_viewModel.ReportItems[5]);
        }

        /// <summary>
        /// Only Tracked counts as checked; every other tracking state leaves the button unchecked.
        /// </summary>
        private bool IsVehicleTracked(VehicleTrackingState trackingState)
        {
            return trackingState == VehicleTrackingState.Tracked;
        }

        /// <summary>
        /// Reports the view model bound when the tap happens, not the one bound when the handler
        /// was attached.
        /// </summary>
        private void ItemSelected(object sender, System.EventArgs e)
        {
            ItemSelectedListener.OnItemSelected(_viewModel);
        }
    }
}
