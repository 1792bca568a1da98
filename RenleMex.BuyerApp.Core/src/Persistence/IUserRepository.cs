/*
 * Holds the current User, which may be null.
 */
namespace RenleMex.BuyerApp.Core.Persistence
{
    public interface IUserRepository
    {
        User? User { get; set; }
    }
}
