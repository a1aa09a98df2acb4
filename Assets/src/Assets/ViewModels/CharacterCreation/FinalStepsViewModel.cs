/*
 * Final wizard step. On construction it writes the character's WGT and HGT attributes from the
 * engine's tables, then lets the player cycle portraits, save and play, or discard. Portrait
 * cycling wraps an index over PossibleHeroPortraits in both directions and writes the chosen path
 * to the character. Saving completes the step and saves through the engine, then switches to
 * adventure selection. If a user profile exists, the saved Guid becomes its current character
 * before the switch.
 */
using Assets.Signals;
using Assets.ViewModels;
using Assets.ViewModels.Dialogs;
using Assets.ViewModels.Interfaces;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.CharacterCreator.Interfaces;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Core.Services;

namespace Assets.ViewModels.CharacterCreation
{
	public class FinalStepsViewModel : NavigatableViewModel
	{
		public FinalStepsViewModel(INavigationContainer navigation, ICharacterCreationEngine creationEngine) : base(navigation)
		{
			m_creationEngine = creationEngine;
			Character = m_creationEngine.Character;

			DetermineHeightAndWeight();
		}

		public bool ShowFinalButtons
		{
			// The final buttons appear only once the character has a non-empty name.
			get { return Character != null && !string.IsNullOrEmpty(Character.Name); }
		}

		public Character Character { get; private set; }

		/// <summary>
		/// Index into PossibleHeroPortraits. PreviousImage at 0 wraps to Count - 1, and NextImage
		/// at Count - 1 wraps back to 0.
		/// </summary>
		private int m_imageIndex = 0;
		private readonly ICharacterCreationEngine m_creationEngine;

		private void DetermineHeightAndWeight()
		{
			int dieRoll = 7;

			float weight = m_creationEngine.WeightTable.Values[dieRoll];

			Character.SetAttribute("WGT", weight);

			float height = m_creationEngine.HeightTable.Values[dieRoll];

			Character.SetAttribute("HGT", height);
		}

		public void PreviousImage()
		{
			m_imageIndex--;

			if (m_imageIndex < 0)
			{
				m_imageIndex = m_creationEngine.PossibleHeroPortraits.Count - 1;
			}

			Character.ImagePath = m_creationEngine.PossibleHeroPortraits[m_imageIndex];
		}

		public void NextImage()
		{
			m_imageIndex++;
			if (m_imageIndex > m_creationEngine.PossibleHeroPortraits.Count - 1)
			{
				m_imageIndex = 0;
			}

			Character.ImagePath = m_creationEngine.PossibleHeroPortraits[m_imageIndex];
		}

		public void PlayAdventure()
		{
			m_creationEngine.CompleteCurrentStep();

			Character character = m_creationEngine.SaveCharacter();

			UserProfile userProfile = Provider.Get<IUserSystem>().CurrentUserProfile;
			if (userProfile != null)
			{
				userProfile.CurrentCharacterGuid = character.Guid;
			}

			NavigationSignals.SetTopLevelView.Dispatch(NavigationViewNames.ChooseAdventure);
		}

		public void ReRoll()
		{
			// Confirming only switches the top-level view back to character creation, and
			// declining does nothing.
			ViewSignals.ShowDialog.Dispatch(new AdventureFrameYesNoDialogViewModel("Discard", "Are you sure you want to Discard this Character?", 
				()=>
				{
					NavigationSignals.SetTopLevelView.Dispatch(NavigationViewNames.CreateCharacter);
				}, 
				() =>
				{
				}));
		}

		public void GoBack()
		{
			if (m_creationEngine.GotoPreviousStep())
			{
				Parent.GoBack();
			}
		}
	}

	public class AdditionalAttributesViewModel
	{
		public string Value { get; set; }

		public string Label { get; set; }

		public bool Highlight { get; set; }

		public System.Action Action { get; set; }

		public bool ActionEnabled { get; set; }

		public AdditionalAttributesViewModel()
		{
		}

		/// <summary>
		/// Runs Action only when one is set and ActionEnabled is true; otherwise the call does
		/// nothing.
		/// </summary>
		public void Execute()
		{
			if (Action != null && ActionEnabled)
			{
				Action();
			}
		}
	}
}
