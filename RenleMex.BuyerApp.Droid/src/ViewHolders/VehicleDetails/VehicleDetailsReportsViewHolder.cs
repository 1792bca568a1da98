/*
 * Renders the report buttons and the grade badge for a vehicle. It serves both vehicle details and
 * purchase details lists through two Bind overloads, and both cast to
 * VehicleDetailsReportsCellViewModel. Binding attaches the two button titles, a Grade callback
 * that redraws the badge, and click links to the mechanical and condition report commands. Unbind,
 * also reached through SafeDispose, detaches every one of them so a recycled holder stops reacting
 * to its old view model.
 */
using System;
using System.Collections.Generic;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using GalaSoft.MvvmLight.Helpers;
using EventHandler = System.EventHandler;

namespace RenleMex.BuyerApp.Droid.ViewHolders.VehicleDetails;

public class VehicleDetailsReportsViewHolder : RecyclerView.ViewHolder, IVehicleDetailsCell, IPurchaseDetailsCell, IVerticalDecoratedViewHolder, ISafeDisposable
{
    private VehicleDetailsReportsCellViewModel _viewModel;

    private TextView _conditionReportButton;
    private TextView _mechanicalReportButton;
    private RelativeLayout _gradeLayout;
    private TextView _vehicleGradeValue;
    private ImageView _vehicleGradeImageView;

    private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();
    private readonly List<Binding> _bindings = new List<Binding>();

    public VehicleDetailsReportsViewHolder(View itemView) : base(itemView)
    {
        _conditionReportButton = itemView.FindViewById<TextView>(Resource.Id.conditionReport);
        _mechanicalReportButton = itemView.FindViewById<TextView>(Resource.Id.mechanicalReport);
        _gradeLayout = itemView.FindViewById<RelativeLayout>(Resource.Id.vehicleGradeLayout);
        _vehicleGradeImageView = itemView.FindViewById<ImageView>(Resource.Id.vehicleGradeImageView);
        _vehicleGradeValue = itemView.FindViewById<TextView>(Resource.Id.vehicleGradeValue);
    }

    public int TopSeparatorHeightInPixels
    {
        get { return default(int); }
    }

    public int BottomSeparatorHeightInPixels
    {
        get { return ItemView.Resources.GetDimensionPixelSize(Resource.Dimension.report_bottom_spacer); }
    }

    public void SafeDispose()
    {
        Unbind();
    }

    public void Bind(IVehicleDetailsCellViewModel viewModel)
    {
        // Rebinding the same view model (by object.Equals) is skipped, leaving the existing
        // bindings in place.
        if (Equals(viewModel, _viewModel))
        {
            return;
        }

        Unbind();

        _viewModel = (VehicleDetailsReportsCellViewModel)viewModel;
        Bind();
    }

    /// <summary>
    /// Unlike the vehicle details overload, this one has no equality check, so it always detaches
    /// and reattaches; a view model of any other type throws InvalidCastException.
    /// </summary>
    public void Bind(IPurchaseDetailsCellViewModel viewModel)
    {
        Unbind();

        _viewModel = (VehicleDetailsReportsCellViewModel)viewModel;
        Bind();
    }

    private void Unbind()
    {
        _eventToCommandInfo.DetachAll();
        _bindings.DetachAll();
    }

    private void Bind()
    {
        // UpdateGrade also reads visibility and text properties, but it runs only when Grade
        // changes.
        _bindings.Add(this.SetBinding(() => _viewModel.Grade).WhenSourceChanges(UpdateGrade));
        _bindings.Add(this.SetBinding(() => _viewModel.MechanicalReportButtonTitle, () => _mechanicalReportButton.Text));
        _bindings.Add(this.SetBinding(() => _viewModel.ConditionReportButtonTitle, () => _conditionReportButton.Text));
        _eventToCommandInfo.Add(_mechanicalReportButton.SetDetachableClickCommand(_viewModel.MechanicalReportCommand));
        _eventToCommandInfo.Add(_conditionReportButton.SetDetachableClickCommand(_viewModel.ConditionReportCommand));
    }

    private void UpdateGrade()
    {
        // The hidden state uses Invisible, not Gone, so the row keeps the badge's space.
        if (_viewModel.IsGradeViewVisible)
        {
            _gradeLayout.Visibility = ViewStates.Visible;
            // A null Grade falls back to the unknown-grade shape; otherwise the grade supplies its
            // own drawable.
            _vehicleGradeValue.SetBackgroundResource(_viewModel.Grade?.GetDrawableId() ?? Resource.Drawable.shape_vehicle_grade_unknown);
            _vehicleGradeValue.Text = _viewModel.GradeValueText;
            // The missing-grade image is removed from the layout with Gone unless the view model
            // asks for it.
            _vehicleGradeImageView.Visibility = _viewModel.ShouldDisplayMissingGrade ? ViewStates.Visible : ViewStates.Gone;
        }
        else
        {
            _gradeLayout.Visibility = ViewStates.Invisible;
        }
    }
}
