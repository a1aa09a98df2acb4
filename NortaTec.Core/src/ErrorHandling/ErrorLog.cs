/*
 * Holds one error's message, source, method and optional exception, set once in the constructor,
 * and flattens them into a dictionary for logging.
 */
using System;
using System.Collections.Generic;

namespace NortaTec.Core.ErrorHandling
{
    /// <summary>
    /// Structured error data, sent through ErrorSignals.LogError to the logging provider.
    /// </summary>
    public class ErrorLog
    {
        public ErrorLog(string message, string source, string method, Exception ex)
        {
            ErrorMessage = message;
            Source = source;
            Method = method;
            Exception = ex;
        }

        public string ErrorMessage { get; private set; }

        public string Source { get; private set; }

        public string Method { get; private set; }

        public Exception Exception { get; private set; }

        public Dictionary<string, object> GetData()
        {
            var data = new Dictionary<string, object>
            {
                { "Message", ErrorMessage },
                { "Source", Source },
                { "Method", Method }
            };

            // Exception keys are added only when an exception was given, so a log without one has
            // just the three keys above, any of which may hold null.
            if (Exception != null)
            {
                data["ExceptionType"] = Exception.GetType().Name;
                data["ExceptionMessage"] = Exception.Message;
                data["StackTrace"] = Exception.StackTrace;
            }

            return data;
        }
    }
}
