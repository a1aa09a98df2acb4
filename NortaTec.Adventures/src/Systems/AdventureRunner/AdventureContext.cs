/*
 * Runs one play-through of an adventure, working on the character copy returned by CloneCharacter
 * and on room copies returned by CloneRoom. SetAdventureState either replays an existing log to
 * rebuild the character, the rooms and the current event, or starts at the starting room. While
 * play runs, listeners on the character signals turn each character change into a log entry, and
 * room moves add leave and enter entries, so replaying that log can restore the same state.
 * ProcessCurrentEvent hands work to the newest pushed child context, if there is one. Otherwise it
 * runs the current room's event group and acts on the result by moving rooms, abandoning, or
 * announcing a new event. Dispose removes the listeners that SetAdventureState registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureLogs.Interfaces;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Data.AdventureSignals;
using NortaTec.Adventures.Data.AdventureUtils;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Core.ErrorHandling;
using NortaTec.Core.Extentions;

namespace NortaTec.Adventures.Systems.AdventureRunner
{
    /// <summary>
    /// Holds the mutable state of a run and is the root of a stack of child event contexts, which
    /// PushContext and PopContext manage.
    /// </summary>
    public class AdventureContext : IAdventureContext, IAdventureEventContext, IDisposable
    {
        /// <summary>
        /// Keyed by the keys of Adventure.Rooms, holding the cloned rooms. Every room lookup, move
        /// and replay uses these copies, never Adventure.Rooms.
        /// </summary>
        private Dictionary<string, Room> m_rooms;
        private readonly IAdventureEventSystem m_adventureEventSystem;
        /// <summary>
        /// Always the top of m_childContextStack, or null when the stack is empty. PushContext and
        /// PopContext keep it in step.
        /// </summary>
        private IAdventureEventContext m_currentChildContext;

        public UserProfile UserProfile { get; private set; }
        public Adventure Adventure { get; private set; }
        public Character Character { get; private set; }
        public Room CurrentRoom { get; private set; }

        public AdventureEvent CurrentEvent
        {
            get
            {
                // While a child context is active, its event is the current one, not the room's.
                if (m_currentChildContext != null)
                    return m_currentChildContext.CurrentEvent;

                // Null until a room has been set, which is before SetAdventureState has run.
                return CurrentRoom == null ? null : CurrentRoom.EventGroup.CurrentAdventureEvent;
            }
        }

        public event EventHandler CurrentEventChanged;

        public IAdventureEventGroup EventGroup
        {
            get
            {
                if (m_currentChildContext != null)
                    return m_currentChildContext.EventGroup;

                return CurrentRoom == null ? null : CurrentRoom.EventGroup;
            }
        }

        /// <summary>
        /// Starts as InProgress. It changes only when a CompleteAdventureResult moves the run to
        /// another room.
        /// </summary>
        public CompleteAdventureStatus Status { get; set; }
        /// <summary>
        /// Starts empty. GetLookupTable searches it after the active child's tables and before the
        /// adventure's own tables.
        /// </summary>
        public Dictionary<string, IRollLookupTable> RollLookupTables { get; private set; }
        /// <summary>
        /// Keys are lower case because DetermineTarget lower-cases its input before looking one up.
        /// </summary>
        public IDictionary<string, Func<AdventureObject>> Targets { get; private set; }
        public IDictionary<string, ItemGeneratorDefinition> ItemGeneratorDefinitions { get; private set; }

        public IAdventureLog Log { get; private set; }

        /// <summary>
        /// Cleared by PushContext and set by PopContext, so callers can read what the last finished
        /// child returned.
        /// </summary>
        public IAdventureEventContextResult LastChildContextResult { get; private set; }

        /// <summary>
        /// The top entry is the active child. DetermineTarget walks every entry, not only the top
        /// one.
        /// </summary>
        readonly Stack<IAdventureEventContext> m_childContextStack = new Stack<IAdventureEventContext>();

        public AdventureContext(Adventure adventure, Character character, IAdventureLog log, IAdventureEventSystem adventureEventSystem, UserProfile userProfile)
        {
            UserProfile = userProfile;
            Adventure = adventure;
            // Play changes only this copy, not the character object the caller passed in.
            Character = character.CloneCharacter();
            Log = log;
            Status = CompleteAdventureStatus.InProgress;

            m_adventureEventSystem = adventureEventSystem;
            // The lambdas read the properties when called, so "room" always resolves to whatever
            // room is current at lookup time.
            Targets = new Dictionary<string, Func<AdventureObject>>
            {
                {"global", () => Adventure.Global},
                {"room", () => CurrentRoom},
                {"player", () => Character},
            };

            m_rooms = new Dictionary<string, Room>();
            // Dictionary.Add throws if the same key appears twice.
            foreach (var room in Adventure.Rooms)
                m_rooms.Add(room.Key, room.Value.CloneRoom());

            ItemGeneratorDefinitions = Adventure.ItemGeneratorDefinitions;
            RollLookupTables = new Dictionary<string, IRollLookupTable>();
        }


        public void SetAdventureState()
        {
            // A non-empty log means the run is being resumed, so state is rebuilt from it instead
            // of starting fresh.
            if (Log.Entries.Any())
            {
                ApplyAdventureLogToAdventure();
                return;
            }

            // In the fresh path the listeners go in before the first room is entered, so every
            // character change from then on is logged.
            RegisterCharacterLogEvents();

            SetStartingRoom();
        }

        private void SetStartingRoom()
        {
            string startingRoomId;
            // If StartRoomId is missing or unknown, play falls back to the first room in the
            // dictionary's enumeration order.
            if (Adventure.Tags.TryGetValue("StartRoomId", out startingRoomId))
            {
                if (m_rooms.ContainsKey(startingRoomId))
                    SetCurrentRoom(m_rooms[startingRoomId]);
                else
                {
                    Console.WriteLine("Invalid Starting Room Id: " + startingRoomId);
                    SetCurrentRoom(m_rooms.Values.FirstOrDefault());
                }
            }
            else
                SetCurrentRoom(m_rooms.Values.FirstOrDefault());
        }

        /// <summary>
        /// Replays the log in order. The latest CharacterLogEntry is a full character snapshot, and
        /// the attribute, tag and item entries after it are applied to that snapshot. The latest
        /// EnterRoomLogEntry picks the room, and the latest event result after it picks the event.
        /// Example: snapshot HP 10, then attribute HP -3, then enter room A with CurrentEventId 1,
        /// then a result with NextEventId 4 gives HP 7 in room A at event 4.
        /// </summary>
        private void ApplyAdventureLogToAdventure()
        {
            CharacterLogEntry mostRecentPlayerEntry = null;
            EnterRoomLogEntry mostRecentRoomEntry = null;
            int? nextEventId = null;

            foreach(var logEntry in Log.Entries)
            {
                var enterRoom = logEntry as EnterRoomLogEntry;
                if (enterRoom != null)
                {
                    mostRecentRoomEntry = enterRoom;
                    // Each room entry resets the event id to that room's saved event, so only
                    // results logged after it can override it.
                    nextEventId = mostRecentRoomEntry.Room.CurrentEventId;

                    // Rebuilds the same global counters that SetCurrentRoom raises during live
                    // play.
                    Adventure.Global.ModifyAttribute("VisitedRoomCount", 1f);
                    AdventureAttribute visitedRoomAttr;
                    mostRecentRoomEntry.Room.Attributes.TryGetValue("VISITED", out visitedRoomAttr);
                    // VISITED is raised only when a room is left, so an enter snapshot without it,
                    // or with it at zero, marks a first visit.
                    if(visitedRoomAttr == null || visitedRoomAttr.Value.EpsilonZero())
                        Adventure.Global.ModifyAttribute("VisitedRoomUniqueCount", 1f);

                    continue;
                }

                var leaveRoom = logEntry as LeaveRoomLogEntry;
                if (leaveRoom != null)
                {
                    // Copies the room's state at the moment it was left back onto the cloned room.
                    ApplyLeaveRoomEntryToRoom(leaveRoom);
                    continue;
                }

                var charEntry = logEntry as CharacterLogEntry;
                if (charEntry != null)
                {
                    mostRecentPlayerEntry = charEntry;
                    continue;
                }

                var characterAttribute = logEntry as CharacterAttributeUpdatedLogEntry;
                // Change entries that come before any snapshot are ignored and fall through to the
                // checks below.
                if (characterAttribute != null && mostRecentPlayerEntry != null)
                {
                    AdventureAttribute attribute;
                    // The log holds changes, not totals, so amounts add to an existing value. A
                    // missing attribute starts at the logged amount.
                    if (mostRecentPlayerEntry.Attributes.TryGetValue(characterAttribute.Attribute, out attribute))
                        attribute.Value += characterAttribute.Amount;
                    else
                    {
                        mostRecentPlayerEntry.Attributes.Add(characterAttribute.Attribute,
                            new AdventureAttribute()
                            {
                                Key = characterAttribute.Attribute,
                                Value = characterAttribute.Amount
                            });
                    }
                    continue;
                }

                var characterTag = logEntry as CharacterTagUpdatedLogEntry;
                if (characterTag != null && mostRecentPlayerEntry != null)
                {
                    // Overwrites an existing tag or adds a new one.
                    mostRecentPlayerEntry.Tags[characterTag.Key] = characterTag.Value;
                    continue;
                }

                var characterAquiredItems = logEntry as CharacterAquiredItemsLogEntry;
                if (characterAquiredItems != null && mostRecentPlayerEntry != null)
                {
                    // A snapshot may carry no item list, so one is created before items are added.
                    if(mostRecentPlayerEntry.Items == null)
                        mostRecentPlayerEntry.Items = new List<AdventureObjectLog>();

                    mostRecentPlayerEntry.Items.AddRange(characterAquiredItems.Items);

                    continue;
                }

                var characterDropped = logEntry as CharacterDroppedItemLogEntry;
                if (characterDropped != null && mostRecentPlayerEntry != null)
                {
                    if (mostRecentPlayerEntry.Items != null)
                    {
                        // Removes only the first item with a matching name that is not marked
                        // EQUIPD, so an equipped copy with the same name stays.
                        var item = mostRecentPlayerEntry.Items.FirstOrDefault(
                            t => (t.Name.Equals(characterDropped.Item.Name) && !t.Attributes.ContainsKey("EQUIPD")));

                        if (item != null)
                            mostRecentPlayerEntry.Items.Remove(item);
                    }

                    continue;
                }

                var characterEquippedItemUpdated = logEntry as CharacterEquippedItemsUpdatedLogEntry;
                if (characterEquippedItemUpdated != null)
                {
                    // Swaps the first item with the same name for the logged item, which keeps the
                    // list length. If no name matches, nothing is added.
                    if (mostRecentPlayerEntry != null && mostRecentPlayerEntry.Items != null)
                    {
                        var item = mostRecentPlayerEntry.Items.FirstOrDefault(
                            t => t.Name.Equals(characterEquippedItemUpdated.Item.Name));

                        if (item != null)
                        {
                            mostRecentPlayerEntry.Items.Remove(item);
                            mostRecentPlayerEntry.Items.Add(characterEquippedItemUpdated.Item);
                        }
                    }

                    continue;
                }

                // Any other entry that is an event result moves the target event forward.
                var eventResult = logEntry as IAdventureEventResult;
                if (eventResult != null)
                    nextEventId = eventResult.NextEventId;
            }

            if (mostRecentPlayerEntry != null)
            {
                // The snapshot's collections are given straight to the character, then Initialize
                // and the ReInitialized signal let the rest of the game pick up the rebuilt state.
                Character.Attributes = mostRecentPlayerEntry.Attributes;
                Character.Tags = mostRecentPlayerEntry.Tags;

                if (mostRecentPlayerEntry.Items != null)
                    Character.Items = mostRecentPlayerEntry.Items.Select(t => t.BuildAdventureObject()).ToList();

                Character.Initialize();
                CharacterSignals.ReInitialized.Dispatch(Character);

            }

            // Registered only after the character is rebuilt, so the replay itself is not turned
            // into new log entries.
            RegisterCharacterLogEvents();

            if (mostRecentRoomEntry != null)
            {
                // The indexer throws KeyNotFoundException if the logged room id is not in m_rooms.
                var room = m_rooms[mostRecentRoomEntry.Room.RoomId];

                // A missing id, int.MaxValue, int.MinValue, or an id the group can't find all
                // leave the room's current event as it is.
                if (nextEventId.HasValue && nextEventId.Value != int.MaxValue && nextEventId.Value != int.MinValue)
                {
                    var nextEvent = room.EventGroup.GetEvent(nextEventId.Value);
                    if (nextEvent != null)
                        room.EventGroup.CurrentAdventureEvent = nextEvent;
                }

                // Assigned directly instead of through SetCurrentRoom. That means no leave or
                // enter entry, no counter change, no dead check, and the restored event is not
                // reset.
                CurrentRoom = room;
                CurrentRoom.EventGroup.IsComplete = false;
                AdventureSignals.CurrentRoomChanged.Dispatch(this);
            }
            else
                SetCurrentRoom(m_rooms.Values.FirstOrDefault());
        }

        /// <summary>
        /// Overwrites the cloned room's attributes, tags and items with the logged snapshot,
        /// rebuilding items from their logs. It throws if the room id is unknown.
        /// </summary>
        private void ApplyLeaveRoomEntryToRoom(LeaveRoomLogEntry leaveRoom)
        {
            var room = m_rooms[leaveRoom.Room.RoomId];
            room.Attributes = leaveRoom.Room.Attributes;
            room.Tags = leaveRoom.Room.Tags;
            room.Items = leaveRoom.Room.Items.Select(t => t.BuildAdventureObject()).ToList();
        }

        /// <summary>
        /// Each handler below records exactly one log entry, and these are the entry types that
        /// ApplyAdventureLogToAdventure replays. UnRegisterCharacterLogEvents removes the same five
        /// handlers.
        /// </summary>
        private void RegisterCharacterLogEvents()
        {
            CharacterSignals.AttributeUpdated.AddListener(CharacterAttributeUpdated);
            CharacterSignals.TagUpdated.AddListener(CharacterTagUpdated);
            CharacterSignals.ItemsAquired.AddListener(CharacterItemsAquired);
            CharacterSignals.ItemDropped.AddListener(CharacterItemDropped);
            CharacterSignals.EquippedItemsUpdated.AddListener(CharacterEquippedItemsUpdates);
        }

        private void CharacterEquippedItemsUpdates(Character character, AdventureObject item)
        {
            Log.Record(new CharacterEquippedItemsUpdatedLogEntry(character, item));
        }

        private void CharacterItemDropped(Character character, AdventureObject item)
        {
            Log.Record(new CharacterDroppedItemLogEntry(character, item));
        }

        private void CharacterTagUpdated(Character character, string key, string value)
        {
            Log.Record(new CharacterTagUpdatedLogEntry(character, key, value));
        }

        /// <summary>
        /// Logs the updated or added Character Items
        /// </summary>
        private void CharacterItemsAquired(Character character, ICollection<AdventureObject> items)
        {
            Log.Record(new CharacterAquiredItemsLogEntry(character, items));
        }

        /// <summary>
        /// Logs the updated or added attributes value
        /// </summary>
        private void CharacterAttributeUpdated(Character character, AdventureAttribute attribute, float amount)
        {
            // Records the change amount, not the new value, which matches the addition done on
            // replay.
            Log.Record(new CharacterAttributeUpdatedLogEntry(character, attribute.Key, amount));
        }


        public void MoveToRoom(string roomId)
        {
            // The completed id ends the adventure instead of naming a room.
            if(roomId == AdventureEventHelpers.CompletedRoomId)
            {
                AdventureCompleted();
                return;
            }

            Room room;
            if (m_rooms.TryGetValue(roomId, out room))
                SetCurrentRoom(room);
            else
            {
                Console.WriteLine("Failed to find Room: " + roomId);

                string notFoundRoomId;
                // An unknown id goes to the NotFoundRoomId room. If that room is missing too, the
                // second call sees its own id equal the tag and completes, which stops the
                // recursion. Example: "x" is missing and the tag is "lost", which is also missing,
                // so MoveToRoom("lost") leads to MoveToRoom(Completed).
                if (Adventure.Tags.TryGetValue("NotFoundRoomId", out notFoundRoomId))
                    MoveToRoom(roomId == notFoundRoomId ? AdventureEventHelpers.CompletedRoomId : notFoundRoomId);
                else
                    MoveToRoom(AdventureEventHelpers.CompletedRoomId);
            }
        }

        /// <summary>
        /// Logs leaving the current room, without raising VISITED, before announcing completion.
        /// </summary>
        private void AdventureCompleted()
        {
            if(CurrentRoom != null)
                Log.Record(new LeaveRoomLogEntry(CurrentRoom));
            AdventureSignals.AdventureComplete.Dispatch(this);
        }


        /// <summary>
        /// The new child becomes the active context at once, and the previous child's result is
        /// cleared.
        /// </summary>
        public void PushContext(IAdventureEventContext childContext)
        {
            m_childContextStack.Push(childContext);
            LastChildContextResult = null;

            m_currentChildContext = childContext;
        }

        /// <summary>
        /// Records the result even if the stack is empty, in which case it returns null. Otherwise
        /// the next child down, if any, becomes active again.
        /// </summary>
        public IAdventureEventContext PopContext(AdventureEventContextResult result)
        {
            IAdventureEventContext childContext = null;
            LastChildContextResult = result;

            if (m_childContextStack.Count > 0)
            {
                childContext = m_childContextStack.Pop();

                if (m_childContextStack.Count > 0)
                    m_currentChildContext = m_childContextStack.Peek();
                else
                    m_currentChildContext = null;
            }

            return childContext;
        }

        public IRollLookupTable GetLookupTable(string lookupName)
        {
            IRollLookupTable table;

            // Searches the active child's tables, then this context's, then the adventure's. If
            // all three miss, the result is null.
            if(m_currentChildContext == null || !m_currentChildContext.RollLookupTables.TryGetValue(lookupName, out table))
                if (!RollLookupTables.TryGetValue(lookupName, out table))
                    Adventure.LookupTables.TryGetValue(lookupName, out table);

            return table;
        }

        public Room GetRoom(string roomId)
        {
            Room room;
            m_rooms.TryGetValue(roomId, out room);
            return room;
        }

        public AdventureObject DetermineTarget(string target)
        {
            if (string.IsNullOrEmpty(target))
                return null;

            var lTarget = target.ToLower();

            Func<AdventureObject> func;
            // Stack enumerates from the top, so Reverse walks from the oldest child to the newest,
            // and the oldest child that defines the key wins. This context's own targets are
            // checked last.
            foreach (var context in m_childContextStack.Reverse())
            {
                if (context.Targets.TryGetValue(lTarget, out func))
                    return func();
            }

            if (Targets.TryGetValue(lTarget, out func))
                return func();

            Console.WriteLine("Invalid Target: " + lTarget);
            return null;
        }

        public AdventureObject DetermineTarget(string target, string targetId)
        {
            // Without an id, this falls back to the name-only lookup.
            if (string.IsNullOrEmpty(targetId))
                return DetermineTarget(target);

            // With an id, only "room" is supported, in any case, and the room is looked up by that
            // id. Any other target returns null.
            if(!target.Equals("room", StringComparison.InvariantCultureIgnoreCase))
                return null;

            Room room;
            m_rooms.TryGetValue(targetId, out room);
            return room;
        }

        public void ProcessCurrentEvent()
        {
            // An active child handles the event itself. The room's group runs only when no child
            // is active.
            if (m_currentChildContext != null)
                m_currentChildContext.ProcessCurrentEvent();
            else
                ProcessCurrentRoomEvent();
        }

        private void ProcessCurrentRoomEvent()
        {
            // A null result means the group gave no result. In that case an event may have pushed
            // a child context, which is handled next.
            var result = m_adventureEventSystem.ProcessGroup(CurrentRoom.EventGroup, this);

            if (result == null)
            {
                if (m_currentChildContext != null)
                {
                    // A child event that needs input is announced and left waiting. Otherwise it
                    // runs straight away.
                    if (m_currentChildContext.CurrentEvent.InputRequired)
                    {
                        OnCurrentEventChanged();
                        AdventureSignals.CurrentEventChanged.Dispatch(this);
                    }
                    else
                        m_currentChildContext.ProcessCurrentEvent();
                }
            }
            else
            {
                // A non-empty NextRoomId means leaving the room. The exact type check means a
                // subclass of CompleteAdventureResult does not set Status.
                if (result.NextRoomId != "")
                {
                    if (result.GetType().Equals(typeof(CompleteAdventureResult)))
                        Status = ((CompleteAdventureResult)result).Status;

                    MoveToRoom(result.NextRoomId);
                }
                else if(result.NextEventId == AdventureEventHelpers.InvalidEventId)
                {
                    // Error Occurred
                    ErrorSignals.Error.Dispatch(string.Format("Invalid Next Event Id:\nRoom ID: {0}\nRoom Name: {1}\nEvent Type:{2}", CurrentRoom.Id, CurrentRoom.Name, CurrentRoom.EventGroup.CurrentAdventureEvent.GetType().Name));
                    // After the error is reported, the run is abandoned and no room change
                    // happens.
                    AdventureSignals.AdventureAbandoned.Dispatch(this);
                }
                else
                {
                    // Otherwise the group has moved to another event in the same room, so
                    // listeners are told through both the C# event and the signal.
                    OnCurrentEventChanged();
                    AdventureSignals.CurrentEventChanged.Dispatch(this);
                }
            }
        }

        private void SetCurrentRoom(Room newRoom)
        {
            // Re-entering the same room skips the VISITED increment and the leave entry.
            if (CurrentRoom != null && CurrentRoom != newRoom)
            {
                CurrentRoom.ModifyAttribute("VISITED", 1f);
                Log.Record(new LeaveRoomLogEntry(CurrentRoom));
            }

            // A dead character is sent to DefaultDeadRoomId, unless the target room has
            // IGNOREDEAD. If the tag or that room is missing, the adventure completes instead. The
            // dead room itself is not checked for IGNOREDEAD.
            if (!newRoom.HasAttribute("IGNOREDEAD") && Character.DeadCheck().IsDead)
            {
                string defaultDeadRoomId;
                if (Adventure.Tags.TryGetValue("DefaultDeadRoomId", out defaultDeadRoomId))
                {
                    if (!m_rooms.TryGetValue(defaultDeadRoomId, out newRoom))
                    {
                        AdventureCompleted();
                        return;
                    }
                }
                else
                {
                    AdventureCompleted();
                    return;
                }
            }

            CurrentRoom = newRoom;
            CurrentRoom.EventGroup.IsComplete = false;


            Adventure.Global.ModifyAttribute("VisitedRoomCount", 1f);
            // A revisited room resumes at the event given by its REEID attribute. Zero or negative
            // values become 1, and the int cast truncates, so 3.7 becomes 3.
            if(CurrentRoom.HasAttribute("VISITED"))
            {
                var reeId = (int)CurrentRoom.GetAttributeValueOrZero("REEID");
                if(reeId <= 0)
                    reeId = 1;

                var currentEvent = CurrentRoom.EventGroup.GetEvent(reeId);
                if (currentEvent != null)
                    CurrentRoom.EventGroup.CurrentAdventureEvent = currentEvent;
                else
                {
                    Console.WriteLine("REEID for vistited room invalid: {0} / {1}", CurrentRoom.Id, reeId);

                    // cheaterRoom starts as a new Room, but TryGetValue overwrites it. If the
                    // CheaterRoomId tag is absent, the room is kept with whatever event it already
                    // had.
                    var cheaterRoom = new Room();

                    string cheaterRoomId;
                    if(Adventure.Tags.TryGetValue("CheaterRoomId", out cheaterRoomId))
                    {
                        if(m_rooms.TryGetValue(cheaterRoomId, out cheaterRoom))
                        {
                            // Switches to the cheaterRoom without choosing an event or checking
                            // VISITED. The enter entry below is logged for it.
                            CurrentRoom = cheaterRoom;
                            CurrentRoom.EventGroup.IsComplete = false;
                        }
                        else
                        {
                            // CurrentRoom is still the revisited room here, so the message names
                            // that room.
                            ErrorSignals.Error.Dispatch(string.Format("REEID for vistited room invalid:\nRoom ID: {0}\nRoom Name: {1}\nREEID: {2}", CurrentRoom.Id, CurrentRoom.Name, reeId));
                            AdventureSignals.AdventureAbandoned.Dispatch(this);
                            return;
                        }
                    }
                }
            }
            else
            {
                // On a first visit the unique counter goes up and play starts at event 1. A room
                // with no event 1 abandons the run without logging an enter entry.
                Adventure.Global.ModifyAttribute("VisitedRoomUniqueCount", 1f);
                var startingEvent = CurrentRoom.EventGroup.GetEvent(1);
                if (startingEvent != null)
                    CurrentRoom.EventGroup.CurrentAdventureEvent = startingEvent;
                else
                {
                    ErrorSignals.Error.Dispatch(string.Format("Room does not have an Event with Id 1:\nRoom ID: {0}\nRoom Name: {1}", CurrentRoom.Id, CurrentRoom.Name));
                    AdventureSignals.AdventureAbandoned.Dispatch(this);
                    return;
                }
            }

            // Logged after the event is chosen, so the snapshot's CurrentEventId is where a replay
            // resumes.
            Log.Record(new EnterRoomLogEntry(CurrentRoom));

            AdventureSignals.CurrentRoomChanged.Dispatch(this);
        }

        private void OnCurrentEventChanged()
        {
            // Copying the delegate to a local means an unsubscribe between the null check and the
            // call can't leave a null delegate to invoke.
            var handler = CurrentEventChanged;
            if (handler != null)
                handler(this, null);
        }
        
        /// <summary>
        /// After this, character changes are no longer written to the log.
        /// </summary>
        public void Dispose()
        {
            UnRegisterCharacterLogEvents();
        }

        private void UnRegisterCharacterLogEvents()
        {
            CharacterSignals.AttributeUpdated.RemoveListener(CharacterAttributeUpdated);
            CharacterSignals.TagUpdated.RemoveListener(CharacterTagUpdated);
            CharacterSignals.ItemsAquired.RemoveListener(CharacterItemsAquired);
            CharacterSignals.ItemDropped.RemoveListener(CharacterItemDropped);
            CharacterSignals.EquippedItemsUpdated.RemoveListener(CharacterEquippedItemsUpdates);
        }
    }
}
