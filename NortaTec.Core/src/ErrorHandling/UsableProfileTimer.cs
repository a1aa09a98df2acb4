using System;

namespace NortaTec.Core.ErrorHandling
{
    /// <summary>
    /// Marks the ProfileTimer when the using block that created it ends.
    /// </summary>
    public class UsableProfileTimer : IDisposable
    {
        readonly string m_message;

        UsableProfileTimer(string message)
        {
            m_message = message;
        }

        public static UsableProfileTimer Create(string message)
        {
            return new UsableProfileTimer(message);
        }

        public void Dispose()
        {
            ProfileTimer.Mark(m_message);
        }
    }
}
