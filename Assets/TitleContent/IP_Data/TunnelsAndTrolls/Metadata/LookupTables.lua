-- Roll lookup tables (rollLookup{}); the creator reads Height and Weight at the roll 7.
rollLookup{ Name = "Height", Description = "inches", Config = { NumberOfDie = 2 },
  Values = { [2] = 56, [3] = 58, [4] = 60, [5] = 62, [6] = 64, [7] = 66, [8] = 68, [9] = 70, [10] = 72, [11] = 74, [12] = 76 } }
rollLookup{ Name = "Weight", Description = "pounds", Config = { NumberOfDie = 2 },
  Values = { [2] = 100, [3] = 110, [4] = 120, [5] = 130, [6] = 140, [7] = 150, [8] = 160, [9] = 170, [10] = 180, [11] = 190, [12] = 200 } }
