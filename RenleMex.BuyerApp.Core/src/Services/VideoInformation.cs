/*
 * Holds what a player needs to connect to a sale's video stream; which fields get filled depends
 * on the provider branch taken in VideoInformationService.
 */
namespace RenleMex.BuyerApp.Core.Services
{
    public class VideoInformation
    {
        public string ShortName { get; set; }
        public string Version { get; set; }
        public string StreamName { get; set; }
        public string AccessToken { get; set; }
        public string Provider { get; set; }
        public string EdgeHost { get; set; }
        public string Jwt { get; set; }
        public string WsUrl { get; set; }
    }
}
