/*
 * A concrete UnityEvent type that passes one int to its listeners.
 */
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    public class UnityIntEvent : UnityEvent<int>
    {}
}
