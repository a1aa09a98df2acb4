-- A bard for SampleAdventure (its BardsFolderPath). Each bardRoom retells the adventure room of the
-- same Id from the finished log: "room" is the room as it was left, "player" the logged character.
-- The last text of a room ends with NextEventId = 2147483647 (int.MaxValue), which ends the room.
bard{ Name = "Old Tam", Description = "Sings for ale at the crossroads inn.", DisplayIndex = 1 }

bardRoom{ Id = "yard", EventGroups = { Room = { Events = {
  queryItem{ Id = 1, Target = "room", ItemName = "Lantern", SuccessEventId = 2, FailEventId = 3 },
  bardText{ Id = 2, Text = "{player:Name} strode across the <<yard>>, straight for the cellar door.",
            Replacements = { yard = { "weedy yard", "ash-grey yard", "ruined yard" } }, NextEventId = 2147483647 },
  bardText{ Id = 3, Text = "{player:Name} dug a lantern out of the rubble before going on.", NextEventId = 2147483647 },
} } } }

bardRoom{ Id = "cellar", EventGroups = { Room = { Events = {
  randomChoice{ Id = 1, EventIds = { 2, 3 } },
  bardText{ Id = 2, Text = "In the cellar a goblin learned what steel is for.", NextEventId = 2147483647 },
  bardText{ Id = 3, Text = "The cellar goblin squealed, and then it did not.", NextEventId = 2147483647 },
} } } }

bardRoom{ Id = "vault", EventGroups = { Room = { Events = {
  query{ Id = 1, Target = "room", Attribute = "OPENED", greaterThanResult{ Min = 0, NextEventId = 2 }, DefaultNextEventId = 3 },
  bardText{ Id = 2, Text = "The strongroom chest gave up its hoard to {player:Name}.", NextEventId = 2147483647 },
  bardText{ Id = 3, Text = "{player:Name} left the strongroom chest untouched. Who does that?", NextEventId = 2147483647 },
} } } }

bardRoom{ Id = "tunnel", EventGroups = { Room = { Events = {
  bardText{ Id = 1, Text = "Past a grumbling troll, {player:Name} climbed out into the <<light>>.",
            Replacements = { light = { "daylight", "morning sun", "rain" } }, NextEventId = 2147483647 },
} } } }

bardRoom{ Id = "dead", EventGroups = { Room = { Events = {
  bardText{ Id = 1, Text = "And there the song of {player:Name} ends.", NextEventId = 2147483647 },
} } } }
