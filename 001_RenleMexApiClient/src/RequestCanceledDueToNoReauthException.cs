/*
 * Thrown to a waiting caller when its queued unauthorized request is cancelled instead of
 * replayed.
 */
namespace RenleMex.ApiClient
{
    public class RequestCanceledDueToNoReauthException : ApiException
    {
    }
}
