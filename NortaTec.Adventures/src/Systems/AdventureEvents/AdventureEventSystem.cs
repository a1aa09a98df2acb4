/*
 * Dispatches adventure events to processors keyed by each event's exact runtime type, and drives
 * an event group forward from its current event. ProcessGroup runs the group's current event
 * through the matching processor and stores the result on the group. It then moves the group to
 * the event named by the result's NextEventId, or marks the group complete. When the move
 * succeeds, no room change is asked for and the new event needs no input, ProcessGroup recurses.
 * One call can therefore run a chain of events, stopping at the first one that waits for input.
 */
using System.Collections.Generic;
using System;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Data.AdventureUtils;
using NortaTec.Adventures.AdventureEvents;
using NortaTec.Adventures.AdventureEventProcessors;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Systems.AdventureEvents.Interfaces;

namespace NortaTec.Adventures.Systems.AdventureEvents
{
	public class AdventureEventSystem : IAdventureEventSystem
	{
		/// <summary>
		/// Keyed by the concrete event type, and looked up with GetType(), so an event whose type
		/// only derives from a registered type finds no processor.
		/// </summary>
		private readonly Dictionary<Type, IAdventureEventProcessor> m_processorsByType = new Dictionary<Type, IAdventureEventProcessor> ();

		public AdventureEventSystem ()
		{
			RegisterStandardEventProcessors ();
		}

		private void RegisterStandardEventProcessors ()
		{
			this.RegisterHandler<GotoRoomEvent > (new GotoRoomEventProcessor ());
			this.RegisterHandler<ChoiceEvent > (new ChoiceEventProcessor ());
			this.RegisterHandler<CompleteAdventureEvent > (new CompleteAdventureEventProcessor ());
			this.RegisterHandler<SavingRollEvent > (new SavingRollEventProcessor ());
			this.RegisterHandler<ModifyAttributeEvent > (new ModifyAttributeEventProcessor ());
			this.RegisterHandler<QueryEvent > (new QueryEventProcessor ());
			this.RegisterHandler<DisplayGroupEvent> (new DisplayGroupEventProcessor ());
			this.RegisterHandler<DiceRollEvent > (new DiceRollEventProcessor ());
			this.RegisterHandler<DeadCheckEvent > (new DeadCheckEventProcessor ());
			this.RegisterHandler<CombatEvent > (new CombatEventProcessor ());
			this.RegisterHandler<GenerateItemsEvent > (new GenerateItemsEventProcessor ());
			this.RegisterHandler<SetTagEvent > (new SetTagEventProcessor ());
			this.RegisterHandler<CompleteEventGroupEvent>(new CompleteEventGroupEventProcessor ());
			this.RegisterHandler<AquireItemEvent> (new AquireItemEventProcessor ());
			this.RegisterHandler<UnAcquireItemsEvent> (new UnAcquireItemsEventProcessor ());
			this.RegisterHandler<SetTagFromLookupEvent> (new SetTagFromLookupEventProcessor ());
			this.RegisterHandler<QueryItemEvent> (new QueryItemEventProcessor ());
			this.RegisterHandler<BardTextEvent > (new BardTextEventProcessor ());
			this.RegisterHandler<RandomChoiceEvent> (new RandomChoiceEventProcessor ());
			this.RegisterHandler<AchievementEvent> (new AchievementEventProcessor ());
			this.RegisterHandler<ExecuteEventGroupEvent> (new ExecuteEventGroupEventProcessor ());
			this.RegisterHandler<CashOutItemsEvent> (new CashOutItemsEventProcessor ());
			this.RegisterHandler<DivideGoldEvent> (new DivideGoldEventProcessor ());
			this.RegisterHandler<ScriptEvent> (new ScriptEventProcessor ());
		}

		public void RegisterHandler<T> (IAdventureEventProcessor<T> processor) where T : class
		{
			// Dictionary.Add throws ArgumentException for a type that is already registered, so
			// none of the standard processors set up in the constructor can be replaced through
			// this method.
			m_processorsByType.Add (typeof(T), processor);
		}

		public IAdventureEventResult ProcessGroup (IAdventureEventGroup group, IAdventureContext context)
		{
			// A null result means no processor was found; the group is then left untouched and
			// null goes back to the caller.
			var result = ProcessAdventureEvent (group.CurrentAdventureEvent, context);
			if (result != null)
			{
				group.AddResult (result);

				// We have to update the groups adventure event
				// before we can check for completeness and
				// before we can check if the nextevent has completed
				if (UpdateGroupsCurrentAdventureEvent (group, result))
				{
					// A non-empty room id stops the chain and hands the result back. A null room
					// id also stops it, because null does not equal the empty string.
					if (result.NextRoomId == "")
					{
						if (!group.CurrentAdventureEvent.InputRequired || group.CurrentAdventureEvent.SkipNextInputRequired)
						{
							// The skip flag is cleared on the newly current event before
							// recursing, so it lets that event pass its input wait only once.
							group.CurrentAdventureEvent.SkipNextInputRequired = false;

							// Now that we know that the group is not complete
							// by updating our result groups adventure event, 
							// we can process the group recursively until we
							// have reached an event that reqires input
							return ProcessGroup (group, context);
						}
					}
				}
			}

			return result;
		}

		private bool UpdateGroupsCurrentAdventureEvent (IAdventureEventGroup group, IAdventureEventResult result)
		{
			// int.MinValue and int.MaxValue never name an event; either one falls through and
			// marks the group complete.
			if (result.NextEventId != int.MinValue && result.NextEventId != int.MaxValue)
			{
				var nextEvent = group.GetEvent (result.NextEventId);
				if (nextEvent != null)
				{
					group.CurrentAdventureEvent = nextEvent;
					return true;
				}
				else
				{
					Console.WriteLine ("NextEventId not found: " + result.NextEventId);
					// An id that matched no event is overwritten with the helper's invalid id
					// before the group is marked complete.
					result.NextEventId = AdventureEventHelpers.InvalidEventId;
				}
			}

			// EventId is not valid, set group to complete
			group.IsComplete = true;

			return false;
		}

		private IAdventureEventResult ProcessAdventureEvent (AdventureEvent adventureEvent, IAdventureContext context)
		{
			IAdventureEventProcessor processor;
			// On a miss the event type is logged and null is returned, which ProcessGroup treats
			// as nothing processed.
			if (m_processorsByType.TryGetValue (adventureEvent.GetType (), out processor))
			{
				return processor.Process (adventureEvent, context);
			}
			else
			{
				Console.WriteLine ("No Registered Handler For Event Type: " + adventureEvent.GetType ());
			}

			return null;
		}
	}
}
