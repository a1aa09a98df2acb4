using NortaTec.Core.Signals;

namespace NortaTec.Core.ErrorHandling
{
    public static class ErrorSignals
    {
        /// <summary>
        /// Notification that an unhandled error has occurred. 
        /// </summary>
        public static Signal<string> Error = new Signal<string>();

        /// <summary>
        /// Similar to "Error" but provides the ability to persist or send structured error
        /// data to the logging provider.
        /// </summary>
        public static Signal<ErrorLog> LogError = new Signal<ErrorLog>();
    }
}
