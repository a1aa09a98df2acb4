/*
 * Turns game signals into named analytics events and sends each one to Unity Analytics and to
 * PlayFab PlayStream, each route switched on or off by its own public flag. Awake subscribes
 * handlers for login, adventure start, pause, resume, completion and abandonment, achievement
 * unlocks, logged errors and a generic event. Each adventure handler builds a string-keyed
 * dictionary from the adventure context and passes it to SendEvent. SendEvent hands the Unity call
 * to a task manager that it looks up once, on first use. It writes the PlayStream event at once,
 * or queues it in m_playStreamCache while no PlayFab client is logged in; the login handler drains
 * that queue and tags each entry with the time it was cached.
 */
using NortaTec.Adventures.Data;
using NortaTec.Adventures.Signals;
using NortaTec.Core.ErrorHandling;
using NortaTec.Core.Services;
using NortaTec.Core.Threading.Interfaces;
using PlayFab;
using PlayFab.ClientModels;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class AnalyticsManager : MonoBehaviour
{
    /// <summary>
    /// Both routes are checked separately for every event, so turning one off leaves the other
    /// working; with both false, events are dropped.
    /// </summary>
    public bool SendToUnity = true;
    public bool SendToPlayStream = true;

    /// <summary>
    /// Resolved from Provider the first time an event is sent with SendToUnity true, not in Awake,
    /// and then reused for every later event.
    /// </summary>
    private ITaskManager m_taskManager;

    /// <summary>
    /// Holds, oldest first, the PlayStream events raised while no PlayFab client was logged in.
    /// SendEvent fills it and UserLoggedInHandler empties it. The Unity Analytics copies of these
    /// events are sent at once and never queued.
    /// </summary>
    public Queue<AnalyticsEventCacheEntry> m_playStreamCache = new Queue<AnalyticsEventCacheEntry>();

    /// <summary>
    /// Awake runs before any Start in the same scene load, so signals dispatched from other
    /// components' Start calls are already caught.
    /// </summary>
    void Awake()
    {
        RegisterForSignals();
    }

    private void RegisterForSignals()
    {
        //User
        NortaTec.Adventures.Data.AdventureSignals.UserSignals.UserLoggedIn.AddListener(UserLoggedInHandler);

        //Adventure Events
        NortaTec.Adventures.Signals.AdventureSignals.AdventureStarted.AddListener(AdventureStartedHandler);
        NortaTec.Adventures.Signals.AdventureSignals.AdventurePaused.AddListener(AdventurePausedHandler);
        NortaTec.Adventures.Signals.AdventureSignals.AdventureResumed.AddListener(AdventureResumedHandled);
        NortaTec.Adventures.Signals.AdventureSignals.AdventureComplete.AddListener(AdventureCompletedHandler);
        NortaTec.Adventures.Signals.AdventureSignals.AdventureAbandoned.AddListener(AdventureAbandonedHandler);

        //Achievements
        AchievementSignals.Unlocked.AddListener(AchievementUnlockedHandler);

        //Errors
        ErrorSignals.LogError.AddListener(LogErrorHandler);

        //Generic Event
        AnalyticsSignals.GenericEvent.AddListener(GenericEventHandler);
    }

    private void GenericEventHandler(string eventName, Dictionary<string, object> data)
    {
        SendEvent(eventName, data);
    }

    private void AdventureStartedHandler(NortaTec.Adventures.Systems.AdventureRunner.Interfaces.IAdventureContext context)
    {
        // Start events carry only the character's stats, with no room or visit counts, unlike the
        // pause, resume, end and abandon events.
        Dictionary<string, object> data = new Dictionary<string, object>()
        {
            { "Adventure", context.Adventure.Name },
            { "Kindred", context.Character.Type.Name },
            { "Race", context.Character.Race.Name },
            { "AP", context.Character.GetAttributeValueOrZero("AP") },
            { "Gold", context.Character.GetAttributeValueOrZero("GOLD") },
            { "CON", context.Character.GetAttributeValueOrZero("CON") }
        };

        SendEvent("AdventureStarted", data);
    }

    private void AdventurePausedHandler(NortaTec.Adventures.Systems.AdventureRunner.Interfaces.IAdventureContext context)
    {
        // A missing current room is sent as the literal string "null", so the Room key is present
        // in every event.
        Dictionary<string, object> data = new Dictionary<string, object>()
        {
            { "Adventure", context.Adventure.Name },
            { "Kindred", context.Character.Type.Name },
            { "Race", context.Character.Race.Name },
            { "Room", context.CurrentRoom != null ? context.CurrentRoom.Id : "null" },
            { "AP", context.Character.GetAttributeValueOrZero("AP") },
            { "Gold", context.Character.GetAttributeValueOrZero("GOLD") },
            { "CON", context.Character.GetAttributeValueOrZero("CON") },
            { "UniqueRoomCount", context.Adventure.Global.GetAttributeValueOrZero("VisitedRoomUniqueCount") },
            { "RoomCount", context.Adventure.Global.GetAttributeValueOrZero("VisitedRoomCount") }
        };

        SendEvent("AdventurePaused", data);
    }

    private void AdventureResumedHandled(NortaTec.Adventures.Systems.AdventureRunner.Interfaces.IAdventureContext context)
    {
        Dictionary<string, object> data = new Dictionary<string, object>()
        {
            { "Adventure", context.Adventure.Name },
            { "Kindred", context.Character.Type.Name },
            { "Race", context.Character.Race.Name },
            { "Room", context.CurrentRoom != null ? context.CurrentRoom.Id : "null" },
            { "AP", context.Character.GetAttributeValueOrZero("AP") },
            { "Gold", context.Character.GetAttributeValueOrZero("GOLD") },
            { "CON", context.Character.GetAttributeValueOrZero("CON") },
            { "UniqueRoomCount", context.Adventure.Global.GetAttributeValueOrZero("VisitedRoomUniqueCount") },
            { "RoomCount", context.Adventure.Global.GetAttributeValueOrZero("VisitedRoomCount") }
        };

        SendEvent("AdventureResumed", data);
    }

    /// <summary>
    /// Only the Died and Success statuses produce an event, AdventureFailed and AdventureSuccess
    /// respectively; any other status returns without sending anything.
    /// </summary>
    private void AdventureCompletedHandler(NortaTec.Adventures.Systems.AdventureRunner.Interfaces.IAdventureContext context)
    {
        switch (context.Status)
        {
            case NortaTec.Adventures.Data.AdventureEnums.CompleteAdventureStatus.Died:
                CharacterDiedHandler(context);
                break;
            case NortaTec.Adventures.Data.AdventureEnums.CompleteAdventureStatus.Success:
                CharacterSurvivedHandler(context);
                break;
            default:
                return;
        }
    }

    private void CharacterSurvivedHandler(NortaTec.Adventures.Systems.AdventureRunner.Interfaces.IAdventureContext context)
    {
        Dictionary<string, object> data = new Dictionary<string, object>()
        {
            { "Adventure", context.Adventure.Name },
            { "Kindred", context.Character.Type.Name },
            { "Race", context.Character.Race.Name },
            { "Room", context.CurrentRoom != null ? context.CurrentRoom.Id : "null" },
            { "AP", context.Character.GetAttributeValueOrZero("AP") },
            { "Gold", context.Character.GetAttributeValueOrZero("GOLD") },
            { "CON", context.Character.GetAttributeValueOrZero("CON") },
            { "UniqueRoomCount", context.Adventure.Global.GetAttributeValueOrZero("VisitedRoomUniqueCount") },
            { "RoomCount", context.Adventure.Global.GetAttributeValueOrZero("VisitedRoomCount") }
        };

        SendEvent("AdventureSuccess", data);
    }

    /// <summary>
    /// Same payload as the success event; only the event name, AdventureFailed, tells the two
    /// outcomes apart.
    /// </summary>
    private void CharacterDiedHandler(NortaTec.Adventures.Systems.AdventureRunner.Interfaces.IAdventureContext context)
    {
        Dictionary<string, object> data = new Dictionary<string, object>()
        {
            { "Adventure", context.Adventure.Name },
            { "Kindred", context.Character.Type.Name },
            { "Race", context.Character.Race.Name },
            { "Room", context.CurrentRoom != null ? context.CurrentRoom.Id : "null" },
            { "AP", context.Character.GetAttributeValueOrZero("AP") },
            { "Gold", context.Character.GetAttributeValueOrZero("GOLD") },
            { "CON", context.Character.GetAttributeValueOrZero("CON") },
            { "UniqueRoomCount", context.Adventure.Global.GetAttributeValueOrZero("VisitedRoomUniqueCount") },
            { "RoomCount", context.Adventure.Global.GetAttributeValueOrZero("VisitedRoomCount") }
        };

        SendEvent("AdventureFailed", data);
    }

    private void AdventureAbandonedHandler(NortaTec.Adventures.Systems.AdventureRunner.Interfaces.IAdventureContext context)
    {
        Dictionary<string, object> data = new Dictionary<string, object>()
        {
            { "Adventure", context.Adventure.Name },
            { "Kindred", context.Character.Type.Name },
            { "Race", context.Character.Race.Name },
            { "Room", context.CurrentRoom != null ? context.CurrentRoom.Id : "null" },
            { "AP", context.Character.GetAttributeValueOrZero("AP") },
            { "Gold", context.Character.GetAttributeValueOrZero("GOLD") },
            { "CON", context.Character.GetAttributeValueOrZero("CON") },
            { "UniqueRoomCount", context.Adventure.Global.GetAttributeValueOrZero("VisitedRoomUniqueCount") },
            { "RoomCount", context.Adventure.Global.GetAttributeValueOrZero("VisitedRoomCount") }
        };

        SendEvent("AdventureAbandoned", data);
    }

    /// <summary>
    /// Sends the achievement's group and name with the adventure, kindred, race and room; unlike
    /// the adventure events, it carries no AP, gold or visit counts.
    /// </summary>
    private void AchievementUnlockedHandler(NortaTec.Adventures.Data.AdventureModels.Achievement achievement, NortaTec.Adventures.Data.AdventureModels.AchievementRecord record, NortaTec.Adventures.Systems.AdventureRunner.Interfaces.IAdventureContext context)
    {
        Dictionary<string, object> data = new Dictionary<string, object>()
        {
            { "Adventure", context.Adventure.Name },
            { "Kindred", context.Character.Type.Name },
            { "Race", context.Character.Race.Name },
            { "Room", context.CurrentRoom != null ? context.CurrentRoom.Id : "null" },
            { "AchievementGroup", achievement.GroupName },
            { "Achievement", achievement.Name },
        };

        SendEvent("AchievementUnlocked", data);
    }

    /// <summary>
    /// The message goes to the Unity console as well, and the analytics payload is whatever
    /// ErrorLog.GetData returns, rather than one built here.
    /// </summary>
    private void LogErrorHandler(ErrorLog errorLog)
    {
        Debug.LogError(errorLog.ErrorMessage);
        SendEvent("ErrorLog", errorLog.GetData());
    }

    /// <summary>
    /// The same dictionary instance goes to both routes. The Unity call runs inside the task
    /// manager's callback and may run after this method returns, so callers should not change data
    /// after passing it in.
    /// </summary>
    private void SendEvent(string eventName, Dictionary<string, object> data)
    {
        if (SendToUnity)
        {
            if (m_taskManager == null)
            {
                m_taskManager = Provider.Get<ITaskManager>();
            }

            m_taskManager.StartOnMain(() =>
            {
                Analytics.CustomEvent(eventName, data);
            });
        }

        // Queuing depends on PlayFab's own login state at send time, not on the UserLoggedIn
        // signal: events sent before login are held and events sent after it go straight out.
        if (SendToPlayStream)
        {
            // When the event is queued, a null payload becomes an empty dictionary so the flush
            // loop can add its timestamp key without a null check.
            if (PlayFabClientAPI.IsClientLoggedIn())
            {
                SendPlayStreamEvent(eventName, data);
            }
            else
            {
                //Cache the event to be sent when a user is logged in
                m_playStreamCache.Enqueue(new AnalyticsEventCacheEntry()
                {
                    CachedTimestamp = DateTime.UtcNow,
                    EventName = eventName,
                    Data = data ?? new Dictionary<string, object>()
                });
            }
        }
    }

    /// <summary>
    /// Runs on the UserLoggedIn signal but still checks PlayFab's state; if the client is not
    /// logged in, the queue is kept for a later signal. Entries go out in the order they were
    /// cached, each with its original UtcNow time under CachedEventTimeStamp. Dictionary.Add throws
    /// on an existing key, so a cached payload must not already contain that key.
    /// </summary>
    private void UserLoggedInHandler(bool autoLogin)
    {
        if (PlayFabClientAPI.IsClientLoggedIn())
        {
            while (m_playStreamCache.Count > 0)
            {
                var entry = m_playStreamCache.Dequeue();
                entry.Data.Add("CachedEventTimeStamp", entry.CachedTimestamp);
                SendPlayStreamEvent(entry.EventName, entry.Data);
            }
        }
    }

    /// <summary>
    /// A null body is replaced by a dictionary with a single Empty key, so PlayFab always gets a
    /// body object; cached events never reach that case because SendEvent already substituted an
    /// empty dictionary. Success needs no handling; failures go to
    /// PlayFabErrorHandler.HandlePlayFabError.
    /// </summary>
    private void SendPlayStreamEvent(string eventName, Dictionary<string, object> data)
    {
        var request = new WriteClientPlayerEventRequest
        {
            EventName = eventName,
            Body = data ?? new Dictionary<string, object> { { "Empty", string.Empty } }
        };

        PlayFabClientAPI.WritePlayerEvent(request, (r) =>
        {

        }, PlayFabErrorHandler.HandlePlayFabError);
    }
}

/// <summary>
/// One queued PlayStream event: its name, its payload and the UTC time it was queued; that time is
/// added to the payload when the event is finally sent.
/// </summary>
public class AnalyticsEventCacheEntry
{
    public DateTime CachedTimestamp;
    public string EventName;
    public Dictionary<string, object> Data;
}
