/*
 * Shows a live-sale vehicle's action rows (EV battery grade, condition report and mechanical
 * report) and sends taps on each section to the matching command of its view model. The
 * constructor looks up every view once. The public Bind detaches the previous handlers, stores the
 * new view model and runs the private Bind, which sets texts, icons and visibilities and then
 * attaches three click commands. The mechanical section shows either a six-part breakdown filled
 * by ConfigureAssuredIcons or a single generic icon. SafeDispose runs the same detach step.
 */
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.ViewModels.LiveSale;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using RenleMex.BuyerApp.Droid.Views;
using GalaSoft.MvvmLight.Helpers;
using System.Collections.Generic;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using TextView = Android.Widget.TextView;
using ImageView = Android.Widget.ImageView;

namespace RenleMex.BuyerApp.Droid.ViewHolders.LiveSale
{
    public class LiveSaleVehicleActionsCellViewHolder : RecyclerView.ViewHolder, ILiveSaleCell, IVerticalDecoratedViewHolder, ISafeDisposable
    {
        private LiveSaleVehicleActionsCellViewModel _viewModel;
        private ViewGroup _evBatterySection;
        private TextView _evBatteryTitle;
        private ImageView _evBatteryIcon;
        private ImageView _evBatteryArrow;
        private View _evBatteryBottomSeparator;

        private ViewGroup _conditionReportSection;
        private TextView _conditionReportTitle;
        private ImageView _gradeIcon;
        private ImageView _conditionReportArrow;

        private ViewGroup _mechanicalReportSection;
        private ViewGroup _mechanicalReportBreakdown;
        private TextView _mechanicalReportTitle;
        private ImageView _mechanicalReportGenericIcon;
        private ImageView _mechanicalReportArrow;
        private readonly List<Binding> _bindings = new List<Binding>();
        /// <summary>
        /// Click handles returned by SetDetachableClickCommand in Bind; Unbind detaches them as a
        /// group.
        /// </summary>
        private List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        /// <summary>
        /// One summary view per mechanical report area. ConfigureAssuredIcons fills each one from a
        /// fixed position in ReportItems.
        /// </summary>
        private AssuredReportSummaryView _engineView;
        private AssuredReportSummaryView _transmissionView;
        private AssuredReportSummaryView _othersView;
        private AssuredReportSummaryView _tyresView;
        private AssuredReportSummaryView _fluidsView;
        private AssuredReportSummaryView _lightsView;
        private TextView _noClaimsTextView;

        public LiveSaleVehicleActionsCellViewHolder(View view) : base(view)
        {
            _evBatterySection = view.FindViewById<ViewGroup>(Resource.Id.liVehicleActionsAdapter_evBatterySection);
            _evBatteryTitle = view.FindViewById<TextView>(Resource.Id.liVehicleActionsAdapter_evBatteryTitle);
            _evBatteryIcon = view.FindViewById<ImageView>(Resource.Id.liveSaleRecyclerView_vehicleActions_evBatteryIcon);
            _evBatteryArrow = view.FindViewById<ImageView>(Resource.Id.liVehicleActionsAdapter_evBatteryArrow);
            _evBatteryBottomSeparator = view.FindViewById<View>(Resource.Id.liveSaleRecyclerView_vehicleActions_evBatteryBottomSeparator);

            _conditionReportSection = view.FindViewById<ViewGroup>(Resource.Id.liVehicleActionsAdapter_conditionReportSection);
            _conditionReportTitle = view.FindViewById<TextView>(Resource.Id.liVehicleActionsAdapter_conditionReportTitle);
            _conditionReportArrow = view.FindViewById<ImageView>(Resource.Id.liVehicleActionsAdapter_conditionsReportArrow);
            _gradeIcon = view.FindViewById<ImageView>(Resource.Id.liveSaleRecyclerView_vehicleActions_gradeIcon);

            _mechanicalReportSection = view.FindViewById<ViewGroup>(Resource.Id.liVehicleActionsAdapter_mechanicalReportSection);
            _mechanicalReportBreakdown = view.FindViewById<ViewGroup>(Resource.Id.liveSaleRecyclerView_vehicleActions_mechanicalReportBreakdown);
            _mechanicalReportTitle = view.FindViewById<TextView>(Resource.Id.liVehicleActionsAdapter_mechanicalReportTitle);
            _mechanicalReportGenericIcon = view.FindViewById<ImageView>(Resource.Id.liveSaleRecyclerView_vehicleActions_mechanicalReportGenericIcon);
            _mechanicalReportArrow = view.FindViewById<ImageView>(Resource.Id.liVehicleActionsAdapter_mechanicalReportArrow);

            _engineView = view.FindViewById<AssuredReportSummaryView>(Resource.Id.assuredReportItem5);
            _transmissionView = view.FindViewById<AssuredReportSummaryView>(Resource.Id.transmissionView);
            _lightsView = view.FindViewById<AssuredReportSummaryView>(Resource.Id.lightsView);
            _tyresView = view.FindViewById<AssuredReportSummaryView>(Resource.Id.tyresView);
            _othersView = view.FindViewById<AssuredReportSummaryView>(Resource.Id.othersView);
            _fluidsView = view.FindViewById<AssuredReportSummaryView>(Resource.Id.fluidsView);
            _noClaimsTextView = view.FindViewById<TextView>(Resource.Id.liVehicleActionsAdapter_noClaimsTextView);
        }

        /// <summary>
        /// Both separators use the size8 dimension, so the decoration leaves the same gap above and
        /// below this cell. The value is read from resources on every access.
        /// </summary>
        public int TopSeparatorHeightInPixels => ItemView.Resources.GetDimensionPixelSize(Resource.Dimension.size8);

        public int BottomSeparatorHeightInPixels => ItemView.Resources.GetDimensionPixelSize(Resource.Dimension.size8);

        public void SafeDispose()
        {
            Unbind();
        }

        public void Bind(ILiveSaleCellViewModel viewModel)
        {
            // There is no same-instance check here, so every call detaches and rebinds, even for
            // the same view model. Because the old handles are detached first, commands are not
            // attached twice.
            Unbind();
            // The cast throws InvalidCastException if the adapter passes a different cell view
            // model type.
            _viewModel = (LiveSaleVehicleActionsCellViewModel)viewModel;
            Bind();
        }

        private void Unbind()
        {
            _eventToCommandInfo.DetachAll();
            _bindings.DetachAll();
        }

        private void Bind()
        {
            _evBatteryTitle.Text = _viewModel.EvBatteryTitle;
            _evBatteryIcon.SetImageResource(_viewModel.EVBatteryGrade.GetBatteryGradeIconResId());
            // The section and its bottom separator share one flag, so hiding the battery row also
            // removes the line under it.
            _evBatterySection.Visibility = _viewModel.ShouldDisplayEVBatteryGrade ? ViewStates.Visible : ViewStates.Gone;
            _evBatteryBottomSeparator.Visibility = _viewModel.ShouldDisplayEVBatteryGrade ? ViewStates.Visible : ViewStates.Gone;

            _conditionReportTitle.Text = _viewModel.ConditionReportTitle;
            // Unlike the battery icon, the grade drawable is set as the background, not the image.
            _gradeIcon.SetBackgroundResource(_viewModel.Grade.GetDrawableVectorId());
            // Only the arrow depends on HasConditionReport; the section itself stays visible and
            // still gets its click command below.
            _conditionReportArrow.Visibility = _viewModel.HasConditionReport ? ViewStates.Visible : ViewStates.Gone;

            _mechanicalReportTitle.Text = _viewModel.MechanicalReportTitle;
            _mechanicalReportArrow.Visibility = _viewModel.HasMechanicalReport ? ViewStates.Visible : ViewStates.Gone;
            // These two lines read the same flag in opposite senses. True shows the breakdown and
            // hides the generic icon; false does the reverse.
            _mechanicalReportBreakdown.Visibility = _viewModel.ShouldDisplayMechanicalReportBreakdown ? ViewStates.Visible : ViewStates.Gone;
            _mechanicalReportGenericIcon.Visibility = _viewModel.ShouldDisplayMechanicalReportBreakdown ? ViewStates.Gone : ViewStates.Visible;
            _noClaimsTextView.Text = _viewModel.NoClaimsLabel;
            _noClaimsTextView.Visibility = _viewModel.ShouldDisplayNoClaimsLabel ? ViewStates.Visible : ViewStates.Gone;


            // Example: with ShouldDisplayMechanicalReportBreakdown false and HasMechanicalReport
            // true, the accepted icon is shown; with both false, the not-available icon is shown.
            if (_viewModel.ShouldDisplayMechanicalReportBreakdown)
            {
                ConfigureAssuredIcons();
            }
            else
            {
                var genericIconId = _viewModel.HasMechanicalReport ?  Resource.Drawable.Mechanical_AssureReports_Accepted_Icon : Resource.Drawable.Mechanical_AssureReports_NotAvailable_Icon;
                _mechanicalReportGenericIcon.SetImageResource(genericIconId);
            }

            // Commands are attached after all views are set. Each handle goes into
            // _eventToCommandInfo so the next Unbind or SafeDispose detaches it. A section hidden
            // above still gets its command.
            _eventToCommandInfo.Add(_evBatterySection.SetDetachableClickCommand(_viewModel.EVBatteryCommand));
            _eventToCommandInfo.Add(_conditionReportSection.SetDetachableClickCommand(_viewModel.ConditionReportCommand));
            _eventToCommandInfo.Add(_mechanicalReportSection.SetDetachableClickCommand(_viewModel.MechanicalReportCommand));
        }

        /// <summary>
        /// Needs ReportItems to hold at least six entries in a fixed order: 0 engine, 1
        /// transmission, 2 fluids, 3 lights, 4 others, 5 tyres. A reordered collection puts each
        /// item under the wrong view. This method is only reached when the breakdown is displayed.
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
    }
}
