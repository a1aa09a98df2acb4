/*
 * Fills a ResourceDictionary from a style configuration once the styles-loaded signal fires. The
 * handler copies the default colour and font, then the named colours, colour blocks, fonts and
 * font styles. Hex strings become Color values, and font names become Font objects already in
 * memory. OnValidate is called on the dictionary only after all entries are set. Because the
 * listener is added in Start, a signal raised before then does not reach this component.
 */
using System.Linq;
using UnityEngine;
using NortaTec.Adventures.Data;
using NortaTec.Adventures.Data.AdventureSignals;
using NortaTec.Adventures.Data.AdventureModels;
using UnityEngine.UI;

public class ResourceDictionaryLoader : MonoBehaviour
{
	public ResourceDictionary _resourceDictionary;

	void Start()
	{
		NortaTec.Adventures.Data.AdventureSignals.StyleSignals.StylesLoaded.AddListener(StylesLoadedHandler);
	}

	void OnDestroy()
	{
		NortaTec.Adventures.Data.AdventureSignals.StyleSignals.StylesLoaded.RemoveListener(StylesLoadedHandler);
	}

	void Update()
	{		
	}

	public void StylesLoadedHandler(StyleConfiguration styleConfiguration)
	{
		// A null configuration leaves the dictionary untouched and skips OnValidate.
		if (styleConfiguration == null)
		{
			return;
		}
		PopulateDictionary(styleConfiguration);
		_resourceDictionary.OnValidate();
	}

	private void PopulateDictionary(StyleConfiguration styleConfiguration)
	{
		// A missing default keeps whatever default the dictionary already had.
		if (!string.IsNullOrEmpty(styleConfiguration.DefaultColor))
		{
			var defaultColor = ColorFromString(styleConfiguration.DefaultColor);
			_resourceDictionary.SetDefaultColor(defaultColor);
		}

		if (!string.IsNullOrEmpty(styleConfiguration.DefaultFont))
		{
			var defaultFont = FontFromString(styleConfiguration.DefaultFont);
			_resourceDictionary.SetDefaultFont(defaultFont);
		}

		if(styleConfiguration.Colors != null &&
			styleConfiguration.Colors.Count > 0)
		{
			foreach (var color in styleConfiguration.Colors)
			{
				// Entries that lack a name or a colour are skipped.
				if (!string.IsNullOrEmpty(color.Color) && !string.IsNullOrEmpty(color.Name))
				{
					var unityColor = ColorFromString(color.Color);
					_resourceDictionary.SetOrUpdateColor(color.Name, unityColor);
				}
			}
		}

		if(styleConfiguration.ColorBlocks != null &&
			styleConfiguration.ColorBlocks.Count > 0)
		{
			foreach (var colorBlock in styleConfiguration.ColorBlocks)
			{
				// Only the name is checked here; each of the four colours must still be an
				// eight-digit hex string that ColorFromString can parse.
				if (!string.IsNullOrEmpty(colorBlock.Name))
				{
					var normalColor = ColorFromString(colorBlock.NormalColor);
					var highlightedColor = ColorFromString(colorBlock.HighlightedColor);
					var pressedColor = ColorFromString(colorBlock.PressedColor);
					var disabledColor = ColorFromString(colorBlock.DisabledColor);
					ColorBlock unityColorBlock = new ColorBlock()
					{
						normalColor = normalColor,
						highlightedColor = highlightedColor,
						pressedColor = pressedColor,
						disabledColor = disabledColor,
						colorMultiplier = colorBlock.ColorMultiplier,
						fadeDuration = colorBlock.FadeDuration,
					};
					_resourceDictionary.SetOrUpdateColorBlock(colorBlock.Name, unityColorBlock);
				}
			}
		}

		if(styleConfiguration.Fonts != null &&
			styleConfiguration.Fonts.Count > 0)
		{
			foreach (var font in styleConfiguration.Fonts)
			{
				if (!string.IsNullOrEmpty(font.FontName) && !string.IsNullOrEmpty(font.Name))
				{
					// A name that matches no loaded font yields null, which is stored as is.
					var unityFont = FontFromString(font.FontName);
					_resourceDictionary.SetOrUpdateFont(font.Name, unityFont);
				}
			}
		}

		if(styleConfiguration.FontStyles != null &&
			styleConfiguration.FontStyles.Count > 0)
		{
			foreach(var styleFontStyle in styleConfiguration.FontStyles)
			{
				if (!string.IsNullOrEmpty(styleFontStyle.Name))
				{
					// The colour follows the same hex rule as colour blocks; the font data is
					// converted separately and attached through SetFontData.
					var color = ColorFromString(styleFontStyle.Color);
					var fontData = FontDataFromStyleFontData(styleFontStyle.FontData);
					SimpleFontStyle fontStyle = new SimpleFontStyle()
					{
						Color = color,
					};
					fontStyle.SetFontData(fontData);
					_resourceDictionary.SetOrUpdateFontStyle(styleFontStyle.Name, fontStyle);
				}
			}
		}
	}

	/// <summary>
	/// Reads the string as RRGGBBAA hex pairs and divides each by 255: "FF800080" gives red 1,
	/// green 128/255 ≈ 0.502, blue 0 and alpha ≈ 0.502. A '#' prefix is not handled, characters
	/// past the eighth are ignored, and a shorter string makes Substring throw.
	/// </summary>
	private Color ColorFromString(string color)
	{
		var red = (float)int.Parse(color.Substring(0, 2), System.Globalization.NumberStyles.HexNumber) / 255;
		var green = (float)int.Parse(color.Substring(2, 2), System.Globalization.NumberStyles.HexNumber) / 255;
		var blue = (float)int.Parse(color.Substring(4, 2), System.Globalization.NumberStyles.HexNumber) / 255;
		var alpha = (float)int.Parse(color.Substring(6, 2), System.Globalization.NumberStyles.HexNumber) / 255;

		return new Color(red, green, blue, alpha);
	}

	private Font FontFromString(string fontName)
	{
		// An empty name or the literal "None" means no font, and the method returns null.
		if (!string.IsNullOrEmpty(fontName) && fontName != "None")
		{
			// FindObjectsOfTypeAll lists every loaded Font, including assets that are not in a
			// scene. The first font with an exactly equal name wins, and a font that is not yet
			// loaded is not found.
			Font[] fonts = Resources.FindObjectsOfTypeAll<Font>();
			Font unityFont = fonts.FirstOrDefault(f => f.name == fontName);

			if (unityFont != null)
			{
				return unityFont;
			}
		}

		return null;
	}

	private UnityEngine.UI.FontData FontDataFromStyleFontData(StyleConfigurationFontData styleFontData)
	{
		// Enum fields are cast from the stored values by number, so those values must follow
		// Unity's numbering: FontStyle 1 is Bold and TextAnchor 4 is MiddleCenter.
		return new UnityEngine.UI.FontData()
		{
			font = FontFromString(styleFontData.FontName),
			fontStyle = (FontStyle)styleFontData.FontStyle,
			fontSize = styleFontData.FontSize,
			lineSpacing = styleFontData.LineSpacing,
			richText = styleFontData.RichText,
			alignment = (TextAnchor)styleFontData.Alignment,
			alignByGeometry = styleFontData.AlignByGeometry,
			horizontalOverflow = (HorizontalWrapMode)styleFontData.HorizontalOverflow,
			verticalOverflow = (VerticalWrapMode)styleFontData.VerticalOverflow,
			bestFit = styleFontData.BestFit,
			minSize = styleFontData.MinSize,
			maxSize = styleFontData.MaxSize,
		};
	}
}
