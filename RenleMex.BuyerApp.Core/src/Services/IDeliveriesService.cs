using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Api.Requests.BuyerApi;

namespace RenleMex.BuyerApp.Core.Services;

public interface IDeliveriesService
{
	/// <summary>
	/// Fetches the first page; the next pages come from FetchDeliveryStatusesNextPageAsync.
	/// </summary>
	Task<DeliveryVehicles> FetchDeliveryStatusesAsync(string sessionId, string filter = null, string sortDirection = null, string sort = null, string q = null, CancellationToken cancellationToken = default);

	/// <summary>
	/// Pass the previous page back in so its next-page link can be followed.
	/// </summary>
	Task<DeliveryVehicles> FetchDeliveryStatusesNextPageAsync(DeliveryVehicles deliveryVehicles, CancellationToken cancellationToken = default);

	/// <summary>
	/// Returns the delivery quotes for moving a vehicle to the given delivery point.
	/// </summary>
	Task<DeliveryQuotes> GetQuoteByAddress(string saleCode, string vehicleIdentifier, string addressKey = null);

	Task<List<DeliveryAddress>> FetchAddressesAsync(string postCode, string saleCode, string vehicleIdentifiers);

	/// <summary>
	/// Adds a delivery address built from a postal code and a reference.
	/// </summary>
	Task AddAddress(string postCode, string addressKey);

	/// <summary>
	/// The quoteId should come from an earlier GetQuoteByAddress call for the same vehicle.
	/// </summary>
	Task<BookDeliveryResponse> BookDeliveryAsync(string quoteId, string addressKey, string contactName, string phoneNumber, string comment);
}
