/*
 * Describes an attribute change: the object to change through Target, TargetId or TargetExp, the
 * Attribute, and the amount as a float plus AmountTarget, AmountTargetId and AmountAttribute
 * strings. IsPermanent and Mode qualify the change, and NextEventId names the following event.
 */
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class ModifyAttributeEvent : AdventureEvent, INextEventId
    {
        public ModifyAttributeEvent()
        {
            // Mode defaults to ModifierMode.Additive when not set.
            Mode = ModifierMode.Additive;
        }

        public string Target { get; set; }
        public string TargetId { get; set; }
        public string TargetExp { get; set; }

        public string Attribute { get; set; }

        public float Amount { get; set; }
        public string AmountTarget { get; set; }
        public string AmountTargetId { get; set; }
        public string AmountAttribute { get; set; }

        public bool IsPermanent { get; set; }

        public ModifierMode Mode { get; set; }

        public int NextEventId { get; set; }

        public override AdventureEvent Clone()
        {
            // Clone copies every configured field; the event holds no runtime state, so Reset has
            // nothing to clear.
            var result = new ModifyAttributeEvent()
            {
                Target = Target,
                TargetId = TargetId,
                TargetExp = TargetExp,
                Attribute = Attribute,
                Amount = Amount,
                AmountTarget = AmountTarget,
                AmountTargetId = AmountTargetId,
                AmountAttribute = AmountAttribute,
                IsPermanent = IsPermanent,
                Mode = Mode,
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
