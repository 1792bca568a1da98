/*
 * Collection booking operations: fetching collections and location info, finding timeslots,
 * reserving or cancelling a slot, and booking, editing or cancelling a collection.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using System.Collections.Generic;
using System.Threading.Tasks;
using System;
using RenleMex.BuyerApp.Api.Requests.BuyerApi;

namespace RenleMex.BuyerApp.Core.Services
{
    public interface ICollectionsService
    {
        /// <summary>
        /// Fully qualified because, inside this namespace, the bare name Collections would resolve
        /// to the RenleMex.BuyerApp.Core.Collections namespace.
        /// </summary>
        Task<RenleMex.BuyerApp.Api.Data.BuyerApi.Collections?> FetchCollectionsAsync();

        Task<LocationInfo?> FetchLocationInfoAsync(string locationNumber);

        Task CancelCollectionBookingAsync(string bookingWithAgent);

        Task<List<Timeslot>?> GetAvailableBookingTimeslots(string locationNumber, int collectionsCount, int hireCarsCount);

        Task<ReservationResponse?> ReserveTimeslot(Timeslot timeslot, string locationNumber, int numberOfCars);

        Task CancelTimeslotBooking(long bookingId);
        
        /// <summary>
        /// Needs a bookingId along with the timeslot, vehicles, customer and drivers. It returns a
        /// list of responses or null.
        /// </summary>
        Task<List<BookCollectionResponse>?> BookCollection(Timeslot selectedTimeslot, long bookingId, string locationNumber, string accountNumber, 
            List<VehicleToBeBooked> vehicleToBeBooked, Customer customer, List<CollectionAgent> selectedDrivers);
        
        Task<BookCollectionResponse?> EditCollection(DateTime startTime, DateTime endTime, string locationNumber, long? bookingId, 
            string accountNumber, string bookingWithAgent, List<VehicleToBeBooked> vehicleToBeBooked, List<CollectionAgent> selectedDriver);
    }
}
