-- Attribute definitions read at start-up by LuaAttributeDefinitionLoader (defineAttribute{}).
-- Key must be unique; ValueType is Integer (default), Float or Flag (a Flag present is 1).

-- Prime attributes (IpConfiguration PrimaryAttributes)
defineAttribute{ Key = "STR", Name = "Strength", Description = "Raw power; adds above 12.", FullDescription = "Strength is how much you can carry and how hard you hit; each point above 12 adds one to your combat adds.", IsSelectable = true }
defineAttribute{ Key = "CON", Name = "Constitution", Description = "Health; at 0 you are dead.", FullDescription = "Constitution is how much damage you can take; when it falls to 0 you are dead.", IsSelectable = true }
defineAttribute{ Key = "DEX", Name = "Dexterity", Description = "Nimbleness; adds above 12.", FullDescription = "Dexterity is your nimbleness and aim; each point above 12 adds one to your combat adds.", IsSelectable = true }
defineAttribute{ Key = "LK", Name = "Luck", Description = "Fortune; adds above 12.", FullDescription = "Luck helps in every saving roll; each point above 12 adds one to your combat adds.", IsSelectable = true }
defineAttribute{ Key = "INT", Name = "Intelligence", Description = "Wits and learning.", FullDescription = "Intelligence is your wits and learning, tested by riddles and magic.", IsSelectable = true }
defineAttribute{ Key = "CHR", Name = "Charisma", Description = "Presence and charm.", FullDescription = "Charisma is your presence; it sways those you meet.", IsSelectable = true }

-- Derived and progress values
defineAttribute{ Key = "ADDS", Name = "Adds", Description = "Bonus added to every combat roll." }
defineAttribute{ Key = "DICE", Name = "Dice", Description = "Dice rolled in combat." }
defineAttribute{ Key = "HITS", Name = "Armor", Description = "Hits absorbed each combat round." }
defineAttribute{ Key = "ARM", Name = "Armor" }
defineAttribute{ Key = "LVL", Name = "Level" }
defineAttribute{ Key = "AP", Name = "Adventure Points" }
defineAttribute{ Key = "LVLPTS", Name = "Level Points" }
defineAttribute{ Key = "GOLD", Name = "Gold", ValueType = "Float" }
defineAttribute{ Key = "WGT", Name = "Weight" }
defineAttribute{ Key = "HGT", Name = "Height" }
defineAttribute{ Key = "MR", Name = "Monster Rating" }
defineAttribute{ Key = "REROLL", Name = "Saving Roll Re-rolls" }

-- Inventory
defineAttribute{ Key = "INVBASESIZE", Name = "Base Inventory" }
defineAttribute{ Key = "INVMAXSIZE", Name = "Max Inventory" }
defineAttribute{ Key = "INVCURRSIZE", Name = "Used Inventory" }
defineAttribute{ Key = "INVSLOTS", Name = "Inventory Slots" }

-- Items
defineAttribute{ Key = "QTY", Name = "Quantity" }
defineAttribute{ Key = "GPV", Name = "Gold Value", ValueType = "Float" }
defineAttribute{ Key = "STACKSIZE", Name = "Stack Size" }
defineAttribute{ Key = "COIN", Name = "Coin", ValueType = "Flag" }
defineAttribute{ Key = "TREAS", Name = "Treasure", ValueType = "Flag" }
defineAttribute{ Key = "WEPN", Name = "Weapon", ValueType = "Flag" }
defineAttribute{ Key = "ARMR", Name = "Armor Piece", ValueType = "Flag" }
defineAttribute{ Key = "EQUIP", Name = "Equippable", ValueType = "Flag" }
defineAttribute{ Key = "EQUIPD", Name = "Equipped", ValueType = "Flag" }

-- Flags used by the engine on characters, monsters and rooms
defineAttribute{ Key = "SRPOISON", Name = "Poisoned", ValueType = "Flag" }
defineAttribute{ Key = "IMMUNE", Name = "Immune", ValueType = "Flag" }
defineAttribute{ Key = "RESPAWN", Name = "Respawns", ValueType = "Flag" }
defineAttribute{ Key = "DSBLD", Name = "Disabled", ValueType = "Flag" }
defineAttribute{ Key = "VISITED", Name = "Visited", ValueType = "Flag" }
defineAttribute{ Key = "IGNOREDEAD", Name = "Open to the Dead", ValueType = "Flag" }
defineAttribute{ Key = "REEID", Name = "Re-entry Event" }
