/*
 * A repeating timer that raises Elapsed every duration until stopped. Each tick is routed through
 * the dispatcher, so handlers run where the dispatcher sends them. Start first tears down any
 * previous timer, so calling it again restarts the interval instead of stacking timers.
 */
using RenleMex.BuyerApp.Core.Threading;
using System;
using System.Timers;
using Timer = System.Timers.Timer;


namespace RenleMex.BuyerApp.Core.Helpers
{
    public class AutoResetTimer : ITimer
    {
        private TimeSpan _duration;
        private IDispatcher _dispatcher;
        private Timer _timer;

        public AutoResetTimer(TimeSpan duration, IDispatcher dispatcher)
        {
            _duration = duration;
            _dispatcher = dispatcher;
        }

        public event EventHandler Elapsed;

        public void Start()
        {
            Stop();

            _timer = new Timer(_duration.TotalMilliseconds) { AutoReset = true };
            _timer.Elapsed += OnTimedEvent;
            _timer.Start();
        }

        public void Stop()
        {
            if (_timer != null)
            {
                // Unhooking before stopping keeps the discarded timer from calling OnTimedEvent
                // again.
                _timer.Elapsed -= OnTimedEvent;
            }

            _timer?.Stop();
            _timer?.Dispose();
            _timer = null;
        }

        private void OnTimedEvent(object sender, ElapsedEventArgs e)
        {
            // The timer's own ElapsedEventArgs is passed on to subscribers as plain EventArgs.
            _dispatcher.Dispatch(() => Elapsed?.Invoke(this, e));
        }
    }
}
