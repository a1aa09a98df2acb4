-- Colors are RRGGBBAA hex strings; fonts are left to the built-in defaults.
styleconfiguration{
  DefaultColor = "F2E6CCFF",
  Colors = { { Name = "Title", Color = "FFCC33FF" }, { Name = "Danger", Color = "CC3333FF" } },
  ColorBlocks = { { Name = "Button", NormalColor = "FFFFFFFF", HighlightedColor = "F5F5F5FF",
                    PressedColor = "C8C8C8FF", DisabledColor = "C8C8C880", ColorMultiplier = 1, FadeDuration = 0.1 } },
}
