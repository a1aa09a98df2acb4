/*
 * Signals with zero to four arguments share one listener list in SignalBase. A listener is held
 * strongly, weakly through a target reference plus method, or as one-time. GetActions snapshots
 * the list under a lock, drops collected weak listeners, removes one-time listeners as they are
 * reached and rebuilds weak delegates for the requested type; each typed Dispatch just invokes
 * what it yields. All list changes go through the same lock.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace NortaTec.Core.Signals
{
    /// <summary>
    /// Holds the listeners of one signal. Dispatch runs them synchronously, in the order they were added,
    /// over a snapshot of the list, so a listener may add or remove listeners while it runs.
    /// </summary>
    public abstract class SignalBase
    {
        /// <summary>
        /// Exactly one of Action and Weak is set for each listener.
        /// </summary>
        class Listener
        {
            public Delegate Action;
            public IWeakActionHandler Weak;
            public bool OneTime;
        }

        /// <summary>
        /// Keeps the target only through a WeakReference, so a subscription does not keep its
        /// target alive; the delegate is rebuilt from the method on each dispatch.
        /// </summary>
        class WeakActionHandler : IWeakActionHandler
        {
            readonly WeakReference m_target;
            readonly MethodInfo m_method;

            public WeakActionHandler(Delegate action)
            {
                m_target = new WeakReference(action.Target);
                m_method = action.Method;
            }

            public bool IsAlive { get { return m_target.IsAlive; } }

            public bool IsSameAction(object otherAction)
            {
                var other = otherAction as Delegate;
                // A weak listener whose target has been collected never matches, since
                // other.Target would have to equal null.
                return other != null && other.Method == m_method && ReferenceEquals(other.Target, m_target.Target);
            }

            public Delegate CreateAction(Type type)
            {
                var target = m_target.Target;
                return target == null ? null : Delegate.CreateDelegate(type, target, m_method);
            }
        }

        readonly List<Listener> m_listeners = new List<Listener>();

        protected void Add(Delegate action, bool weak = false, bool oneTime = false)
        {
            if (action == null)
                return;

            var listener = new Listener { OneTime = oneTime };
            // A delegate with no Target, such as a static method, has nothing to hold weakly and
            // is stored strongly even when weak is asked for.
            if (weak && action.Target != null)
                listener.Weak = new WeakActionHandler(action);
            else
                listener.Action = action;

            lock (m_listeners)
            {
                // Collected weak listeners are purged here and in GetActions, so the list does not
                // grow with dead entries.
                m_listeners.RemoveAll(t => t.Weak != null && !t.Weak.IsAlive);
                m_listeners.Add(listener);
            }
        }

        protected void Remove(Delegate action)
        {
            lock (m_listeners)
            {
                // Only the first match is removed: a handler added twice needs two RemoveListener
                // calls.
                var index = m_listeners.FindIndex(t => t.Weak != null ? t.Weak.IsSameAction(action) : Equals(t.Action, action));
                if (index >= 0)
                    m_listeners.RemoveAt(index);
            }
        }

        /// <summary>
        /// As an iterator, this method takes its snapshot when enumeration starts, not when it is
        /// called.
        /// </summary>
        protected IEnumerable<T> GetActions<T>() where T : class
        {
            Listener[] snapshot;
            lock (m_listeners)
            {
                m_listeners.RemoveAll(t => t.Weak != null && !t.Weak.IsAlive);
                // Listeners added during a dispatch do not run in it; ones removed during it still
                // run unless they are one-time.
                snapshot = m_listeners.ToArray();
            }

            foreach (var listener in snapshot)
            {
                if (listener.OneTime)
                {
                    lock (m_listeners)
                    {
                        // If Remove fails, another dispatch or a RemoveListener already took this
                        // one-time listener, so it is skipped and runs at most once.
                        if (!m_listeners.Remove(listener))
                            continue;
                    }
                }

                // A weak target collected since the snapshot gives null here and the listener is
                // skipped.
                var action = listener.Weak != null
                    ? ((WeakActionHandler)listener.Weak).CreateAction(typeof(T))
                    : listener.Action;

                if (action != null)
                    yield return action as T;
            }
        }
    }

    public class Signal : SignalBase
    {
        public void AddListener(Action handler) { Add(handler); }
        public void AddWeakListener(Action handler) { Add(handler, weak: true); }
        public void AddOneTimeListener(Action handler) { Add(handler, oneTime: true); }
        public void RemoveListener(Action handler) { Remove(handler); }

        public void Dispatch()
        {
            foreach (var action in GetActions<Action>())
                action();
        }
    }

    public class Signal<T1> : SignalBase
    {
        public void AddListener(Action<T1> handler) { Add(handler); }
        public void AddWeakListener(Action<T1> handler) { Add(handler, weak: true); }
        public void AddOneTimeListener(Action<T1> handler) { Add(handler, oneTime: true); }
        public void RemoveListener(Action<T1> handler) { Remove(handler); }

        /// <summary>
        /// Calling Dispatch with no arguments passes the default of each type.
        /// </summary>
        public void Dispatch(T1 arg1 = default)
        {
            foreach (var action in GetActions<Action<T1>>())
                action(arg1);
        }
    }

    public class Signal<T1, T2> : SignalBase
    {
        public void AddListener(Action<T1, T2> handler) { Add(handler); }
        public void AddWeakListener(Action<T1, T2> handler) { Add(handler, weak: true); }
        public void AddOneTimeListener(Action<T1, T2> handler) { Add(handler, oneTime: true); }
        public void RemoveListener(Action<T1, T2> handler) { Remove(handler); }

        public void Dispatch(T1 arg1 = default, T2 arg2 = default)
        {
            foreach (var action in GetActions<Action<T1, T2>>())
                action(arg1, arg2);
        }
    }

    public class Signal<T1, T2, T3> : SignalBase
    {
        public void AddListener(Action<T1, T2, T3> handler) { Add(handler); }
        public void AddWeakListener(Action<T1, T2, T3> handler) { Add(handler, weak: true); }
        public void AddOneTimeListener(Action<T1, T2, T3> handler) { Add(handler, oneTime: true); }
        public void RemoveListener(Action<T1, T2, T3> handler) { Remove(handler); }

        public void Dispatch(T1 arg1 = default, T2 arg2 = default, T3 arg3 = default)
        {
            foreach (var action in GetActions<Action<T1, T2, T3>>())
                action(arg1, arg2, arg3);
        }
    }

    public class Signal<T1, T2, T3, T4> : SignalBase
    {
        public void AddListener(Action<T1, T2, T3, T4> handler) { Add(handler); }
        public void AddWeakListener(Action<T1, T2, T3, T4> handler) { Add(handler, weak: true); }
        public void AddOneTimeListener(Action<T1, T2, T3, T4> handler) { Add(handler, oneTime: true); }
        public void RemoveListener(Action<T1, T2, T3, T4> handler) { Remove(handler); }

        public void Dispatch(T1 arg1 = default, T2 arg2 = default, T3 arg3 = default, T4 arg4 = default)
        {
            foreach (var action in GetActions<Action<T1, T2, T3, T4>>())
                action(arg1, arg2, arg3, arg4);
        }
    }
}
