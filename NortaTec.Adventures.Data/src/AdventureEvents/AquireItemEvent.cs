/*
 * Describes an item-acquisition step configured by source, target and item-name strings, a Copy
 * flag, a Quantity and the id of the following event. Unlike most events it tracks a
 * ProcessingingState, which starts at NotStarted, is carried over by Clone and is set back to
 * NotStarted by Reset.
 */
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class AquireItemEvent : AdventureEvent, INextEventId
    {
        public string From { get; set; }
        public string Target { get; set; }
        public string TargetId { get; set; }
        public string ItemExp { get; set; }
        public string ItemName { get; set; }
        public string ItemNameTarget { get; set; }
        public string ItemNameKey { get; set; }
        public bool Copy { get; set; }

        public int NextEventId { get; set; }

        public int Quantity { get; set; }

        public AdventureEventState ProcessingingState { get; set; }

        public AquireItemEvent()
        {
            ProcessingingState = AdventureEventState.NotStarted;
            // Quantity defaults to 1, so an event that never sets it has a quantity of 1 rather
            // than 0.
            Quantity = 1;
        }

        public override AdventureEvent Clone()
        {
            // ProcessingingState is copied along with the configuration, so cloning an event
            // part-way through processing gives a clone in the same state; call Reset on the clone
            // to start it over.
            var result = new AquireItemEvent()
            {
                From = From,
                Target = Target,
                TargetId = TargetId,
                ItemExp = ItemExp,
                ItemName = ItemName,
                ItemNameTarget = ItemNameTarget,
                ItemNameKey = ItemNameKey,
                Copy = Copy,
                NextEventId = NextEventId,
                Quantity = Quantity,
                ProcessingingState = ProcessingingState
            };

            CloneTo(result);

            return result;
        }

        public override void Reset()
        {
            ProcessingingState = AdventureEventState.NotStarted;
        }
    }
}
