/*
 * Input-requiring dice-roll event configured by Target, Attribute, a list of query criteria and a
 * RollConfiguration, and holding RollResults. One shared static DefaultRollConfiguration, a single
 * standard D6, is used until another configuration is assigned. Clone copies the configuration
 * reference and a new list of the same criteria, but not RollResults, which Reset also clears.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class DiceRollEvent : InputRequiredAdventureEvent, IQueryCriteriaAdventureEvent
    {
        [IgnoreDataMember]
        public static readonly RollConfiguration DefaultRollConfiguration = new RollConfiguration()
        {
            NumberOfDie = 1,
            DieType = DieType.D6,
            RollType = RollType.Standard
        };

        public int NextEventId { get; set; }
        public string Target { get; set; }
        public string Attribute { get; set; }
        public List<IQueryCriteria> Criteria { get; set; }
        public RollConfiguration RollConfiguration { get; set; }
        public RollResults RollResults { get; set; }

        public DiceRollEvent()
        {
            // NextEventId starts at int.MaxValue rather than 0 when not set.
            NextEventId = int.MaxValue;
            RollConfiguration = DefaultRollConfiguration;
        }

        public override AdventureEvent Clone()
        {
            // Criteria.ToList() gives the clone its own list holding the same criteria objects; it
            // throws ArgumentNullException if Criteria is null.
            var result = new DiceRollEvent()
            {
                NextEventId = NextEventId,
                Target = Target,
                Attribute = Attribute,
                Criteria = Criteria.ToList(),
                RollConfiguration = RollConfiguration
            };

            CloneTo(result);

            return result;
        }

        public override void Reset()
        {
            RollResults = null;
        }
    }
}
