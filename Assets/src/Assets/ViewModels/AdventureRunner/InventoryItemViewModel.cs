/*
 * Drives the command buttons for one item in the character's adventure inventory. The constructor
 * reads EQUIP and EQUIPD from the item; equipable items get a pair of commands chosen by
 * UpdateEquipCommand, and others get only Drop. Equip and Unequip go through the character and
 * rebuild the list when the flag flips, Refresh re-reads EQUIPD, and failures appear as OK
 * dialogs.
 */
using Assets.Signals;
using Assets.ViewModels.Dialogs;

using NortaTec.Adventures.Data.AdventureModels;

using SimpleBind.EventBinding;

namespace Assets.ViewModels.AdventureRunner
{
	public class InventoryItemViewModel : BaseItemViewModel
	{
		#region Private 

		private readonly Character m_character;
		private readonly Command m_equipCmd;
		private readonly Command m_unequipCmd;
		private readonly Command m_dropCmd;
		/// <summary>
		/// Blank filler placed next to Unequip, so an equipped item still lists two entries without
		/// offering Drop.
		/// </summary>
		private readonly Command m_emptyCmd = new Command(string.Empty, null);

		#endregion
		#region Constructors

		public InventoryItemViewModel(Character character, AdventureObject item)
		{
			InitializeItem(item);

			m_character = character;
			m_equipCmd = new Command("Equip", EquipItem);
			m_unequipCmd = new Command("Unequip", UnEquipItem);
			m_dropCmd = new Command("Drop", DropItem);

			IsEquipable = item.HasAttribute("EQUIP");
			IsEquipped = item.IsAttributeFlagTrue("EQUIPD");

			if (IsEquipable)
			{
				UpdateEquipCommand();
			}
			else
			{
				CommandList.Add(m_dropCmd);
			}
		}

		#endregion
		#region Properties

		public bool IsEquipable { get; private set; }

		public bool IsEquipped { get; private set; }

		#endregion
		#region Public Methods

		public override void Refresh()
		{
			base.Refresh();

			// Re-reads EQUIPD from the item instead of trusting the cached flag, then rebuilds the
			// commands.
			IsEquipped = Item.IsAttributeFlagTrue("EQUIPD");
			UpdateEquipCommand();
		}

		#endregion
		#region Private Methods

		private void UpdateEquipCommand()
		{
			// Non-equipable items keep the lone Drop command from the constructor. Clearing before
			// refilling stops repeated calls from piling up commands.
			if (IsEquipable)
			{
				if (IsEquipped)
				{
					CommandList.Clear();
					CommandList.Add(m_unequipCmd);
					CommandList.Add(m_emptyCmd);
				}
				else
				{
					CommandList.Clear();
					CommandList.Add(m_equipCmd);
					CommandList.Add(m_dropCmd);
				}
			}
		}

		private void DropItem()
		{
			var dialog = new YesNoDialogViewModel("Drop Item", "Are you sure you want to drop this item?", DropItemExecuted, () => { });
			ViewSignals.ShowDialog.Dispatch(dialog);
		}

		private void DropItemExecuted()
		{
			m_character.RemoveItem(Item);
		}

		private void UnEquipItem()
		{
			if (m_character.UnEquip(Item))
			{
				if (IsEquipped)
				{
					IsEquipped = false;
					UpdateEquipCommand();
				}
			}
			else
			{
				// INVCURRSIZE 12, INVMAXSIZE 10 and INVSLOTS 1 give (int)(12 - 9) + 1 = 4, shown
				// as "4 inventory slots". A result of 1 or less drops the plural s.
				var numberOfExtraSlotsRequired = (int)(m_character.GetAttributeValueOrZero("INVCURRSIZE") - (m_character.GetAttributeValueOrZero("INVMAXSIZE") - Item.GetAttributeValueOrZero("INVSLOTS"))) + 1;
				var s = numberOfExtraSlotsRequired > 1 ? "s" : string.Empty;
				var warningMsg = string.Format("You do not have enough inventory space to un-equip item. Free up {0} inventory slot{1} to unequip item.", numberOfExtraSlotsRequired, s);


				var dialog = new OkDialogViewModel("Inventory Full", warningMsg, () => { });
				ViewSignals.ShowDialog.Dispatch(dialog);
			}
		}

		private void EquipItem()
		{
			if (m_character.Equip(Item))
			{
				if (!IsEquipped)
				{
					IsEquipped = true;
					UpdateEquipCommand();
				}
			}
			else
			{
				ViewSignals.ShowDialog.Dispatch(new OkDialogViewModel("Slots Full", "Equipment slots for this item are full.  Un-Equip items in order to equip other items.", null));
			}
		}

		#endregion
	}
}
