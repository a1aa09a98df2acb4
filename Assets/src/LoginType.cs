/// <summary>
/// Whether a sign-in was started by the app at launch or by the player.
/// </summary>
public enum LoginType
{
    Auto,
    Manual
}
