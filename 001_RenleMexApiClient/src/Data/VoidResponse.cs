namespace RenleMex.ApiClient.Data
{
    /// <summary>
    /// Void implementation used in requests where the response is always 204 NoContent
    /// </summary>
    public sealed class VoidResponse
    {
    }
}
