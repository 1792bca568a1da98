/*
 * Wraps Task.Delay behind ITaskDelayer; a cancelled token ends the wait early with a
 * TaskCanceledException.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace RenleMex.BuyerApp.Core.Helpers
{
    public class TaskDelayer : ITaskDelayer
    {
        public async Task Delay(TimeSpan timeSpan, CancellationToken cancellationToken = default(CancellationToken)) {
            await Task.Delay(timeSpan, cancellationToken);
        }
    }
}
