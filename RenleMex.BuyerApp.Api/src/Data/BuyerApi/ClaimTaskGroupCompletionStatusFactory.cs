/*
 * Turns a raw completion-status string from the API into a ClaimTaskGroupCompletionStatus, for the
 * computed CompletionStatus properties of ClaimTaskGroup and ClaimCase.
 */
namespace RenleMex.BuyerApp.Api.Data.BuyerApi {

    public class ClaimTaskGroupCompletionStatusFactory
    {
        public static ClaimTaskGroupCompletionStatus FromRaw(string raw)
        {
            // Matching ignores case: "InProgress" and "INPROGRESS" both lower to "inprogress". A
            // null input makes the switch value null, which falls through to the default.
            switch (raw?.ToLowerInvariant())
            {
                case "completed":
                    return ClaimTaskGroupCompletionStatus.Completed;
                case "contactrequired":
                    return ClaimTaskGroupCompletionStatus.ContactRequired;
                case "inprogress":
                    return ClaimTaskGroupCompletionStatus.InProgress;
                case "notstarted":
                    return ClaimTaskGroupCompletionStatus.NotStarted;
                case "rejected":
                    return ClaimTaskGroupCompletionStatus.Rejected;
                case "accepted":
                    return ClaimTaskGroupCompletionStatus.Accepted;
                case "open":
                    return ClaimTaskGroupCompletionStatus.Open;
                // Any unlisted text, including padded or empty strings, becomes Unknown rather
                // than throwing.
                default:
                    return ClaimTaskGroupCompletionStatus.Unknown;
            }
        }
    }
}
