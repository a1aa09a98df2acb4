namespace Assets.ViewModels
{
    /// <summary>
    /// Keys of the top-level views, as sent through NavigationSignals.SetTopLevelView
    /// (same values as NortaTec.Adventures.Enums.TopLevelViews).
    /// </summary>
    public static class NavigationViewNames
    {
        public const int ChooseAdventure = 0;
        public const int CreateCharacter = 1;
        public const int ChooseExistingCharacter = 2;
        public const int AdventureRunner = 3;
    }
}
