using System.Threading;
using System.Threading.Tasks;
using System;

namespace RenleMex.BuyerApp.Core.Helpers
{
    // Delay Facade to allow mocking of delays in test
    public interface ITaskDelayer
    {
        /// <summary>
        /// Completes after the delay, or sooner if the token is cancelled.
        /// </summary>
        Task Delay(TimeSpan delay, CancellationToken cancellationToken = default);
    }
}
