/*
 * Shows the character's prime attributes with the bonus each one adds to combat, plus the total
 * taken from the character's ADDS attribute. The constructor builds the attribute rows and then
 * formats the total, and both read the engine's current Character. Moving forward or back first
 * asks the engine to change step. The parent is navigated only when the engine accepts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.ViewModels.CharacterCreation;
using Assets.ViewModels.Interfaces;
using NortaTec.Adventures.Data;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Systems.CharacterCreator.Interfaces;
using NortaTec.Core.Services;
using UnityEngine;

namespace Assets.ViewModels.CharacterCreation
{
    public class CalculateAddsViewModel : NavigatableViewModel
    {
        private readonly ICharacterCreationEngine m_creationEngine;

        public CalculateAddsViewModel(INavigationContainer navigation, ICharacterCreationEngine creationEngine) : base(navigation)
        {
			m_creationEngine = creationEngine;

            BuildAttributes();

            Character character = m_creationEngine.Character;

            // AddsText is fixed when the screen is built and does not follow later changes to the
            // attribute.
            AddsText = string.Format("Combat Adds = {0}", character.GetAttributeOrNull("ADDS").Value);
        }

        public string AddsText { get; private set; }

		public List<AttributesViewModel> Attributes { get; private set; }

		private void BuildAttributes()
		{
			Attributes = new List<AttributesViewModel>(m_creationEngine.NumberOfRequiredValues);

			Character character = m_creationEngine.Character;

			foreach (AdventureAttributeDefinition adventureAttributeDefinition in m_creationEngine.PrimeAttributes)
			{
				AttributesViewModel attributesViewModel = new AttributesViewModel(character.Attributes[adventureAttributeDefinition.Key]);

				// Only attributes listed in AddsAttributeKeys get a bonus, which is the excess
				// over AddsOverValue. For example, a value of 15 with AddsOverValue 12 gives "+3",
				// and a value of 12 or less gives "0". Any other attribute gets a null Modifier.
				if (m_creationEngine.AddsAttributeKeys.Contains(adventureAttributeDefinition.Key))
				{
					if (attributesViewModel.Value > m_creationEngine.AddsOverValue)
					{
						attributesViewModel.Modifier = "+" + (attributesViewModel.Value - m_creationEngine.AddsOverValue);
					}
					else
					{
						attributesViewModel.Modifier = "0";
					}
				}
				else
				{
					attributesViewModel.Modifier = null;
				}

				Attributes.Add(attributesViewModel);
			}
		}

		public void GoForward()
		{
			if(m_creationEngine.CompleteCurrentStep())
			{
				Parent.GoForward(new FinalStepsViewModel(Parent, m_creationEngine));
			}
		}

		public void GoBack()
		{
			if (m_creationEngine.GotoPreviousStep())
			{
				Parent.GoBack();
			}
		}
	}
}
