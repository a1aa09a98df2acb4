-- Default character copied to P/Characters/<Guid>.lua on first run (LuaCharacterLoader, character{}).
-- The file name must equal the Guid.
character{
  Guid = "b19a6129-d5de-4a31-b7f9-51eb19014858",
  Name = "Brenna", Description = "A caravan guard looking for better pay.",
  ImagePath = "ip:Portrait_Human.png",
  Gender = { Name = "Female", ImagePath = "" },
  Race = { Name = "Human", PluralName = "Humans", Demonym = "Human" },
  Type = { Name = "Warrior", PluralName = "Warriors" },
  InProgressAdventureStoreId = "",
  Attributes = {
    STR = { Value = 14 }, CON = { Value = 14 }, DEX = { Value = 13 }, LK = { Value = 12 },
    INT = { Value = 10 }, CHR = { Value = 11 }, AP = { Value = 40 }, LVLPTS = { Value = 3 },
    GOLD = { Value = 25 }, INVBASESIZE = { Value = 30 }, WGT = { Value = 140 }, HGT = { Value = 67 },
  },
  Items = {
    { Name = "Broadsword", PluralName = "Broadswords", Attributes = { WEPN = { Value = 1 }, EQUIP = { Value = 1 },
      EQUIPD = { Value = 1 }, DICE = { Value = 3 }, GPV = { Value = 40 }, QTY = { Value = 1 } } },
    { Name = "Leather Jerkin", PluralName = "Leather Jerkins", Attributes = { ARMR = { Value = 1 }, EQUIP = { Value = 1 },
      EQUIPD = { Value = 1 }, HITS = { Value = 3 }, GPV = { Value = 25 }, QTY = { Value = 1 } } },
    { Name = "Rations", PluralName = "Rations", Attributes = { GPV = { Value = 1 }, QTY = { Value = 1 } } },
    { Name = "Gold", PluralName = "Gold", Attributes = { COIN = { Value = 1 }, GPV = { Value = 1 }, QTY = { Value = 25 } } },
  },
  Vault = { Items = {
    { Name = "Torch", PluralName = "Torches", Attributes = { GPV = { Value = 1 }, QTY = { Value = 1 } } },
    { Name = "Silver Ring", PluralName = "Silver Rings", Attributes = { TREAS = { Value = 1 }, GPV = { Value = 15 }, QTY = { Value = 1 } } },
  } },
  Tags = {},
}
