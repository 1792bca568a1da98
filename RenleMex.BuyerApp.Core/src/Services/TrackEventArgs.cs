/*
 * Event data for tracking: a registration number plus a dictionary of extra details.
 */
using System;
using System.Collections.Generic;

namespace RenleMex.BuyerApp.Core.Services
{
    public class TrackEventArgs : System.EventArgs
    {
        public String RegistrationNumber { get; set; } = null!;
        public Dictionary<String, object> AdditionalInformation { get; } = new();
    }
}
