/*
 * Base for buyer app requests. Only the parameterless constructor makes JSON dates deserialize as
 * local time; the method-and-path constructor does not change this.
 */
using RenleMex.ApiClient;
using Newtonsoft.Json;
using System.Net.Http;

namespace RenleMex.BuyerApp.Api.Requests
{
    public abstract class BuyerAppApiRequest<T> : ApiRequest<T>
    {
        public BuyerAppApiRequest() : base()
        {
            JsonSerializerSettings.DateTimeZoneHandling = DateTimeZoneHandling.Local;
        }

        public BuyerAppApiRequest(HttpMethod method, string path) : base(method, path)
        {
        }
    }
}
