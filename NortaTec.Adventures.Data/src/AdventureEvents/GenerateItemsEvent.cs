/*
 * Event configured by a generator name, a generator event group, a description, an AllowMagical
 * flag and a target, followed by NextEventId. IsGenerating and GeneratedItems are unserialized
 * runtime state. Clone copies only the configuration, so the copy starts with that state at
 * defaults.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class GenerateItemsEvent : AdventureEvent, INextEventId
    {
        public string Generator { get; set; }
        public string GeneratorEventGroup { get; set; }
        public string Description { get; set; }
        public bool AllowMagical { get; set; }
        public string Target { get; set; }

        public int NextEventId { get; set; }

        [IgnoreDataMember]
        public bool IsGenerating { get; set; }
        
        [IgnoreDataMember]
        public List<AdventureObject> GeneratedItems { get; set; }

        public override AdventureEvent Clone()
        {
            var result = new GenerateItemsEvent
            {
                Generator = Generator,
                GeneratorEventGroup = GeneratorEventGroup,
                Description = Description,
                AllowMagical = AllowMagical,
                Target = Target,
                NextEventId = NextEventId
            };

            CloneTo(result);

            return result;
        }

        public override void Reset()
        {
            IsGenerating = false;
            // Reset also returns the inherited State to NotStarted and drops GeneratedItems, so
            // nothing from an earlier run survives.
            State = AdventureEventState.NotStarted;
            GeneratedItems = null;
        }
    }
}
