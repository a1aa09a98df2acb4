/*
 * Routes System.Diagnostics trace output to Debug.Log; Write and WriteLine behave alike, so each
 * call becomes its own console entry.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Assets.Utilities
{
    public class DebugTraceListener : TraceListener
    {
        public override void Write(string message)
        {
            Debug.Log(message);
        }

        public override void WriteLine(string message)
        {
            Debug.Log(message);
        }
    }
}
