namespace RenleMex.BuyerApp.Api
{
    /// <summary>
    /// Interface to log strings to any up stream consumer. This logger will be used to log web socket messages.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Receives each string to record; implementations decide where it goes.
        /// </summary>
        void Log(string value);
    }
}
