/*
 * Converts a raw task-group string into a ClaimTaskGroupType. ClaimTaskGroup passes it the group
 * Name, and ClaimCase passes it the case Status.
 */
namespace RenleMex.BuyerApp.Api.Data.BuyerApi {

    public class ClaimTaskGroupTypeFactory
    {
        public static ClaimTaskGroupType FromRaw(string raw)
        {
            // Matching is case-insensitive through invariant lowering. A null input gives a null
            // switch value and lands on Unknown, as does any unmatched text.
            switch (raw?.ToLowerInvariant())
            {
                case "validation":
                    return ClaimTaskGroupType.Validation;
                case "investigation":
                    return ClaimTaskGroupType.Investigation;
                case "resolution":
                    return ClaimTaskGroupType.Resolution;
                case "completed":
                    return ClaimTaskGroupType.Completed;
                case "decision":
                    return ClaimTaskGroupType.Decision;
                case "rejected":
                    return ClaimTaskGroupType.Rejected;
                default:
                    return ClaimTaskGroupType.Unknown;
            }
        }
    }
}
