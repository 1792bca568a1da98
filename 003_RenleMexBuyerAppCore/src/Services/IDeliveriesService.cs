using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Api.Requests.BuyerApi;

namespace RenleMex.BuyerApp.Core.Services;

public interface IDeliveriesService
{
	/// <summary>
	/// Keyset paging: the lastSeen values carry the sort key of the last row already shown, so the
	/// server continues after it; leave them null for the first page.
	/// </summary>
	Task<DeliveryVehicles> FetchDeliveryStatusesAsync(string sortOptionKey, string lastSeenId = null, string lastSeenRegistration = null, string lastSeenBased = null, string lastSeenStatusEventDate = null, CancellationToken cancellationToken = default);

	/// <summary>
	/// Pass the previous page back in so its cursor values can be reused for the next request.
	/// </summary>
	Task<DeliveryVehicles> FetchDeliveryStatusesNextPageAsync(DeliveryVehicles deliveryVehicles, CancellationToken cancellationToken = default);

	/// <summary>
	/// Returns the delivery quotes for moving a vehicle to the given delivery point.
	/// </summary>
	Task<DeliveryQuotes> GetQuoteByAddress(string vehicle, string delivery, string texture = null);

	Task<List<DeliveryAddress>> FetchAddressesAsync(string page, string pageSize, string zipCode);

	/// <summary>
	/// Adds a delivery address built from a postal code and a reference.
	/// </summary>
	Task AddAddress(string postalCode, string textureRef);

	/// <summary>
	/// The quoteId should come from an earlier GetQuoteByAddress call for the same vehicle.
	/// </summary>
	Task<BookDeliveryResponse> BookDeliveryAsync(string vehicleId, string towDestinationPostalCode, string quoteId, string collectionDate, string awayFromLocationKey);
}
