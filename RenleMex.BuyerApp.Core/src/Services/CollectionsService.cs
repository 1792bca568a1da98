/*
 * Fetches collections, books, edits and cancels collection bookings, lists and reserves booking
 * timeslots, and looks up location info through the injected API client. Each method builds one
 * request object, awaits the client with ConfigureAwait(false), and returns the deserialized
 * response, or nothing for the cancel calls. BookCollection takes a reservation id next to the
 * timeslot, and CancelTimeslotBooking takes a reservation id. Only FetchCollectionsAsync inspects
 * failures, turning one kind of 400 response into CasAccountException.
 */
using System.Net;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Api.Requests.BuyerApi;
using static RenleMex.BuyerApp.Core.Services.RalteMexService;

namespace RenleMex.BuyerApp.Core.Services;

public class CollectionsService(IApiClient apiClient) : ICollectionsService
{
    /// <summary>
    /// Marker text looked for in the body of a 400 response; finding it anywhere in the body maps
    /// the error to CasAccountException.
    /// </summary>
    private const string InvalidCASNumberExceptionBody = "InvalidCasAccountNumber";

    public async Task<Api.Data.BuyerApi.Collections?> FetchCollectionsAsync()
    {
        try
        {
            var result = await apiClient.ExecuteAsync(new CollectionsRequest()).ConfigureAwait(false);
            return result.DeserializedResponse;
        }
        catch (ApiResponseException ex) when (ex.HttpResponse.StatusCode == HttpStatusCode.BadRequest)
        {
            // Starting from an empty string lets a 400 with no content skip the marker check and
            // reach the rethrow.
            var content = string.Empty;
            if (ex.HttpResponse.Content != null)
            {
                content = await ex.HttpResponse.Content.ReadAsStringAsync();
            }

            // This is an ordinal, case-sensitive substring test, so the marker may appear anywhere
            // in the body, for example inside a JSON field.
            if (content.Contains(InvalidCASNumberExceptionBody))
            {
                throw new CasAccountException();
            }

            // Any other 400 is rethrown unchanged, keeping its original stack trace.
            throw;
        }
    }

    public async Task CancelCollectionBookingAsync(string bookingReference)
    {
        await apiClient.ExecuteAsync(new CancelCollectionBookingRequest(bookingReference))
            .ConfigureAwait(false);
    }

    public async Task<List<Timeslot>> GetAvailableBookingTimeslots(string location, int numberOfVehicles, int daysInterval)
    {
        var startDate = DateTime.Now;
        // The window runs from now to one second before local midnight daysInterval days ahead:
        // daysInterval 3 at 14:00 on day D gives D 14:00 to D+2 23:59:59.
        var endDate = DateTime.Now.Date.AddDays(daysInterval).AddSeconds(-1);

        var timeslots = await apiClient.ExecuteAsync(new CollectionBookingTimeslotsRequest(location, numberOfVehicles, startDate, endDate))
            .ConfigureAwait(false);

        return timeslots.DeserializedResponse;
    }

    public async Task<ReservationResponse> ReserveTimeslot(Timeslot timeslot, string location, int numberOfRequiredSlots)
    {
        // Only the slot's start and end go into the request; other Timeslot fields are not sent.
        var result = await apiClient.ExecuteAsync(new ReserveTimeslotRequest(timeslot.StartDate, timeslot.EndDate, location, numberOfRequiredSlots))
            .ConfigureAwait(false);
        return result.DeserializedResponse;
    }

    public async Task<List<BookCollectionResponse>> BookCollection(Timeslot timeslot, long bookingReservationId, string collectionType,
        string location,
        List<VehicleToBeBooked> vehicles, Customer customer, List<CollectionAgent> collectionAgents)
    {
        var result = await apiClient.ExecuteAsync(new BookCollectionRequest(timeslot.StartDate,
                timeslot.EndDate,
                bookingReservationId,
                collectionType,
                location,
                vehicles,
                customer,
                collectionAgents))
            .ConfigureAwait(false);
        return result.DeserializedResponse;
    }

    public async Task<BookCollectionResponse> EditCollection(DateTime startDate, DateTime endDate,
        string bookingReference, long? bookingReservationId, string collectionType, string location,
        List<VehicleToBeBooked> vehicles, List<CollectionAgent> collectionAgents)
    {
        // Unlike BookCollection, the reservation id is nullable here and is passed on as is.
        var result = await apiClient.ExecuteAsync(new EditCollectionRequest(startDate, endDate,
                bookingReference,
                bookingReservationId,
                collectionType,
                location,
                vehicles,
                collectionAgents))
            .ConfigureAwait(false);
        return result.DeserializedResponse;
    }

    public async Task<LocationInfo> FetchLocationInfoAsync(string locationName)
    {
        var result = await apiClient.ExecuteAsync(new CollectionsLocationInfoRequest(locationName))
            .ConfigureAwait(false);
        return result.DeserializedResponse;
    }

    public async Task CancelTimeslotBooking(long reservationId)
    {
        await apiClient.ExecuteAsync(new CancelTimeslotBookingRequest(reservationId))
            .ConfigureAwait(false);
    }
}
