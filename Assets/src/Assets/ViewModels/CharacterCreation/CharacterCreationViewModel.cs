/*
 * Hosts the character-creation wizard as a stack of step view models that share one creation
 * engine. GoForward pushes the current step, GoBack pops the previous one, and NavigatedTo
 * restarts the engine and the stack with the info step. Steps are plain objects, and only those
 * that implement INavigatable receive the NavigatedTo and NavigatedAway calls.
 */
using System.Collections.Generic;
using Assets.Signals;
using Assets.ViewModels.Dialogs;
using Assets.ViewModels.Interfaces;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.CharacterCreator;
using NortaTec.Adventures.Systems.CharacterCreator.Interfaces;
using NortaTec.Core.Services;
using UnityEngine;

namespace Assets.ViewModels.CharacterCreation
{
	public class CharacterCreationViewModel : INavigationContainer, INavigatable
	{
		public INavigationContainer Parent { get; private set; }
		public object CurrentViewModel { get; private set; }

		private readonly Stack<object> m_navigationStack = new Stack<object>();
		private readonly IDataPersistanceSystem m_dataPersistanceSystem;
		private readonly ICharacterCreationEngine m_creationEngine;

		public CharacterCreationViewModel()
		{
			m_dataPersistanceSystem = Provider.Get<IDataPersistanceSystem>();
			m_creationEngine = new CharacterCreationEngine(m_dataPersistanceSystem);
		}

		public void GoBack()
		{
			(CurrentViewModel as INavigatable)?.NavigatedAway();

			// An empty stack gives null instead of throwing on Pop. The null check below treats
			// that as backing out past the first step.
			CurrentViewModel = m_navigationStack.Count > 0 ? m_navigationStack.Pop() : null;

			(CurrentViewModel as INavigatable)?.NavigatedTo();

			//we've back out to the beginning, so go back to the concrete character selection
			if (CurrentViewModel == null)
			{
				// CurrentViewModel is null here, so nothing is pushed. The info step becomes the
				// only entry again before the top-level view switches.
				GoForward(new CreationInfoViewModel(this, m_creationEngine));
				NavigationSignals.SetTopLevelView.Dispatch(NavigationViewNames.ChooseExistingCharacter);
			}
		}

		public void GoForward(object viewModel)
		{
			if (CurrentViewModel != null)
			{
				m_navigationStack.Push(CurrentViewModel);

				(CurrentViewModel as INavigatable)?.NavigatedAway();
			}

			CurrentViewModel = viewModel;

			(CurrentViewModel as INavigatable)?.NavigatedTo();
		}

		public void NavigatedTo()
		{
			m_creationEngine.BeginCreation();

			m_navigationStack.Clear();
			CurrentViewModel = null;
			GoForward(new CreationInfoViewModel(this, m_creationEngine));
		}

		public void NavigatedAway()
		{
		}
	}
}
