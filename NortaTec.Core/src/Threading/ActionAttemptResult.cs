/*
 * Extends the non-generic attempt result with a typed, settable Data payload.
 */
namespace NortaTec.Core.Threading
{
    public class ActionAttemptResult<T> : ActionAttemptResult
    {
        public T Data { get; set; }
    }
}
