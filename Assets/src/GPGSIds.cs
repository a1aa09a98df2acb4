/// <summary>
/// Shared string constants for the game's achievements, so every caller passes the same value for
/// an achievement instead of retyping the literal.
/// </summary>
public static class GPGSIds
{
	public const string achievement_leveling_up = "ACHIEVEMENT_ID_LEVELING_UP";
	public const string achievement_create_a_character = "ACHIEVEMENT_ID_CREATE_A_CHARACTER";
	public const string achievement_goblin_slayer = "ACHIEVEMENT_ID_GOBLIN_SLAYER";
	public const string achievement_play_first_adventure = "ACHIEVEMENT_ID_PLAY_FIRST_ADVENTURE";
	public const string achievement_i_have_a_weapon = "ACHIEVEMENT_ID_I_HAVE_A_WEAPON";
}
