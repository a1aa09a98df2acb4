/// <summary>
/// Which of the ResourceDictionary's dictionaries a ResourceBinding reads.
/// </summary>
public enum ResourceDictionaryType
{
    Color,
    ColorBlock,
    Font,
    FontData
}
