/*
 * Polls PlayFab title data on a repeating timer and republishes selected keys as tracked values,
 * each of which raises its own heartbeat signal when it changes. Start seeds the values from title
 * data already in hand, runs one poll at once, then starts a System.Timers.Timer. Each tick passes
 * through a lock that lets only one poll run at a time, and the request is then handed to the task
 * manager's StartOnMain. The HeartbeatInterval key feeds back into the timer period through the
 * interval signal, and Stop, which is also hooked to application shutdown, halts the timer.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using NortaTec.Adventures.Signals;
using NortaTec.Core.Threading.Interfaces;
using PlayFab;
using PlayFab.ClientModels;
using NortaTec.Core.Services;
using NortaTec.Core.Signals;
using UnityEngine;

public class PlayFabDataHeartBeat : IHeartBeatData
{
    private readonly object m_lock = new object();

    private bool m_isUpdating;
    /// <summary>
    /// Counts polls refused while one is running; it is compared against MaxSkipCount to force a
    /// new poll.
    /// </summary>
    private int m_skipCount;
    private const int MaxSkipCount = 10;
    /// <summary>
    /// Null until Start and again after Stop, so a Start that follows a stop builds a fresh timer.
    /// </summary>
    private System.Timers.Timer m_timer;
    private ITaskManager m_taskManager;

    public PlayFabDataHeartBeat()
    {
    }

    #region Data Parameters

    public bool HeartbeatOnline
    {
        get { return m_heartbeatOnline.CurrentValue; }
    }

    public int HeartbreatInterval
    {
        get { return m_heartbeatInterval.CurrentValue; }
    }

    public string IpId
    {
        get { return m_ipId.CurrentValue; }
    }

    public DateTime MetaDataTimestamp
    {
        get { return m_metadataTimestamp.CurrentValue; }
    }

    public DateTime SoundBankTimestamp
    {
        get { return m_soundBankTimestamp.CurrentValue; }
    }

    public DateTime StoreDataTimestamp
    {
        get { return m_storeDataTimestamp.CurrentValue; }
    }

    public string PlayWithHeartsTiers
    {
        get { return m_playWithHeartsTiers.CurrentValue; }
    }

    #endregion Data Parameters

    #region TrackedValues

    private readonly TrackedValue<bool> m_heartbeatOnline =
        new TrackedValue<bool>(false).SetChangeSignal(HeartbeatSignals.HeartbeatOnlineUpdated);

    /// <summary>
    /// The value is in milliseconds, as the timer uses it. The default 5 * 1000 means a poll every
    /// 5 seconds until title data supplies HeartbeatInterval.
    /// </summary>
    private readonly TrackedValue<int> m_heartbeatInterval =
        new TrackedValue<int>(5 * 1000).SetChangeSignal(HeartbeatSignals.HeartbeatIntervalUpdated);

    private readonly TrackedValue<string> m_ipId =
        new TrackedValue<string>(string.Empty).SetChangeSignal(HeartbeatSignals.IpIdUpdated);

    private readonly TrackedValue<DateTime> m_metadataTimestamp =
        new TrackedValue<DateTime>(DateTime.MinValue).SetChangeSignal(HeartbeatSignals.MetaDataUpdated);

    private readonly TrackedValue<DateTime> m_soundBankTimestamp =
        new TrackedValue<DateTime>(DateTime.MinValue).SetChangeSignal(HeartbeatSignals.SoundbanksUpdated);

    private readonly TrackedValue<DateTime> m_storeDataTimestamp =
        new TrackedValue<DateTime>(DateTime.MinValue).SetChangeSignal(HeartbeatSignals.StoreDataUpadated);

    private readonly TrackedValue<string> m_playWithHeartsTiers =
        new TrackedValue<string>(string.Empty).SetChangeSignal(HeartbeatSignals.PlayWithHeartsTiersUpdated);

    #endregion TrackedValues


    #region Start/Stop

    public void Start(Dictionary<string, string> initialTitleData)
    {
        Debug.Log("Starting Heartbeat");

        // The listener is one-time, so each Start registers Stop for the next shutdown again.
        ApplicationSignals.ApplicationShutdown.AddOneTimeListener(Stop);
        HeartbeatSignals.HeartbeatIntervalUpdated.AddListener(HeartbeatIntervalUpdatedHandler);
        m_taskManager = Provider.Get<ITaskManager>();

        // Parsing happens before the timer is built, so a HeartbeatInterval in the initial data is
        // already the period the new timer starts with. The interval handler cannot apply it at
        // this point because the timer is still null.
        if (initialTitleData != null)
        {
            ParseTitleDataResult(initialTitleData);
        }

        UpdateTitleData();

        if (m_timer == null)
        {
            m_timer = new System.Timers.Timer(HeartbreatInterval);
            m_timer.Elapsed += HeartBeatTimerTick;
            m_timer.AutoReset = true;
        }

        if (!m_timer.Enabled)
        {
            m_timer.Start();
        }
    }

    private void HeartbeatIntervalUpdatedHandler(int newInterval)
    {
        if (m_timer != null)
        {
            m_timer.Interval = newInterval;
        }
    }

    public void Stop()
    {
        Debug.Log("Stopping Heartbeat");

        HeartbeatSignals.HeartbeatIntervalUpdated.RemoveListener(HeartbeatIntervalUpdatedHandler);

        if (m_timer != null)
        {
            // The timer is dropped rather than kept, so a later Start builds a new one using the
            // current interval.
            m_timer.Stop();
            m_timer = null;
        }
    }

    #endregion Start/Stop

    /// <summary>
    /// System.Timers.Timer raises this on a thread-pool thread, which is why UpdateTitleData takes
    /// a lock.
    /// </summary>
    private void HeartBeatTimerTick(object sender, ElapsedEventArgs e)
    {
        UpdateTitleData();
    }

    #region HeartBeat Data

    private void UpdateTitleData()
    {
        lock (m_lock)
        {
            // With MaxSkipCount 10, calls that overlap a running poll are dropped until the
            // counter passes 10. On that call the counter is reset to 0 and a new poll starts
            // alongside the running one.
            if (m_isUpdating)
            {
                m_skipCount++;
                if (m_skipCount <= MaxSkipCount)
                {
                    Debug.Log("Heartbeat already updating, skipping this request");
                    return;
                }
                else
                {
                    Debug.Log("Heartbeat MaxSkipCount reached restarting");
                    m_skipCount = 0;
                }
            }

            m_isUpdating = true;
        }

        m_taskManager.StartOnMain(UpdateTitleDataTask);
    }

    private void UpdateTitleDataTask()
    {
        // Every exit path (offline, success, PlayFab error or a thrown exception) ends in
        // UpdatingComplete. Without it, m_isUpdating would stay true and polls would only start
        // again through the skip limit.
        try
        {

            // With no network the request is not sent and the heartbeat reports offline.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                m_heartbeatOnline.Update(false);
                UpdatingComplete();
                return;
            }


            GetTitleDataRequest request = new GetTitleDataRequest();
            PlayFabClientAPI.GetTitleData(request, delegate(GetTitleDataResult r)
            {
                ParseTitleDataResult(r.Data);
                m_heartbeatOnline.Update(true);
                UpdatingComplete();
            },
            delegate(PlayFabError e)
            {
                PlayFabErrorHandler.HandlePlayFabError(e);
                m_heartbeatOnline.Update(false);
                UpdatingComplete();
            });


        }
        catch (Exception ex)
        {
            Debug.LogError("Heartbeat Exception: " + ex);
            m_heartbeatOnline.Update(false);
            UpdatingComplete();
        }
    }

    private void ParseTitleDataResult(Dictionary<string, string> titleData)
    {
        // The whole dictionary is stored for other code before the individual keys are read.
        PlayFabSessionData.TitleData = titleData;

        UpdateTrackedValue("IpId", s => s, m_ipId, titleData);
        UpdateTrackedValue("HeartbeatInterval", int.Parse, m_heartbeatInterval, titleData);
        UpdateTrackedValue("MetaDataTimestamp", DateTime.Parse, m_metadataTimestamp, titleData);
        UpdateTrackedValue("SoundbankTimestamp", DateTime.Parse, m_soundBankTimestamp, titleData);
        UpdateTrackedValue("StoreDataTimestamp", DateTime.Parse, m_storeDataTimestamp, titleData);
        UpdateTrackedValue("PlayWithHeartsTiers", s => s, m_playWithHeartsTiers, titleData);
    }

    /// <summary>
    /// Missing keys, and values the converter rejects (for example a non-numeric HeartbeatInterval
    /// passed to int.Parse), are only logged. The tracked value keeps its previous value, so one
    /// bad key does not stop the others from updating.
    /// </summary>
    private void UpdateTrackedValue<T>(string key, Func<string, T> converter, TrackedValue<T> trackedValue, Dictionary<string, string> titleData)
    {
        string value;
        if (titleData.TryGetValue(key, out value))
        {
            try
            {
                // The old and new values are logged only when Update returns true.
                if (trackedValue.Update(converter(value)))
                {
                    Debug.Log(string.Format("Tracked Value Update: {0} - {1} / {2}", key, trackedValue.LastValue, trackedValue.CurrentValue));
                }
            }
            catch (Exception e)
            {
                Debug.LogError(string.Format("Unable to convert TitleData: {0} - {1}", key, e));
            }
        }
        else
        {
            Debug.Log("Key value not found in TitleData: " + key);
        }
    }

    private void UpdatingComplete()
    {
        lock (m_lock)
        {
            m_isUpdating = false;
            m_skipCount = 0;
        }
    }

    #endregion HeartBeat Data
}
