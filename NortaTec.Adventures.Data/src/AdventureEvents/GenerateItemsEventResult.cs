/*
 * Result for GenerateItemsEvent holding log snapshots of generated items; its event-based
 * constructor accepts any AdventureEvent and sets nothing beyond the base.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class GenerateItemsEventResult : AdventureEventResult<GenerateItemsEvent>
    {
        public List<AdventureLogs.LogEntries.AdventureObjectLog> GeneratedItems { get; set; }

        public GenerateItemsEventResult()
        {}

        public GenerateItemsEventResult(AdventureEvent adventureEvent) : base(adventureEvent)
        {}
    }
}
