/*
 * Presents one room of a running adventure: its image, its description with bracketed expressions
 * filled in, and choice commands built from the context's current event. UpdateRoom sets the room
 * and rebuilds the choices; after that, the CurrentEventChanged signal rebuilds them while this
 * room is still current. Each command processes the context's current event and refreshes the
 * choices if the event moved on. Dispose clears the state, removes the listener and disposes the
 * stats view model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using SimpleBind.EventBinding;
using UnityEngine;

namespace Assets.ViewModels.AdventureRunner
{
	public class AdventureRoomViewModel : IDisposable
	{
		private readonly IAdventureContext m_adventureContext;
		private Room m_room;
		/// <summary>
		/// Maps an event's runtime type to the method that turns it into choice commands.
		/// </summary>
		private Dictionary<Type, Action<AdventureEvent>> m_adventureEventHandlers;

		public bool ShouldShowOptions = true;

		
		public AdventureRoomViewModel(IAdventureContext adventureContext)
		{
			m_adventureContext = adventureContext;

			CharacterStats = new CharacterStatsViewModel(adventureContext.Character, adventureContext);
			Options = new AdventureRoomOptionsViewModel(adventureContext);
			ChoiceCommands = new ObservableCollection<Command>();

			// Register event handlers
			BuildEventHandlers();

			// Register for signals
			AdventureSignals.CurrentEventChanged.AddListener(CurrentEventChangedHandler);
		}

		public CharacterStatsViewModel CharacterStats { get; private set; }

		public string CurrentImage { get; private set; }

		public string Description { get; private set; }

		public ObservableCollection<Command> ChoiceCommands { get; private set; }

		public AdventureRoomOptionsViewModel Options { get; private set; }

		public object ContentOverlay { get; set; }

		#region IDisposable

		public void Dispose()
		{
			CurrentImage = string.Empty;
			Description = string.Empty;

			m_room = null;

			ChoiceCommands.Clear();

			AdventureSignals.CurrentEventChanged.RemoveListener(CurrentEventChangedHandler);

			if (CharacterStats != null) CharacterStats.Dispose();
		}

		#endregion

		public void UpdateRoom(Room currentRoom)
		{
			m_room = currentRoom;

			// Set the Room image
			var roomVisited = m_room.IsAttributeFlagTrue("VISITED");

			// A visited room prefers its visited image and description, and falls back to the
			// first-visit ones when the visited variant is null or empty.
			if (roomVisited)
			{
				CurrentImage = string.IsNullOrEmpty(currentRoom.VisitedImagePath)
					? currentRoom.ImagePath
					: currentRoom.VisitedImagePath;

				SetDescription(string.IsNullOrEmpty(currentRoom.VisitedDescription)
					? currentRoom.Description
					: currentRoom.VisitedDescription);
			}
			else
			{
				CurrentImage = currentRoom.ImagePath;
				SetDescription(currentRoom.Description);
			}


			// Update the current choices.
			UpdateCurrentChoices();
		}

		private void SetDescription(string description)
		{
			var matches = AdventureExpression.BraketRegEx.Matches(description);

			if (matches.Count > 0)
			{
				// Each match is evaluated against the context, and every occurrence of its text is
				// replaced; a null result becomes an empty string. If the same bracketed text
				// appears twice, both copies are replaced on the first pass.
				foreach (Match match in matches)
				{
					var expression = new AdventureExpression(match.Value);

					var replacement = expression.Evaluate(m_adventureContext) ?? string.Empty;

					description = description.Replace(match.Value, replacement.ToString());
				}
			}

			Description = description;
		}

		#region Current Event Handlers

		private void CurrentEventChangedHandler(IAdventureContext context)
		{
			// Events from other contexts are ignored, as are events raised while the context is in
			// a room other than the one last passed to UpdateRoom.
			if (context == m_adventureContext && m_adventureContext.CurrentRoom == m_room)
			{
				UpdateCurrentChoices();
			}
		}




		private void BuildEventHandlers()
		{
			// ChoiceEvent and GotoRoomEvent share the generic handler, which yields a single
			// command named after the event.
			m_adventureEventHandlers = new Dictionary<Type, Action<AdventureEvent>>
			{
				{ typeof(ChoiceEvent), InputRequiredEventHandler },
				{ typeof(SavingRollEvent), SavingRollEventHandler },
				{ typeof(GotoRoomEvent), InputRequiredEventHandler },
				{ typeof(DisplayGroupEvent), DisplayGroupEventHandler },
			};
		}
		private void DisplayGroupEventHandler(AdventureEvent currentEvent)
		{
			var displayGroup = currentEvent as DisplayGroupEvent;

			ChoiceCommands.Clear();

			// Ids that are missing or not input-required are logged and skipped, so there may be
			// fewer commands than DisplayIds.
			foreach (var displayId in displayGroup.DisplayIds)
			{
				var inputEvent = displayGroup.EventGroup.GetEvent(displayId) as InputRequiredAdventureEvent;

				if (inputEvent != null)
				{
					// inputEvent is declared inside the loop body, so each lambda captures its own
					// event.
					ChoiceCommands.Add(new Command(inputEvent.Name, () => ExecuteDisplayGroup(displayGroup,inputEvent)));
				}
				else
				{
					Debug.LogError("DisplayId was not found in Event Group");
				}

			}
		}

		private void ExecuteDisplayGroup(DisplayGroupEvent displayGroup, InputRequiredAdventureEvent inputEvent)
		{
			displayGroup.EventToExecute = inputEvent;
			ExecuteAction(displayGroup);
		}

		private void SavingRollEventHandler(AdventureEvent currentEvent)
		{
			var savingRoll = currentEvent as SavingRollEvent;
			// The roll's attribute key names the command; for example, an unnamed roll becomes
			// "Roll for" followed by that attribute's name.
			var atrDef = AdventureObject.AttributeDefinitions[savingRoll.Attribute];
			var attrName = atrDef.Name;
			var saveName = string.IsNullOrEmpty(savingRoll.Name) ? string.Format("Roll for {0}", attrName) : savingRoll.Name;

			ChoiceCommands.Clear();

			ChoiceCommands.Add(new Command(saveName, () => ExecuteAction(savingRoll)));
		}

		private void InputRequiredEventHandler(AdventureEvent currentEvent)
		{
			var choice = currentEvent as InputRequiredAdventureEvent;

			if (choice != null)
			{
				ChoiceCommands.Clear();

				ChoiceCommands.Add(new Command(choice.Name, () => ExecuteAction(choice)));
			}
		}

		private void ExecuteAction(AdventureEvent adventureEvent)
		{
			Debug.Log("Room - Execute Action: " + adventureEvent);
			m_adventureContext.ProcessCurrentEvent();

			// If processing leaves the same event current, the commands are kept; otherwise they
			// are rebuilt for the new event.
			if (m_adventureContext.CurrentEvent != adventureEvent)
			{
				// Check for the new event to be handled.
				UpdateCurrentChoices();
			}
		}

		public void Continue()
		{
			NavigationSignals.SetTopLevelView.Dispatch(NavigationSignals.TopLevelViews.StorysOverview);
		}

		private void UpdateCurrentChoices()
		{
			var currentEvent = m_adventureContext.CurrentEvent;
			// With no current event, the previous commands stay in place.
			if (currentEvent == null) return;

			Action<AdventureEvent> eventHandler;

			// Lookup uses the exact type, so a subclass of a listed type, or an unlisted type,
			// goes to InputRequiredEventHandler.
			if (m_adventureEventHandlers.TryGetValue(currentEvent.GetType(), out eventHandler))
			{
				eventHandler(currentEvent);
			}
			else
			{
				InputRequiredEventHandler(currentEvent);
			}
		}


		#endregion
	}
}
