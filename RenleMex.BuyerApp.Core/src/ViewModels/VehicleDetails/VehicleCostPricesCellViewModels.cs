/*
 * Two plain holders for a price row and a price group heading; their setters are internal, so only
 * this assembly fills them in.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails
{
	public class PriceCellViewModel
	{
		public PriceCellViewModel() { }
		public string PriceType { get; internal set; }
		public string PriceValue { get; internal set; }
		public string PriceValueAccessibilityIdentifier { get; internal set; }
	}

	public class PriceGroupCellViewModel
	{
		public PriceGroupCellViewModel() { }
		public string GroupName { get; internal set; }
	}
}
