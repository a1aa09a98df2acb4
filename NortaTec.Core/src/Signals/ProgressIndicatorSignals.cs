namespace NortaTec.Core.Signals
{
    /// <summary>
    /// Signals used to communicate with the IProgressIndicator interface.
    /// Consolidated into an easy to use static package. 
    /// </summary>
    public static class ProgressIndicatorSignals
    {
        public static Signal<object> SetBlockingProgress = new Signal<object>();

        public static Signal<object> SetBlockingMinimalProgress = new Signal<object>();

        public static Signal<object> SetNonBlockingProgress = new Signal<object>();

        public static Signal<string> SetTitle = new Signal<string>();

        public static Signal<object, float> ReportProgress = new Signal<object, float>();

        public static Signal<object> CompleteProgress = new Signal<object>();
    }
}
