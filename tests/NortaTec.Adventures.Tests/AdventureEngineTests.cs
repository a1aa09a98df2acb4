/*
 * Drives whole adventures through the real engine. Each test writes Lua appended to a fixed
 * header, loads it through the persistence system, starts it with the runner and steps it with
 * ProcessCurrentEvent, checking room changes, attribute gains, endings, combat rounds, item
 * generation, saving rolls and text expressions. The constructor registers the data loader,
 * persistence and user systems in the static Provider and initialises the AdventureEngine. The
 * tests then fetch the runner, combat system and item generator from Provider. Listeners on static
 * navigation and combat signals record top-level views, score screens and the current combat, and
 * Dispose detaches them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Systems.Combat;
using NortaTec.Adventures.Systems.Combat.Interfaces;
using NortaTec.Adventures.Systems.ItemGeneration;
using NortaTec.Adventures.Systems.User;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Core.Services;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NortaTec.Adventures.Tests
{
    public class AdventureEngineTests : IDisposable
    {
        /// <summary>
        /// Every adventure starts in the room whose Id is start, as the StartRoomId tag names.
        /// </summary>
        const string Header = @"
adventure{ Id = ""test"", Name = ""Test"", Tags = { StartRoomId = ""start"" } }
global{ Name = ""Global"" }
";

        readonly string m_root = Path.Combine(Path.GetTempPath(), "EngineTests" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Filled by the signal listeners below; tests compare them to see which screen an ending
        /// led to.
        /// </summary>
        readonly List<int> m_topLevelViews = new List<int>();
        readonly List<Dictionary<string, float>> m_scores = new List<Dictionary<string, float>>();
        CombatContext m_combat;

        public AdventureEngineTests()
        {
            var dataLoader = new FileSystemDataLoader { AllowPlainTextRetry = true };
            var config = new BaseDataPeristanceConfig { ApplicationVersion = "1", StreamingDataPath = Path.Combine(m_root, "S"), PersistantDataPath = Path.Combine(m_root, "P") };
            Provider.Register<IDataLoader>(dataLoader);
            Provider.Register<IDataPersistanceSystem>(new DataPersistanceSystem(config, dataLoader));
            Provider.Register<IUserSystem>(new UserSystem());
            // The user system is initialised before the engine, which comes last.
            Provider.Get<IUserSystem>().Initialize();
            new AdventureEngine().Initialize();

            NavigationSignals.SetTopLevelView.AddListener(TopLevelView);
            NavigationSignals.AdventureScoreScreen.AddListener(ScoreScreen);
            CombatSignals.BeginCombat.AddListener(BeginCombat);
        }

        public void Dispose()
        {
            // A test that leaves an adventure running disposes it here. The static listeners are
            // then removed so that a later test's signals do not reach this instance.
            var adventure = Provider.Get<IAdventureRunnerSystem>().CurrentAdventure;
            if (adventure != null)
                adventure.Dispose();
            NavigationSignals.SetTopLevelView.RemoveListener(TopLevelView);
            NavigationSignals.AdventureScoreScreen.RemoveListener(ScoreScreen);
            CombatSignals.BeginCombat.RemoveListener(BeginCombat);
            Directory.Delete(m_root, true);
        }

        void TopLevelView(int view) { m_topLevelViews.Add(view); }
        void ScoreScreen(Dictionary<string, float> score, IAdventureContext context) { m_scores.Add(score); }
        void BeginCombat(CombatContext context, ICombatSystem system) { m_combat = context; }

        /// <summary>
        /// The Lua is written to test.lua under the root, after the header; the returned context is
        /// the runner's current adventure.
        /// </summary>
        IAdventureContext Start(string lua, Character character)
        {
            Directory.CreateDirectory(m_root);
            var path = Path.Combine(m_root, "test.lua");
            File.WriteAllText(path, Header + lua);
            var adventure = Provider.Get<IDataPersistanceSystem>().LoadAdventure(path);

            var runner = Provider.Get<IAdventureRunnerSystem>();
            runner.StartNewAdventure(adventure, character);
            return runner.CurrentAdventure;
        }

        static Character NewCharacter(float con, float armour = 0)
        {
            var character = new Character { Guid = Guid.NewGuid(), Name = "Ayla" };
            // Armour is an equipped item whose HITS are the points it absorbs; items are set
            // before Initialize so that it counts.
            if (armour > 0)
            {
                var leather = new AdventureObject { Name = "Leather" };
                leather.SetAttribute("EQUIP", 1);
                leather.SetAttribute("EQUIPD", 1);
                leather.SetAttribute("HITS", armour);
                character.Items = new List<AdventureObject> { leather };
            }
            character.Attributes.Add("CON", new AdventureAttribute { Value = con });
            character.Attributes.Add("DEX", new AdventureAttribute { Value = 12 });
            character.Attributes.Add("INVBASESIZE", new AdventureAttribute { Value = 30 });
            character.Initialize();
            return character;
        }

        static RollResults Roll(int total)
        {
            // One die equal to the total.
            return new RollResults { TotalCount = total, DieResults = new List<int> { total } };
        }

        /// <summary>
        /// Plays the combat as the combat screen does, one pair of rolls (enemy, player) per round
        /// </summary>
        void Fight(params int[] rolls)
        {
            // Each round takes four ProcessCombat calls: one to reach the enemy roll, one after
            // setting it, one after setting the player roll, and one more to finish the round.
            // After the last pair of rolls the combat must be Completed, and the final call lets
            // the engine act on the outcome.
            var combatSystem = Provider.Get<ICombatSystem>();
            for (var i = 0; i < rolls.Length; i += 2)
            {
                combatSystem.ProcessCombat(m_combat);
                m_combat.CurrentRound.EnemyRollResults = Roll(rolls[i]);
                combatSystem.ProcessCombat(m_combat);
                m_combat.CurrentRound.PlayerRollResults = Roll(rolls[i + 1]);
                combatSystem.ProcessCombat(m_combat);
                combatSystem.ProcessCombat(m_combat);
            }
            Assert.Equal(CombatState.Completed, m_combat.CurrentState);
            combatSystem.ProcessCombat(m_combat);
        }

        [Fact]
        public void SurvivorEndsTheAdventureWithGainsSavedAndReturnsToTheLibrary()
        {
            var character = NewCharacter(10);
            // The Search choice chains through the permanent AP gain and the gotoRoom, which needs
            // no input, so one ProcessCurrentEvent ends in the end room.
            var context = Start(@"
room{ Id = ""start"", Name = ""Tunnel"", EventGroups = { Room = { Events = {
    choice{ Id = 1, Name = ""Search"", NextEventId = 2 },
    modifyAttribute{ Id = 2, Target = ""player"", Attribute = ""AP"", Amount = 10, IsPermanent = true, NextEventId = 3 },
    gotoRoom{ Id = 3, Name = ""Walk on"", RoomId = ""end"", InputRequired = false } } } } }
room{ Id = ""end"", Name = ""Daylight"", EventGroups = { Room = { Events = {
    choice{ Id = 1, Name = ""Finish"", NextEventId = 2 },
    completeAdventure{ Id = 2, Status = ""Success"" } } } } }
", character);

            context.ProcessCurrentEvent();
            Assert.Equal("end", context.CurrentRoom.Id);
            context.ProcessCurrentEvent();

            // A successful ending clears the runner, keeps the AP, clears the in-progress id and
            // returns to the library view once, with no score screen.
            Assert.Null(Provider.Get<IAdventureRunnerSystem>().CurrentAdventure);
            Assert.Equal(10, character.GetAttributeValueOrZero("AP"));
            Assert.Equal(string.Empty, character.InProgressAdventureStoreId);
            Assert.Equal(new[] { NavigationSignals.TopLevelViews.ChooseAdventure }, m_topLevelViews);
            Assert.Empty(m_scores);
        }

        /// <summary>
        /// The goblin has 5 CON, 1 die and 2 adds, and carries 20 AP as rewards; winning goes to
        /// event 2, dying to event 3.
        /// </summary>
        const string CombatRooms = @"
dMonster{ Name = ""Goblin"", PluralName = ""Goblins"", Attributes = { CON = { Value = 5 }, DICE = { Value = 1 }, ADDS = { Value = 2 } },
    Items = { { Name = ""Rewards"", Attributes = { AP = { Value = 20 } } } } }
room{ Id = ""start"", Name = ""Cave"", EventGroups = { Room = { Events = {
    combat{ Id = 1, Name = ""Fight"", SuccessEventId = 2, FailEventId = 3 },
    choice{ Id = 2, Name = ""Go on"", NextEventId = 1 },
    completeAdventure{ Id = 3, Status = ""Died"" } } } } }
";

        [Fact]
        public void CombatIsWonAfterALostRoundAndTheMonsterIsGone()
        {
            var character = NewCharacter(10);
            var context = Start(CombatRooms, character);

            context.ProcessCurrentEvent();
            // Round 1: the goblin's 5 plus 2 adds is 7 against the player's 5, costing 2 CON, 10
            // to 8. Round 2: 1 plus 2 is 3 against 9, enough to kill the 5 CON goblin; the 20 AP
            // reward is given and the monster leaves the room.
            Fight(5, 5, 1, 9);

            Assert.Equal(RoundResult.PlayerLost, m_combat.Rounds[0].Result);
            Assert.Equal(RoundResult.PlayersWin, m_combat.Rounds[1].Result);
            Assert.Equal(8, context.Character.GetAttributeValueOrZero("CON"));
            Assert.Equal(20, context.Character.GetAttributeValueOrZero("AP"));
            Assert.Equal(2, context.CurrentEvent.Id);
            Assert.Empty(context.CurrentRoom.Items.OfType<Monster>());
        }

        [Fact]
        public void CombatIsLostAndTheDeadHeroGetsTheScoreScreen()
        {
            var character = NewCharacter(3);
            var context = Start(CombatRooms, character);

            context.ProcessCurrentEvent();
            // 12 plus 2 adds against 2 is 12 hits on a hero with 3 CON, so the ending sends a
            // score screen and no top-level view.
            Fight(12, 2);

            Assert.False(m_combat.PlayersSurvived);
            Assert.Null(Provider.Get<IAdventureRunnerSystem>().CurrentAdventure);
            Assert.Single(m_scores);
            Assert.Empty(m_topLevelViews);
        }

        [Fact]
        public void ArmourAbsorbsHitsAndSpiteGetsThrough()
        {
            var character = NewCharacter(10, 3);
            var context = Start(CombatRooms, character);

            context.ProcessCurrentEvent();
            var combatSystem = Provider.Get<ICombatSystem>();
            combatSystem.ProcessCombat(m_combat);
            // Two dice, a 6 and a 3, total 9; with 2 adds the goblin's 11 beats the player's 5 by
            // 6.
            m_combat.CurrentRound.EnemyRollResults = new RollResults { TotalCount = 9, DieResults = new List<int> { 6, 3 } };
            combatSystem.ProcessCombat(m_combat);
            m_combat.CurrentRound.PlayerRollResults = Roll(5);
            combatSystem.ProcessCombat(m_combat);
            combatSystem.ProcessCombat(m_combat);

            // The 3 HITS of armour absorb 3 and the other 3 are physical. The one six counts 1
            // spite, which the armour does not stop, so CON falls from 10 by 3 and 1 to 6.
            var damage = m_combat.CurrentRound.PlayerAssignedDamage;
            Assert.Equal(3, damage.GetDamageOfType(DamageTypes.Armor));
            Assert.Equal(3, damage.GetDamageOfType(DamageTypes.Physical));
            Assert.Equal(1, damage.GetDamageOfType(DamageTypes.Spite));
            Assert.Equal(6, context.Character.GetAttributeValueOrZero("CON"));
        }

        [Fact]
        public void ItemGeneratorRollsOnItsTableAndThePlayerGetsTheItems()
        {
            var character = NewCharacter(10);
            var context = Start(@"
room{ Id = ""start"", Name = ""Vault"", EventGroups = { Room = { Events = {
    choice{ Id = 1, Name = ""Open the chest"", NextEventId = 2 },
    generateItems{ Id = 2, Generator = ""Treasure"", Description = ""Treasure!"", Target = ""player"", NextEventId = 3 },
    choice{ Id = 3, Name = ""Leave"", NextEventId = 1 } } } } }
item{ Name = ""Gold"", Attributes = { COIN = { Value = 1 }, GPV = { Value = 1 }, QTY = { Value = 10 } } }
rollStringLookup{ Name = ""TreasureLookup"", Values = { [1] = ""Gold"", [2] = ""Gold"", [3] = ""Gold"" } }
itemGenerator{ Name = ""Treasure"", NothingText = ""Nothing."", ContinueText = ""Take it"", DefaultEventGroup = ""Main"",
  EventGroups = { Main = { Events = {
    diceRoll{ Id = 1, Name = ""Roll for treasure"", Target = ""generator"", Attribute = ""Roll"", NextEventId = 2 },
    setTagFromLookup{ Id = 2, Lookup = ""TreasureLookup"", Target = ""generator"", Key = ""ItemName"",
                      LookupKeyTarget = ""generator"", LookupKeyAttribute = ""Roll"", NextEventId = 3 },
    aquireItem{ Id = 3, From = ""generator"", Target = ""generated"", ItemNameTarget = ""generator"", ItemNameKey = ""ItemName"", Copy = true, NextEventId = 4 },
    completeEventGroup{ Id = 4 } } } } }
", character);
            // The VisualRoll listener keeps the completion callback instead of showing dice, so
            // the test decides when the roll finishes and with what value.
            Action<RollResults> rollComplete = null;
            Action<RollConfiguration, Action<RollResults>, RollResults, object> visualRoll = (c, a, r, o) => rollComplete = a;
            DiceSignals.VisualRoll.AddListener(visualRoll);

            context.ProcessCurrentEvent();
            var generateItems = (GenerateItemsEvent)context.CurrentEvent;
            var generator = Provider.Get<IItemGenerator>();
            List<AdventureObject> generated = null;
            EventHandler<ItemGenerationCompleteEventArgs> complete = (s, e) => generated = e.Items;
            generator.GenerationComplete += complete;
            // The generator is set up with the definition and event group the GenerateItemsEvent
            // names; the next ProcessCurrentEvent then runs the generator's dice roll event.
            generator.Initialize(context.ItemGeneratorDefinitions[generateItems.Generator], generateItems.GeneratorEventGroup, context);
            context.ProcessCurrentEvent();
            // A roll of 2 looks up Gold in TreasureLookup, and the aquireItem step copies it into
            // the generated list.
            rollComplete(Roll(2));
            generator.GenerationComplete -= complete;
            DiceSignals.VisualRoll.RemoveListener(visualRoll);

            Assert.Equal("Gold", generated.Single().Name);
            // The test hands the items back and marks the event complete, so processing gives the
            // player 10 gold and moves on to event 3.
            generateItems.GeneratedItems = generated;
            generateItems.State = AdventureEventState.Complete;
            context.ProcessCurrentEvent();

            Assert.Equal(10, context.Character.GetQuantityOfItem("Gold"));
            Assert.Equal(3, context.CurrentEvent.Id);
        }

        [Fact]
        public void HeroWhoDiesOnTheWayWithoutADeadRoomEndsTheAdventureWithoutEnteringTheNextRoom()
        {
            var character = NewCharacter(10);
            var context = Start(@"
room{ Id = ""start"", Name = ""Bridge"", EventGroups = { Room = { Events = {
    choice{ Id = 1, Name = ""Cross"", NextEventId = 2 },
    modifyAttribute{ Id = 2, Target = ""player"", Attribute = ""CON"", Amount = -10, NextEventId = 3 },
    gotoRoom{ Id = 3, Name = ""Walk on"", RoomId = ""end"", InputRequired = false } } } } }
room{ Id = ""end"", Name = ""Far side"", EventGroups = { Room = { Events = {
    choice{ Id = 1, Name = ""Rest"", NextEventId = 1 } } } } }
", character);
            // The named dead room is not defined in this adventure.
            context.Adventure.Tags["DefaultDeadRoomId"] = "graveyard";

            // The -10 CON leaves the hero at 0. The adventure ends with a score screen before the
            // gotoRoom is taken, so the current room is still start.
            context.ProcessCurrentEvent();

            Assert.Null(Provider.Get<IAdventureRunnerSystem>().CurrentAdventure);
            Assert.Single(m_scores);
            Assert.Equal("start", context.CurrentRoom.Id);
        }

        [Fact]
        public void ItemTakenFromAnUnknownSourceIsSkippedAndTheAdventureGoesOn()
        {
            var character = NewCharacter(10);
            var context = Start(@"
room{ Id = ""start"", Name = ""Hall"", EventGroups = { Room = { Events = {
    choice{ Id = 1, Name = ""Search"", NextEventId = 2 },
    aquireItem{ Id = 2, From = ""chest"", Target = ""player"", ItemName = ""Gold"", NextEventId = 3 },
    choice{ Id = 3, Name = ""Leave"", NextEventId = 1 } } } } }
", character);

            // The aquireItem source chest is unknown, so the step is skipped and the chain goes on
            // to the Leave choice.
            context.ProcessCurrentEvent();

            Assert.Equal(3, context.CurrentEvent.Id);
        }

        [Fact]
        public void TextNamingAMissingTagInANestedExpressionShowsNothingForIt()
        {
            var context = Start(@"
room{ Id = ""start"", Name = ""Hall"", EventGroups = { Room = { Events = {
    choice{ Id = 1, Name = ""Wait"", NextEventId = 1 } } } } }
", NewCharacter(10));

            // The player has no Weapon tag, so the inner expression gives an empty value and
            // ByName of it renders nothing.
            Assert.Equal("You draw .", AdventureExpression.EvaluateStringReplace("You draw {ByName({player:T(\"Weapon\")})}.", context));
        }

        [Fact]
        public void ResetProfileIsTheOneServedToOtherSystems()
        {
            var users = Provider.Get<IUserSystem>();
            users.ResetUserProfile();

            // After a reset, the profile that Provider serves must be the same object as
            // CurrentUserProfile.
            Assert.Same(users.CurrentUserProfile, Provider.Get<UserProfile>());
        }

        [Theory]
        [InlineData(8, 2)]
        [InlineData(5, 3)]
        public void SavingRollIsPassedOrFailed(int roll, int nextEventId)
        {
            var character = NewCharacter(10);
            var context = Start(@"
room{ Id = ""start"", Name = ""Chasm"", EventGroups = { Room = { Events = {
    savingRoll{ Id = 1, Name = ""Jump"", Level = 1, Attribute = ""DEX"", SuccessEventId = 2, FailEventId = 3 },
    choice{ Id = 2, Name = ""Made it"", NextEventId = 1 },
    choice{ Id = 3, Name = ""Fell"", NextEventId = 1 } } } } }
", character);

            // The first call brings up the saving roll; the test then sets its result, and the
            // second call resolves it. With DEX 12 at level 1, a roll of 8 passes and a roll of 5
            // fails, and either way the AP gained equals the roll.
            context.ProcessCurrentEvent();
            ((SavingRollEvent)context.CurrentEvent).RollResults = Roll(roll);
            context.ProcessCurrentEvent();

            Assert.Equal(nextEventId, context.CurrentEvent.Id);
            Assert.Equal(roll, context.Character.GetAttributeValueOrZero("AP"));
        }
    }
}
