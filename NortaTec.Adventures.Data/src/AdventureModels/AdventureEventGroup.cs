/*
 * Keeps a group of adventure events indexed by integer id, tracks which event is current and hands
 * out ids to new events. Events is the only public property not marked IgnoreDataMember, and
 * m_eventsById is built from it by Initialize, so Initialize has to run whenever Events is
 * replaced. AddEventInternal gives each event an id and links it back to this group, and AddEvent
 * also appends it to Events. AddEvent and RemoveEvent change the list and the index together, but
 * SetAsFirstEvent changes only the index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureModels
{
	public class AdventureEventGroup : IAdventureEventGroup
	{
		/// <summary>
		/// Index from id to event. GetEvent and NumberOfEvents read only this, so events sitting in
		/// Events but never indexed are invisible to them.
		/// </summary>
		Dictionary<int, AdventureEvent> m_eventsById = new Dictionary<int, AdventureEvent>();
		readonly List<IAdventureEventResult> m_eventResults = new List<IAdventureEventResult>();

		[IgnoreDataMember]
		public const int CompletedEventId = Int32.MinValue;

		[IgnoreDataMember]
		public string Name { get; set; }
		public List<AdventureEvent> Events { get; set; }
		[IgnoreDataMember]
		public AdventureEvent CurrentAdventureEvent { get; set; }
		[IgnoreDataMember]
		public int NumberOfEvents { get { return m_eventsById.Count; } }
		[IgnoreDataMember]
		public bool IsComplete { get; set; }

		/// <summary>
		/// One above the highest id indexed so far: indexing events 1 and 5 leaves 6, so the next
		/// event with id 0 becomes 6. Initialize does not lower it; only RemoveAllEvents and
		/// emptying Events through RemoveEvent set it back to 1.
		/// </summary>
		[IgnoreDataMember]
		public int NextAvailableEventId { get; private set; }

		/// <summary>
		/// Does not call Initialize, so the index stays empty and there is no current event until
		/// Initialize or AddEvent runs.
		/// </summary>
		public AdventureEventGroup()
		{
			Events = new List<AdventureEvent>();

			NextAvailableEventId = 1;
		}

		/// <summary>
		/// Use this constructor when building events through LUA scripting
		/// </summary>
		public AdventureEventGroup(List<AdventureEvent> events)
		{
			// A null list becomes an empty group rather than failing in Initialize.
			Events = events ?? new List<AdventureEvent>();
			NextAvailableEventId = 1;

			Initialize();
		}

		public void Initialize()
		{
			m_eventsById.Clear();
			IsComplete = false;

			foreach(var e in Events)
			{
				AddEventInternal(e);
			}

			// Grab group start by looking for the starting events Id == 1
			var firstEvent = m_eventsById.FirstOrDefault(t => t.Key == 1);
			// FirstOrDefault on the dictionary returns an empty pair when no id 1 exists, so the
			// current event is then null.
			CurrentAdventureEvent = firstEvent.Value;
		}

		public AdventureEvent GetEvent(int id)
		{
			AdventureEvent e;
			m_eventsById.TryGetValue(id, out e);
			return e;
		}

		public bool AddEvent(AdventureEvent addedEvent)
		{
			// The list is appended only after indexing succeeds, so a rejected duplicate is kept
			// out of both.
			if(AddEventInternal(addedEvent))
			{
				Events.Add(addedEvent);
				return true;
			}

			return false;
		}

		bool AddEventInternal(AdventureEvent addedEvent)
		{
			// Id 0 counts as unassigned and takes the next free id without a duplicate check.
			if(addedEvent.Id == 0)
			{
				addedEvent.Id = NextAvailableEventId;
			}
			else if(m_eventsById.ContainsKey(addedEvent.Id))
			{
				// A clashing non-zero id is rejected before the event is linked to the group or
				// indexed.
				Console.WriteLine("Event Id already exist: " + addedEvent.Id);
				return false;
			}

			addedEvent.EventGroup = this;
			m_eventsById.Add(addedEvent.Id, addedEvent);

			// Increment the next id
			if(addedEvent.Id >= NextAvailableEventId)
			{
				NextAvailableEventId = addedEvent.Id + 1;
			}

			return true;
		}

		public void AddResult(IAdventureEventResult result)
		{
			m_eventResults.Add(result);
		}

		public AdventureEventGroup Clone()
		{
			// The cloned events go through the list constructor, so the copy builds its own index,
			// links and current event. Results and CurrentAdventureEvent are not carried over, and
			// IsComplete starts as false.
			return new AdventureEventGroup(m_eventsById.Values.Select(t => t.Clone()).ToList())
			{
				Name = Name
			};
		}

		public void RemoveAllEvents()
		{
			Events.Clear();
			m_eventsById.Clear();
			m_eventResults.Clear();

			// Reset so fist event after reset is 1
			NextAvailableEventId = 1;
		}

		public void RemoveEvent(AdventureEvent removedEvent)
		{
			// NextAvailableEventId only resets once the list is empty, so removing the highest
			// event does not free its id for reuse.
			m_eventsById.Remove(removedEvent.Id);

			Events.Remove(removedEvent);

			if(Events.Count == 0)
			{
				NextAvailableEventId = 1;
			}
		}

		public void SetAsFirstEvent(AdventureEvent adventureEvent)
		{
			// If dictionary already has an event pos 1
			if(m_eventsById.ContainsKey(1))
			{
				Console.WriteLine("Unable to set as first event.  Event with Id == 1 already exists");
				return;
			}

			// Remove the old key
			m_eventsById.Remove(adventureEvent.Id);
			adventureEvent.Id = 1;
			m_eventsById.Add(adventureEvent.Id, adventureEvent);
		}
	}
}
