/*
 * First wizard step. It holds the shared engine only to pass it to the roll step in GoForward, and
 * GoBack defers to the parent without asking the engine.
 */
using Assets.ViewModels.CharacterCreation;
using Assets.ViewModels.Interfaces;
using NortaTec.Adventures.Systems.CharacterCreator.Interfaces;

namespace Assets.ViewModels.CharacterCreation
{
	public class CreationInfoViewModel : NavigatableViewModel
	{
		private readonly ICharacterCreationEngine m_creationEngine;

		public CreationInfoViewModel(INavigationContainer navigation, ICharacterCreationEngine creationEngine) : base(navigation)
		{
			m_creationEngine = creationEngine;
		}

		public void GoBack()
		{
			Parent.GoBack();
		}

		public void GoForward()
		{
			Parent.GoForward(new RollForPrimeAttributesViewModel(Parent, m_creationEngine));
		}
	}
}
