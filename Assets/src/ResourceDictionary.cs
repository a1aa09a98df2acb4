/*
 * Holds named colours, colour blocks, fonts and text styles in string-keyed dictionaries that
 * Unity can save, each with a fallback value returned for a missing key. When the component is
 * edited, OnValidate stamps TimeStamp and makes every ResourceBinding in the scene read its value
 * again; bindings also compare that stamp each frame. The typed getters and setters share two
 * generic helpers. GetOrDefault and GetKeys pick a dictionary from a ResourceDictionaryType, so
 * bindings can work without knowing the value's type.
 */
using System;
using System.Collections.Generic;
using com.spacepuppy.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ResourceDictionary : MonoBehaviour
{
    [SerializeField] Font _defaultFont;
    [SerializeField] Color _defaultColor = Color.black;
    /// <summary>
    /// These two fallbacks are not serialized, so they always start as Unity's default colour block
    /// and a fresh SimpleFontStyle.
    /// </summary>
    ColorBlock _defaultColorBlock = ColorBlock.defaultColorBlock;
    SimpleFontStyle _defaultFontData = new SimpleFontStyle();
    [SerializeField] ColorsDictionary _colors = new ColorsDictionary();
    [SerializeField] ColorBlocksDictionary _colorBlocks = new ColorBlocksDictionary();
    [SerializeField] FontsDictionary _fonts = new FontsDictionary();
    [SerializeField] FontDataDictionary _fontSyles = new FontDataDictionary();

    /// <summary>
    /// Only OnValidate changes this. After a Set or SetDefault call, bindings refresh only when
    /// their UpdateTarget runs.
    /// </summary>
    public int TimeStamp
    {
        get;
        private set;
    }

    public Color GetColorOrDefault(string key)
    {
        return GetOrDefault<Color>(this._colors, this._defaultColor, key);
    }

    public void SetDefaultColor(Color color)
    {
        this._defaultColor = color;
    }

    /// <summary>
    /// Overwrites an existing key instead of calling Add, which throws on a duplicate key.
    /// </summary>
    public void SetOrUpdateColor(string key, Color color)
    {
        if (this._colors.ContainsKey(key))
        {
            this._colors[key] = color;
        }
        else
        {
            this._colors.Add(key, color);
        }
    }

    /// <summary>
    /// Environment.TickCount counts milliseconds since system start, so an edit normally gives a
    /// larger stamp than the bindings hold. Calling UpdateTarget on every binding here refreshes
    /// them at once instead of waiting for their Update.
    /// </summary>
    public void OnValidate()
    {
        this.TimeStamp = Environment.TickCount;
        var resourceBindings = FindObjectsOfType<ResourceBinding>();
        foreach (ResourceBinding resourceBinding in resourceBindings)
        {
            resourceBinding.UpdateTarget();
        }
    }

    public Font GetFontOrDefault(string key)
    {
        return GetOrDefault<Font>(this._fonts, this._defaultFont, key);
    }

    public void SetDefaultFont(Font font)
    {
        this._defaultFont = font;
    }

    public void SetOrUpdateFont(string key, Font font)
    {
        if (this._fonts.ContainsKey(key))
        {
            this._fonts[key] = font;
        }
        else
        {
            this._fonts.Add(key, font);
        }
    }

    /// <summary>
    /// On a missing key this returns the single shared default instance. SimpleFontStyle is a
    /// class, so a change made through the returned object alters the fallback for every missing
    /// key.
    /// </summary>
    public SimpleFontStyle GetFontStyleOrDefault(string key)
    {
        return GetOrDefault<SimpleFontStyle>(this._fontSyles, this._defaultFontData, key);
    }

    public void SetOrUpdateFontStyle(string key, SimpleFontStyle fontStyle)
    {
        SetOrUpdate<SimpleFontStyle>(this._fontSyles, key, fontStyle);
    }

    /// <summary>
    /// ColorBlock is a struct, so callers get a copy of the fallback and cannot change it.
    /// </summary>
    public ColorBlock GetColorBlockOrDefault(string key)
    {
        return GetOrDefault<ColorBlock>(this._colorBlocks, this._defaultColorBlock, key);
    }

    public void SetOrUpdateColorBlock(string key, ColorBlock colorBlock)
    {
        SetOrUpdate<ColorBlock>(this._colorBlocks, key, colorBlock);
    }

    /// <summary>
    /// TryGetValue picks the result. For example, key "Title" missing from _colors returns
    /// _defaultColor, which is black unless SetDefaultColor changed it.
    /// </summary>
    private T GetOrDefault<T>(SerializableDictionaryBase<string, T> dictionary, T defaultValue, string key)
    {
        T value;
        if (dictionary.TryGetValue(key, out value))
        {
            return value;
        }

        return defaultValue;
    }

    /// <summary>
    /// Writes through the indexer when the key exists, so repeated calls with the same key replace
    /// the value and never throw.
    /// </summary>
    private void SetOrUpdate<T>(SerializableDictionaryBase<string, T> dictionary, string key, T value)
    {
        if (dictionary.ContainsKey(key))
        {
            dictionary[key] = value;
        }
        else
        {
            dictionary.Add(key, value);
        }
    }

    /// <summary>
    /// Colour and ColorBlock results come back boxed as object. An unlisted type returns null,
    /// which ResourceBinding then passes to its endpoint.
    /// </summary>
    public object GetOrDefault(ResourceDictionaryType resourceType, string key)
    {
        switch (resourceType)
        {
            case ResourceDictionaryType.Color:
                return GetColorOrDefault(key);
            case ResourceDictionaryType.ColorBlock:
                return GetColorBlockOrDefault(key);
            case ResourceDictionaryType.Font:
                return GetFontOrDefault(key);
            case ResourceDictionaryType.FontData:
                return GetFontStyleOrDefault(key);
            default:
                return null;
        }
    }

    /// <summary>
    /// Returns the dictionaries' live key collections, which reflect later additions. An unlisted
    /// type gets a new empty list, so Contains is always false for it.
    /// </summary>
    public ICollection<string> GetKeys(ResourceDictionaryType resourceType)
    {
        switch (resourceType)
        {
            case ResourceDictionaryType.Color:
                return this._colors.Keys;
            case ResourceDictionaryType.ColorBlock:
                return this._colorBlocks.Keys;
            case ResourceDictionaryType.Font:
                return this._fonts.Keys;
            case ResourceDictionaryType.FontData:
                return this._fontSyles.Keys;
            default:
                return new List<string>();
        }
    }
}

/// <summary>
/// Closed non-generic subclasses give Unity a concrete [Serializable] type to store for each value
/// type.
/// </summary>
[Serializable]
public class ColorsDictionary : SerializableDictionaryBase<string, Color>
{
}

[Serializable]
public class FontsDictionary : SerializableDictionaryBase<string, Font>
{
}

[Serializable]
public class ColorBlocksDictionary : SerializableDictionaryBase<string, ColorBlock>
{
}

[Serializable]
public class FontDataDictionary : SerializableDictionaryBase<string,SimpleFontStyle>
{ }

/// <summary>
/// Wraps a FontData and a colour. It is the only resource here that implements IApplyResource, so
/// ResourceBinding copies it onto a Text component instead of handing it to the endpoint.
/// </summary>
[Serializable]
public class SimpleFontStyle:IApplyResource
{
    [SerializeField]
    private FontData m_FontData = FontData.defaultFontData;
    [SerializeField]
    private Color m_Color = Color.black;

    /// <summary>
    /// Stores the given FontData reference, so later edits through the properties below change that
    /// same object.
    /// </summary>
    public void SetFontData(FontData fontData)
    {
        this.m_FontData = fontData;
    }

    /// <summary>
    /// Every property except Color reads and writes straight through to m_FontData.
    /// </summary>
    public Font Font
    {
        get
        {
            return this.m_FontData.font;
        }
        set
        {
            this.m_FontData.font = value;
        }
    }

    public bool SupportRichText
    {
        get
        {
            return this.m_FontData.richText;
        }
        set
        {
            this.m_FontData.richText = value;
        }
    }

    public bool ResizeTextForBestFit
    {
        get
        {
            return this.m_FontData.bestFit;
        }
        set
        {
            this.m_FontData.bestFit = value;
        }
    }

    public int ResizeTextMinSize
    {
        get
        {
            return this.m_FontData.minSize;
        }
        set
        {
            this.m_FontData.minSize = value;
        }
    }

    public int ResizeTextMaxSize
    {
        get
        {
            return this.m_FontData.maxSize;
        }
        set
        {
            this.m_FontData.maxSize = value;
        }
    }

    public TextAnchor Alignment
    {
        get
        {
            return this.m_FontData.alignment;
        }
        set
        {
            this.m_FontData.alignment = value;
        }
    }

    public bool AlignByGeometry
    {
        get
        {
            return this.m_FontData.alignByGeometry;
        }
        set
        {
            this.m_FontData.alignByGeometry = value;
        }
    }

    public int FontSize
    {
        get
        {
            return this.m_FontData.fontSize;
        }
        set
        {
            this.m_FontData.fontSize = value;
        }
    }

    public HorizontalWrapMode HorizontalOverflow
    {
        get
        {
            return this.m_FontData.horizontalOverflow;
        }
        set
        {
            this.m_FontData.horizontalOverflow = value;
        }
    }

    public VerticalWrapMode VerticalOverflow
    {
        get
        {
            return this.m_FontData.verticalOverflow;
        }
        set
        {
            this.m_FontData.verticalOverflow = value;
        }
    }

    public float LineSpacing
    {
        get
        {
            return this.m_FontData.lineSpacing;
        }
        set
        {
            this.m_FontData.lineSpacing = value;
        }
    }

    public FontStyle FontStyle
    {
        get
        {
            return this.m_FontData.fontStyle;
        }
        set
        {
            this.m_FontData.fontStyle = value;
        }
    }

    public Color Color
    {
        get
        {
            return this.m_Color;
        }
        set
        {
            this.m_Color = value;
        }
    }

    /// <summary>
    /// Does nothing if target is null or has no Text component. Otherwise it copies all settings,
    /// including the colour, in one pass.
    /// </summary>
    public void Apply(GameObject target)
    {
        if (target != null)
        {
            Text component = target.GetComponent<Text>();
            if (component != null)
            {
                component.font = Font;
                component.fontSize = FontSize;
                component.fontStyle = FontStyle;
                component.resizeTextForBestFit = ResizeTextForBestFit;
                component.resizeTextMinSize = ResizeTextMinSize;
                component.resizeTextMaxSize = ResizeTextMaxSize;
                component.alignment = Alignment;
                component.alignByGeometry = AlignByGeometry;
                component.supportRichText = SupportRichText;
                component.horizontalOverflow = HorizontalOverflow;
                component.verticalOverflow = VerticalOverflow;
                component.lineSpacing = LineSpacing;
                component.color = Color;
            }
        }
    }
}
