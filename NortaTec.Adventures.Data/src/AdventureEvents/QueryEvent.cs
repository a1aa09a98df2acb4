/*
 * Event naming a target, target expression and attribute together with a list of query criteria, a
 * NextEventId and a DefaultNextEventId. Each criterion, such as RangeCriteria, carries its own
 * NextEventId beside a MeetsCriteria test.
 */
using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class QueryEvent : AdventureEvent, IQueryCriteriaAdventureEvent
    {
        public string Target { get; set; }
        public string TargetExp { get; set; }
        public string Attribute { get; set; }
        public int NextEventId { get; set; }
        public List<IQueryCriteria> Criteria { get; set; }
        public int DefaultNextEventId { get; set; }

        public QueryEvent()
        {
            // DefaultNextEventId starts at int.MaxValue rather than 0 when not set.
            DefaultNextEventId = int.MaxValue;
        }

        public override AdventureEvent Clone()
        {
            // Criteria is copied into a new list that shares the criterion objects; a null
            // Criteria makes ToList throw ArgumentNullException.
            var result = new QueryEvent()
            {
                Target = Target,
                TargetExp = TargetExp,
                Attribute = Attribute,
                NextEventId = NextEventId,
                Criteria = Criteria.ToList(),
                DefaultNextEventId = DefaultNextEventId
            };

            CloneTo(result);

            return result;
        }


        public override void Reset()
        {
            
        }
    }
}
