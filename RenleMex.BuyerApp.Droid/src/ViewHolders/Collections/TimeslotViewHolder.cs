/*
 * Shows one time interval of the timeslot picker with its count of available slots. A binding on
 * IsSelected marks the item activated and bolds both labels. Taps only pass the current view model
 * to ItemSelectedListener, leaving selection changes to the listener.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.ViewModels.Collections;
using RenleMex.BuyerApp.Droid.Adapters;
using GalaSoft.MvvmLight.Helpers;
using RenleMex.BuyerApp.Droid.Extensions;
using static RenleMex.BuyerApp.Droid.Extensions.BindingsExtensions;
using Android.Graphics;
using Android.Widget;

namespace RenleMex.BuyerApp.Droid.ViewHolders.Collections;

public class TimeslotViewHolder : RecyclerView.ViewHolder, ISelectableViewHolder<TimeslotViewModel>
{
    private TimeslotViewModel _viewModel;
	private readonly TextView _timeIntervalTextView;
	private readonly TextView _availableTimeslotsTextView;

	private readonly List<GalaSoft.MvvmLight.Helpers.Binding> _bindings = new List<GalaSoft.MvvmLight.Helpers.Binding>();

    public TimeslotViewHolder(View itemView) : base(itemView)
    {
        _timeIntervalTextView = itemView.FindViewById<TextView>(Resource.Id.pickerTimeTextView);
        _availableTimeslotsTextView = itemView.FindViewById<TextView>(Resource.Id.availableSlotsTextView);

		// Attached once in the constructor; it reads _viewModel at tap time, so it follows each
		// rebind.
		itemView.Click += OnItemSelected;
    }

	public IItemSelectedListener<TimeslotViewModel> ItemSelectedListener { get; set; }

    /// <summary>
    /// Detaches the old IsSelected binding before switching view models; otherwise a change on the
    /// previous timeslot would restyle this recycled row.
    /// </summary>
    internal void Bind(TimeslotViewModel viewModel)
    {
        Unbind();

        _viewModel = viewModel;

        Bind();
    }

    private void Bind()
    {
		_availableTimeslotsTextView.Text = _viewModel.AvailableSlotsLabelText;
        _timeIntervalTextView.Text = _viewModel.TimeLabelText;

        _bindings.Add(this.SetBinding(() => _viewModel.IsSelected).WhenSourceChanges(UpdateSelection));
    }

    private void UpdateSelection()
    {
        // Activated drives any state-dependent drawables of the row; both labels switch between
        // bold and normal together.
        ItemView.Activated = _viewModel.IsSelected;
        _timeIntervalTextView.SetTypeface(null, _viewModel.IsSelected ? TypefaceStyle.Bold : TypefaceStyle.Normal);
        _availableTimeslotsTextView.SetTypeface(null, _viewModel.IsSelected ? TypefaceStyle.Bold : TypefaceStyle.Normal);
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
