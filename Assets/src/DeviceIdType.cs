/// <summary>
/// The kind of device id the player signs in with; kept in PlayerPrefs.
/// </summary>
public enum DeviceIdType
{
    None = 0,
    Custom = 1,
    Android = 2,
    iOS = 3
}
