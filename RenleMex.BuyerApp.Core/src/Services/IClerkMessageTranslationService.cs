/*
 * Turns a live-sale clerk message into display text asynchronously. A cancellation token is
 * required.
 */
using System.Threading;
using System.Threading.Tasks;
using RenleMex.BuyerApp.Api.Data.LiveOnlineApi;

namespace RenleMex.BuyerApp.Core.Services
{
    public interface IClerkMessageTranslationService
    {
        Task<string> FormatDisplayMessageAsync(LiveSaleClerkMessage message, CancellationToken cancellationToken);
    }
}
