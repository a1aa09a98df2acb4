/*
 * Shows a character's stats as display strings, filled once in the constructor and refreshed
 * through the AttributeUpdated signal for this character only. InCombat follows the begin-combat
 * and combat-complete signals. The three listeners added in the constructor are removed only by
 * Dispose, so the owner has to dispose of this view model when it is done with it.
 */
using System;
using Assets.ViewModels.Common;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Signals;
using SimpleBind.EventBinding;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Systems.Combat;
using NortaTec.Adventures.Systems.Combat.Interfaces;
using NortaTec.Adventures.Data.AdventureAttributeKeys;

namespace Assets.ViewModels.AdventureRunner
{
    public class CharacterStatsViewModel : IDisposable
    {
        private readonly IAdventureContext m_context;
        
        public CharacterStatsViewModel(Character character, IAdventureContext context)
        {
            m_context = context;
            
            this.Character = character;
            
            
            NortaTec.Adventures.Data.AdventureSignals.CharacterSignals.AttributeUpdated.AddListener(OnAttributeUpdated);
            CombatSignals.BeginCombat.AddListener(this.OnBeginCombat);
            CombatSignals.CombatComplete.AddListener(this.OnCombatComplete);
            
            // With LVL 3, the character's type name follows the number, giving "Level 3 " plus
            // that name.
            this.LevelType =  string.Format("Level {0} {1}", this.Character.GetAttributeValueOrZero("LVL"), this.Character.Type.Name);
            this.Level =  string.Format("{0}", this.Character.GetAttributeValueOrZero("LVL"));
            this.Kindred = this.Character.Race.Name;
            this.ClassType = this.Character.Type.Name;
            this.ConValue = this.Character.GetAttributeValueOrZero("CON").ToString();
            
            Single dice = this.Character.GetAttributeValueOrZero("DICE");
            
            String diceText = string.Empty;
            
            // Only two or more dice use the plural, so a value of 1 or 0 reads "die".
            if (dice >= 2)
            {
                diceText = " dice ";
            }
            else
            {
                diceText = " die ";
            }

            Single adds = this.Character.GetAttributeValueOrZero("ADDS");
            
            string signBetweenDiceAndAdds = string.Empty;
            
            // The sign comes from ADDS and the magnitude is printed with Math.Abs. With DICE 2 and
            // ADDS -3 this yields "2 dice  - 3", with two spaces, because both pieces carry their
            // own padding.
            if (adds >= 0)
            {
                signBetweenDiceAndAdds = " + ";
            }
            else
            {
                signBetweenDiceAndAdds = " - ";
            }
            
            this.DamageValue = string.Format("{0}{1}{2}{3}", dice, diceText, signBetweenDiceAndAdds, Math.Abs(adds));
            this.AddsValue = this.Character.GetAttributeValueOrZero("ADDS").ToString();
            this.AdventurePoints = this.Character.GetAttributeValueOrZero("AP").ToString();
            this.ArmorValue = this.Character.GetAttributeValueOrZero("HITS").ToString();
            // Gold is printed here as the raw float; UpdateGold later shows it truncated to a
            // whole number.
            this.GoldValue = this.Character.GetAttributeValueOrZero("GOLD").ToString();
        }
        
		public Character Character { get; private set; }
		
        public String ImagePath
        {
            get { return this.Character.ImagePath; }
        }

		public String Name
		{
			get { return this.Character.Name; }
		}

        public String LevelType { get; private set; }
		
        public String Level { get; private set; }
		
        public String Kindred { get; private set; }
		
        public String ClassType { get; private set; }
		
        public String ConValue { get; private set; }
		
        public String DamageValue { get; private set; }
		
        public String AddsValue { get; private set; }
		
        public String ArmorValue { get; private set; }
		
        public String AdventurePoints { get; private set; }
		
        public String GoldValue { get; private set; }
		
		/// <summary>
		/// Public setter; the combat signal handlers below also set it.
		/// </summary>
		public Boolean InCombat { get; set; }

        
		private void OnBeginCombat(CombatContext cc, ICombatSystem cs)
		{
			this.InCombat = true;
		}

		private void OnCombatComplete(CombatContext cc)
		{
			this.InCombat = false;
		}

		/// <summary>
		/// Uses the context given at construction, so the party screen opens for that adventure.
		/// </summary>
		public void ShowFullDetails()
		{
            AdventureSignals.ViewPartyInformation.Dispatch(m_context);
		}
        
        private void OnAttributeUpdated(Character character, AdventureAttribute attribute, Single changeAmount)
        {
            // The character is matched by reference. Updates for other characters, and attribute
            // keys not listed below, are ignored.
            if (this.Character == character)
            {
                switch (attribute.Key)
				{
                    case "LVL":
						this.UpdateLevel(attribute, changeAmount);
                        break;
                    case "CON":
						this.UpdateCon(attribute, changeAmount);
						break;
					case "DICE":
						this.UpdateDamage(attribute, changeAmount);
						break;
					// ADDS changes both the damage text and the separate adds value, so both get
					// refreshed.
					case "ADDS":
						this.UpdateDamage(attribute, changeAmount);
						this.UpdateAdds(attribute, changeAmount);
						break;
					case "AP":
						this.UpdateAP(attribute, changeAmount);
						break;
					case "HITS":
						this.UpdateArmor(attribute, changeAmount);
						break;
					case "GOLD":
						this.UpdateGold(attribute, changeAmount);
						break;
                }                
            }
        }
        
		private void UpdateLevel(AdventureAttribute attribute, Single changeAmount)
		{
			this.LevelType =  string.Format("Level {0} {1}", this.Character.GetAttributeValueOrZero("LVL"), this.Character.Type.Name);
			this.Level =  string.Format("{0}", this.Character.GetAttributeValueOrZero("LVL"));
		}
		
		private void UpdateCon(AdventureAttribute attribute, Single changeAmount)
		{
			this.ConValue = this.Character.GetAttributeValueOrZero("CON").ToString();
		}
		
		private void UpdateDamage(AdventureAttribute attribute, Single changeAmount)
		{
            Single adds = this.Character.GetAttributeValueOrZero("ADDS");
            // This rebuilds the damage text in a different format: "dice" is always plural and
            // there are single spaces, so DICE 1 and ADDS 2 give "1 dice + 2".
            this.DamageValue = string.Format("{0} dice {1} {2}", this.Character.GetAttributeValueOrZero("DICE").ToString(), adds >= 0 ? "+" : "-", Math.Abs(adds).ToString());
		}
		
		private void UpdateAdds(AdventureAttribute attribute, Single changeAmount)
		{
			this.AddsValue = this.Character.GetAttributeValueOrZero("ADDS").ToString();
		}
		
		private void UpdateAP(AdventureAttribute attribute, Single changeAmount)
		{
			this.AdventurePoints = this.Character.GetAttributeValueOrZero("AP").ToString();
		}
				
		private void UpdateArmor(AdventureAttribute attribute, Single changeAmount)
		{
			this.ArmorValue = this.Character.GetAttributeValueOrZero("HITS").ToString();
		}
				
		private void UpdateGold(AdventureAttribute attribute, Single changeAmount)
		{
			// The cast truncates, so a GOLD value of 12.7 shows as "12".
			this.GoldValue = ((Int32) this.Character.GetAttributeValueOrZero("GOLD")).ToString();
		}

        /// <summary>
        /// Removes the same three listeners the constructor added; until this runs, the signals
        /// keep calling this object.
        /// </summary>
        public void Dispose()
        {
            NortaTec.Adventures.Data.AdventureSignals.CharacterSignals.AttributeUpdated.RemoveListener(OnAttributeUpdated);
            CombatSignals.BeginCombat.RemoveListener(this.OnBeginCombat);
            CombatSignals.CombatComplete.RemoveListener(this.OnCombatComplete);
        }
    }
}
