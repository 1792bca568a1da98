/*
 * Carries a message for a failed device token request and flags whether it is a permission
 * failure.
 */
namespace RenleMex.BuyerApp.Core.Services;

public class RequestDeviceTokenException : Exception
{
    public RequestDeviceTokenException(string message, bool isPermissionException = false) : base(message)
    {
        IsPermissionException = isPermissionException;
    }

    public bool IsPermissionException { get; }
}
