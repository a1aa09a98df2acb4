/*
 * Checks whether the event's target is dead and routes to the event's DeadEventId or AliveEventId
 * accordingly. It resets the event and logs the result either way.
 */
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;

namespace NortaTec.Adventures.AdventureEvents
{
    public class DeadCheckEventProcessor : AdventureEventProcessor<DeadCheckEvent>
    {
        public override IAdventureEventResult Process(DeadCheckEvent adventureEvent, IAdventureContext context)
        {            
            var target = context.DetermineTarget(adventureEvent.Target);

            // The defaults treat an unresolved target as alive, with no reason given, and send
            // flow to AliveEventId.
            var result = new DeadCheckEventResult(adventureEvent) { IsAlive = true, DeadReason = string.Empty, NextEventId = adventureEvent.AliveEventId }; 
            
            if (target != null)
            {
                var deathData = target.DeadCheck();

                result.IsAlive = !deathData.IsDead;
                result.DeadReason = deathData.DeathReason;
                // The death data from DeadCheck decides both the reported status and which event
                // comes next.
                result.NextEventId = deathData.IsDead ? adventureEvent.DeadEventId : adventureEvent.AliveEventId;
            }

            adventureEvent.Reset();
            context.Log.Record(result);

            return result;
        }        
    }
}
