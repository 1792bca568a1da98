/*
 * Exception for a link that fails validation. Its message shows Href and Rel, which are blank when
 * the link is null.
 */
using RenleMex.ApiClient.Data;

namespace RenleMex.ApiClient
{
    public class InvalidLinkException : ApiException
    {
        public InvalidLinkException(Link link) : base($"Href: {link?.Href} Rel: {link?.Rel}")
        {
            Link = link;
        }

        public Link Link { get; }
    }
}
