-- The sample adventure (LuaAdventureLoader). Catalog item "SampleAdventure"; the same file also
-- plays as a preview when copied to <persistent data>/Adventures/.
-- Order matters: item{} and dMonster{} go to the next room{} or itemGenerator{}, roll tables to the
-- next itemGenerator{}, and criteria (the ...Result{} calls) to the query{} or diceRoll{} they sit in.
-- Survivor's path: yard (force the door) -> cellar (fight) -> vault -> tunnel -> daylight.
-- Deaths' paths: yard (drink from the black bottle, or wake the ogre and lose the fight) -> dead.

adventure{
  Id = "SampleAdventure", IpId = "TunnelsAndTrolls", Name = "The Goblin Cellar",
  Description = "A short romp beneath a burnt-out inn: one goblin, one chest and a way out.",
  Author = "The Sample Guild", CoverImage = "ip:SampleAdventure.png", TitleImage = "ip:SampleAdventure.png",
  TopNote = "A sample: every kind of adventure event in five rooms.",
  AdditionalHeader = "How to play", AdditionalInfo = "Choose, roll and fight. One way out lives, one does not.",
  BardsFolderPath = "Bards/SampleAdventure",
  Tags = { StartRoomId = "yard", DefaultDeadRoomId = "dead" },
  Achievements = {
    eventAchievement{ Key = "GOBLIN_BANE", Name = "Goblin Bane", Description = "Beat the cellar goblin." },
    itemAchievement{ Key = "RED_GLEAM", Name = "Red Gleam", Description = "Pocketed the ruby.",
      Criteria = { tagCriteria{ Tag = "Gem", Value = "Ruby" },
                   attributeCriteria{ Attribute = "GPV", Value = 50, Compare = "GreaterOrEqualTo" } } },
  },
}

global{ Name = "Global" }

-- Item generator "Chest": a die picks a name from ChestLoot, that item is copied out.
rollStringLookup{ Name = "ChestLoot",
  Values = { [1] = "Gold", [2] = "Gold", [3] = "Gold", [4] = "Silver Ring", [5] = "Silver Ring", [6] = "Silver Ring" } }
item{ Name = "Gold", PluralName = "Gold", Attributes = { COIN = { Value = 1 }, GPV = { Value = 1 }, QTY = { Value = 12 } } }
item{ Name = "Silver Ring", PluralName = "Silver Rings", Attributes = { TREAS = { Value = 1 }, GPV = { Value = 15 }, QTY = { Value = 1 } } }
itemGenerator{ Name = "Chest", NothingText = "The chest is empty.", SingleItemListHeader = "In the chest:",
  MultipleItemListHeader = "In the chest:", ContinueText = "Take it", DefaultEventGroup = "Main",
  EventGroups = { Main = { Events = {
    diceRoll{ Id = 1, Name = "Rummage", Description = "Roll to see what you find.", Target = "generator", Attribute = "Roll", NextEventId = 2 },
    setTagFromLookup{ Id = 2, Lookup = "ChestLoot", Target = "generator", Key = "ItemName",
                      LookupKeyTarget = "generator", LookupKeyAttribute = "Roll", NextEventId = 3 },
    aquireItem{ Id = 3, From = "generator", Target = "generated", ItemNameTarget = "generator", ItemNameKey = "ItemName", Copy = true, NextEventId = 4 },
    completeEventGroup{ Id = 4 },
  } } } }

item{ Name = "Lantern", PluralName = "Lanterns", Description = "Dented but whole.", Attributes = { GPV = { Value = 5 }, QTY = { Value = 1 } } }
dMonster{ Name = "Ogre", PluralName = "Ogres", Description = "Huge, asleep and best left so.",
  Attributes = { CON = { Value = 500 }, DICE = { Value = 4 }, ADDS = { Value = 20 }, QTY = { Value = 1 } } }
room{ Id = "yard", Name = "The Inn Yard",
  Description = "{player:Name} stands in the weedy yard of a burnt-out inn. A cellar door sags on its hinges; a black bottle glints in the rubble and an ogre snores by the well.",
  VisitedDescription = "The yard again. The cellar door waits.",
  EventGroups = { Room = { Events = {
    displayGroup{ Id = 1, DisplayIds = { 2, 6, 10, 14 } },
    choice{ Id = 2, Name = "Search the rubble", NextEventId = 3 },
    aquireItem{ Id = 3, From = "room", Target = "player", ItemName = "Lantern", NextEventId = 4 },
    setTag{ Id = 4, Target = "player", Key = "Light", Value = "lantern", NextEventId = 5 },
    achievement{ Id = 5, Key = "FIRST_LIGHT", NextEventId = 1 },
    savingRoll{ Id = 6, Name = "Force the cellar door (L1 STR)", Level = 1, Attribute = "STR",
                ResultTarget = "room", ResultAttribute = "ROLL", SuccessEventId = 8, FailEventId = 7 },
    modifyAttribute{ Id = 7, Target = "player", Attribute = "CON", Amount = 2, Mode = "Subtract", NextEventId = 8 },
    gotoRoom{ Id = 8, Name = "Go down", RoomId = "cellar", InputRequired = false },
    choice{ Id = 10, Name = "Drink from the black bottle", NextEventId = 11 },
    modifyAttribute{ Id = 11, Target = "player", Attribute = "CON", Amount = 100, Mode = "Subtract", NextEventId = 12 },
    deadCheck{ Id = 12, Target = "player", AliveEventId = 1, DeadEventId = 13 },
    gotoRoom{ Id = 13, Name = "Collapse", RoomId = "dead", InputRequired = false },
    combat{ Id = 14, Name = "Wake the ogre", SuccessEventId = 1, FailEventId = 13 },
  } } } }

dMonster{ Name = "Goblin", PluralName = "Goblins", Description = "Small, green and cross.",
  Attributes = { CON = { Value = 6 }, DICE = { Value = 1 }, ADDS = { Value = 1 }, QTY = { Value = 1 } },
  Tags = { MonsterType = "Goblin" },
  Items = { { Name = "Rewards", Attributes = { AP = { Value = 20 } } } } }
room{ Id = "cellar", Name = "The Cellar",
  Description = "Barrels, cobwebs and a goblin with a cleaver. It is not pleased to see {player:Name}.",
  VisitedDescription = "The goblin's cellar, quiet now.",
  Attributes = { REEID = { Value = 4 } },
  EventGroups = { Room = { Events = {
    combat{ Id = 1, Name = "FIGHT!", SuccessEventId = 2, FailEventId = 5 },
    deadCheck{ Id = 2, Target = "player", AliveEventId = 3, DeadEventId = 5 },
    achievement{ Id = 3, Key = "GOBLIN_BANE", NextEventId = 4 },
    displayGroup{ Id = 4, DisplayIds = { 6, 7 } },
    gotoRoom{ Id = 5, Name = "Fall", RoomId = "dead", InputRequired = false },
    gotoRoom{ Id = 6, Name = "Open the iron door", RoomId = "vault" },
    gotoRoom{ Id = 7, Name = "Back up to the yard", RoomId = "yard" },
  } } } }

item{ Name = "Ruby", PluralName = "Rubies", Description = "Red as a coal.", Tags = { Gem = "Ruby" },
  Attributes = { TREAS = { Value = 1 }, GPV = { Value = 50 }, QTY = { Value = 1 } } }
item{ Name = "Iron Spikes", PluralName = "Iron Spikes", Attributes = { GPV = { Value = 2 }, QTY = { Value = 1 } } }
room{ Id = "vault", Name = "The Strongroom",
  Description = "An iron-bound chest, a ruby in a wall niche and a bundle of iron spikes. A tunnel leads off.",
  EventGroups = { Room = { Events = {
    displayGroup{ Id = 1, DisplayIds = { 2, 10, 20 } },
    choice{ Id = 2, Name = "Open the chest", NextEventId = 3 },
    query{ Id = 3, Target = "room", Attribute = "OPENED", greaterThanResult{ Min = 0, NextEventId = 1 }, DefaultNextEventId = 4 },
    modifyAttribute{ Id = 4, Target = "room", Attribute = "OPENED", Amount = 1, Mode = "Additive", NextEventId = 5 },
    generateItems{ Id = 5, Generator = "Chest", Description = "The chest creaks open", Target = "player", NextEventId = 6 },
    aquireItem{ Id = 6, From = "room", Target = "player", ItemName = "Ruby", NextEventId = 7 },
    cashOutItems{ Id = 7, OnlyTreasure = true, NextEventId = 8 },
    divideGold{ Id = 8, Amount = 1, NextEventId = 1 },
    -- the pack is made exactly full first, so the spikes do not fit and inventory management opens
    choice{ Id = 10, Name = "Take the iron spikes", NextEventId = 11 },
    modifyAttribute{ Id = 11, Target = "player", Attribute = "INVBASESIZE", Mode = "Absolute",
                     AmountTarget = "player", AmountAttribute = "INVCURRSIZE", NextEventId = 12 },
    aquireItem{ Id = 12, From = "room", Target = "player", ItemName = "Iron Spikes", NextEventId = 1 },
    gotoRoom{ Id = 20, Name = "Crawl into the tunnel", RoomId = "tunnel" },
  } } } }

room{ Id = "tunnel", Name = "The Troll's Tunnel",
  Description = "A low tunnel runs toward daylight. A sleepy troll squats by the exit, hand out.",
  EventGroups = {
    Room = { Events = {
      choice{ Id = 1, Name = "Feel your way along", NextEventId = 2 },
      queryItem{ Id = 2, Target = "player", ItemName = "Lantern", SuccessEventId = 3, FailEventId = 4 },
      randomChoice{ Id = 3, EventIds = { 5, 6 } },
      executeEventGroup{ Id = 4, Target = "room", EventGroupId = "Stumble", NextEventId = 3 },
      bardText{ Id = 5, Text = "Water drips somewhere ahead.", NextEventId = 7 },
      bardText{ Id = 6, Text = "Something skitters away from {player:Name}.", NextEventId = 7 },
      script{ Id = 7, NextEventId = 8 },
      diceRoll{ Id = 8, Name = "Haggle with the troll", Target = "room", Attribute = "HAGGLE",
                lessThanOrEqualResult{ Max = 3, NextEventId = 9 }, greaterThanResult{ Min = 3, NextEventId = 10 } },
      unaquireItem{ Id = 9, TargetExp = "player", ItemsExp = "Gold", Quantity = 5, Mode = "Set", Action = "Destroy",
                    ResultTargetExp = "room", ResultAttribute = "TOLL", NextEventId = 10 },
      choice{ Id = 10, Name = "Step out into the daylight", NextEventId = 11 },
      completeAdventure{ Id = 11, Name = "The End", Status = "Success" },
    } },
    Stumble = { Events = {
      modifyAttribute{ Id = 1, Target = "player", Attribute = "CON", Amount = 1, Mode = "Subtract", NextEventId = 2 },
      completeEventGroup{ Id = 2 },
    } },
  } }

room{ Id = "dead", Name = "The Long Dark", Description = "{player:Name} has fallen. The adventure is over.",
  Attributes = { IGNOREDEAD = { Value = 1 } },
  EventGroups = { Room = { Events = { completeAdventure{ Id = 1, Name = "The End", Status = "Died" } } } } }
