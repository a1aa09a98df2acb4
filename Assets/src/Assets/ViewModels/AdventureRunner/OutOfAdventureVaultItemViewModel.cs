/*
 * Gives an item stored in the character's vault two commands: move it to the inventory, or discard
 * it after a yes/no confirmation. Both act through the character's vault. A transfer that leaves
 * any item in NotAcquiredItems shows a Full! dialog, and a declined discard does nothing.
 */
using System.Linq;

using Assets.Signals;
using Assets.ViewModels.Dialogs;

using NortaTec.Adventures.Data.AdventureModels;

using SimpleBind.EventBinding;

namespace Assets.ViewModels.AdventureRunner
{
	public class OutOfAdventureVaultItemViewModel : BaseItemViewModel
	{
		#region Private 

		private readonly Character m_character;

		#endregion
		#region Constructors

		public OutOfAdventureVaultItemViewModel(Character character, AdventureObject item)
		{
			InitializeItem(item);

			m_character = character;
			
			CommandList.Add(new Command("To Inventory", MoveToInventory));
			CommandList.Add(new Command("Discard", DiscardItem));
		}

		#endregion
		#region Private Methods

		void MoveToInventory()
		{
			var result = m_character.Vault.TransferItemToCharacter(Item);
			if (result.NotAcquiredItems.Any())
			{
				ViewSignals.ShowDialog.Dispatch(new OkDialogViewModel("Full!", "Unable to move all items to inventory.", null));
			}
		}

		void DiscardItem()
		{
			var dialog = new YesNoDialogViewModel("Discard Item", "Are you sure you want to discard this item?", DiscardItemExecuted, () => { });
			ViewSignals.ShowDialog.Dispatch(dialog);
		}

		void DiscardItemExecuted()
		{
			m_character.Vault.DiscardFromValut(Item);
		}

		#endregion
	}
}
