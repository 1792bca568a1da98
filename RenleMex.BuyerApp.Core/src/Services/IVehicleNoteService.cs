/*
 * Saves a vehicle note keyed by inventory id, auction reference and lot id, and exposes a
 * NoteUpdated event.
 */
namespace RenleMex.BuyerApp.Core.Services;

public interface IVehicleNoteService
{
	event EventHandler<NoteUpdateEventArgs> NoteUpdated;

	Task SetNoteAsync(string noteContent, string inventoryId, string auctionReference, string lotId);
}
