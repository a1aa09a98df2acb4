-- The title's IP configuration (LuaLoadItem<IpConfiguration>, global ipconfiguration{}).
-- Both attribute groups are required; LevelToAPTable is level -> minimum AP, ascending.
ipconfiguration{
  IpId = "TunnelsAndTrolls", Name = "TunnelsAndTrolls",
  AdventureAttributeGroups = {
    PrimaryAttributes = { "STR", "CON", "DEX", "LK", "INT", "CHR" },
    AddsAttributes = { "STR", "DEX", "LK" },
  },
  AddsOverValue = 12,
  LevelToAPTable = { [1] = 0, [2] = 50, [3] = 150, [4] = 300, [5] = 600, [6] = 1000, [7] = 1500 },
  DefaultCharacterIds = { "ce500118-025a-4c91-ae7f-c62256fc60a3" },
  RequiredSoundBanks = {},
}
