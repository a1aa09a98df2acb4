/*
 * The main-thread pump. Actions handed over from other threads and delayed actions run in Update;
 * coroutines run through MonoBehaviour.StartCoroutine. Awake registers it as the ITaskManager.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using NortaTec.Core.Services;
using NortaTec.Core.Threading.Interfaces;
using UnityEngine;

public class UnityTaskManager : MonoBehaviour, ITaskManager
{
    private readonly object m_lock = new object();
    private readonly List<Action> m_mainQueue = new List<Action>();
    private readonly List<KeyValuePair<DateTime, Action>> m_delayedQueue = new List<KeyValuePair<DateTime, Action>>();
    private int m_mainThreadId = -1;
    private int m_nextTaskId;

    public int NextTaskId
    {
        get { return Interlocked.Increment(ref m_nextTaskId); }
    }

    private void Awake()
    {
        m_mainThreadId = Thread.CurrentThread.ManagedThreadId;
        Provider.Register<ITaskManager>(this);
    }

    /// <summary>
    /// On the main thread the action runs at once; from any other thread it waits for the next Update.
    /// </summary>
    public void StartOnMain(Action action)
    {
        if (Thread.CurrentThread.ManagedThreadId == m_mainThreadId)
        {
            action();
            return;
        }

        lock (m_lock)
        {
            m_mainQueue.Add(action);
        }
    }

    /// <summary>
    /// Always deferred, even on the main thread: the action runs in the first Update at least
    /// delayMs later.
    /// </summary>
    public void QueueDelayOnMain(Action action, int delayMs)
    {
        lock (m_lock)
        {
            m_delayedQueue.Add(new KeyValuePair<DateTime, Action>(DateTime.UtcNow.AddMilliseconds(delayMs), action));
        }
    }

    public void QueueDelayOnMain(Action action, int taskId, int delayMs)
    {
        QueueDelayOnMain(action, delayMs);
    }

    private void Update()
    {
        List<Action> actions;
        lock (m_lock)
        {
            actions = new List<Action>(m_mainQueue);
            m_mainQueue.Clear();

            DateTime now = DateTime.UtcNow;
            foreach (var delayed in m_delayedQueue)
            {
                if (delayed.Key <= now)
                {
                    actions.Add(delayed.Value);
                }
            }
            m_delayedQueue.RemoveAll(t => t.Key <= now);
        }

        // One failing action must not keep the others from running.
        foreach (Action action in actions)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }
    }
}
