using RenleMex.ApiClient.Data;

namespace RenleMex.ApiClient.Requests
{
    /// <summary>
    /// A request whose target link is looked up by key before it runs. The resolver supplies the
    /// resolved link to it through SetLink.
    /// </summary>
    public interface IResolvableRequest
    {
        /// <summary>
        /// Get the link key to be resolved
        /// </summary>
        string LinkKey { get; }
        /// <summary>
        /// Get the link key for getting the Discovery API resource in order to resolve <see cref="LinkKey"/>
        /// </summary>
        string DiscoveryApiLinkKey { get; }

        /// <summary>
        /// Set the resolved link required to execute the <see cref="IResolvableRequest"/>
        /// </summary>
        void SetLink(Link link);
    }
}
