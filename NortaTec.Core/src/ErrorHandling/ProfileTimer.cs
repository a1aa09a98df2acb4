/*
 * Times checkpoints process-wide through shared static counters: Start resets them and logs a
 * first mark, each Mark while started traces the running total and the gap since the previous
 * write, and Stop silences marks.
 */
using System;
using System.Diagnostics;

namespace NortaTec.Core.ErrorHandling
{
    public static class ProfileTimer
    {
        static long m_startTicks;
        static long m_lastTicks;
        static long m_runningTicks;
        static bool m_isStarted;

        public static void Start()
        {
            m_runningTicks = 0;
            m_startTicks = Environment.TickCount;
            m_lastTicks = m_startTicks;
            m_isStarted = true;

            Write(m_lastTicks, "Profile Timer Started");
        }

        public static void Stop()
        {
            m_isStarted = false;
        }

        public static void Mark(string message)
        {
            if (m_isStarted)
                Write(Environment.TickCount, message);
        }

        static void Write(long currentTicks, string message)
        {
            // Ticks are milliseconds; e.g. last 1000, now 1250 gives delta 250, added to the
            // total.
            var deltaTicks = currentTicks - m_lastTicks;
            m_lastTicks = currentTicks;
            m_runningTicks += deltaTicks;

            Trace.TraceInformation("PT[{0} / {1}] {2}", m_runningTicks, deltaTicks, message);
        }
    }
}
