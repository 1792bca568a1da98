/*
 * Two collection lists: vehicles eligible for collection and vehicles already booked.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.Collections;

public enum CollectionsType
{
	EligibleForCollection,
	Booked
}
