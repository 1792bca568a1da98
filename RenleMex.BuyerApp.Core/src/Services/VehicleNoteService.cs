/*
 * Saves or deletes a buyer's note on a vehicle through the API and then tells weakly held
 * subscribers which registration's note changed. The note text decides which of the two requests
 * is sent. The NoteUpdated event is raised only after that request finishes without throwing.
 */
using System;
using System.Threading.Tasks;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Api.Requests.BuyerApi;
using WeakEvent;

namespace RenleMex.BuyerApp.Core.Services
{
    public class NoteUpdateEventArgs : EventArgs
    {
        public string RegistrationNumber { get; set; }
        public string Note { get; set; }
    }

    public class VehicleNoteService : IVehicleNoteService
    {
        private IApiClient _apiClient;

        /// <summary>
        /// Subscribers are held weakly, so views listening for note changes are not kept alive by
        /// this service.
        /// </summary>
        WeakEventSource<NoteUpdateEventArgs> _weakEventSource = new WeakEventSource<NoteUpdateEventArgs>();

        public VehicleNoteService(IApiClient apiClient)
        {
            _apiClient = apiClient;
        }

        public event EventHandler<NoteUpdateEventArgs> NoteUpdated
        {
            add => _weakEventSource.Subscribe(value);
            remove => _weakEventSource.Unsubscribe(value);
        }

        public async Task SetNoteAsync(string registrationNumber, string? saleCode, string? inventoryId, string note)
        {
            // A null or empty note means removal, so "" sends a delete request, while "x" sends an
            // upsert carrying "x".
            if (string.IsNullOrEmpty(note))
            {
                // The null-forgiving operators only quiet the compiler; a null sale code or
                // inventory id is passed on to the request unchanged.
                await _apiClient.ExecuteAsync(new DeleteVehicleNoteRequest(registrationNumber, saleCode!, inventoryId!));
            }
            else
            {
                await _apiClient.ExecuteAsync(new UpsertVehicleNoteRequest(registrationNumber, saleCode!, inventoryId!, note));
            }

            // Listeners get the note as passed in, so an empty or null Note in the event means the
            // note was deleted.
            NotifyNoteUpdate(registrationNumber, note);
        }

        private void NotifyNoteUpdate(string registrationNumber, string note)
        {
            _weakEventSource.Raise(this, new NoteUpdateEventArgs
            {
                RegistrationNumber = registrationNumber,
                Note = note
            });
        }
    }
}
