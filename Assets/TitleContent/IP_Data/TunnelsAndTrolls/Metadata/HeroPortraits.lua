-- Portraits offered by the creator for a kindred and type; every path is fetched from Images/.
heroPortrait{ Gender = "Female", RaceName = "Human", TypeName = "Warrior", ImagePaths = { "ip:Portrait_Human.png" } }
heroPortrait{ Gender = "Male", RaceName = "Dwarf", TypeName = "Warrior", ImagePaths = { "ip:Portrait_Dwarf.png" } }
heroPortrait{ Gender = "Male", RaceName = "Human", TypeName = "Warrior", ImagePaths = { "ip:Portrait_Human2.png" } }
heroPortrait{ Gender = "Female", RaceName = "Dwarf", TypeName = "Warrior", ImagePaths = { "ip:Portrait_Dwarf2.png" } }
