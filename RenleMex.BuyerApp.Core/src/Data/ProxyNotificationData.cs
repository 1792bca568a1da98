/*
 * Copies known notification fields from a string dictionary into read-only properties.
 */
using System.Collections.Generic;

namespace RenleMex.BuyerApp.Core.Data
{
    public class ProxyNotificationData
    {
        public ProxyNotificationData(IDictionary<string, string> items)
        {
            // TryGetValue leaves the out variable null when a key is absent, so missing fields
            // become null properties instead of throwing. Keys are used exactly as written: "vrm"
            // fills RegistrationNumber, and "notificationtype" is all lowercase.
            items.TryGetValue("title", out var title);
            items.TryGetValue("body", out var body);
            items.TryGetValue("primaryDescription", out var primaryDescription);
            items.TryGetValue("imageURL", out var imageUrl);
            items.TryGetValue("vrm", out var registrationNumber);
            items.TryGetValue("bidAmount", out var bidAmount);
            items.TryGetValue("notificationtype", out var notificationType);

            Title = title;
            Body = body;
            RegistrationNumber = registrationNumber;
            BidAmount = bidAmount;
            PrimaryDescription = primaryDescription;
            ImageUrl = imageUrl;
            NotificationType = notificationType;
        }

        public string Title { get; }
        public string Body { get; }
        public string RegistrationNumber { get; }
        public string BidAmount { get; }
        public string PrimaryDescription { get; }
        public string ImageUrl { get; }
        public string NotificationType { get; }
    }
}
