/*
 * Carries no data or message of its own; only its type distinguishes it from ApiException.
 */
namespace RenleMex.ApiClient
{
    public class RequestCanceledDueToNoReauthException : ApiException
    {
    }
}
