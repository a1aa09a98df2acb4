/*
 * Result of a CombatEvent recording whether it succeeded, a list of monster log snapshots and a
 * round count.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class CombatEventResult : AdventureEventResult<CombatEvent>
    {
        public bool Success { get; set; }
        public List<AdventureObjectLog> Monsters { get; set; }
        public int RoundCount { get; set; }

        public CombatEventResult()
        {}

        public CombatEventResult(CombatEvent adventureEvent) : base(adventureEvent)
        {
            
            Success = adventureEvent.Success.GetValueOrDefault();

            // The next event follows the outcome, with null counting as failure: Success true goes
            // to SuccessEventId, while false or null goes to FailEventId.
            NextEventId = adventureEvent.Success.GetValueOrDefault()
            		? adventureEvent.SuccessEventId 
                : adventureEvent.FailEventId;
        }
    }
    
}
