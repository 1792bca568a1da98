/*
 * Navigates to a vehicle image gallery with the given input.
 */
namespace RenleMex.BuyerApp.Core.Views.Navigation;

public interface IVehicleImageGalleryNavigationService
{
	void NavigateToImageGallery(VehicleImageGalleryInput input);
}
