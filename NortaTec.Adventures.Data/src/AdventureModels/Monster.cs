/*
 * Defines a monster as an AdventureObject with per-round modifiers keyed by int and a defeat sound
 * key, with its own clone and death check.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace NortaTec.Adventures.Data.AdventureModels
{
    public class Monster : AdventureObject
    {
        public Dictionary<int, RoundModifier> RoundModifiers { get;set; }
        public String DefeatSoundKey { get; set; }

        public override AdventureObject Clone()
        {
            return CloneMonster();
        }

        public Monster CloneMonster()
        {
            // The clone gets a new dictionary holding the same RoundModifier instances, or an
            // empty one when the source has none.
            var clone = new Monster
            {
                RoundModifiers = RoundModifiers != null ? RoundModifiers.ToDictionary(t => t.Key, t => t.Value) : new Dictionary<int, RoundModifier>(),
                DefeatSoundKey = DefeatSoundKey
            };
            CloneTo(clone);
            return clone;
        }

        public override DeathData DeadCheck()
        {
            var deathData = new DeathData();
            // Only IsDead is set here; DeathReason stays null.
            if (GetAttributeValueOrZero("CON") <= 0)
            {
                deathData.IsDead = true;
            }
            return deathData;
        }
    }
}
