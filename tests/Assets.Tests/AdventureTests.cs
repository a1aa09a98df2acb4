/*
 * Plays the sample adventure through the shared Game fixture. Library rows, choice buttons and
 * commands are found by their display text and then addressed by index in Run paths. Start picks
 * the catalog row, checks the details button's label and enters the first room. Choose waits for a
 * choice to appear before pressing it, and PressUntilClosed keeps pressing a screen's command
 * while it comes and goes between dice rolls. LogIsCompleted and the log system show whether a
 * finished or abandoned run left its save as expected, and most tests end back on the library for
 * the next one.
 */
using System.IO;
using System.Linq;
using Assets.Signals;
using Assets.ViewModels;
using Assets.ViewModels.AdventureRunner;
using Assets.ViewModels.ChooseAdventure;
using Assets.ViewModels.Dialogs;
using NortaTec.Adventures.Data.AdventureLogs.Interfaces;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.Achievements;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Core.Services;
using SimpleBind.EventBinding;
using Xunit;

namespace Assets.Tests
{
    /// <summary>
    /// The sample adventure ("The Goblin Cellar") played from the library as a player does. The dice are
    /// the game's own; the paths are chosen so that their end does not hang on a roll.
    /// </summary>
    [Collection("Game")]
    public class AdventureTests
    {
        /// <summary>
        /// Adventure id; the completed log's file name is built as character guid, underscore, this
        /// id and ".lua".
        /// </summary>
        const string Sample = "SampleAdventure";
        readonly Game m_game;

        public AdventureTests(Game game)
        {
            m_game = game;
        }

        ChooseAdventureViewModel Library
        {
            // Casts the top-level view without checking, so it is valid only while the library is
            // showing.
            get { return (ChooseAdventureViewModel)m_game.App.TopLevelView; }
        }

        object View
        {
            // The content of the "view" slot, not cast, so callers test its type with is.
            get { return m_game.View("view"); }
        }

        /// <summary>
        /// Opens the sample's details from the library and presses its play button. play is the
        /// label the button must show: it differs between a new run and a paused one. Returns once
        /// the first room shows with no dialog open.
        /// </summary>
        void Start(string play)
        {
            var row = m_game.Do(() => Library.AdventureCatalogs.ToList().FindIndex(r => r.Data.Title == "The Goblin Cellar"));
            m_game.Run("AdventureCatalogs[" + row + "].Select");
            m_game.Until(() => View is AdventureDetailsViewModel);
            Assert.Equal(play, m_game.Do(() => ((AdventureDetailsViewModel)View).PlayCommand.Name));
            m_game.Run("PlayCommand");
            m_game.Until(() => View is AdventureRoomViewModel && m_game.View("dialog") == null);
        }

        string Description
        {
            // The room text, or an empty string when another screen fills the view, so Contains
            // checks fail instead of throwing.
            get { return m_game.Do(() => (View as AdventureRoomViewModel)?.Description ?? string.Empty); }
        }

        /// <summary>
        /// Waits until the room offers the named choice, because choices appear only after earlier
        /// screens close, then presses it by its list index.
        /// </summary>
        void Choose(string choice)
        {
            m_game.Until(() => View is AdventureRoomViewModel room && room.ChoiceCommands.Any(c => c.Name == choice));
            m_game.Run("ChoiceCommands[" + m_game.Do(() => ((AdventureRoomViewModel)View).ChoiceCommands.ToList().FindIndex(c => c.Name == choice)) + "]");
        }

        /// <summary>
        /// Presses the command shown (it is gone while the dice roll) until the screen has closed.
        /// </summary>
        void PressUntilClosed(string path, System.Func<bool> open)
        {
            // Loops while the screen is open. Each round waits until the command is back or the
            // screen has closed, and presses only if the screen is still open.
            while (m_game.Do(open))
            {
                m_game.Until(() => !open() || Command(path) != null);
                if (m_game.Do(open))
                    m_game.Run(path);
            }
        }

        /// <summary>
        /// Looks up a command by reflection. A path starting with "overlay." reads the overlay
        /// slot, any other path reads the view slot, and only the last dot-separated segment names
        /// the property, e.g. "overlay.ChoiceCommand" gives ChoiceCommand. Returns null when the
        /// slot is empty, the property is missing or its value is not a Command.
        /// </summary>
        Command Command(string path)
        {
            var owner = path.StartsWith("overlay.") ? m_game.View("overlay") : View;
            return owner?.GetType().GetProperty(path.Split('.').Last())?.GetValue(owner) as Command;
        }

        /// <summary>
        /// Waits for combat, then rolls attacks until the combat view is gone, whichever side wins.
        /// </summary>
        void Fight()
        {
            m_game.Until(() => View is CombatViewModel);
            PressUntilClosed("RollAttackCommand", () => View is CombatViewModel);
        }

        /// <summary>
        /// A run counts as completed when AdventureLogExists, called with true, reports no log for
        /// the character, yet the listing holds the file named guid, underscore, Sample and ".lua".
        /// </summary>
        bool LogIsCompleted()
        {
            var guid = m_game.Do(() => Library.SelectedCharacter.Guid.ToString());
            var logs = Provider.Get<IAdventureLogSystem>();
            return !logs.AdventureLogExists(Sample, guid, true) && logs.GetAdventureLogListing().Any(l => l.FileName == guid + "_" + Sample + ".lua");
        }

        [Fact]
        public void SurvivorPlaysTheSampleAdventureToDaylightAndIsSaved()
        {
            // AP before the run; after it, AP must be at least 20 higher.
            var ap = m_game.Do(() => Library.SelectedCharacter.GetAttributeValueOrZero("AP"));
            Start("Play Adventure");

            Choose("Search the rubble");
            // The door opens a saving roll in the overlay.
            Choose("Force the cellar door (L1 STR)");
            // Doubles keep the throw going ("Roll again!") until the last "Continue".
            PressUntilClosed("overlay.Command", () => m_game.View("overlay") is SavingRollViewModel);
            Choose("FIGHT!");
            Fight();
            Choose("Open the iron door");
            Choose("Open the chest");
            // Opening the chest shows item generation in the overlay, and its ChoiceCommand is
            // pressed until it closes.
            PressUntilClosed("overlay.ChoiceCommand", () => m_game.View("overlay") is ItemGenerationViewModel);

            // The spikes do not fit: the full inventory opens and the extra item is discarded.
            Choose("Take the iron spikes");
            m_game.Until(() => View is CharacterManageFullInventoryViewModel);
            // The first command of the first extra item is pressed, then answered with Yes, before
            // the room returns.
            m_game.Run("ExtraItemsToAcquire[0].CommandList[0]");
            m_game.Run("YesCommand");
            m_game.Until(() => View is AdventureRoomViewModel);

            // Without the lantern the tunnel's stumble group runs.
            m_game.Run("CharacterStats.ShowFullDetails");
            m_game.Run("ShowInventory");
            var lantern = m_game.Do(() => ((InAdventureCharacterInventoryViewModel)View).Inventory.ToList().FindIndex(i => i.Name == "Lantern"));
            m_game.Run("Inventory[" + lantern + "].CommandList[0]");
            m_game.Run("YesCommand");
            Assert.DoesNotContain(m_game.Do(() => ((InAdventureCharacterInventoryViewModel)View).Inventory.Select(i => i.Name).ToList()), n => n == "Lantern");
            // Two Backs: from the inventory to the details, then from the details to the room.
            m_game.Run("Header.BackCommand");
            m_game.Run("Header.BackCommand");

            Choose("Crawl into the tunnel");
            Choose("Feel your way along");
            Choose("Haggle with the troll");
            Choose("Step out into the daylight");
            // Stepping out ends the run and returns to the library.
            m_game.Until(() => m_game.App.TopLevelView is ChooseAdventureViewModel);

            // A finished run raises AP by at least 20, leaves a completed log and unlocks
            // GOBLIN_BANE.
            Assert.True(m_game.Do(() => Library.SelectedCharacter.GetAttributeValueOrZero("AP")) >= ap + 20);
            Assert.True(LogIsCompleted());
            Assert.Contains(Provider.Get<IAchievementSystem>().UserUnlockedAchievements(), a => a.Key == "GOBLIN_BANE");
        }

        [Fact]
        public void DeathInCombatShowsTheScoreScreenThenTheLibrary()
        {
            // The name is read before the run so the score screen can be matched against it.
            var name = m_game.Do(() => Library.SelectedCharacter.Name);
            Start("Play Adventure");

            // Waking the ogre leads to a fight that must end in a room saying the character has
            // fallen.
            Choose("Wake the ogre");
            Fight();
            Assert.Contains("has fallen", Description);
            Choose("The End");
            // The End makes the score screen the top-level view, and closing it leads to the
            // library.
            m_game.Until(() => m_game.App.TopLevelView is AdventureScoreViewModel);
            Assert.Equal(name, m_game.Do(() => ((AdventureScoreViewModel)m_game.App.TopLevelView).CharacterName));
            m_game.Run("CloseScoreScreen");

            m_game.Until(() => m_game.App.TopLevelView is ChooseAdventureViewModel);
            // A death also leaves a completed log.
            Assert.True(LogIsCompleted());
        }

        [Fact]
        public void AttributesModifiedInAnAdventureOfferThePointsAsTheyStandAndSpendThemOnce()
        {
            Start("Play Adventure");
            // The character of the running adventure, taken from the runner system.
            var character = m_game.Do(() => Provider.Get<IAdventureRunnerSystem>().CurrentAdventure.Character);
            m_game.Run("CharacterStats.ShowFullDetails");
            m_game.Run("ShowUpgradeAttributes");
            var modify = (ModifyAttributesViewModel)View;
            // Index of the first attribute at the lowest cost, e.g. costs 3, 2, 2 give 1.
            var cheapest = m_game.Do(() => modify.Attributes.ToList().FindIndex(a => a.Cost == modify.Attributes.Min(m => m.Cost)));
            var cost = m_game.Do(() => modify.Attributes[cheapest].Cost);
            // The screen is left after the cost is recorded, before the points are changed.
            m_game.Run("Header.BackCommand");

            // Points earned since the adventure began, as a saving roll awards them.
            m_game.Do(() => character.ModifyBaseAttribute("AP", cost));
            var points = m_game.Do(() => character.GetAttributeValueOrZero("AP"));
            m_game.Run("ShowUpgradeAttributes");
            // On reopening, the screen must offer AP as it stands now, including the points just
            // added.
            Assert.Equal(points, m_game.Do(() => modify.CurrentAP));
            // One increase is committed; after CommitAttributes and ResetView, CurrentAP must read
            // points minus cost.
            m_game.Run("Attributes[" + cheapest + "].IncreaseCommand");
            m_game.Run("CommitAttributes");
            m_game.Run("ResetView");
            Assert.Equal(points - cost, m_game.Do(() => modify.CurrentAP));
            m_game.Run("Header.BackCommand");
            // Leaving and reopening shows the spend counted once, neither repeated nor undone.
            m_game.Run("ShowUpgradeAttributes");
            Assert.Equal(points - cost, m_game.Do(() => modify.CurrentAP));

            // Back to the room, then abandon, to return to the library.
            m_game.Run("Header.BackCommand");
            m_game.Run("Header.BackCommand");
            m_game.Run("Options.AbandonAdventure");
            m_game.Run("YesCommand");
            m_game.Until(() => m_game.App.TopLevelView is ChooseAdventureViewModel);
        }

        [Fact]
        public void AnAdventureThatCannotBeDownloadedOrReadShowsTheErrorAndTheLibrary()
        {
            var character = m_game.Do(() => Library.SelectedCharacter);
            // Played as the details' Play button does, for an adventure the title's content does not hold,
            // then for one whose downloaded file is broken.
            var folder = Directory.CreateDirectory(Path.Combine(m_game.DataFolder, "IP_Data", ApplicationViewModel.IpId, "Adventures"));
            File.WriteAllText(Path.Combine(folder.FullName, "BrokenAdventure.lua"), "adventure{");
            // Each pair holds an adventure id and part of the error text its start must show: the
            // first id has no content, the second is the broken file.
            foreach (var failure in new[] { new[] { "LostAdventure", "Content not found" }, new[] { "BrokenAdventure", "Failed to load AdventureCacheAssetGroup" } })
            {
                // Dispatches the start signal directly, with the library's character.
                m_game.Do(() => NavigationSignals.StartNewAdventureAttemptByIpAndId.Dispatch(ApplicationViewModel.IpId, failure[0], character));

                m_game.Until(() => m_game.View("dialog") is OkDialogViewModel);
                Assert.Contains(failure[1], m_game.Do(() => ((OkDialogViewModel)m_game.View("dialog")).Text));
                // OK dismisses the error, and then the library must be on top with no dialog.
                m_game.Run("dialog.OkCommand");
                m_game.Until(() => m_game.App.TopLevelView is ChooseAdventureViewModel && m_game.View("dialog") == null);
            }
        }

        [Fact]
        public void TheStatsShowSmallAddsAddedAndFollowTheirChange()
        {
            var character = m_game.Do(() => Library.SelectedCharacter);
            var keys = new[] { "STR", "DEX", "LK" };
            // The current values are kept so they can be put back at the end.
            var old = m_game.Do(() => keys.ToDictionary(k => k, k => character.GetAttributeValueOrZero(k)));
            // Strength one over the adds threshold, dexterity and luck at it: one add.
            m_game.Do(() => { foreach (var k in keys) character.SetAttribute(k, AdventureObject.AddsOverValue + (k == "STR" ? 1 : 0)); });
            Start("Play Adventure");
            // The stats panel of the first room.
            var stats = m_game.Do(() => ((AdventureRoomViewModel)View).CharacterStats);
            var adds = m_game.Do(() => stats.Character.GetAttributeValueOrZero("ADDS"));
            // The damage text must end with " + " and the ADDS value the character holds.
            Assert.EndsWith(" + " + adds, m_game.Do(() => stats.DamageValue));

            // Raising STR two more above the threshold must raise the shown adds by 2 in the same
            // room, e.g. 1 becomes 3.
            m_game.Do(() => stats.Character.SetAttribute("STR", AdventureObject.AddsOverValue + 3));
            Assert.Equal((adds + 2).ToString(), m_game.Do(() => stats.AddsValue));

            // The original attribute values are put back before abandoning.
            m_game.Do(() => { foreach (var k in keys) character.SetAttribute(k, old[k]); });
            m_game.Run("Options.AbandonAdventure");
            m_game.Run("YesCommand");
            m_game.Until(() => m_game.App.TopLevelView is ChooseAdventureViewModel);
        }

        [Fact]
        public void TheFullInventoryOfACharacterCarryingNothingListsTheItemsToPickUp()
        {
            // Built without opening a screen: a freshly initialized character that carries
            // nothing, and one item to pick up.
            var spikes = new AdventureObject { Name = "Iron Spikes" };
            var closed = false;
            var full = m_game.Do(() =>
            {
                var bare = new Character { Name = "Bare", Race = new CharacterRace { Name = "Human" }, Type = new CharacterType { Name = "Warrior" } };
                bare.Initialize();
                // The close callback only records that it ran.
                return new CharacterManageFullInventoryViewModel(bare, new[] { spikes }, (s, r) => { closed = true; });
            });
            Assert.Empty(full.Inventory);
            // The single extra item must be the very spikes object passed in.
            Assert.Same(spikes, Assert.Single(full.ExtraItemsToAcquire).Item);

            // Discarding the only extra item (the Yes of its dialog) closes the screen.
            m_game.Do(() => ViewSignals.DiscardExtraItem.Dispatch(spikes));
            // closed, set by the callback, shows that the screen asked to close.
            Assert.True(closed);
        }

        [Fact]
        public void PausedAdventureContinuesInItsRoomAndCanBeAbandoned()
        {
            // Forcing the door and finishing the saving roll reaches a room that mentions the
            // goblin.
            Start("Play Adventure");
            Choose("Force the cellar door (L1 STR)");
            PressUntilClosed("overlay.Command", () => m_game.View("overlay") is SavingRollViewModel);
            m_game.Until(() => Description.Contains("goblin"));

            // Pausing returns to the library, and the details then offer "Continue Adventure"
            // instead of play.
            m_game.Run("Options.PauseAdventure");
            m_game.Until(() => m_game.App.TopLevelView is ChooseAdventureViewModel);
            Start("Continue Adventure");
            // Continuing brings back the same room.
            Assert.Contains("goblin", Description);

            m_game.Run("Options.AbandonAdventure");
            m_game.Run("YesCommand");
            m_game.Until(() => m_game.App.TopLevelView is ChooseAdventureViewModel);
            // After abandoning, no log for the character may remain.
            var guid = m_game.Do(() => Library.SelectedCharacter.Guid.ToString());
            Assert.False(Provider.Get<IAdventureLogSystem>().AdventureLogExists(Sample, guid, true));
        }
    }
}
