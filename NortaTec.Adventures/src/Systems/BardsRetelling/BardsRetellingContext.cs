/*
 * Narrates an adventure log by walking its entries once and turning each completed room visit into
 * text. Retell reads entries from a shared index, and an enter-room entry hands control to
 * ProcessCurrentRoom. ProcessCurrentRoom consumes entries up to the next leave-room entry and, if
 * the bard script has a room for that room id, runs its event group through the event system with
 * this object as context. Text from results implementing IBardEventResult is appended line by
 * line. AdventureLog must be set before Retell, and Bard before any room is closed.
 */
using System;
using System.Collections.Generic;
using System.Text;

using NortaTec.Core.Services;
using NortaTec.Adventures.Data;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Data.AdventureLogs;
using NortaTec.Adventures.Data.AdventureLogs.Interfaces;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;

namespace NortaTec.Adventures.Systems.BardsRetelling
{
	public class BardsRetellingContext : IAdventureContext, IAdventureEventContext, IDisposable
	{
		public event EventHandler CurrentEventChanged;

		public UserProfile UserProfile { get; }

		public Adventure Adventure { get; }
		public Character Character { get; }
		public Room CurrentRoom { get; }

		public IDictionary<string, ItemGeneratorDefinition> ItemGeneratorDefinitions { get; }

		public IAdventureLog Log { get; private set; }

		public IAdventureEventContextResult LastChildContextResult { get; }
		public AdventureEvent CurrentEvent { get; }
		public IAdventureEventGroup EventGroup { get; }
		public IDictionary<string, Func<AdventureObject>> Targets { get; private set; }

		public Dictionary<string, IRollLookupTable> RollLookupTables { get; }

		public CompleteAdventureStatus Status { get; }
		
		public BardScript Bard { get; set; }
		public IAdventureLog AdventureLog { get; set; }
		/// <summary>
		/// Index of the next unread log entry, shared by Retell and ProcessCurrentRoom so entries
		/// consumed inside a room are not read again; it and m_retelling are never reset, so a
		/// repeat call returns the earlier text plus any new rooms.
		/// </summary>
		private int m_currentEntryIndex;
		private StringBuilder m_retelling = new StringBuilder();


		private EnterRoomLogEntry m_enterCurrentRoom;
		/// <summary>
		/// Entries logged between entering and leaving the current room, excluding the leave entry
		/// itself.
		/// </summary>
		private List<object> m_currentRoomEntries = new List<object>();
		private LeaveRoomLogEntry m_leaveCurrentRoom;
		private CharacterLogEntry m_characterLogEntry;
		private readonly IAdventureEventSystem m_adventureEventSystem;

		public BardsRetellingContext()
		{
			m_adventureEventSystem = Provider.Get<IAdventureEventSystem>();
			Log = new BardsAdventureLog();

			// Handlers run on each lookup, so "room" gives the room of the latest leave entry and
			// "player" the latest character entry at the moment an event asks.
			Targets = new Dictionary<string, Func<AdventureObject>>()
			{
				{ "room", () => m_leaveCurrentRoom.Room.BuildAdventureObject() },
				{ "player", () => m_characterLogEntry.BuildAdventureObject() },
			};
		}

		public string Retell()
		{

			// Entries outside a room that are neither enter-room nor character entries are
			// skipped.
			while (m_currentEntryIndex < AdventureLog.Entries.Count)
			{
				var entry = AdventureLog.Entries[m_currentEntryIndex++];
				var enterRoomLogEntry = entry as EnterRoomLogEntry;
				if (enterRoomLogEntry != null)
				{
					m_enterCurrentRoom = enterRoomLogEntry;
					ProcessCurrentRoom();
				}
				else
				{
					var characterLogEntry = entry as CharacterLogEntry;
					if (characterLogEntry != null)
					{
						m_characterLogEntry = characterLogEntry;
					}
				}
			}

			return m_retelling.ToString();
		}

		private void ProcessCurrentRoom()
		{
			m_currentRoomEntries.Clear();
			m_leaveCurrentRoom = null;

			// Stops at the first leave entry or the log end; for entries [Enter, A, B, Leave, C],
			// A and B are collected, the index ends at 4, and Retell resumes at C.
			while (m_leaveCurrentRoom == null && m_currentEntryIndex < AdventureLog.Entries.Count)
			{ 
				var entry = AdventureLog.Entries[m_currentEntryIndex++];
				m_leaveCurrentRoom = entry as LeaveRoomLogEntry;
				if (m_leaveCurrentRoom == null)
				{
					m_currentRoomEntries.Add(entry);
				}
			}

			// A room still open when the log ends produces no text.
			if (m_leaveCurrentRoom != null)
			{
				BardRoom bardRoom;
				// Rooms are matched by the id of the room on the leave entry; a room without a
				// bard room adds nothing.
				if (Bard.BardRooms.TryGetValue(m_leaveCurrentRoom.Room.RoomId, out bardRoom))
				{
					ProcessBardRoom(bardRoom);
				}
			}
		}

		private void ProcessBardRoom(BardRoom bardRoom)
		{
			var result = m_adventureEventSystem.ProcessGroup(bardRoom.EventGroup, this);
			var bardEventResult = result as IBardEventResult;

			if (bardEventResult != null)
			{ 
				m_retelling.AppendLine(bardEventResult.BardText);
			}

			// The same room's group runs again while NextEventId is positive and not int.MaxValue;
			// zero, negative values and int.MinValue end it.
			if (result.NextEventId > 0 && result.NextEventId != int.MaxValue && result.NextEventId != int.MinValue)
			{
				ProcessBardRoom(bardRoom);
			}
		}

		public void ProcessCurrentEvent()
		{
			throw new NotSupportedException();
		}

		public void PushContext(IAdventureEventContext childContext)
		{
			throw new NotSupportedException();
		}

		public void SetAdventureState()
		{
			throw new NotSupportedException();
		}

		public IAdventureEventContext PopContext(AdventureEventContextResult result)
		{
			throw new NotSupportedException();
		}

		public IRollLookupTable GetLookupTable(string name)
		{
			throw new NotSupportedException();
		}

		public AdventureObject DetermineTarget(string target)
		{
			// Keys are lowercase, so "Room" and "PLAYER" match; an unknown name is printed and
			// gives null.
			var lowerTarget = target.ToLower();

			Func<AdventureObject> handler;
			if (Targets.TryGetValue(lowerTarget, out handler))
			{
				return handler();
			}

			Console.WriteLine("Invalid Target: " + lowerTarget);

			return null;
		}

		public AdventureObject DetermineTarget(string target, string targetId)
		{
			throw new NotSupportedException();
		}

		public void Dispose()
		{
		}
	}
}
