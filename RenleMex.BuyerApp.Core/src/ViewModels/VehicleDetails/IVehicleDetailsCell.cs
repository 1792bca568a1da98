/*
 * A vehicle details cell binds itself to a vehicle details cell view model.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;

public interface IVehicleDetailsCell
{
	void Bind(IVehicleDetailsCellViewModel viewModel);
}
