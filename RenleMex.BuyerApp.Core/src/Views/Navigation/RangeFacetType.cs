/*
 * Range facet kinds: vehicle age, price and mileage, plus Unknown.
 */
namespace RenleMex.BuyerApp.Core.Views.Navigation;

public enum RangeFacetType
{
	VehicleAge,
	Price,
	Mileage,
	Unknown
}
