/*
 * Input-requiring combat event configured by a monster expression, a monster count and separate
 * success and failure event ids. Success and CombatContext are runtime state kept out of
 * serialization by IgnoreDataMember; Clone does not copy them and Reset nulls them, so a clone or
 * a reset event starts with no outcome.
 */
using System.Runtime.Serialization;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class CombatEvent : InputRequiredAdventureEvent
    {
        /// <summary>
        /// Null means no outcome yet; CombatEventResult treats null the same as failure.
        /// </summary>
        [IgnoreDataMember]
        public bool? Success { get; set; }

        [IgnoreDataMember]
        public object CombatContext { get; set; }

        public string MonsterExp { get; set; }
        public int MonsterCount { get; set; }

        public int SuccessEventId { get; set; }
        public int FailEventId { get; set; }

        public override AdventureEvent Clone()
        {
            var result = new CombatEvent
            {
                MonsterExp = MonsterExp,
                MonsterCount = MonsterCount,
                SuccessEventId = SuccessEventId,
                FailEventId = FailEventId,
            };

            CloneTo(result);

            return result;
        }

        public override void Reset()
        {
            Success = null;
            CombatContext = null;
        }
    }
}
