/*
 * Changes one attribute of a target, which is found either through a target expression or through
 * Target and TargetId. The amount comes from the event or from another target's attribute. It is
 * applied by mode to the normal attribute, or, when IsPermanent is set, to a character's base
 * attribute. The logged result tells whether a target was found and which amount was used; the
 * amount stays 0 when no target was found.
 */
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using System;

namespace NortaTec.Adventures.AdventureEvents
{
    public class ModifyAttributeEventProcessor : AdventureEventProcessor<ModifyAttributeEvent>
    {
        public override IAdventureEventResult Process(ModifyAttributeEvent adventureEvent, IAdventureContext context)
        {
            float amount = 0;
            AdventureObject target;

            //Target Expression Overrides Fixed Target
            if(String.IsNullOrEmpty(adventureEvent.TargetExp))
            {
                target = context.DetermineTarget(adventureEvent.Target, adventureEvent.TargetId);
            }
            else
            {
                var expression = new AdventureExpression(adventureEvent.TargetExp);
                // An expression that evaluates to something other than an AdventureObject gives a
                // null target, so nothing is changed.
                target = expression.Evaluate(context) as AdventureObject;
            }

            if(target != null)
            {
                // The amount is resolved only once a target exists, so the amount source is never
                // read for a missing target.
                amount = DetermineAmount(adventureEvent, context);

                if (adventureEvent.IsPermanent)
                {
                    ModifyPermanentAttribute(target, amount, adventureEvent.Attribute,adventureEvent.Mode);
                }
                else
                {
                    ModifyAttribute(target, amount, adventureEvent.Attribute, adventureEvent.Mode);
                }
            }
            var result = new ModifyAttributeResult(adventureEvent) { TargetFound = target != null, Amount = amount };
            adventureEvent.Reset();
            context.Log.Record<ModifyAttributeResult>(result);

            return result;
        }

        /// <summary>
        /// Additive adds the amount, Subtract adds the negated amount (amount 3 becomes -3),
        /// Multiply scales the current value, Absolute overwrites it and Reset calls
        /// ResetAttribute. Any other mode changes nothing.
        /// </summary>
        private void ModifyAttribute(AdventureObject target, float amount, string attribute, ModifierMode mode)
        {
            if (mode == ModifierMode.Additive) {
                target.ModifyAttribute(attribute, amount);
            }
            else if (mode == ModifierMode.Subtract)
            {
                target.ModifyAttribute(attribute, -amount);
            }
            else if (mode == ModifierMode.Multiply)
            {
                // A missing attribute reads as 0, so multiplying it keeps it at 0; an existing
                // value of 4 with amount 1.5 becomes 6.
                var existing = target.GetAttributeValueOrZero(attribute);
                var newValue = existing * amount;
                target.SetAttribute(attribute, newValue);
            }
            else if (mode == ModifierMode.Absolute)
            {
                target.SetAttribute(attribute, amount);
            }
            else if (mode == ModifierMode.Reset)
            {
                target.ResetAttribute(attribute);
            }
        }

        /// <summary>
        /// Uses the same modes as ModifyAttribute, but on the base attributes of a Character. Reset
        /// has no branch here, so it changes nothing. A target that is not a Character only causes
        /// a console message.
        /// </summary>
        private void ModifyPermanentAttribute(AdventureObject target, float amount, string attribute, ModifierMode mode)
        {
            var character = target as Character;
            if (character != null)
            {
                if (mode == ModifierMode.Additive)
                {
                    character.ModifyBaseAttribute(attribute, amount);
                }
                else if (mode == ModifierMode.Subtract)
                {
                    character.ModifyBaseAttribute(attribute, -amount);
                }
                else if (mode == ModifierMode.Multiply)
                {
                    var existing = character.GetBaseAttributeValueOrZero(attribute);
                    var newValue = existing * amount;
                    character.SetBaseAttribute(attribute, newValue);
                }
                else if (mode == ModifierMode.Absolute)
                {
                    character.SetBaseAttribute(attribute, amount);
                }
            }
            else
            {
                Console.WriteLine("Target must be of type Character not: "+ target.GetType() );
            }
        }

        /// <summary>
        /// Follows the same rules as DivideGoldEventProcessor's DetermineAmount: the fixed Amount
        /// when there is no AmountTarget, otherwise the target's AmountAttribute (0 if missing),
        /// and Amount with a console message if the target is not found.
        /// </summary>
        private float DetermineAmount(ModifyAttributeEvent adventureEvent, IAdventureContext context)
        {
            if (String.IsNullOrEmpty(adventureEvent.AmountTarget))
            {
                return adventureEvent.Amount;
            }

            var target = context.DetermineTarget(adventureEvent.AmountTarget, adventureEvent.AmountTargetId);
            if(target != null)
            {
                return target.GetAttributeValueOrZero(adventureEvent.AmountAttribute);
            }
            Console.WriteLine("Invalid Target in Modify Attribute: " + adventureEvent.AmountTarget);
            return adventureEvent.Amount;
        }
    }
}
