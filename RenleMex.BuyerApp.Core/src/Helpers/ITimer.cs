/*
 * Timer abstraction in which Start and Stop control when Elapsed is raised.
 */
using System;

namespace RenleMex.BuyerApp.Core.Helpers
{
    public interface ITimer
    {
        event EventHandler? Elapsed;
        void Start();
        void Stop();
    }
}
