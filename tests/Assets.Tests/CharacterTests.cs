/*
 * Exercises character creation, the saved-character list, the merchant and point spending through
 * the shared Game fixture. OpenList and Row find a character's row by a predicate, Until waits for
 * a top-level screen with no dialog, and Select picks a character again through its row, so each
 * test can hand the library back with the character it found. Restoring snapshots every file in
 * the Characters folder, runs steps that end on the library, rewrites the folder byte for byte,
 * reloads the characters and then selects the earlier one. Create walks every creation screen and
 * ends on the library with the new character selected. Reloaded reads a character back from
 * persistence to check what was saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Signals;
using Assets.ViewModels;
using Assets.ViewModels.AdventureRunner;
using Assets.ViewModels.CharacterCreation;
using Assets.ViewModels.Dialogs;
using Assets.ViewModels.ExistingCharacters;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Systems.CharacterCreator;
using NortaTec.Core.Services;
using Xunit;

namespace Assets.Tests
{
    /// <summary>
    /// Character creation, the character list, the merchant and spending points, played from the library
    /// as a player does. Every test leaves the character that was selected before it selected again.
    /// </summary>
    [Collection("Game")]
    public class CharacterTests
    {
        readonly Game m_game;

        public CharacterTests(Game game)
        {
            m_game = game;
        }

        object Top
        {
            // The top-level view, read through Do; callers cast it.
            get { return m_game.Do(() => m_game.App.TopLevelView); }
        }

        /// <summary>
        /// Waits until the "view" slot holds a T, then returns it cast. Until&lt;T&gt; waits on the
        /// top-level view instead.
        /// </summary>
        T View<T>() where T : class
        {
            m_game.Until(() => m_game.View("view") is T);
            return (T)m_game.View("view");
        }

        Guid Selected
        {
            // The library's selected character's guid. The cast throws when the library is not on
            // top, and a null SelectedCharacter throws as well.
            get { return m_game.Do(() => ((ChooseAdventureViewModel)m_game.App.TopLevelView).SelectedCharacter.Guid); }
        }

        /// <summary>
        /// Opens the character list from the library.
        /// </summary>
        ExistingCharactersViewModel OpenList()
        {
            m_game.Run("ShowCharacterSelect");
            // Waits for the list to be on top with no dialog before the cast.
            Until<ExistingCharactersViewModel>();
            return (ExistingCharactersViewModel)Top;
        }

        /// <summary>
        /// The path of the list's row of a character.
        /// </summary>
        string Row(Func<Character, bool> which)
        {
            var list = (ExistingCharactersViewModel)Top;
            // Builds a path such as "AvailableCharacters[2]." for the caller to append a command
            // name to. FindIndex gives -1 when no row matches.
            return "AvailableCharacters[" + m_game.Do(() => list.AvailableCharacters.ToList().FindIndex(r => which(r.Data))) + "].";
        }

        /// <summary>
        /// Selects a character again through the list's "Choose A New Adventure", ending on the library.
        /// </summary>
        void Select(Guid guid)
        {
            OpenList();
            m_game.Run(Row(c => c.Guid == guid) + "StartNewAdventure");
            Until<ChooseAdventureViewModel>();
            // Confirms the library now has that character selected.
            Assert.Equal(guid, Selected);
        }

        void Until<T>()
        {
            // Waits until a T is the top-level view and no dialog covers it.
            m_game.Until(() => m_game.App.TopLevelView is T && m_game.View("dialog") == null);
        }

        /// <summary>
        /// Runs steps that end on the library, then puts the saved characters back as they were and
        /// selects the character that was selected before.
        /// </summary>
        void Restoring(Action steps)
        {
            // The selection is recorded first, because steps may delete or change the selected
            // character.
            var before = Selected;
            var folder = Path.Combine(m_game.DataFolder, "Characters");
            // A snapshot of each file directly in the folder, keyed by full path. Subfolders are
            // not included.
            var files = Directory.GetFiles(folder).ToDictionary(f => f, File.ReadAllBytes);
            try
            {
                steps();
            }
            finally
            {
                // Runs even when steps throw, so the disk is always put back. The characters are
                // then reloaded so the game's list matches the files.
                m_game.Do(() =>
                {
                    // Every current file is deleted first, so files made by steps do not survive,
                    // and then the snapshot is written back.
                    foreach (var file in Directory.GetFiles(folder))
                        File.Delete(file);
                    foreach (var file in files)
                        File.WriteAllBytes(file.Key, file.Value);
                    Provider.Get<ICharacterManager>().ReloadAllCharacters();
                });
            }
            // Reached only when steps finished normally; after a failure the exception leaves once
            // the folder is restored.
            Select(before);
        }

        Character Reloaded(Guid guid)
        {
            // Loads all saved characters from persistence and returns the one with this guid.
            // Single throws when there is no match or more than one.
            return m_game.Do(() => Provider.Get<IDataPersistanceSystem>().LoadAllCharacters().Single(c => c.Guid == guid));
        }

        /// <summary>
        /// Every step of the creation: dice, assigning by select, drag and auto-assign, a kindred chosen on its
        /// lore screen, the adds, and the final steps. Ends on the library with the new character selected.
        /// </summary>
        Character Create(string name)
        {
            OpenList();
            m_game.Run("CreateCharacter");
            View<CreationInfoViewModel>();
            m_game.Run("GoForward");
            var roll = View<RollForPrimeAttributesViewModel>();
            // The first roll's dice are thrown, and its Results stay null until they land.
            m_game.Run("Rolls[0].RollDice");
            m_game.Until(() => roll.Rolls[0].Results != null);
            // While an extra roll is allowed, each one must add dice to the first roll's results,
            // measured against the count taken just before it.
            while (m_game.Do(() => roll.AllowAroRoll))
            {
                var count = m_game.Do(() => roll.Rolls[0].Results.DieResults.Count);
                m_game.Run("RollAroDice");
                m_game.Until(() => roll.Rolls[0].Results.DieResults.Count > count);
            }
            // AutoRoll fills the remaining rolls, and after it all of them must be complete.
            m_game.Run("AutoRoll");
            Assert.True(m_game.Do(() => roll.AllRollsComplete));
            // The sum of all roll totals; the assigned attributes must add up to it.
            var rolled = m_game.Do(() => roll.Rolls.Sum(r => r.Results.TotalCount));
            m_game.Run("GoForward");

            var assign = View<AssignPrimeAttributesViewModel>();
            // The first available value is assigned to the first attribute by select.
            m_game.Run("AvailableValues[0].Select");
            m_game.Run("AssignAttributes[0].AssignTo");
            // A drag of the value from Strength onto Constitution, as the widgets report it.
            m_game.Do(() => ViewSignals.DragStarted.Dispatch(null));
            // While the drag is running, auto-assign is not offered.
            Assert.False(m_game.Do(() => assign.CanAutoAssign));
            // The first slot's value is transferred to the second, then AssignToAndClear runs on
            // the first, before the drag ends.
            m_game.Do(() => assign.AssignAttributes[1].TransferAssignedAttribute(assign.AssignAttributes[0].CurrentValue));
            m_game.Run("AssignAttributes[0].AssignToAndClear");
            m_game.Do(() => ViewSignals.DragEnded.Dispatch(null));
            // Auto-assign places what is left. After it the screen can continue, and the assigned
            // total equals the rolled total, so the drag lost or doubled nothing.
            m_game.Run("AutoAssign");
            Assert.True(m_game.Do(() => assign.CanContinue));
            Assert.Equal(rolled, m_game.Do(() => assign.AssignAttributes.Sum(a => a.CurrentValue)));
            // Strength as assigned; the adds screen must show it doubled.
            var strength = m_game.Do(() => assign.AssignAttributes.Single(a => a.Key == "STR").CurrentValue);
            m_game.Run("GoForward");

            var races = View<ChooseRaceViewModel>();
            // Opens the Dwarf's lore screen, and going forward from it leads to the adds.
            m_game.Run("Races[" + m_game.Do(() => races.Races.FindIndex(r => r.Data.Name == "Dwarf")) + "].ShowLore");
            Assert.Equal("About Dwarves", View<AboutKindredViewModel>().Title);
            m_game.Run("GoForward");
            var adds = View<CalculateAddsViewModel>();
            var values = m_game.Do(() => adds.Attributes.ToDictionary(a => a.Key, a => a.Value));
            Assert.Equal(2 * strength, values["STR"]);
            // Adds are the sum, over the adds attributes, of each value above AddsOverValue, never
            // below zero. With a threshold t, values t+8, t and t-3 give 8 + 0 + 0 = 8.
            var expected = AdventureObject.AddsAttributeKeys.Sum(k => Math.Max(0f, values[k] - AdventureObject.AddsOverValue));
            Assert.Equal("Combat Adds = " + expected, m_game.Do(() => adds.AddsText));
            m_game.Run("GoForward");

            var final = View<FinalStepsViewModel>();
            // The final buttons stay hidden until a name is entered.
            Assert.False(m_game.Do(() => final.ShowFinalButtons));
            m_game.Run("NextImage");
            m_game.Run("PreviousImage");
            // ReRoll asks first, and No declines it.
            m_game.Run("ReRoll");
            m_game.Run("NoCommand");
            m_game.Run("Character.Name = " + name);
            Assert.True(m_game.Do(() => final.ShowFinalButtons));
            // PlayAdventure ends creation on the library; the created character is read from the
            // final screen.
            m_game.Run("PlayAdventure");
            Until<ChooseAdventureViewModel>();
            return m_game.Do(() => final.Character);
        }

        [Fact]
        public void ACharacterIsCreatedAndSaved()
        {
            // The selection is kept, because creation selects the new character.
            var before = Selected;

            var character = Create("Ayla");

            Assert.Equal(character.Guid, Selected);
            // Reloaded from disk, to show the chosen kindred was saved.
            Assert.Equal("Dwarf", Reloaded(character.Guid).Race.Name);
            Select(before);
        }

        [Fact]
        public void ACharacterIsDeletedAfterYes()
        {
            var before = Selected;
            var character = Create("Doomed");

            var list = OpenList();
            // The first Delete is answered No, and the row is still found for the second Delete,
            // which is answered Yes.
            m_game.Run(Row(c => c.Guid == character.Guid) + "Delete");
            m_game.Run("NoCommand");
            m_game.Run(Row(c => c.Guid == character.Guid) + "Delete");
            m_game.Run("YesCommand");

            Assert.DoesNotContain(m_game.Do(() => list.AvailableCharacters.ToList()), r => r.Data.Guid == character.Guid);
            // The saved file, named after the guid with ".lua" in Characters, must be gone too.
            Assert.False(File.Exists(Path.Combine(m_game.DataFolder, "Characters", character.Guid + ".lua")));
            m_game.Run("Header.BackCommand");
            Until<ChooseAdventureViewModel>();
            Select(before);
        }

        [Fact]
        public void ResetCharactersAreListedAtOnceAndASaveBringsNoOldOneBack()
        {
            var before = Selected;
            var created = Create("Forgotten");
            m_game.Run("ShowSetting");
            m_game.Run("AdvancedSettings");
            // The reset runs from the advanced settings; Back and Header.Back then return to the
            // library.
            m_game.Run("ResetAllCharacters");
            m_game.Run("Back");
            m_game.Run("Header.BackCommand");
            Until<ChooseAdventureViewModel>();

            // Guids of the characters on disk after the reset, sorted for comparison; the selected
            // one must be among them.
            var files = m_game.Do(() => Provider.Get<IDataPersistanceSystem>().LoadAllCharacters().Select(c => c.Guid).OrderBy(g => g).ToList());
            Assert.Contains(Selected, files);
            var list = OpenList();
            // The list must show exactly the saved set at once, without a reload.
            Assert.Equal(files, m_game.Do(() => list.AvailableCharacters.Select(r => r.Data.Guid).OrderBy(g => g).ToList()));
            // Out of an adventure, going back from a character's details saves it.
            m_game.Run("AvailableCharacters[0].ShowDetails");
            Until<OutOfAdventureCharacterDetailsViewModel>();
            m_game.Run("Header.BackCommand");
            Until<ExistingCharactersViewModel>();
            // The character created before the reset must not be written back by that save.
            Assert.DoesNotContain(m_game.Do(() => Provider.Get<IDataPersistanceSystem>().LoadAllCharacters()), c => c.Guid == created.Guid);

            // The title's default characters come back at the next start; the test restores them as it does.
            m_game.Do(() =>
            {
                // The default characters are copied again from the title's cache path, and then
                // the manager reloads them.
                Provider.Get<IDataPersistanceSystem>().VerifyIpDefaultCharacters(Provider.Get<ICacheManager>().GetIpDataCachePath(ApplicationViewModel.IpId, AssetType.DefaultCharacter));
                Provider.Get<ICharacterManager>().ReloadAllCharacters();
            });
            m_game.Run("Header.BackCommand");
            Until<ChooseAdventureViewModel>();
            Select(before);
        }

        [Fact]
        public void TheMerchantSellsWhenTheGoldSufficesAndBuysBack()
        {
            OpenList();
            // Brenna's guid; Single needs exactly one character with that name.
            var brenna = m_game.Do(() => ((ExistingCharactersViewModel)m_game.App.TopLevelView).AvailableCharacters.Single(r => r.Data.Name == "Brenna").Data.Guid);
            m_game.Run(Row(c => c.Guid == brenna) + "ShowDetails");
            Until<OutOfAdventureCharacterDetailsViewModel>();
            m_game.Run("ShowInventory");
            Until<OutOfAdventureCharacterInventoryViewModel>();
            m_game.Run("GotoMerchant");
            Until<MerchantViewModel>();
            var merchant = (MerchantViewModel)Top;
            var gold = m_game.Do(() => merchant.CurrentGold);
            // Each merchant item's price is its GPV rounded up to whole gold, e.g. 2.1 gives 3.
            var items = m_game.Do(() => merchant.MerchantsItems.Select(i => (int)Math.Ceiling(i.Item.GetAttributeValueOrZero("GPV"))).ToList());

            // Buying the first item that costs more than the gold on hand opens a "Too Poor!"
            // dialog.
            m_game.Run("MerchantsItems[" + items.FindIndex(cost => cost > gold) + "].CommandList[0]");
            Assert.Equal("Too Poor!", ((OkDialogViewModel)m_game.View("dialog")).Title);
            m_game.Run("OkCommand");
            // The index of the first item at the lowest price.
            var cheapest = items.IndexOf(items.Min());
            m_game.Run("MerchantsItems[" + cheapest + "].CommandList[0]");

            // The bought item is the last in the character's list, and the gold drops by exactly
            // its price.
            var bought = m_game.Do(() => merchant.CharactersItems.Last().Item);
            Assert.Equal(gold - items[cheapest], m_game.Do(() => merchant.CurrentGold));
            // The purchase is saved at once: the reloaded character holds an item of that name.
            Assert.Contains(Reloaded(brenna).Items, i => i.Name == bought.Name);
            // Selling the last item back removes it and returns some gold, so the total ends above
            // what was left after buying.
            m_game.Run("CharactersItems[" + m_game.Do(() => merchant.CharactersItems.Count - 1) + "].CommandList[0]");
            Assert.DoesNotContain(m_game.Do(() => merchant.CharactersItems.ToList()), i => i.Item == bought);
            Assert.True(m_game.Do(() => merchant.CurrentGold) > gold - items[cheapest]);
            // The merchant's gold must equal the QTY of the saved Gold item, cast to int.
            Assert.Equal(m_game.Do(() => merchant.CurrentGold), (int)Reloaded(brenna).Items.Single(i => i.Name == "Gold").GetAttributeValueOrZero("QTY"));

            // Leaves the merchant, inventory, details and list in turn.
            m_game.Run("GoBack");
            m_game.Run("Header.BackCommand");
            m_game.Run("Header.BackCommand");
            m_game.Run("Header.BackCommand");
            Until<ChooseAdventureViewModel>();
        }

        [Fact]
        public void TheMerchantGivesChangeForACoinWorthMoreThanTheItem()
        {
            Restoring(() =>
            {
                OpenList();
                var brenna = m_game.Do(() => ((ExistingCharactersViewModel)Top).AvailableCharacters.Single(r => r.Data.Name == "Brenna").Data);
                // Her only coins: three worth ten gold each.
                m_game.Do(() =>
                {
                    // Changes the in-memory character's single COIN item; Single throws unless
                    // there is exactly one.
                    var coins = brenna.Items.Single(i => i.HasAttribute("COIN"));
                    coins.Name = "Platinum";
                    coins.SetAttribute("GPV", 10f);
                    coins.SetAttribute("QTY", 3f);
                });
                // The row is matched by reference to the same object changed above.
                m_game.Run(Row(c => c == brenna) + "ShowDetails");
                Until<OutOfAdventureCharacterDetailsViewModel>();
                m_game.Run("ShowInventory");
                Until<OutOfAdventureCharacterInventoryViewModel>();
                m_game.Run("GotoMerchant");
                Until<MerchantViewModel>();
                var merchant = (MerchantViewModel)Top;
                var items = m_game.Do(() => merchant.MerchantsItems.Select(i => (int)Math.Ceiling(i.Item.GetAttributeValueOrZero("GPV"))).ToList());
                var cheapest = items.IndexOf(items.Min());
                // The cheapest price must be below one coin's 10, so change is owed.
                Assert.True(items[cheapest] < 10);

                m_game.Run("MerchantsItems[" + cheapest + "].CommandList[0]");
                // Paying from three 10-gold coins leaves 30 minus the price, change included, e.g.
                // a price of 4 leaves 26.
                Assert.Equal(30 - items[cheapest], m_game.Do(() => merchant.CurrentGold));

                m_game.Run("GoBack");
                m_game.Run("Header.BackCommand");
                m_game.Run("Header.BackCommand");
                m_game.Run("Header.BackCommand");
                Until<ChooseAdventureViewModel>();
            });
        }

        [Fact]
        public void WithNoCharacterLeftAnAdventureIsClickedWithoutError()
        {
            Restoring(() =>
            {
                OpenList();
                // Row 0 is deleted with Yes until the list is empty; Restoring puts the files back
                // afterwards.
                while (m_game.Do(() => ((ExistingCharactersViewModel)Top).AvailableCharacters.Count) > 0)
                {
                    m_game.Run("AvailableCharacters[0].Delete");
                    m_game.Run("YesCommand");
                }
                m_game.Run("Header.BackCommand");
                Until<ChooseAdventureViewModel>();
                // With no characters left, the library selects none.
                Assert.Null(m_game.Do(() => ((ChooseAdventureViewModel)Top).SelectedCharacter));
                // Selecting a catalog row must run through without an error.
                m_game.Run("AdventureCatalogs[0].Select");
            });
        }

        [Fact]
        public void AKindredOrTypeThatOnlyLowersAnAttributeListsItAsADisadvantage()
        {
            var character = m_game.Do(() => ((ChooseAdventureViewModel)Top).SelectedCharacter);
            // A single additive modifier that lowers CHR by 2 and raises nothing.
            var modifiers = new Dictionary<string, List<AdventureModifier>> { { "CHR", new List<AdventureModifier> { new AdventureModifier { Amount = -2, Mode = ModifierMode.Additive } } } };
            // Both lore screens are built directly, without opening them, and their callbacks do
            // nothing.
            var engine = m_game.Do(() => new CharacterCreationEngine(Provider.Get<IDataPersistanceSystem>()));
            var kindred = m_game.Do(() => new AboutKindredViewModel(new CharacterRace { Name = "Goblin", PluralName = "Goblins", Modifiers = modifiers }, character, engine, r => { }, null));
            var type = m_game.Do(() => new AboutTypeViewModel(new CharacterType { Name = "Thief", PluralName = "Thieves", Modifiers = modifiers }, character, engine, t => { }, null));

            // Each screen must list charisma's description as its single disadvantage.
            var charisma = AdventureObject.AttributeDefinitions["CHR"].Description;
            Assert.Equal(new[] { charisma }, kindred.Disadvantages.Select(d => d.Title));
            Assert.Equal(new[] { charisma }, type.Disadvantages.Select(d => d.Title));
        }

        [Fact]
        public void LevelPointsAreSpentOnAnAttributeAndSaved()
        {
            OpenList();
            var brenna = m_game.Do(() => ((ExistingCharactersViewModel)m_game.App.TopLevelView).AvailableCharacters.Single(r => r.Data.Name == "Brenna").Data.Guid);
            m_game.Run(Row(c => c.Guid == brenna) + "SpendCharacterAdventurePoints");
            Until<SpendCharacterAdventurePointsViewModel>();
            var spend = (SpendCharacterAdventurePointsViewModel)Top;
            // Level points and the first stat block's value before spending.
            var points = m_game.Do(() => spend.CurrentLvlPtsValue);
            var strength = m_game.Do(() => spend.StatBlocks1[0].CurrentStatValue);

            // Two adds and one subtract leave one point placed.
            m_game.Run("StatBlocks1[0].AddStat");
            m_game.Run("StatBlocks1[0].AddStat");
            m_game.Run("StatBlocks1[0].SubtractStat");
            Assert.Equal(points - 1, m_game.Do(() => spend.CurrentLvlPtsValue));
            // Going back with unsaved changes asks Yes/No, and No stays on the screen.
            m_game.Run("Header.BackCommand");
            Assert.IsType<AdventureFrameYesNoDialogViewModel>(m_game.View("dialog"));
            m_game.Run("NoCommand");
            // SpendPoints asks for confirmation, and SpendPointsExecuted applies it.
            m_game.Run("SpendPoints");
            Assert.True(m_game.Do(() => spend.ConfirmSpendPoints));
            m_game.Run("SpendPointsExecuted");

            // Reloaded from disk: STR must be up by one and LVLPTS down by one, so the asserts
            // take the first stat block to be STR.
            var saved = Reloaded(brenna);
            Assert.Equal(strength + 1, saved.GetAttributeValueOrZero("STR"));
            Assert.Equal(points - 1, saved.GetAttributeValueOrZero("LVLPTS"));
            m_game.Run("Header.BackCommand");
            Until<ExistingCharactersViewModel>();
            m_game.Run("Header.BackCommand");
            Until<ChooseAdventureViewModel>();
        }
    }
}
