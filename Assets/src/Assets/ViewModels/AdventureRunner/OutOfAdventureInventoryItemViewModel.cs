/*
 * Manages the commands for one item in the character's inventory outside an adventure, where items
 * can be sold to a merchant as well as equipped. Equipable items listen to the equipped-items
 * signal and show either Equip plus Sell or Unequip plus a blank filler; other non-coin items show
 * only Sell. Selling prices the item and asks for confirmation. If the item is then removed, the
 * gold is added to the character and the character is saved through the persistence service. Equip
 * changes and the signal handler rebuild the command list from EQUIPD.
 */
using System.Collections.Generic;
using System.Linq;

using Assets.Signals;
using Assets.ViewModels.Dialogs;

using NortaTec.Adventures.Data;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;

using SimpleBind.EventBinding;

using NortaTec.Core.Services;

namespace Assets.ViewModels.AdventureRunner
{
	public class OutOfAdventureInventoryItemViewModel : BaseItemViewModel
	{
		#region Private & Const

		private readonly Character m_character;
		private readonly Merchant m_merchant;
		private readonly Command m_emptyCmd = new Command(string.Empty, null);
		private int m_cost;
		private Command m_sellCmd;
		private Command m_equipCmd;
		private Command m_unequipCmd;


		#endregion
		#region Constructors

		public OutOfAdventureInventoryItemViewModel(Character character, Merchant merchant, AdventureObject item)
		{
			InitializeItem(item);

			m_character = character;
			m_merchant = merchant;
			m_sellCmd = new Command("Sell", SellItem);
			m_equipCmd = new Command("Equip", EquipItem);
			m_unequipCmd = new Command("Unequip", UnEquipItem);

			IsEquipable = item.HasAttribute("EQUIP");
			IsEquipped = item.IsAttributeFlagTrue("EQUIPD");

			if (IsEquipable)
			{
				NortaTec.Adventures.Data.AdventureSignals.CharacterSignals.EquippedItemsUpdated.AddWeakListener(EquippedItemsUpdatedHandler);
                UpdateEquipCommand();
			}
            else if(!Item.HasAttribute("COIN"))
			{
				CommandList.Add(m_sellCmd);
			}
		}

		

		#endregion
		#region Properties

		public bool IsEquipable { get; private set; }

		public bool IsEquipped { get; private set; }

		#endregion
		#region Private Methods

		private void UpdateEquipCommand()
		{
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
					CommandList.Add(m_sellCmd);
				}
			}
		}

		

		private void SellItem()
		{
			var percentReturn = Item.HasAttribute("EQUIP")
									? m_merchant.BuyEquipmentForPercent
									: m_merchant.BuyTreasureForPercent;

			// The price is GPV times QTY times the merchant's equipment or treasure rate, floored.
			// For example, GPV 15, QTY 3 and a rate of 0.5 give floor(22.5) = 22, and a QTY of 0
			// prices the item at 0. The result is kept in m_cost for SellItemExecuted.
			m_cost = (int)System.Math.Floor(Item.GetAttributeValueOrZero("GPV") * Item.GetAttributeValueOrZero("QTY") * percentReturn);

			var dialog = new YesNoDialogViewModel("Sell Item", string.Format("Are you sure you want to sell this item for {0} Gold?", m_cost), SellItemExecuted, () => { });
			ViewSignals.ShowDialog.Dispatch(dialog);
		}


		private void SellItemExecuted()
		{
			// Gold is credited and the character saved only when the removal succeeded.
			var removed = m_character.RemoveItem(Item);
			if (removed)
			{
				AquireGold(m_cost);
				SaveCharacter();
			}
		    else
		    {
                ViewSignals.ShowDialog.Dispatch(new OkDialogViewModel("Error", "There was a problem letting go of your item!", null));
		    }
		}

		private void SaveCharacter()
		{
			Provider.Get<IDataPersistanceSystem>().Save(m_character);
		}

		private void AquireGold(int cost)
		{
			// Gold is found by the exact name "Gold". A new stack gets GPV 1, the COIN flag, and
			// the sale price as its QTY.
			var gold = m_character.Items.FirstOrDefault(t => t.Name == "Gold");

			// Gold does not already exist.  Create a gold item.
			if (gold == null)
			{
				gold = new AdventureObject { Name = "Gold" };
				gold.SetAttribute("GPV", 1f);		//gold piece value
				gold.SetAttribute("COIN", true);
				gold.SetAttribute("QTY", (float)cost);
			    m_character.AquireItems(new List<AdventureObject> {gold});
			}

			// Gold exists.  Modify the attribute.

			else
			{
				// The existing stack's QTY is modified by the sale amount, and ItemsAquired is
				// dispatched with that stack.
				gold.ModifyAttribute("QTY", (float)cost);
				NortaTec.Adventures.Data.AdventureSignals.CharacterSignals.ItemsAquired.Dispatch(m_character, new List<AdventureObject> {gold});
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
			SaveCharacter();
		}

		private void MoveToVault()
		{
			// Any item left in NotAcquiredItems after the transfer triggers the Vault Full dialog.
			var result = m_character.Vault.TransferItemFromCharacter(Item);

			if (result.NotAcquiredItems.Any())
			{
				ViewSignals.ShowDialog.Dispatch(new OkDialogViewModel("Vault Full", "Your Vault is Full.  Please go and sell or discard some stuff.", null));
			}
		}


		private void EquipItem()
		{
			var equipped = m_character.Equip(Item);
			if (equipped)
			{
				IsEquipped = true;
				UpdateEquipCommand();
			}
			else
			{
				ViewSignals.ShowDialog.Dispatch(new OkDialogViewModel("Slots Full", "Equipment slots for this item are full.  Un-Equip items in order to equip other items.", null));
			}
		}

		private void UnEquipItem()
		{
			var unequipped = m_character.UnEquip(Item);
			if (unequipped)
			{
				IsEquipped = false;
				UpdateEquipCommand();
			}
			else
			{
				var numberOfExtraSlotsRequired = (int)(m_character.GetAttributeValueOrZero("INVCURRSIZE") - (m_character.GetAttributeValueOrZero("INVMAXSIZE") - Item.GetAttributeValueOrZero("INVSLOTS"))) + 1;
				var s = numberOfExtraSlotsRequired > 1 ? "s" : string.Empty;
				var warningMsg = string.Format("You do not have enough inventory space to un-equip item. Free up {0} inventory slot{1} to unequip item.", numberOfExtraSlotsRequired, s);

				var dialog = new OkDialogViewModel("Inventory Full", warningMsg, () => { });
				ViewSignals.ShowDialog.Dispatch(dialog);
			}
		}

		/// <summary>
		/// Ignores its character and item arguments and re-reads this item's EQUIPD flag, so equip
		/// changes made outside this view model show up in its commands.
		/// </summary>
		void EquippedItemsUpdatedHandler(Character character, AdventureObject item)
		{
			IsEquipped = Item.IsAttributeFlagTrue("EQUIPD");
			UpdateEquipCommand();
		}

		#endregion
	}
}
