/*
 * Holds a conversion result that may arrive later: a producer calls SetFinalValue and a consumer
 * registers one continuation. Whichever comes second runs the continuation, and a shared lock
 * keeps the completion flag and stored callback consistent so neither is missed.
 */
using System;

namespace SimpleBind.DataBinding
{
	public class DeferredConverterResult
	{
		/// <summary>
		/// Only one continuation is kept; a later SetContinuation replaces an earlier one.
		/// </summary>
		private Action<object> m_continuationAction;
		private readonly object m_lock = new object();

		public DeferredConverterResult (object originalValue)
		{
			OriginalValue = originalValue;
		}

		public object OriginalValue { get; private set; }

		public object FinalValue { get; private set; }

		public bool IsComplete { get; private set; }

		public void SetContinuation(Action<object> continuationAction)
		{
			if (IsComplete)
			{
				continuationAction (FinalValue);
			}
			else
			{
                bool executeContinuation = false;
				lock (m_lock)
				{
					// Rechecked under the lock because completion may have happened after the
					// unlocked check above.
					if (!IsComplete)
					{
						m_continuationAction = continuationAction;
					}
					else
					{
						executeContinuation = true;
					}
				}

                // The callback runs outside the lock, so it can't block other callers while it
                // holds it.
                if (executeContinuation)
                {
                    continuationAction(FinalValue);
                } 
            }
		}

		public void RemoveContinuation()
		{
			lock (m_lock)
			{
				if (!IsComplete)
				{
					m_continuationAction = null;
				}
			}
		}

		public void SetFinalValue (object finalValue)
		{
			// FinalValue is written before IsComplete is set, so a continuation that sees
			// completion reads the final value.
			FinalValue = finalValue;
			
            bool executeContinuation = false;
			lock (m_lock)
			{
				IsComplete = true;
				executeContinuation = (m_continuationAction != null);
			}
            if (executeContinuation)
            {
                m_continuationAction(FinalValue);
            }
            }
	}
}
