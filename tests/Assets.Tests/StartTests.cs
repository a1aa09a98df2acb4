using System.IO;
using Assets.ViewModels;
using Xunit;

namespace Assets.Tests
{
    [Collection("Game")]
    public class StartTests
    {
        readonly Game m_game;

        public StartTests(Game game)
        {
            m_game = game;
        }

        [Fact]
        public void FirstStartCopiesTheDefaultCharactersAndShowsTheLibrary()
        {
            var library = (ChooseAdventureViewModel)m_game.App.TopLevelView;

            Assert.NotEmpty(library.AdventureCatalogs);
            Assert.NotNull(library.SelectedCharacter);
            Assert.NotEmpty(Directory.GetFiles(Path.Combine(m_game.DataFolder, "Characters"), "*.lua"));
        }
    }
}
