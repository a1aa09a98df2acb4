/*
 * Describes a text event holding a Text, a dictionary of replacement string lists keyed by string,
 * and the id of the following event.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class BardTextEvent : AdventureEvent
    {
        public string Text { get; set; }
        public Dictionary<string, List<string>> Replacements { get; set; }
        public int NextEventId { get; set; }

        public override AdventureEvent Clone()
        {
            // Replacements is copied by reference, so the clone and the source share one
            // dictionary, and changes to it or its lists show in both.
            var result = new BardTextEvent()
            {
                Text = Text,
                Replacements = Replacements,
                NextEventId = NextEventId
            };
            CloneTo(result);

            return result;
        }

        public override void Reset()
        {

        }
    }
}
