namespace NortaTec.Core.Threading
{
    /// <summary>
    /// Outcome of an operation reported through a callback. A result is a failure unless Success is set.
    /// </summary>
    public class ActionAttemptResult
    {
        public bool Success { get; set; }

        public string ErrorMessage { get; set; }

        public static ActionAttemptResult SuccessResult()
        {
            return new ActionAttemptResult { Success = true };
        }

        public static ActionAttemptResult FailResult()
        {
            return new ActionAttemptResult { Success = false };
        }

        public static ActionAttemptResult Error(string message)
        {
            return new ActionAttemptResult { Success = false, ErrorMessage = message };
        }
    }
}
