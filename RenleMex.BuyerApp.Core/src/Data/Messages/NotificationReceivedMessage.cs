/*
 * Declares an empty class with no members or state.
 */
namespace RenleMex.BuyerApp.Core.Data.Messages
{
    public class NotificationReceivedMessage
    {

    }
}
