-- The title's default character (IpConfiguration DefaultCharacterIds); copied to P/Characters
-- only when no file of the same name is there. The file name must equal the Guid.
character{
  Guid = "ce500118-025a-4c91-ae7f-c62256fc60a3",
  Name = "Thorgrim", Description = "A dwarf who left the mines to see the sky.",
  ImagePath = "ip:Portrait_Dwarf.png",
  Gender = { Name = "Male", ImagePath = "" },
  Race = { Name = "Dwarf", PluralName = "Dwarves", Demonym = "Dwarven" },
  Type = { Name = "Warrior", PluralName = "Warriors" },
  InProgressAdventureStoreId = "",
  Attributes = {
    STR = { Value = 22 }, CON = { Value = 20 }, DEX = { Value = 10 }, LK = { Value = 9 },
    INT = { Value = 11 }, CHR = { Value = 6 }, AP = { Value = 0 }, LVLPTS = { Value = 0 },
    GOLD = { Value = 10 }, INVBASESIZE = { Value = 30 }, WGT = { Value = 160 }, HGT = { Value = 54 },
  },
  Items = {
    { Name = "War Axe", PluralName = "War Axes", Attributes = { WEPN = { Value = 1 }, EQUIP = { Value = 1 },
      EQUIPD = { Value = 1 }, DICE = { Value = 3 }, GPV = { Value = 35 }, QTY = { Value = 1 } } },
    { Name = "Gold", PluralName = "Gold", Attributes = { COIN = { Value = 1 }, GPV = { Value = 1 }, QTY = { Value = 10 } } },
  },
  Tags = {},
}
