namespace NortaTec.Core.ErrorHandling
{
    /// <summary>
    /// Used to identify problems that occur in the system. Typically these will
    /// be consumed by an ITraceProvider and persisted or submitted to a debug channel of some sort.
    /// </summary>
    public enum LogLevel
    {
        /// <summary>
        /// Logging is off. Message will not be issued via logs.
        /// </summary>
        None            = 0,

        /// <summary>
        /// Messages targeted at Developers during the development process. Can be very chatty logging. 
        /// </summary>
        Debug           = 1,

        /// <summary>
        /// Information about the program used to rule out common problems.
        /// Verbose logging that indicates program flow at a high level. Useful for support.
        /// </summary>
        Info            = 2,

        /// <summary>
        /// Highlight possible configuration problems. Information about potential resource problems should be categorized as
        /// warnings.
        /// </summary>
        Warning         = 3,

        /// <summary>
        /// A problem has occurred, but the application is still running. Errors get peristed and categorized as
        /// issues that need to be resolved. 
        /// </summary>
        Error           = 4,

        /// <summary>
        /// Category for catastrophic failures. These represent issues in the application that require immediate attention.
        /// </summary>
        Critical        = 5
    }
}
