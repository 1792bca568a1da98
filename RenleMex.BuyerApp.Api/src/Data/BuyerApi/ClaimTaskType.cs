/*
 * Enumerates kinds of claim task, from contact methods to page links, uploads and NRC messages.
 * The values are explicit, so a stored or received integer keeps its member even if declarations
 * are reordered.
 */
namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    /// <summary>
    /// 0: no contact
    /// 1: call
    /// 2: email
    /// 3: grading
    /// 4: assured
    /// 5: faq
    /// 6: survey
    /// 7: unknown
    /// </summary>
    public enum ClaimTaskType
    {
        NoContact = 0,
        Call = 1,
        Email = 2,
        Grading = 3,
        Assured = 4,
        Faq = 5,
        Survey = 6,
        Unknown = 7,
        AdminCallRequired = 8,
        LinkToPage = 9,
        UploadDocument = 10,
        NRCCreatedMessage = 11,
        NRCViewCreatedMessage = 12,
        NRCOfferAcceptedMessage = 13,
        NRCOfferRejectedMessage = 14,
    }
}
