/*
 * Runs a named event group from a target as a child sequence, over two calls. The first call, with
 * ExecutionStarted false, looks up the group, sets up a child context over it and returns null, so
 * the event stays pending. The next call finds ExecutionStarted true and builds the result, taking
 * NextRoomId from the child context's last result. When the target or the group is missing, or the
 * group has no events, the first call finishes at once with only NextEventId set.
 */
using NortaTec.Adventures.Data;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Systems.AdventureRunner;
using System;
using NortaTec.Adventures.Data.AdventureEnums;

namespace NortaTec.Adventures.AdventureEvents
{
    public class ExecuteEventGroupEventProcessor : AdventureEventProcessor<ExecuteEventGroupEvent>
    {
        public override IAdventureEventResult Process(ExecuteEventGroupEvent adventureEvent, IAdventureContext context)
        {
            if (!adventureEvent.ExecutionStarted)
            {
                return StartExecution(adventureEvent, context);
            }
            return CompleteExection(adventureEvent, context);
        }

        private IAdventureEventResult StartExecution(ExecuteEventGroupEvent adventureEvent, IAdventureContext context)
        {
            adventureEvent.ExecutionStarted = true;
            // When the named target is not found, the room is used instead; a console message is
            // written only when both lookups fail.
            var target = context.DetermineTarget(adventureEvent.Target) ?? context.DetermineTarget("room");
            if (target == null)
            {
                Console.WriteLine("Unable to find Target: " + adventureEvent.Target);
            }
            else
            {
                AdventureEventGroup eventGroup;
                if (!target.EventGroups.TryGetValue(adventureEvent.EventGroupId, out eventGroup))
                {
                    Console.WriteLine(String.Format("Unable to find Event Group '{0}' on Target '{1}'", adventureEvent.EventGroupId, adventureEvent.Target));
                }
                else
                {
                    eventGroup.Initialize();
                    if (eventGroup.NumberOfEvents > 0)
                    {
                        // The child context is set up with the event group and the current context
                        // and is marked to raise global signals. Returning null tells the caller
                        // that this event has not finished yet.
                        var childContext = new AdventureEventContext();
                        childContext.Initialize(eventGroup, context);
                        childContext.RaiseGlobalSignals = true;
                        return null;
                    }
                    else
                    {
                        Console.WriteLine(String.Format("Event Group is Empty '{0}' on Target '{1}'", adventureEvent.EventGroupId, adventureEvent.Target));
                    }
                }
            }

            // This point is reached only when no child sequence was started, so the event
            // completes in this same call.
            var result = new ExecuteEventGroupResult(adventureEvent);
            result.NextEventId = adventureEvent.NextEventId;
            adventureEvent.Reset();
            context.Log.Record<ExecuteEventGroupResult>(result);
            return result;
        }

        private IAdventureEventResult CompleteExection(ExecuteEventGroupEvent adventureEvent, IAdventureContext context)
        {
            var result = new ExecuteEventGroupResult(adventureEvent);
            result.NextEventId = adventureEvent.NextEventId;
            // Without a child result, NextRoomId is left at whatever the result's constructor gave
            // it.
            if (context.LastChildContextResult != null)
            {
                result.NextRoomId = context.LastChildContextResult.NextRoomId;
            }
            adventureEvent.Reset();
            context.Log.Record<ExecuteEventGroupResult>(result);
            return result;
        }
    }
}
