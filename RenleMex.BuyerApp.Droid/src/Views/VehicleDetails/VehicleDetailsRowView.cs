/*
 * Two-column row of label and value pairs for vehicle details. The layout is inflated into this
 * RelativeLayout when it is created. Bind copies the first and second columns of a row view model
 * into the left and right text views, then shows or hides the separator.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;

namespace RenleMex.BuyerApp.Droid.Views.VehicleDetails;

public class VehicleDetailsRowView : RelativeLayout
{
    /// <summary>
    /// Filled by Init; they stay null when the view is built through the JNI handle constructor.
    /// </summary>
    private TextView? _leftColumnLabelTextView;
    private TextView? _leftColumnValueTextView;
    private TextView? _rightColumnLabelTextView;
    private TextView? _rightColumnValueTextView;
    private View? _separatorView;

    public VehicleDetailsRowView(Context context) : base(context)
    {
        Init();
    }

    public VehicleDetailsRowView(Context context, IAttributeSet attrs) : base(context, attrs)
    {
        Init();
    }

    public VehicleDetailsRowView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs,
        defStyle)
    {
        Init();
    }

    /// <summary>
    /// Used when the runtime wraps an existing Java instance; Init is not called here.
    /// </summary>
    public VehicleDetailsRowView(IntPtr handle, JniHandleOwnership owner) : base(handle, owner)
    {
    }

    public void Bind(VehicleDetailsRowViewModel vehicleDetailsRowViewModel)
    {
        _leftColumnLabelTextView!.Text = vehicleDetailsRowViewModel.FirstColumn.Label;
        _leftColumnValueTextView!.Text = vehicleDetailsRowViewModel.FirstColumn.Value;
        // Value views carry the column identifier as their content description rather than their
        // text.
        _leftColumnValueTextView.ContentDescription = vehicleDetailsRowViewModel.FirstColumn.Identifier;

        _rightColumnLabelTextView!.Text = vehicleDetailsRowViewModel.SecondColumn.Label;
        _rightColumnValueTextView!.Text = vehicleDetailsRowViewModel.SecondColumn.Value;
        _rightColumnValueTextView.ContentDescription = vehicleDetailsRowViewModel.SecondColumn.Identifier;

        // Gone rather than Invisible, so a hidden separator takes no space in the row.
        _separatorView!.Visibility = vehicleDetailsRowViewModel.ShouldDisplaySeparator
            ? ViewStates.Visible
            : ViewStates.Gone;
    }

    private void Init()
    {
        // Attaching to this places the inflated children directly inside the row, so the
        // FindViewById calls below find them.
        Inflate(Context, Resource.Layout.VehicleDetails__equal_rows, this);

        _leftColumnLabelTextView = FindViewById<TextView>(Resource.Id.VehicleDetails__leftcolumn_label);
        _leftColumnValueTextView = FindViewById<TextView>(Resource.Id.VehicleDetails__leftcolumn_value);

        _rightColumnLabelTextView = FindViewById<TextView>(Resource.Id.VehicleDetails__rightcolumn_label);
        _rightColumnValueTextView = FindViewById<TextView>(Resource.Id.VehicleDetails__rightcolumn_value);

        _separatorView = FindViewById<View>(Resource.Id.VehicleDetails__row_separator);
    }
}
