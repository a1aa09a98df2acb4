/*
 * Exercises the derived character values that Character and AdventureObject compute: adds from
 * attribute points over a threshold plus equipped items, level and level points from adventure
 * points, inventory slots, gold worth and item removal. The constructor sets the static rule
 * tables every test relies on. Create builds a character with fixed attributes and calls
 * Initialize, so the derived values exist before any assertion. Item builds objects from key/value
 * pairs.
 */
using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureSignals;
using Xunit;

namespace NortaTec.Adventures.Data.Tests
{
	/// <summary>
	/// The rules a character's derived values follow: adds, level and level points, inventory slots, wealth.
	/// </summary>
	public class CharacterRulesTests
	{
		/// <summary>
		/// These are static settings shared by every Character. xUnit builds a new instance per
		/// test, so each test starts from these values: adds count from 12, and levels 1 to 4 need
		/// 0, 50, 150 and 300 AP.
		/// </summary>
		public CharacterRulesTests()
		{
			AdventureObject.AddsAttributeKeys = new[] { "STR", "DEX", "LK" };
			AdventureObject.AddsOverValue = 12;
			Character.LevelToAPTable = new Dictionary<int, int> { { 1, 0 }, { 2, 50 }, { 3, 150 }, { 4, 300 } };
		}

		static AdventureObject Item(string name, params (string Key, float Value)[] attributes)
		{
			var item = new AdventureObject { Name = name };
			foreach (var attribute in attributes)
			{
				item.Attributes[attribute.Key] = new AdventureAttribute { Value = attribute.Value };
			}
			return item;
		}

		/// <summary>
		/// Items are set before Initialize, which derives values such as ADDS, INVMAXSIZE and
		/// INVCURRSIZE from the attributes and items.
		/// </summary>
		static Character Create(params AdventureObject[] items)
		{
			var character = new Character { Name = "Brunhild", Items = items.ToList() };
			foreach (var attribute in new[] { ("STR", 15f), ("DEX", 10f), ("LK", 13f), ("CON", 12f), ("INVBASESIZE", 2f) })
			{
				character.Attributes[attribute.Item1] = new AdventureAttribute { Value = attribute.Item2 };
			}
			character.Initialize();
			return character;
		}

		[Fact]
		public void AddsCountEachPointOverTheLimitAndTheEquippedItems()
		{
			var character = Create(Item("Dagger", ("WEPN", 1), ("EQUIP", 1), ("EQUIPD", 1), ("ADDS", 2)));

			// STR 15 is 3 over 12, LK 13 is 1 over, DEX 10 adds nothing, and the equipped dagger
			// adds 2, giving 6; unequipping the dagger leaves 4.
			Assert.Equal(3 + 1 + 2, character.GetAttributeValueOrZero("ADDS"));
			character.UnEquip(character.EquippedItems.Single());
			Assert.Equal(4, character.GetAttributeValueOrZero("ADDS"));
		}

		[Fact]
		public void LevelFollowsAdventurePointsAndEachLevelGainedGivesItsNumberInLevelPoints()
		{
			var character = Create();
			Assert.Equal(1, character.GetAttributeValueOrZero("LVL"));

			// 160 AP passes the 150 needed for level 3, so two levels are gained and level points
			// are 2 + 3 = 5. 1000 AP goes past the last table entry and stops at level 4, adding 4
			// more.
			character.SetAttribute("AP", 160);

			Assert.Equal(3, character.GetAttributeValueOrZero("LVL"));
			Assert.Equal(2 + 3, character.GetAttributeValueOrZero("LVLPTS"));
			character.SetAttribute("AP", 1000);
			Assert.Equal(4, character.GetAttributeValueOrZero("LVL"));
			Assert.Equal(2 + 3 + 4, character.GetAttributeValueOrZero("LVLPTS"));
		}

		[Fact]
		public void AnEquippedBackpackAddsSlotsThatNewStacksNeedButCoinsDoNot()
		{
			var backpack = Item("Backpack", ("EQUIP", 1), ("EQUIPD", 1), ("BACKPACK", 1), ("INVSLOTS", 3));
			var character = Create(Item("Rope", ("QTY", 1)), backpack);
			// INVBASESIZE 2 plus the backpack's 3 slots gives 5; the rope uses one slot and the
			// equipped backpack none.
			Assert.Equal(2 + 3, character.GetAttributeValueOrZero("INVMAXSIZE"));
			Assert.Equal(1, character.GetAttributeValueOrZero("INVCURRSIZE"));

			// Four of the five single items fill slots 2 to 5 and the fifth, Lamp, is refused. The
			// gold stack is still taken because coins need no slot.
			var result = character.AquireItems(new[] { "Lantern", "Torch", "Chalk", "Flint", "Lamp" }.Select(n => Item(n, ("QTY", 1)))
				.Append(Item("Gold", ("COIN", 1), ("GPV", 1), ("QTY", 5))).ToList());

			Assert.Equal(new[] { "Lamp" }, result.NotAcquiredItems.Select(i => i.Name));
			Assert.Contains(result.AcquiredItems, i => i.Name == "Gold");
			Assert.Equal(5, character.GetAttributeValueOrZero("INVCURRSIZE"));
			// With 5 slots in use, removing the backpack would drop capacity to 2, and UnEquip
			// refuses it.
			Assert.False(character.UnEquip(backpack));
		}

		[Fact]
		public void WealthCountsEachStackChangeOnceAndEachDropIsSignalledOnce()
		{
			var character = Create();
			var drops = 0;
			// ItemDropped is a static signal, so the listener counts only this character's drops
			// and is removed in finally.
			System.Action<Character, AdventureObject> dropped = (c, i) => drops += c == character ? 1 : 0;
			CharacterSignals.ItemDropped.AddListener(dropped);
			try
			{
				character.AquireItems(new[] { Item("Gold", ("COIN", 1), ("GPV", 1), ("QTY", 10)), Item("Arrow", ("GPV", 2), ("QTY", 3), ("STACKSIZE", 20)) });
				// GOLD is the sum of quantity times GPV: 10 coins at 1 plus 3 arrows at 2 is 16.
				// The second batch adds 5 and 2 x 2 to reach 25.
				Assert.Equal(10 + 6, character.GetAttributeValueOrZero("GOLD"));
				character.AquireItems(new[] { Item("Gold", ("COIN", 1), ("GPV", 1), ("QTY", 5)), Item("Arrow", ("GPV", 2), ("QTY", 2), ("STACKSIZE", 20)) });
				Assert.Equal(15 + 10, character.GetAttributeValueOrZero("GOLD"));

				// Taking 4 coins lowers GOLD by 4 to 21 and raises one ItemDropped; dropping the 5
				// arrows, worth 10, leaves 11.
				Assert.Equal(4, character.RemoveItemQuantity("Gold", 4));
				Assert.Equal(11 + 10, character.GetAttributeValueOrZero("GOLD"));
				Assert.Equal(1, drops);
				Assert.True(character.RemoveItem(character.GetItemOrNull("Arrow")));
				Assert.Equal(11, character.GetAttributeValueOrZero("GOLD"));

				// a merchant pays into the gold stack itself, one acquired or one held since loading
				character.GetItemOrNull("Gold").ModifyAttribute("QTY", 5);
				Assert.Equal(16, character.GetAttributeValueOrZero("GOLD"));
				var loaded = Create(Item("Gold", ("COIN", 1), ("GPV", 1), ("QTY", 10)));
				// The 10 coins this character was created with are not counted into GOLD, so only
				// the +5 change shows, giving 5.
				loaded.GetItemOrNull("Gold").ModifyAttribute("QTY", 5);
				Assert.Equal(5, loaded.GetAttributeValueOrZero("GOLD"));

				// gold put in the vault is no longer the character's
				character.Vault.TransferItemFromCharacter(character.GetItemOrNull("Gold"));
				// The two transfers move the character's gold, 16 and then 3, into one vault stack
				// of 19 and leave GOLD at 0.
				character.AquireItems(new[] { Item("Gold", ("COIN", 1), ("GPV", 1), ("QTY", 3)) });
				character.Vault.TransferItemFromCharacter(character.GetItemOrNull("Gold"));
				Assert.Equal(0, character.GetAttributeValueOrZero("GOLD"));
				Assert.Equal(19, character.Vault.Items.Single().GetAttributeValueOrZero("QTY"));
			}
			finally
			{
				CharacterSignals.ItemDropped.RemoveListener(dropped);
			}
		}

		[Fact]
		public void AnEquippedItemRemovedFromAFullInventoryIsUnequipped()
		{
			var character = Create(Item("Sword", ("WEPN", 1), ("EQUIP", 1), ("EQUIPD", 1), ("DICE", 3), ("QTY", 1)),
				Item("Axe", ("WEPN", 1), ("EQUIP", 1), ("EQUIPD", 1), ("DICE", 2), ("QTY", 1)),
				Item("Rope", ("QTY", 1)), Item("Torch", ("QTY", 1)));
			// DICE sums the two equipped weapons, 3 + 2 = 5. Removing the sword leaves 2, and
			// removing the last axe unit also unequips it, leaving a DICE of 1 with no weapon
			// equipped.
			Assert.Equal(5, character.GetAttributeValueOrZero("DICE"));

			Assert.True(character.RemoveItem(character.GetItemOrNull("Sword")));
			Assert.Equal(2, character.GetAttributeValueOrZero("DICE"));
			Assert.Equal(1, character.RemoveItemQuantity("Axe", 1));
			Assert.Empty(character.EquippedItems);
			Assert.Equal(1, character.GetAttributeValueOrZero("DICE"));
		}

		[Fact]
		public void RemovingUnitsOfItemsWithoutQuantityTakesOneEach()
		{
			// None of the torches has QTY, so each counts as one unit and removing 2 takes two
			// whole objects.
			var room = new Room { Items = new List<AdventureObject> { Item("Torch"), Item("Torch"), Item("Torch") } };

			Assert.Equal(2, room.RemoveItemQuantity("Torch", 2));
			Assert.Single(room.Items);
		}
	}
}
