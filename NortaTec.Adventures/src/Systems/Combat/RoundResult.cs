/*
 * Outcome of a combat round; each alias shares its value, so PlayersWin equals Won.
 */
namespace NortaTec.Adventures.Systems.Combat
{
    public enum RoundResult
    {
        Won,
        Lost,
        Tie,
        PlayersWin = Won,
        PlayerLost = Lost,
        Tied = Tie
    }
}
