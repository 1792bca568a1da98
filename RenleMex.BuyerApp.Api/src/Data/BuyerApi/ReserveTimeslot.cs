/*
 * Builds the JSON body for reserving a time slot: a start time, an end time, and a nested service
 * block naming the service and the location.
 */
using Newtonsoft.Json;
using System;

namespace RenleMex.BuyerApp.Api.Data.BuyerApi;

public class ReserveTimeslotRequestBody
{
    [JsonProperty("startDateTime")]
    public DateTime StartDateTime { get; set; }

    [JsonProperty("endDateTime")]
    public DateTime EndDateTime { get; set; }

    [JsonProperty("service")]
    public ServiceInfo ServiceInfo { get; set; }

    /// <summary>
    /// Sets the service name to the fixed text "Collection" and copies the two times and the
    /// location name unchanged.
    /// </summary>
    public static ReserveTimeslotRequestBody CreateForCollection(DateTime startDateTime, DateTime endDateTime, string locationName) => new()
    {
        StartDateTime = startDateTime,
        EndDateTime = endDateTime,
        ServiceInfo = new ServiceInfo { ServiceName = "Collection", LocationName = locationName }
    };
}

public class ServiceInfo
{
    [JsonProperty("serviceName")]
    public string ServiceName { get; set; }

    [JsonProperty("locationName")]
    public string LocationName { get; set; }
}
