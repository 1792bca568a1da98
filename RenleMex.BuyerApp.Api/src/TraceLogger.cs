/*
 * Implements ILogger by writing each message as one line to System.Diagnostics.Trace listeners.
 */
using System.Diagnostics;

namespace RenleMex.BuyerApp.Api
{
    public class TraceLogger : ILogger
    {
        public void Log(string value) => Trace.WriteLine(value);
    }
}
