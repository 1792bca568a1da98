/*
 * Converts a raw contact-type string into a ClaimTaskType for TaskContact.TaskType, matching
 * without regard to case and returning Unknown for null or unlisted text.
 */
namespace RenleMex.BuyerApp.Api.Data.BuyerApi {

    public static class ClaimTaskTypeFactory
    {
        public static ClaimTaskType FromRaw(string raw)
        {
            // Several raw names differ from their enum members: "nocontactrequired" gives
            // NoContact, "assuredlink" gives Assured and "faqlink" gives Faq, so a raw "NoContact"
            // maps to Unknown.
            switch (raw?.ToLowerInvariant())
            {
                case "nocontactrequired":
                    return ClaimTaskType.NoContact;
                case "call":
                    return ClaimTaskType.Call;
                case "email":
                    return ClaimTaskType.Email;
                case "grading":
                    return ClaimTaskType.Grading;
                case "assuredlink":
                    return ClaimTaskType.Assured;
                case "faqlink":
                    return ClaimTaskType.Faq;
                case "survey":
                    return ClaimTaskType.Survey;
                case "admincallrequired":
                    return ClaimTaskType.AdminCallRequired;
                default:
                    return ClaimTaskType.Unknown;
            }
        }
    }
}
