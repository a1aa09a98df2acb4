-- Kindreds (characterRace{}); Modifiers are applied in order to the rolled prime attributes.
characterRace{ Name = "Human", PluralName = "Humans", Demonym = "Human", Description = "Adaptable and stubborn.",
  FullDescription = "Humans are everywhere: short-lived, restless and hard to discourage. Their attributes stand as rolled." }
characterRace{ Name = "Dwarf", PluralName = "Dwarves", Demonym = "Dwarven", Description = "Strong and enduring.",
  FullDescription = "Dwarves dig deep and hold grudges deeper. Their strength and constitution are doubled; their charisma suffers.",
  Modifiers = { STR = { { Amount = 2, Mode = "Multiply" } }, CON = { { Amount = 2, Mode = "Multiply" } },
                CHR = { { Amount = 0.67, Mode = "Multiply" } } } }
