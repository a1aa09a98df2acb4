/*
 * Completes a room-change event in one call: it builds the result from the event, resets the event
 * and records the result in the log, without changing any target or room itself.
 */
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;

namespace NortaTec.Adventures.AdventureEvents
{
    public class GotoRoomEventProcessor : AdventureEventProcessor<GotoRoomEvent>
    {
        public override IAdventureEventResult Process(GotoRoomEvent adventureEvent, IAdventureContext context)
        {
            var adventureEventResult = new GotoRoomEventResult(adventureEvent);
            adventureEvent.Reset();
            context.Log.Record<GotoRoomEventResult>(adventureEventResult);
            return adventureEventResult;
        }
    }
}
