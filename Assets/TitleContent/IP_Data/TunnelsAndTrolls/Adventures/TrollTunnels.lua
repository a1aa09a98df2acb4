-- The catalog's gem-priced adventure "TrollTunnels" (LuaAdventureLoader): bought with gems or played
-- with hearts from its details, it starts as soon as it is bought. One room.

adventure{
  Id = "TrollTunnels", IpId = "TunnelsAndTrolls", Name = "The Troll Tunnels",
  Description = "Deep under the hills the trolls keep their hoard, and their toll.",
  Author = "The Sample Guild", CoverImage = "ip:SS-Chest.png", TitleImage = "ip:SS-Chest.png",
  AdditionalHeader = "How to play", AdditionalInfo = "For delvers of level 2 and up.",
  Tags = { StartRoomId = "gate", DefaultDeadRoomId = "gate" },
}

global{ Name = "Global" }

room{ Id = "gate", Name = "The Toll Gate",
  Description = "A troll bars the tunnel mouth and names its toll. {player:Name} thinks better of the hoard.",
  EventGroups = { Room = { Events = {
    choice{ Id = 1, Name = "Turn back for home", NextEventId = 2 },
    completeAdventure{ Id = 2, Name = "The End", Status = "Success" },
  } } } }
