/*
 * Names the four top-level views: adventure choice, character creation, character menu and the
 * adventure itself.
 */
namespace NortaTec.Adventures.Enums
{
    public enum TopLevelViews
    {
        ChooseAdventure,
        CharacterCreation,
        CharacterMenu,
        Adventure
    }
}
