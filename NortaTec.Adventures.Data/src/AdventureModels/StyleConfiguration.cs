/*
 * Plain data for visual styling: a default colour and font name, plus lists of named colours,
 * colour blocks, fonts and font styles. Colours and font names are strings, and none of the lists
 * has an initializer, so each stays null until assigned.
 */
using System;
using System.Collections.Generic;

namespace NortaTec.Adventures.Data.AdventureModels
{
    public class StyleConfiguration
    {
        public String DefaultColor { get; set; }
        public String DefaultFont { get; set; }
        public List<StyleConfigurationColor> Colors { get; set; }
        public List<StyleConfigurationColorBlock> ColorBlocks { get; set; }
        public List<StyleConfigurationFont> Fonts { get; set; }
        public List<StyleConfigurationFontStyle> FontStyles { get; set; }
    }

    public class StyleConfigurationColor
    {
        public String Name { get; set; }
        public String Color { get; set; }
    }

    /// <summary>
    /// Holds a colour for each of the normal, highlighted, pressed and disabled states, plus a
    /// colour multiplier and a fade duration.
    /// </summary>
    public class StyleConfigurationColorBlock 
    {
        public String Name { get; set; }
        public String NormalColor { get; set; }
        public String HighlightedColor { get; set; }
        public String PressedColor { get; set; }
        public String DisabledColor { get; set; }
        public float ColorMultiplier { get; set; }
        public float FadeDuration { get; set; }
    }

    public class StyleConfigurationFont
    {
        public String Name { get; set; }
        public String FontName { get; set; }
    }

    /// <summary>
    /// Pairs font settings in FontData with a colour string under one Name.
    /// </summary>
    public class StyleConfigurationFontStyle
    {
        public String Name { get; set; }
        public StyleConfigurationFontData FontData { get; set; }
        public String Color { get; set; }
    }

    /// <summary>
    /// Style, alignment and overflow settings are kept as plain ints; MinSize and MaxSize sit
    /// alongside BestFit.
    /// </summary>
    public class StyleConfigurationFontData
    { 
        public String FontName { get; set; }
        public int FontStyle { get; set; }
        public int FontSize { get; set; }
        public float LineSpacing { get; set; }
        public Boolean RichText { get; set; }
        public int Alignment { get; set; }
        public Boolean AlignByGeometry { get; set; }
        public int HorizontalOverflow { get; set; }
        public int VerticalOverflow { get; set; }
        public Boolean BestFit { get; set; }
        public int MinSize { get; set; }
        public int MaxSize { get; set; }
    }
}
