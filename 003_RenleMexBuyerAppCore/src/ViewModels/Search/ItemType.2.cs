namespace RenleMex.BuyerApp.Core.ViewModels.Search;

/// <summary>
/// The condition categories that get rated.
/// </summary>
public enum ItemType
{
	Engine,
	Gearbox,
	Fluids,
	Lights,
	Other,
	Tyres
}
