/*
 * Shows one day of the timeslot picker, with its weekday and day-of-month. Selection is driven by
 * the view model: a binding on IsSelected sets the item's activated state and bolds the weekday.
 * The activated state switches the day number's background to a circle. Taps only report the
 * current view model to ItemSelectedListener, so the holder never changes IsSelected itself.
 */
using Android.Graphics.Drawables;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.ViewModels.Collections;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Drawables;
using GalaSoft.MvvmLight.Helpers;
using RenleMex.BuyerApp.Droid.Extensions;
using static RenleMex.BuyerApp.Droid.Extensions.BindingsExtensions;
using Android.Graphics;
using Android.Widget;

namespace RenleMex.BuyerApp.Droid.ViewHolders.Collections;

public class TimeslotPickerDayViewHolder : RecyclerView.ViewHolder, ISelectableViewHolder<TimeslotPickerDayViewModel>
{
    private TimeslotPickerDayViewModel _viewModel;
    private readonly TextView _dayOfWeekTextView;
    private readonly TextView _dayOfMonthTextView;

    private readonly List<GalaSoft.MvvmLight.Helpers.Binding> _bindings = new List<GalaSoft.MvvmLight.Helpers.Binding>();

    public TimeslotPickerDayViewHolder(View itemView) : base(itemView)
    {
        _dayOfWeekTextView = itemView.FindViewById<TextView>(Resource.Id.pickerDayTextView);
        _dayOfMonthTextView = itemView.FindViewById<TextView>(Resource.Id.pickerDayNumberTextView);

        // A state list uses the first entry that matches, so the activated circle must come before
        // the empty state set; the empty set matches every state and gives a transparent
        // background.
        var selectionBackgroundDrawable = new StateListDrawable();
        selectionBackgroundDrawable.AddState(new int[] { Android.Resource.Attribute.StateActivated },
            new CircleDrawable(itemView.Context, Resource.Color.colorPrimaryDark, Resource.Color.colorPrimary));
        selectionBackgroundDrawable.AddState(new int[] { }, new ColorDrawable(Color.Transparent));
		_dayOfMonthTextView.Background = selectionBackgroundDrawable;

		// Attached once per holder; it reads _viewModel at tap time, so it follows each rebind
		// without being reattached.
		itemView.Click += OnItemSelected;
    }

	public IItemSelectedListener<TimeslotPickerDayViewModel> ItemSelectedListener { get; set; }

    internal void Bind(TimeslotPickerDayViewModel viewModel)
    {
        // Drops the binding to the previous day before switching, so that day's selection changes
        // no longer restyle this recycled item.
        Unbind();

        _viewModel = viewModel;

        Bind();
    }

    private void Bind()
    {
        _dayOfMonthTextView.Text = _viewModel.DayOfMonth;
        _dayOfWeekTextView.Text = _viewModel.DayOfWeek;

        _bindings.Add(this.SetBinding(() => _viewModel.IsSelected).WhenSourceChanges(UpdateSelection));
    }

    private void UpdateSelection()
    {
        // A ViewGroup passes its activated state down to its children, so this switches the day
        // number's state-list background too.
        ItemView.Activated = _viewModel.IsSelected;
        // A null typeface makes TextView use the default family in the given style, bold when
        // selected.
        _dayOfWeekTextView.SetTypeface(null, _viewModel.IsSelected ? TypefaceStyle.Bold : TypefaceStyle.Normal);
	}

    private void Unbind()
    {
        _bindings.DetachAll();
    }

    private void OnItemSelected(object sender, EventArgs e)
    {
        ItemSelectedListener?.OnItemSelected(_viewModel);
    }
}
