/*
 * Shows a vehicle's grade and its condition and mechanical report buttons inside vehicle details
 * or purchase details lists. Either Bind overload casts its argument to
 * VehicleDetailsReportsCellViewModel, releases the previous bindings and click commands through
 * Unbind, and then attaches new ones. UpdateGrade rebuilds the grade area whenever the Grade
 * property changes, while the button titles follow their view model properties through bindings.
 * SafeDispose only unbinds.
 */
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using _Microsoft.Android.Resource.Designer;
using GalaSoft.MvvmLight.Helpers;

namespace RenleMex.BuyerApp.Droid.ViewHolders.VehicleDetails
{
    public class PurchaseDetailsReportsViewHolder : RecyclerView.ViewHolder, IVehicleDetailsCell, IPurchaseDetailsCell, IVerticalDecoratedViewHolder, ISafeDisposable
    {
        /// <summary>
        /// No separator above this cell and one separator height below it.
        /// </summary>
        public int TopSeparatorHeightInPixels => 0;
        public int BottomSeparatorHeightInPixels => ItemView.Resources.GetDimensionPixelSize(ResourceConstant.Dimension.SeparatorHeight);

        private VehicleDetailsReportsCellViewModel _viewModel;
        private TextView _conditionReportButton;
        private TextView _mechanicalReportButton;
        private RelativeLayout _gradeLayout;

        private TextView _vehicleGradeValue;
        private ImageView _vehicleGradeImageView;

        /// <summary>
        /// Hold every binding and click registration made in Bind so Unbind can release them before
        /// the holder shows another view model or is disposed.
        /// </summary>
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();
        private readonly List<GalaSoft.MvvmLight.Helpers.Binding> _bindings = new List<GalaSoft.MvvmLight.Helpers.Binding>();

        public PurchaseDetailsReportsViewHolder(View itemView) : base(itemView)
        {
            _conditionReportButton = itemView.FindViewById<TextView>(Resource.Id.condition_report_button);
            _mechanicalReportButton = itemView.FindViewById<TextView>(Resource.Id.mechanical_report_button);
            _gradeLayout = itemView.FindViewById<RelativeLayout>(Resource.Id.grade_layout);
            _vehicleGradeImageView = itemView.FindViewById<ImageView>(Resource.Id.vehicle_grade_image_view);
            _vehicleGradeValue = itemView.FindViewById<TextView>(Resource.Id.vehicle_grade_value);
        }

        public void SafeDispose()
        {
            Unbind();
        }

        public void Bind(IVehicleDetailsCellViewModel viewModel)
        {
            // Rebinding the same view model is skipped, so its live bindings are not torn down and
            // rebuilt; the purchase details overload below has no such check and always rebinds.
            if (object.Equals(viewModel, _viewModel))
            {
                return;
            }

            Unbind();
            // The cast throws InvalidCastException for any other cell view model type.
            _viewModel = (VehicleDetailsReportsCellViewModel) viewModel;
            Bind();
        }

        public void Bind(IPurchaseDetailsCellViewModel viewModel)
        {
            Unbind();
            _viewModel = (VehicleDetailsReportsCellViewModel) viewModel;
            Bind();
        }

        private void Unbind()
        {
            _eventToCommandInfo.DetachAll();
            _bindings.DetachAll();
        }

        private void Bind()
        {
            // UpdateGrade runs when Grade changes, but it also reads IsGradeViewVisible,
            // GradeValueText and ShouldDisplayMissingGrade, which are applied only when that
            // happens.
            _bindings.Add(
                this.SetBinding(() => _viewModel.Grade).WhenSourceChanges(UpdateGrade)
            );

            _bindings.Add(
                this.SetBinding(() => _viewModel.MechanicalReportButtonTitle, () => _mechanicalReportButton.Text)
            );

            _bindings.Add(
                this.SetBinding(() => _viewModel.ConditionReportButtonTitle, () => _conditionReportButton.Text)
            );

            _eventToCommandInfo.Add(_mechanicalReportButton.SetDetachableClickCommand(_viewModel.MechanicalReportCommand));
            _eventToCommandInfo.Add(_conditionReportButton.SetDetachableClickCommand(_viewModel.ConditionReportCommand));
        }

        private void UpdateGrade()
        {
            if (_viewModel.IsGradeViewVisible)
            {
                _gradeLayout.Visibility = ViewStates.Visible;

                // A null grade falls back to the na_icon background. For example, an ungraded
                // vehicle with IsGradeViewVisible true shows that icon together with its
                // GradeValueText.
                _vehicleGradeValue.SetBackgroundResource(_viewModel.Grade?.GetDrawableId() ?? Resource.Drawable.na_icon);
                _vehicleGradeValue.Text = _viewModel.GradeValueText;
                _vehicleGradeImageView.Visibility = _viewModel.ShouldDisplayMissingGrade ? ViewStates.Visible : ViewStates.Gone;
            }
            else
            {
                // Invisible rather than Gone keeps the grade area's space in the layout.
                _gradeLayout.Visibility = ViewStates.Invisible;
            }
        }
    }
}
