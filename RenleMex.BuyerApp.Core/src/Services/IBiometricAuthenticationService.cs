/*
 * Saves, reads and removes a password per username, and reports whether biometric authentication
 * is available. Reads may return null.
 */
using System.Threading.Tasks;

namespace RenleMex.BuyerApp.Core.Services
{
    public interface IBiometricAuthenticationService
    {
        bool HasBiometricAuthentication { get; }
        Task<string?> GetPasswordAsync(string username);
        Task<bool> SetPasswordAsync(string username, string password);
        Task<bool> RemovePasswordAsync(string username);
    }
}
