/*
 * Lets the player pick a race and previews how that race's modifiers would change each prime
 * attribute. The constructor builds the race entries and attribute rows, then selects the first
 * race, which requires Races to be non-empty. Selecting a race changes only the view state and
 * m_selectedRace. The character's Race is assigned in GoForward, just before the engine is asked
 * to complete the step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.ViewModels.CharacterCreation;
using Assets.ViewModels.Interfaces;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Systems.CharacterCreator.Interfaces;

namespace Assets.ViewModels.CharacterCreation
{
	public class ChooseRaceViewModel : NavigatableViewModel
	{
		private readonly ICharacterCreationEngine m_creationEngine;
		private CharacterRace m_selectedRace;

		public ChooseRaceViewModel(INavigationContainer navigation, ICharacterCreationEngine creationEngine) : base(navigation)
		{
			m_creationEngine = creationEngine;

			Races =  m_creationEngine.Races.Select(t => 
			{
				// Only the first portrait of each race is used, and a race with no portraits gets
				// null.
				string portrait = m_creationEngine.GetPortraitsForRace(t.Name).FirstOrDefault();

				return new RaceViewModel(t, OnRaceSelected, OnShowLore, portrait);
			}
			).ToList();

			// Attributes must exist before the OnRaceSelected call below, because that method
			// iterates over them.
			BuildAttributes();

			OnRaceSelected(Races.FirstOrDefault());
		}

		public List<AttributesViewModel> Attributes { get; private set; }

		public List<RaceViewModel> Races { get; private set; }

		private void OnShowLore(SelectableViewModel<CharacterRace> viewModel)
		{
			AboutKindredViewModel aboutKindredViewModel = new AboutKindredViewModel(viewModel.Data, m_creationEngine.Character, m_creationEngine, (c) =>
			{
				// The lore screen is popped first so that this step is current again before the
				// selection is applied and the step is completed.
				Parent.GoBack();

				OnRaceSelected(viewModel);
				GoForward();
			}, Parent);

			Parent.GoForward(aboutKindredViewModel);
		}

		private void OnRaceSelected(SelectableViewModel<CharacterRace> viewModel)
		{
			foreach (var raceViewModel in Races)
			{
				raceViewModel.IsSelected = false;
			}

			viewModel.IsSelected = true;
			m_selectedRace = viewModel.Data;

			foreach (var attributesViewModel in Attributes)
			{
				List<AdventureModifier> modifiers;

				if (m_selectedRace.Modifiers.TryGetValue(attributesViewModel.Key, out modifiers))
				{
					// The preview is ApplyModifiers' result minus the current value, truncated to
					// int. From 10, a result of 12.7 shows "+2", a result of 8 shows "-2" because
					// negative numbers carry their own sign, and no change shows "0".
					float newValue = attributesViewModel.Attribute.ApplyModifiers(modifiers);
					float difference = newValue - attributesViewModel.Value;
					int differenceAsInt = (int) difference;
					attributesViewModel.Modifier = differenceAsInt > 0 ? "+" + differenceAsInt : string.Empty + differenceAsInt;
				}
				else
				{
					attributesViewModel.Modifier = null;
				}
			}
		}

		private void BuildAttributes()
		{
			Attributes = new List<AttributesViewModel>(m_creationEngine.NumberOfRequiredValues);

			foreach (AdventureAttributeDefinition adventureAttributeDefinition in m_creationEngine.PrimeAttributes)
			{
				Attributes.Add(new AttributesViewModel(m_creationEngine.Character.Attributes[adventureAttributeDefinition.Key]));
			}
		}

		public void GoForward()
		{
			m_creationEngine.Character.Race = m_selectedRace;

			if (m_creationEngine.CompleteCurrentStep())
			{
				Parent.GoForward(new CalculateAddsViewModel(Parent, m_creationEngine));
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

	public class RaceViewModel : SelectableViewModel<CharacterRace>
	{
		private readonly Action<SelectableViewModel<CharacterRace>> m_onShowLoreAction;

		public RaceViewModel(CharacterRace data, Action<SelectableViewModel<CharacterRace>> onSelectedAction, Action<SelectableViewModel<CharacterRace>> onShowLoreAction, string racePortrait) : base(data, onSelectedAction)
		{
			ImagePath = racePortrait;
			m_onShowLoreAction = onShowLoreAction;
			LoreText = data.Demonym + " Lore";
		}

		public string LoreText { get; private set; }

		public string ImagePath { get; private set; }

		public void ShowLore()
		{
			m_onShowLoreAction(this);
		}
	}
}
