/*
 * Records the outcome of a ModifyAttributeEvent. It copies the event's target, attribute, amount,
 * amount source and mode, so the result still shows what was requested. Neither constructor sets
 * TargetFound, so it stays false until some other code assigns it.
 */
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels;


namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class ModifyAttributeResult : AdventureEventResult<ModifyAttributeEvent>
    {
        public bool TargetFound { get; set; }

        public string Target { get; set; }
        public string TargetId { get; set; }
        public string Attribute { get; set; }

        public float Amount { get; set; }
        public string AmountTarget { get; set; }
        public string AmountTargetId { get; set; }
        public string AmountAttribute { get; set; }

        public ModifierMode Mode { get; set; }

        /// <summary>
        /// This constructor leaves every property at its default value.
        /// </summary>
        public ModifyAttributeResult()
        {
            
        }

        public ModifyAttributeResult(ModifyAttributeEvent adventureEvent) : base(adventureEvent)
        {
            // Each value is copied once, at construction, so reassigning a property on the event
            // afterwards does not change this result.
            NextEventId = adventureEvent.NextEventId;
            Target = adventureEvent.Target;
            TargetId = adventureEvent.TargetId;
            Attribute = adventureEvent.Attribute;
            Amount = adventureEvent.Amount;
            AmountTarget = adventureEvent.AmountTarget;
            AmountTargetId = adventureEvent.AmountTargetId;
            AmountAttribute = adventureEvent.AmountAttribute;
            Mode = adventureEvent.Mode;
        }
    }
}
