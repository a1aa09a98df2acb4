/*
 * Wraps an item the character has equipped so a view can offer a single Unequip command.
 * Unequipping asks the character to take the item off. On success IsEquipped becomes false.
 * Otherwise the missing inventory space is worked out from the character's and the item's
 * attributes and reported in an OK dialog sent through the view signal.
 */
using NortaTec.Adventures.Data.AdventureModels;

using SimpleBind.EventBinding;

namespace Assets.ViewModels.AdventureRunner
{
	public class EquippedItemViewModel : BaseItemViewModel
	{
		
		#region Private 

		private readonly Character m_character;

		#endregion
		#region Constructors

		public EquippedItemViewModel(Character character, AdventureObject item)
		{
			InitializeItem(item);

			m_character = character;
			Item = item;
			Name = item.Name;
			
			CommandList.Add(new Command("Unequip",UnEquipItem));
		}

		#endregion
		#region Properties

		public bool IsEquipable { get; private set; }

		public bool IsEquipped { get; private set; }

		#endregion
		#region Private Methods

		private void UnEquipItem()
		{
			if (m_character.UnEquip(Item))
			{
				IsEquipped = false;
			}
			else
			{
				// Example: INVCURRSIZE 10, INVMAXSIZE 10 and item INVSLOTS 2 give (int)(10 - (10 -
				// 2)) + 1 = 3. The cast truncates before the + 1 is added.
				var numberOfExtraSlotsRequired = (int) (m_character.GetAttributeValueOrZero("INVCURRSIZE") - (m_character.GetAttributeValueOrZero("INVMAXSIZE") - Item.GetAttributeValueOrZero("INVSLOTS"))) + 1;

				var warningMsg = "You do not have enough inventory space to un-equip item. Free up 1 inventory slot to unequip item.";
				if (numberOfExtraSlotsRequired > 1)
				{
					warningMsg = string.Format("You do not have enough inventory space to un-equip item. Free up {0} inventory slots to unequip item.", numberOfExtraSlotsRequired);
				}

				var dialog = new Dialogs.OkDialogViewModel("Inventory Full", warningMsg, () => { });
				Signals.ViewSignals.ShowDialog.Dispatch(dialog);
			}
		}

		#endregion
	}
}
