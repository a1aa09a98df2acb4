/*
 * Holds two shared parameterless signals for application initialization and shutdown
 * notifications.
 */
namespace NortaTec.Core.Signals
{
    public static class ApplicationSignals
    {
        public static Signal ApplicationInitialized = new Signal();
        public static Signal ApplicationShutdown = new Signal();
    }
}
