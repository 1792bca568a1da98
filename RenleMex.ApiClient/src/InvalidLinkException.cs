/*
 * Reports a bad link and names its Href and Rel in the message; a null link leaves both parts
 * empty.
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
