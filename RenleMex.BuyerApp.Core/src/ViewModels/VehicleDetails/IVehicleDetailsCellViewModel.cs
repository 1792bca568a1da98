/*
 * Each vehicle details cell view model reports its VehicleDetailsCellType.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;

public interface IVehicleDetailsCellViewModel
{
	VehicleDetailsCellType Type { get; }
}
