-- Character types (characterType{}); the creator takes the first one. DSBLD shows a type disabled.
characterType{ Name = "Warrior", PluralName = "Warriors", Description = "Fights with steel.",
  FullDescription = "Warriors trust a sharp edge and a thick hide. They get the most from weapons and armor." }
characterType{ Name = "Wizard", PluralName = "Wizards", Description = "Not yet available.",
  FullDescription = "Wizards bend the world with words. Their spells are not written yet.",
  Attributes = { DSBLD = { Value = 1 } } }
