/*
 * Tests for the dispatch rules of the Signal types and the replacement behaviour of Provider. Each
 * signal test builds its own signal, attaches listeners, dispatches, and asserts on counters or
 * call logs. Provider is used through static calls, so its registrations are shared by every test
 * in the process.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using NortaTec.Core.Services;
using NortaTec.Core.Signals;
using Xunit;

namespace NortaTec.Core.Tests
{
    public class SignalTests
    {
        class Counter
        {
            public int Count;
            public void Handle(int value) { Count += value; }
        }

        [Fact]
        public void ListenerAddedDuringDispatchRunsOnlyInTheNextDispatch()
        {
            var signal = new Signal<int>();
            var calls = new List<string>();
            Action<int> late = v => calls.Add("late" + v);
            // The first listener adds late while a dispatch is running, and the test expects late
            // to be skipped in that same dispatch.
            signal.AddListener(v => { calls.Add("first" + v); signal.AddListener(late); });

            signal.Dispatch(1);
            Assert.Equal(new[] { "first1" }, calls);

            signal.Dispatch(2);
            // Contains is used rather than an exact list because each dispatch adds another copy
            // of late.
            Assert.Contains("late2", calls);
        }

        [Fact]
        public void OneTimeListenerIsRemovedBeforeItRunsAndMayReAddItself()
        {
            var signal = new Signal();
            var count = 0;
            Action handler = null;
            // Trace: the handler runs once (count 1), re-adds itself, and dispatches again; it
            // runs again (count 2) without re-adding. Reaching 2 rather than recursing shows it
            // was removed before it ran.
            handler = () => { count++; if (count == 1) signal.AddOneTimeListener(handler); signal.Dispatch(); };
            signal.AddOneTimeListener(handler);

            signal.Dispatch();

            Assert.Equal(2, count);
            signal.Dispatch();
            Assert.Equal(2, count);
        }

        [Fact]
        public void RemoveListenerRemovesOneEntryAndTrailingArgumentsDefault()
        {
            // The third argument is left out when dispatching, and the handler expects it to
            // arrive as null.
            var signal = new Signal<int, string, object>();
            var counter = new Counter();
            Action<int, string, object> handler = (v, s, o) => { counter.Handle(v); Assert.Null(o); };
            signal.AddListener(handler);
            signal.AddListener(handler);

            // The handler was added twice, so removing one entry leaves one: Count is 5, not 10 or
            // 0.
            signal.RemoveListener(handler);
            signal.Dispatch(5, "x");

            Assert.Equal(5, counter.Count);
        }

        [Fact]
        public void WeakListenerDoesNotKeepItsTargetAliveAndCanBeRemoved()
        {
            var signal = new Signal<int>();
            var reference = AddWeakCounter(signal);
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Assert.False(reference.IsAlive);
            signal.Dispatch(1);

            var counter = new Counter();
            signal.AddWeakListener(counter.Handle);
            signal.Dispatch(2);
            // A new delegate for the same target and method removes the weak entry, so only the
            // dispatch of 2 is counted.
            signal.RemoveListener(counter.Handle);
            signal.Dispatch(3);
            Assert.Equal(2, counter.Count);
        }

        /// <summary>
        /// Keeping the counter inside a non-inlined call leaves no live local for it in the test,
        /// so the garbage collector can reclaim it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static WeakReference AddWeakCounter(Signal<int> signal)
        {
            var counter = new Counter();
            signal.AddWeakListener(counter.Handle);
            return new WeakReference(counter);
        }

        interface IService { }

        class Service : IService { }

        [Fact]
        public void ProviderReplacesAndGivesNullForUnregistered()
        {
            // Nothing is registered for this type, and the test expects null.
            Assert.Null(Provider.Get<IComparable<SignalTests>>());

            var second = new Service();
            Provider.Register<IService>(new Service());
            Provider.Register<IService>(second);

            Assert.Same(second, Provider.Get<IService>());
        }
    }
}
