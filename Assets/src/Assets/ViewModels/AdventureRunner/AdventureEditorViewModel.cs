/*
 * Backs an editor view over a running adventure. It takes a snapshot of the room ids and the
 * character's attributes at construction, then keeps them current through two signal listeners.
 * Setting CurrentRoomId to a room other than the context's current room forces a jump: it swaps in
 * a GotoRoomEvent and processes it. The CurrentRoomChanged signal writes the new room id back, so
 * the property follows moves made elsewhere.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureSignals;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;

namespace Assets.ViewModels.AdventureRunner
{
	public class AdventureEditorViewModel
	{
		public AdventureEditorViewModel(IAdventureContext adventureContext)
		{
			AdventureContext = adventureContext;

			// Room ids are read once, so rooms added to the adventure later do not appear in this
			// list.
			AvailableRooms = AdventureContext.Adventure.Rooms.Keys.ToList();
			if (AdventureContext.CurrentRoom != null)
			{

				CurrentRoomId = AdventureContext.CurrentRoom.Id;
			}

			CharacterAttributes = new ObservableCollection<AdventureAttribute>(AdventureContext.Character.Attributes.Values);

			CharacterSignals.AttributeUpdated.AddListener(CharacterAttriuteUpdated);
			AdventureSignals.CurrentRoomChanged.AddListener(CurrentRoomChanged);
		}

		public List<string> AvailableRooms { get; private set; }

		public IAdventureContext AdventureContext { get; private set; }

		public ObservableCollection<AdventureAttribute> CharacterAttributes { get; private set; }

		private string m_currentRoomId;
		public string CurrentRoomId
		{
			get { return m_currentRoomId; }
			set
			{
				if (m_currentRoomId != value)
				{
					m_currentRoomId = value;

					// When the new value came from CurrentRoomChanged, it already equals the
					// context's room id, so no GotoRoomEvent is issued and the signal does not
					// trigger another jump.
					if (m_currentRoomId != AdventureContext.CurrentRoom.Id)
					{
						// replace the current event with a GotoRoomEvent
						AdventureContext.CurrentRoom.EventGroup.CurrentAdventureEvent = new GotoRoomEvent
						{
							InputRequired = false,
							RoomId = m_currentRoomId
						};

						// Process the new event
						AdventureContext.ProcessCurrentEvent();
					}
				}
			}
		}

		private void CharacterAttriuteUpdated(Character chartacter, AdventureAttribute attribute, float change)
		{
			// Only attributes that the collection does not already contain are added; the change
			// amount is not used.
			if (!CharacterAttributes.Contains(attribute))
			{
				CharacterAttributes.Add(attribute);
			}
		}

		private void CurrentRoomChanged(IAdventureContext context)
		{
			if (context == AdventureContext)
			{
				CurrentRoomId = AdventureContext.CurrentRoom.Id;
			}
		}
	}
}
