/*
 * Passes a script event straight through; the result only carries the event's NextEventId.
 */
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;


namespace NortaTec.Adventures.AdventureEvents
{
    public class ScriptEventProcessor : AdventureEventProcessor<ScriptEvent>
    {
        /// <summary>
        /// Unlike the tag and saving roll processors, it neither resets the event nor records the
        /// result in the log.
        /// </summary>
        public override IAdventureEventResult Process(ScriptEvent adventureEvent, IAdventureContext context)
        {
            var result = new ScriptEventResult(adventureEvent);
            result.NextEventId = adventureEvent.NextEventId;
            return result;
        }
    }
}
