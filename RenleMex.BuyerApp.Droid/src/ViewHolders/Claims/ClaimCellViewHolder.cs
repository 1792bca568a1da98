/*
 * Fills one claim card in a RecyclerView list from a ClaimCellViewModel. The constructor looks up
 * every child view once. Each Bind call first detaches the click commands left by the previous
 * view model, then copies text, visibility, grade artwork and task-type colours from the new one,
 * and wires the report and details buttons to its commands. The texts are assigned once rather
 * than bound, so later changes to those view model properties show only after the next Bind. The
 * holder also gives a vertical item decoration the gaps to leave above and below the card.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Claims;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using GalaSoft.MvvmLight.Helpers;
using Newtonsoft.Json.Linq;
using static RenleMex.BuyerApp.Droid.Extensions.BindingsExtensions;
using static RenleMex.BuyerApp.Droid.Extensions.ClaimCellTypeExtensions;

namespace RenleMex.BuyerApp.Droid.ViewHolders.Claims;

/// <summary>
/// Holds the views of one claim cell; IVerticalDecoratedViewHolder lets a decoration ask it for the
/// spacing around the card.
/// </summary>
public class ClaimCellViewHolder: RecyclerView.ViewHolder, IVerticalDecoratedViewHolder
{
    // UI components
    private readonly TextView _claimedItemType;
    private readonly TextView _claimedItemReferenceNumber;
    private readonly TextView _claimedItemRegistrationNumber;
    private readonly TextView _claimedItemSaleInfo;
    private readonly TextView _claimedItemModel;
    private readonly TextView _claimedItemDescription;
    private readonly TextView _claimedItemMileage;
    private readonly TextView _claimedItemWarrantyStatus;
    private readonly ImageView _gradeImageView;
    private readonly TextView _claimedItemGradeLabel;
    private readonly TextView _claimedItemConditionReportButton;
    private readonly TextView _claimedItemMechanicalReportLabel;
    private readonly TextView _claimedItemMechanicalReportButton;
    private readonly LinearLayout _claimStatusSection;
    private readonly ImageView _claimStatusImage;
    private readonly TextView _claimStatusTitle;
    private readonly View _claimStatusSeparator;
    private readonly TextView _claimTaskTitle;
    private readonly TextView _claimTaskDate;
    private readonly TextView _claimTaskDescription;
    private readonly TextView _claimDetailsButton;

    // Data
    ClaimCellViewModel _viewModel;

    /// <summary>
    /// Click-to-command attachments made in Bind, kept so Unbind can detach them before the holder
    /// is reused; without this a recycled cell would still fire the commands of an earlier claim.
    /// </summary>
    private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();
    
    // (un)Binding
    private readonly List<GalaSoft.MvvmLight.Helpers.Binding> _bindings = new List<GalaSoft.MvvmLight.Helpers.Binding>();

    /// <summary>
    /// Looks up all child views once per inflated layout; FindViewById returns null for an id
    /// missing from the layout, and that would only fail later in Bind.
    /// </summary>
    public ClaimCellViewHolder(View view) : base(view) 
    {
        // UI components
        _claimedItemType = view.FindViewById<TextView>(Resource.Id.claimedItemType);
        _claimedItemReferenceNumber = view.FindViewById<TextView>(Resource.Id.claimedItemReferenceNumber);
        _claimedItemRegistrationNumber = view.FindViewById<TextView>(Resource.Id.claimedItemRegistrationNumber);
        _claimedItemSaleInfo = view.FindViewById<TextView>(Resource.Id.claimedItemSaleInfo);
        _claimedItemModel = view.FindViewById<TextView>(Resource.Id.claimedItemModel);
        _claimedItemDescription = view.FindViewById<TextView>(Resource.Id.claimedItemDescription);
        _claimedItemMileage = view.FindViewById<TextView>(Resource.Id.claimedItemMileage);
        _claimedItemWarrantyStatus = view.FindViewById<TextView>(Resource.Id.claimedItemWarrantyStatus);
        _gradeImageView = view.FindViewById<ImageView>(Resource.Id.gradeImageView);
        _claimedItemGradeLabel = view.FindViewById<TextView>(Resource.Id.claimedItemGradeLabel);
        _claimedItemConditionReportButton = view.FindViewById<TextView>(Resource.Id.claimedItemConditionReportButton);
        _claimedItemMechanicalReportLabel = view.FindViewById<TextView>(Resource.Id.claimedItemMechanicalReportLabel);
        _claimedItemMechanicalReportButton = view.FindViewById<TextView>(Resource.Id.claimedItemMechanicalReportButton);
        _claimStatusSection = view.FindViewById<LinearLayout>(Resource.Id.claimStatusSection);
        _claimStatusImage = view.FindViewById<ImageView>(Resource.Id.claimStatusImage);
        _claimStatusTitle = view.FindViewById<TextView>(Resource.Id.claimStatusTitle);
        _claimStatusSeparator = view.FindViewById<View>(Resource.Id.claimStatusSeparator);
        _claimTaskTitle = view.FindViewById<TextView>(Resource.Id.claimTaskTitle);
        _claimTaskDate = view.FindViewById<TextView>(Resource.Id.claimTaskDate);
        _claimTaskDescription = view.FindViewById<TextView>(Resource.Id.claimTaskDescription);
        _claimDetailsButton = view.FindViewById<TextView>(Resource.Id.claimDetailsButton);
    }
    /// <summary>
    /// No gap above a claim card; the gap below is the activity_vertical_margin dimension converted
    /// to whole pixels, so consecutive cards are one margin apart.
    /// </summary>
    public int TopSeparatorHeightInPixels => 0;
    public int BottomSeparatorHeightInPixels => ItemView.Resources.GetDimensionPixelSize(Resource.Dimension.activity_vertical_margin);

    private Context Context => ItemView?.Context;

    /// <summary>
    /// Entry point for each bound position: the old handlers are detached before the view model is
    /// swapped, so no click on this cell can reach the previous claim's commands.
    /// </summary>
    public void Bind(ClaimCellViewModel viewModel)
    {
        Unbind();

        _viewModel = viewModel;

        Bind();
    }

    private void Bind()
    {
        _claimedItemType.Text = _viewModel.ClaimType;
        _claimedItemReferenceNumber.Text = _viewModel.ReferenceNumber;
        _claimedItemRegistrationNumber.Text = _viewModel.Vrm;
        _claimedItemSaleInfo.Text = _viewModel.SaleDetails;
        _claimedItemModel.Text = _viewModel.MakeAndModelInfo;
        _claimedItemDescription.Text = _viewModel.VehicleExtraDetails;
        _claimedItemMileage.Text = _viewModel.MileageValue;
        _claimedItemWarrantyStatus.Text = _viewModel.MileageWarrantyStatus;

        ConfigureGradeLabel();

        _claimedItemConditionReportButton.Text = _viewModel.ReportButtonTitle;
        // Gone rather than Invisible, so a hidden report button takes no space in the row; the
        // same holds for the mechanical report button below.
        _claimedItemConditionReportButton.Visibility = _viewModel.ShouldDisplayConditionReportButton? ViewStates.Visible : ViewStates.Gone;
        _claimedItemMechanicalReportLabel.Text = _viewModel.MechanicalReportTitle;
        _claimedItemMechanicalReportButton.Text = _viewModel.ReportButtonTitle;
        _claimedItemMechanicalReportButton.Visibility = _viewModel.ShouldDisplayMechanicalReportButton ? ViewStates.Visible : ViewStates.Gone;


        _claimStatusTitle.Text = _viewModel.ClaimStatusTitle;
        _claimTaskTitle.Text = _viewModel.ClaimTaskTitle;
        _claimTaskDate.Text = _viewModel.ClaimTaskDate;
        // The task description is parsed as HTML, so markup inside it is rendered as styled text
        // instead of being shown literally.
        _claimTaskDescription.TextFormatted = HtmlCompat.FromHtml(_viewModel.ClaimTaskDescription);
        _claimDetailsButton.Text = _viewModel.ClaimDetailsButtonTitle;

        // Colours must be reapplied on every bind, because a recycled cell still carries the
        // colours of the claim it showed before.
        ConfigureStatusColors();
        
        // Each returned attachment is stored so the next Unbind can remove it; one entry per
        // button, three in all per bind.
        _eventToCommandInfo.Add(_claimedItemMechanicalReportButton.SetDetachableClickCommand(_viewModel.MechanicalReportCommand));
        _eventToCommandInfo.Add(_claimedItemConditionReportButton.SetDetachableClickCommand(_viewModel.ConditionReportCommand));
        _eventToCommandInfo.Add(_claimDetailsButton.SetDetachableClickCommand(_viewModel.SeeClaimDetailsCommand));
    }

    /// <summary>
    /// Applies the four task-type visuals, which are the section background, status icon, task
    /// title colour and separator colour. Each is resolved through TaskTypeVM against the current
    /// Context.
    /// </summary>
    private void ConfigureStatusColors()
    {
        // Set Background color
        _claimStatusSection.SetBackgroundColor(_viewModel.TaskTypeVM.GetTaskBackgroundColor(Context));

        // Set Status icon
        _claimStatusImage.SetImageResource(_viewModel.TaskTypeVM.GetStatusIcon(Context));

        // Set Status text color
        _claimTaskTitle.SetTextColor(_viewModel.TaskTypeVM.GetTextColor(Context));

        _claimStatusSeparator.SetBackgroundColor(_viewModel.TaskTypeVM.GetSeparatorBackgroundColor(Context));
    }

    private void ConfigureGradeLabel()
    {
        _claimedItemGradeLabel.Text = _viewModel.ConditionReportText;
        // With no grade the resource id 0 is passed, which removes any grade background left on
        // the ImageView from a previously bound claim.
        _gradeImageView.SetBackgroundResource(_viewModel.Grade?.GetDrawableVectorId() ?? 0);
    }

    /// <summary>
    /// Called before every bind; both lists are detached so handlers registered for one claim do
    /// not remain on views that now show another.
    /// </summary>
    private void Unbind()
    {
        _bindings.DetachAll();
        _eventToCommandInfo.DetachAll();
    }
}
