/*
 * Pairs two column view models into one display row; the separator flag starts true and can be
 * cleared within this assembly.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails
{
    public class VehicleDetailsRowViewModel
    {
        public VehicleDetailsColumnViewModel FirstColumn { get; internal set; }
        public VehicleDetailsColumnViewModel SecondColumn { get; internal set; }
        public bool ShouldDisplaySeparator { get; internal set; } = true;
    }
}
