/*
 * Shows a bottom sheet that explains HPI spec-check option ratings and lists them in a table.
 * OnCreate gets the view model from the dependency locator; Android runs it before OnCreateDialog,
 * so the view model exists by the time it is bound. OnCreateDialog inflates the layout, makes the
 * sheet open fully expanded, finds the views and hooks up the close button. It then calls
 * SetBindings, which copies the view model's text into the views and adds one table row per
 * rating.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using RenleMex.BuyerApp.Droid.ViewHolders.VehicleDetails;
using Google.Android.Material.BottomSheet;

namespace RenleMex.BuyerApp.Droid.Fragments.VehicleDetails;

public class HPISpecCheckOptionsRatingFragment : BottomSheetDialogFragment
{
    private HPISpecCheckOptionsRatingViewModel _viewModel;
    private TextView _titleTextView;
    private TextView _detailsTextView;
    private TextView _tableHeaderRatingTextView;
    private TextView _tableHeaderPercentageTextView;
    private ImageButton _closeButton;
    private TableLayout _optionsTableLayout;

    public override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        _viewModel = DependencyLocator.Current.CreateHPISpecCheckOptionsRatingViewModel();
    }

    public override Dialog OnCreateDialog(Bundle savedInstanceState)
    {
        var bottomSheetDialog = base.OnCreateDialog(savedInstanceState) as BottomSheetDialog;
        var view = View.Inflate(Context, Resource.Layout.layout_hpi_spec_check_options_rating, null);
        bottomSheetDialog.SetContentView(view);

        // view.Parent is the sheet container created by SetContentView, so this lookup has to come
        // after that call.
        var behavior = BottomSheetBehavior.From(view.Parent as View);
        // With collapsing skipped, the sheet opens at full height, and dragging it down dismisses
        // it instead of stopping at a peek height.
        behavior.SkipCollapsed = true;
        behavior.State = BottomSheetBehavior.StateExpanded;
        behavior.MaxWidth = Resources.GetDimensionPixelSize(Resource.Dimension.bottomSheetMaxWidth);

        _closeButton = view.FindViewById<ImageButton>(Resource.Id.hpi_options_rating_popup_close_imagebutton);
        _titleTextView = view.FindViewById<TextView>(Resource.Id.hpi_spec_check_options_rating_title_textview);
        _detailsTextView = view.FindViewById<TextView>(Resource.Id.hpi_spec_check_options_rating_details_textview);
        _tableHeaderRatingTextView = view.FindViewById<TextView>(Resource.Id.hpi_spec_check_options_rating_table_header_rating);
        _tableHeaderPercentageTextView = view.FindViewById<TextView>(Resource.Id.hpi_spec_check_options_rating_table_header_percentage);
        _optionsTableLayout = view.FindViewById<TableLayout>(Resource.Id.hpi_spec_check_options_rating_table);

        _closeButton.Click += OnCloseButtonClick;

        // Runs after every FindViewById above, because it writes to those fields.
        SetBindings();

        return bottomSheetDialog;
    }

    private void OnCloseButtonClick(object sender, EventArgs e)
    {
        Dismiss();
    }

    private void SetBindings()
    {
        _titleTextView.Text = _viewModel.Title;
        _detailsTextView.Text = _viewModel.HPIDescriptionText;
        _tableHeaderRatingTextView.Text = _viewModel.RatingTitle;
        _tableHeaderPercentageTextView.Text = _viewModel.PercentageTitle;

        // Each rating view model gets its own new row in order; an empty list adds no rows.
        foreach (var ratingCellViewModel in _viewModel.RatingViewModels)
        {
            var cell = new HPISpecCheckOptionRatingViewHolder(Context);
            cell.Bind(ratingCellViewModel);
            _optionsTableLayout.AddView(cell);
        }
    }
}
