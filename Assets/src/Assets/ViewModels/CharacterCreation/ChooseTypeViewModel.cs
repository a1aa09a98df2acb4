/*
 * Lets the player pick a character type and writes it to the character in GoForward. The final
 * steps open only if the engine completes the step. Types carrying the DSBLD attribute are listed
 * but refuse selection through Select. The lore-screen callback pops that screen, applies the
 * shown type and completes the step in one go.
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
	public class ChooseTypeViewModel : NavigatableViewModel
	{
		private readonly ICharacterCreationEngine m_creationEngine;
		private CharacterType m_selectedType;

		public ChooseTypeViewModel(INavigationContainer navigation, ICharacterCreationEngine creationEngine) : base(navigation)
		{
			m_creationEngine = creationEngine;

			Types = m_creationEngine.Types.Select(t => new TypeViewModel(t, OnTypeSelected, OnShowLore)).ToList();

			// Preselects the first type that is not disabled. If every type is disabled it falls
			// back to the first one, and an empty type list throws here.
			OnTypeSelected(Types.FirstOrDefault(t => !t.IsDisabled) ?? Types.First());
		}

		public List<TypeViewModel> Types { get; private set; }

		private void OnShowLore(SelectableViewModel<CharacterType> viewModel)
		{
			AboutTypeViewModel aboutTypeViewModel = new AboutTypeViewModel(viewModel.Data, m_creationEngine.Character, m_creationEngine, (c) =>
			{
				Parent.GoBack();

				OnTypeSelected(viewModel);
				GoForward();
			}, Parent);

			Parent.GoForward(aboutTypeViewModel);
		}

		private void OnTypeSelected(SelectableViewModel<CharacterType> selectableViewModel)
		{
			foreach (var typeViewModel in Types)
			{
				typeViewModel.IsSelected = false;
			}

			selectableViewModel.IsSelected = true;

			m_selectedType = selectableViewModel.Data;
		}

		public void GoForward()
		{
			m_creationEngine.Character.Type = m_selectedType;

			if (m_creationEngine.CompleteCurrentStep())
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

	public class TypeViewModel : SelectableViewModel<CharacterType>
	{
		private readonly Action<SelectableViewModel<CharacterType>> m_onShowLoreAction;

		public TypeViewModel(CharacterType data, Action<SelectableViewModel<CharacterType>> onSelectedAction, Action<SelectableViewModel<CharacterType>> onShowLoreAction) : base(data, onSelectedAction)
		{
			m_onShowLoreAction = onShowLoreAction;

			// The disabled state is fixed at construction from the type's DSBLD attribute.
			IsDisabled = data.HasAttribute("DSBLD");

			LoreText = data.Name + " Lore";
		}

		public string LoreText { get; private set; }

		public bool IsDisabled { get; private set; }

		/// <summary>
		/// Select does nothing on a disabled type, so clicking one leaves the current choice
		/// unchanged.
		/// </summary>
		public override void Select()
		{
			if(!IsDisabled)
				base.Select();
		}

		public void ShowLore()
		{
			m_onShowLoreAction(this);
		}
	}
}
