-- Achievements valid in every adventure (LuaGlobalAchievementsLoader).
-- An event achievement is unlocked by the adventure event achievement{ Key = ... }.
eventAchievement{ Key = "FIRST_LIGHT", Name = "Let There Be Light", Description = "Found a lantern in the dark." }
-- Unlocked when the user profile's KillCount reaches Amount.
attributeAchievement{ Key = "FIRST_BLOOD", Name = "First Blood", Description = "Won a first fight.",
  Target = "User", Attribute = "KillCount", Amount = 1 }
