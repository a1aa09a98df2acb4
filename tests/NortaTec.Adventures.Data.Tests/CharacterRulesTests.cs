using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.AdventureModels;
using Xunit;

namespace NortaTec.Adventures.Data.Tests
{
	/// <summary>
	/// The rules a character's derived values follow: adds, level and level points, inventory slots.
	/// </summary>
	public class CharacterRulesTests
	{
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

			Assert.Equal(3 + 1 + 2, character.GetAttributeValueOrZero("ADDS"));
			character.UnEquip(character.EquippedItems.Single());
			Assert.Equal(4, character.GetAttributeValueOrZero("ADDS"));
		}

		[Fact]
		public void LevelFollowsAdventurePointsAndEachLevelGainedGivesItsNumberInLevelPoints()
		{
			var character = Create();
			Assert.Equal(1, character.GetAttributeValueOrZero("LVL"));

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
			Assert.Equal(2 + 3, character.GetAttributeValueOrZero("INVMAXSIZE"));
			Assert.Equal(1, character.GetAttributeValueOrZero("INVCURRSIZE"));

			var result = character.AquireItems(new[] { "Lantern", "Torch", "Chalk", "Flint", "Lamp" }.Select(n => Item(n, ("QTY", 1)))
				.Append(Item("Gold", ("COIN", 1), ("GPV", 1), ("QTY", 5))).ToList());

			Assert.Equal(new[] { "Lamp" }, result.NotAcquiredItems.Select(i => i.Name));
			Assert.Contains(result.AcquiredItems, i => i.Name == "Gold");
			Assert.Equal(5, character.GetAttributeValueOrZero("INVCURRSIZE"));
			Assert.False(character.UnEquip(backpack));
		}
	}
}
