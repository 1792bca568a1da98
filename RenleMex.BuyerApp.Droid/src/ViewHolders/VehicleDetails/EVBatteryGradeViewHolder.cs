/*
 * Shows one EV battery grade cell. The views are looked up once at construction, and each Bind
 * fills the name, grade icon, summary and score. It then paints a grade-coloured oval behind the
 * score or removes it. The icon and colour both come from the grade through
 * VehicleDetailsEVBatteryExtensions.
 */
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using RenleMex.BuyerApp.Droid.Extensions;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;

namespace RenleMex.BuyerApp.Droid.ViewHolders.VehicleDetails;

public class EVBatteryGradeViewHolder : RecyclerView.ViewHolder
{
    /// <summary>
    /// Set by the public Bind; the private Bind reads it and needs it to be non-null.
    /// </summary>
    private EVBatteryGradeCellViewModel? _viewModel;
    private TextView? _evBatteryGradeName;
    private ImageView? _evBatteryGradeIcon;
    private TextView? _evBatterySummary;
    private TextView? _evBatteryScore;
    private View? _evBatteryScoreIndicator;

    public EVBatteryGradeViewHolder(View itemView)
        : base(itemView)
    {
        Initialize(itemView);
    }

    public void Bind(EVBatteryGradeCellViewModel viewModel)
    {
        _viewModel = viewModel;
        Bind();
    }

    /// <summary>
    /// Called once from the constructor, so the view lookups are not repeated on each rebind.
    /// </summary>
    private void Initialize(View itemView)
    {
        _evBatteryGradeName = itemView.FindViewById<TextView>(Resource.Id.ev_battery_grade_name);
        _evBatteryGradeIcon = itemView.FindViewById<ImageView>(Resource.Id.ev_battery_grade_icon);
        _evBatterySummary = itemView.FindViewById<TextView>(Resource.Id.ev_battery_grade_summary);
        _evBatteryScore = itemView.FindViewById<TextView>(Resource.Id.ev_battery_grade_score);
        _evBatteryScoreIndicator = itemView.FindViewById<View>(Resource.Id.ev_battery_grade_score_indicator);
    }

    private void Bind()
    {
        _evBatteryGradeName!.Text = _viewModel?.Name;
        _evBatteryGradeIcon!.SetImageResource(
            VehicleDetailsEVBatteryExtensions.GetBatteryGradeIconResId(_viewModel!.Grade));
        _evBatterySummary!.Text = _viewModel.Summary;
        _evBatteryScore!.Text = _viewModel.Score;

        // A blank or whitespace-only score, such as "  ", gets no indicator. Otherwise a new oval
        // is built on each bind, because its colour depends on the grade.
        if (!string.IsNullOrWhiteSpace(_viewModel.Score))
        {
            ShapeDrawable shape = new ShapeDrawable(new OvalShape());
            shape.Paint.Color = VehicleDetailsEVBatteryExtensions
                .GetBatteryGradeColor(_viewModel.Grade, ItemView.Context!);
            _evBatteryScoreIndicator!.Background = shape;
        }
        else
        {
            // Clearing is needed because a recycled holder would otherwise keep the indicator
            // painted for a previous cell.
            _evBatteryScoreIndicator!.Background = null;
        }
    }
}
