/*
 * Sends each string passed to Write(string) to the Unity console through Debug.Log, and reports
 * UTF-8 as its encoding.
 */
using System.IO;
using System.Text;
using UnityEngine;

namespace Assets.Utilities
{
    public class DebugLogWriter : TextWriter
    {
        public override void Write(string value)
        {
            base.Write(value);
            Debug.Log(value);
        }

        public override Encoding Encoding { get { return Encoding.UTF8; } }
    }
}
