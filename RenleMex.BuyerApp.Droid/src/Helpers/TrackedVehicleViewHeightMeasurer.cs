/*
 * Measures tracked-vehicle rows by binding a view model into one given view holder and reading its
 * total height. The result is cached twice: once for rows that display notes and once for rows
 * that do not.
 */
using RenleMex.BuyerApp.Core.ViewModels.VehicleLists;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.ViewHolders.VehicleLists;

namespace RenleMex.BuyerApp.Droid.Helpers
{
    public class TrackedVehicleViewHeightMeasurer
    {
        private int? _heightWithoutNotes;
        private int? _heightWithNotes;
        private readonly TrackedVehicleViewHolder _viewHolder;

        public TrackedVehicleViewHeightMeasurer(TrackedVehicleViewHolder viewHolder)
        {
            _viewHolder = viewHolder;
        }

        /// <summary>
        /// For example, the first row with notes is measured and stored, and every later row with
        /// notes gets that stored number whatever its content. Rows without notes have their own
        /// cache.
        /// </summary>
        public int GetHeight(VehicleCellViewModel viewModel)
        {
            if (viewModel.ShouldDisplayNotes)
            {
                if (!_heightWithNotes.HasValue)
                {
                    _heightWithNotes = MeasureHeight(viewModel);
                }

                return _heightWithNotes.Value;
            }

            if (!_heightWithoutNotes.HasValue)
            {
                _heightWithoutNotes = MeasureHeight(viewModel);
            }

            return _heightWithoutNotes.Value;
        }

        private int MeasureHeight(VehicleCellViewModel viewModel)
        {
            // Binding replaces whatever the shared holder showed before it is measured.
            _viewHolder.Bind(viewModel);
            return _viewHolder.ItemView.TotalHeight();
        }
    }
}
