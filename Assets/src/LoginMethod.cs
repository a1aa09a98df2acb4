/// <summary>
/// How the player last signed in; kept in PlayerPrefs as an int, so the values must not change.
/// </summary>
public enum LoginMethod
{
    None = 0,
    Guest = 1,
    Google = 2,
    Facebook = 3,
    GameCenter = 4,
    NortaTec = 5
}
