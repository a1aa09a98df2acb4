-- The out-of-adventure merchant (LuaLoadItem<Merchant>, global merchant{}).
-- Buy price = ceil(GPV); sell price = floor(GPV x QTY x percent).
merchant{
  Id = "general", Name = "Hobb's Trading Post", Description = "Honest prices, mostly.", ImagePath = "",
  BuyEquipmentForPercent = 0.5, BuyTreasureForPercent = 1.0,
  ItemsToSell = {
    { Name = "Dagger", PluralName = "Daggers", Description = "A short, sharp blade.",
      Attributes = { WEPN = { Value = 1 }, EQUIP = { Value = 1 }, DICE = { Value = 2 }, ADDS = { Value = 1 }, GPV = { Value = 18 }, QTY = { Value = 1 } } },
    { Name = "Leather Jerkin", PluralName = "Leather Jerkins", Description = "Stops the odd blow.",
      Attributes = { ARMR = { Value = 1 }, EQUIP = { Value = 1 }, HITS = { Value = 3 }, GPV = { Value = 25 }, QTY = { Value = 1 } } },
    { Name = "Torch", PluralName = "Torches", Description = "Burns for an hour.",
      Attributes = { GPV = { Value = 1 }, QTY = { Value = 1 } } },
    { Name = "Healing Draught", PluralName = "Healing Draughts", Description = "Tastes of moss.",
      Attributes = { GPV = { Value = 40 }, QTY = { Value = 1 } } },
  },
}
