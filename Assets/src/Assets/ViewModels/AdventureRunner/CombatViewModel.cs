/*
 * Turns a combat context's round-by-round state into display strings, floating damage numbers and
 * one button command for a combat screen. The constructor subscribes to
 * CombatSignals.CombatUpdated and handles the first InitializeRound itself. After that, control
 * comes back only through CombatUpdated dispatches, which switch on CurrentState, and through the
 * command and dice callbacks it hands out. The dice callbacks write roll results onto CurrentRound
 * and pass the context to m_combatSystem.ProcessCombat. UpdateFieldsForEndOfRound rebuilds the
 * name counts that BuildSpiteDamageString reads. The damage-string builders leave damage text in
 * the two popcorn fields, which InitializeRoundHandler parses, dispatches and clears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.Combat;
using NortaTec.Adventures.Systems.Combat.Interfaces;
using UnityEngine;
using Assets.Signals;

namespace Assets.ViewModels.AdventureRunner
{
    /// <summary>
    /// Exposes only private-set text, a flag and a command. Apart from storing roll results on
    /// CurrentRound, it changes no combat data itself and leaves every rule to m_combatSystem.
    /// </summary>
    public class CombatViewModel
    {
        /// <summary>
        /// One line per distinct living monster name, with a count and the plural name when a name
        /// repeats.
        /// </summary>
        public string EnemyHeader { get; private set; }
        /// <summary>
        /// Sum of CON over the living monsters, as text.
        /// </summary>
        public string EnemyCon { get; private set; }
        public string EnemyAdds { get; private set; }

        /// <summary>
        /// The enemy dice total before adds, taken from EnemyRollResults.TotalCount.
        /// </summary>
        public string EnemyRollResult { get; private set; }
        public string EnemyDice { get; private set; }
        public string EnemyImage { get; private set; }

        /// <summary>
        /// Label text "ROLLED". It stays empty or stale until the enemy roll is shown.
        /// </summary>
        public string EnemyRolled { get; private set; }
        public string EnemyTotal { get; private set; }

        /// <summary>
        /// EnemySpiteResult holds the spite damage the player received, so InitializeRoundHandler
        /// reads it as damage dealt by the enemy.
        /// </summary>
        public string EnemySpite { get; private set; }
        public string EnemySpiteResult { get; private set; }

        /// <summary>
        /// Dice count, " DIE " or " DICE " (singular below 2 dice), an optional "+ " and the adds,
        /// e.g. "3 DICE + 4".
        /// </summary>
        public string EnemyDicePlusAdds { get; private set; }

        public string PlayerHeader { get; private set; }
        public string PlayerCon { get; private set; }
        public string PlayerAdds { get; private set; }

        public string PlayerRollResult { get; private set; }
        public string PlayerLevel { get; private set; }
        public string PlayerKindred { get; private set; }
        public string PlayerClassType { get; private set; }
        public string PlayerDice { get; private set; }
        public string PlayerImage { get; private set; }

        public string PlayerRolled { get; private set; }
        public string PlayerTotal { get; private set; }

        /// <summary>
        /// PlayerSpiteResult holds the round's total spite damage to the enemies and drives the
        /// "MonsterTookSpiteDamage" floating text.
        /// </summary>
        public string PlayerSpite { get; private set; }
        public string PlayerSpiteResult { get; private set; }

        public string PlayerDicePlusAdds { get; private set; }

        public string EnemyResult { get; private set; }
        public string PlayerResult { get; private set; }
        /// <summary>
        /// Headline of the round outcome, such as "YOU WON THE ROUND!" or "COMBAT ROUND TIED".
        /// </summary>
        public string OverallResult { get; private set; }
        public string ExtraStatusResult { get; private set; }
        public string SpiteDamageStatus { get; private set; }

        /// <summary>
        /// Set to "WON", "LOST" or "TIED". InitializeRoundHandler compares it to choose which
        /// floating damage value to dispatch.
        /// </summary>
        public string CombatResultColorStatusFlag { get; private set; }
        /// <summary>
        /// False until the first ContinueNextRound. Once true, the EnemyAttack state rolls at once
        /// instead of waiting for a FIGHT! click.
        /// </summary>
        public bool SecondRoll { get; private set; }
        /// <summary>
        /// Replaced at each stage with a new label and action. It is set to null while the player's
        /// roll is pending.
        /// </summary>
        public SimpleBind.EventBinding.Command RollAttackCommand { get; private set; }

        private CombatContext m_combatContext;
        private ICombatSystem m_combatSystem;
        /// <summary>
        /// Physical damage taken by the player, as text. BuildPlayerDamageString sets it, and
        /// InitializeRoundHandler parses it and then clears it.
        /// </summary>
        private string m_playerDamagePopcorn;
        /// <summary>
        /// Physical damage dealt to the enemies, as text. It is left empty when a win dealt only
        /// spite damage, so no monster floating text is sent.
        /// </summary>
        private string m_monsterDamagePopcorn;

        /// <summary>
        /// Living monsters grouped by Name, each with a representative Monster for its PluralName.
        /// It is rebuilt only in UpdateFieldsForEndOfRound.
        /// </summary>
        private Dictionary<string, MonsterCount> m_enemyNameCount = new Dictionary<string, MonsterCount>();

        /// <summary>
        /// Subscribes before anything else. It logs but still proceeds if the context is not in
        /// InitializeRound, then runs that handler directly because no update signal announces the
        /// first state.
        /// </summary>
        public CombatViewModel(CombatContext combatContext, ICombatSystem combatSystem)
        {
            CombatSignals.CombatUpdated.AddListener(CombatUpdatedHandler);
            m_combatContext = combatContext;
            m_combatSystem = combatSystem;

            if (m_combatContext.CurrentState != CombatState.InitializeRound)
            {
                Debug.LogError("Combat should start in InitializeRound but started in: " + m_combatContext.CurrentState);
            }

            InitializeRoundHandler();
        }

        /// <summary>
        /// Pairs one monster, used for its PluralName, with how many entries share its name.
        /// </summary>
        private class MonsterCount
        {
            public Monster Monster;
            public int Count;
        }

        /// <summary>
        /// The signal is static and shared, so updates for any other CombatContext are logged and
        /// ignored.
        /// </summary>
        private void CombatUpdatedHandler(CombatContext context)
        {
            if (context != m_combatContext)
            {
                Debug.LogError("Recieved wrong combat context");
                return;
            }

            // States without a case fall through the switch and change nothing.
            switch (m_combatContext.CurrentState)
            {
                case CombatState.InitializeRound:
                    {
                        InitializeRoundHandler();
                    }

                    break;

                case CombatState.EnemyAttack:
                    {
                        EnemyAttackHandlerDuelingDice();
                    }
                    break;

                case CombatState.PlayerAttack:
                    {
                        PlayerAttackHandlerDueling();
                    }

                    break;

                case CombatState.CompleteRound:
                    {
                        CompleteRoundHandler();
                    }

                    break;

                case CombatState.Completed:
                    {
                        CompletedHandler();
                    }

                    break;
            }
        }

        /// <summary>
        /// On round 0 it asks the combat system to process the fresh context and fills the header
        /// fields. On later rounds it reports CurrentRound's result, sends floating damage text and
        /// offers "KEEP FIGHTING!".
        /// </summary>
        private void InitializeRoundHandler()
        {
            // Cleared first so text from the previous report cannot survive a branch that sets
            // nothing.
            ExtraStatusResult = string.Empty;
            SpiteDamageStatus = string.Empty;

            if (m_combatContext.CurrentRoundId == 0)
            {
                m_combatSystem.ProcessCombat(m_combatContext);
                UpdateFieldsForEndOfRound();
            }
            else
            {
                var currentRound = m_combatContext.CurrentRound;

                // A Result with no case leaves OverallResult and the colour flag at their previous
                // values.
                switch (currentRound.Result)
                {
                    case RoundResult.Tied:
                        {
                            OverallResult = "COMBAT ROUND TIED";
                            CombatResultColorStatusFlag = "TIED";
                            ExtraStatusResult = string.Empty;
                        }
                        break;

                    case RoundResult.PlayerLost:
                        {
                            // BuildPlayerDamageString sets the flag, ExtraStatusResult and the
                            // player popcorn as side effects, besides returning the headline.
                            OverallResult = BuildPlayerDamageString(currentRound, false);
                        }
                        break;

                    case RoundResult.PlayersWin:
                        {
                            bool multiple;
                            var extraStatus = BuildEnemyDamageString(currentRound, out multiple);
                            // Counts AssignedDamage entries marked IsDead. For example, two killed
                            // targets give "<damage text> - 2 are DEAD!".
                            var playersDead = currentRound.AssignedDamage.Values.Count(t => t.IsDead);

                            if (playersDead > 0)
                            {
                                var verb = playersDead > 1 ? "are" : "is";
                                OverallResult = "YOU WON THE ROUND!";
                                ExtraStatusResult = string.Format("{0} - {1} {2} DEAD!", extraStatus, playersDead, verb);
                                CombatResultColorStatusFlag = "WON";
                            }
                            else
                            {
                                OverallResult = "YOU WON THE ROUND!";
                                CombatResultColorStatusFlag = "WON";
                                ExtraStatusResult = extraStatus;
                            }
                        }
                        break;
                }

                // Its return value is discarded. The call runs for its side effect of filling the
                // four spite label and result fields used just below.
                BuildSpiteDamageString(currentRound, false, false);

                // A single "{0}" placeholder leaves OverallResult unchanged.
                OverallResult = string.Format("{0}", OverallResult);

                // Damage is dispatched negated, so 3 damage becomes -3. An empty popcorn string
                // fails TryParse, which logs the error and dispatches 0.
                if (CombatResultColorStatusFlag == "LOST")
                {
                    float popVal = 0f;
                    if (!float.TryParse(m_playerDamagePopcorn, out popVal))
                    {
                        Debug.LogError("Attempted to convert combat player damage failed.");
                    }

                    ViewSignals.FloatValueText.Dispatch("PlayerTookDamage", popVal * -1.0f);
                    // Cleared after dispatch so the same damage is not shown again on a later
                    // report.
                    m_playerDamagePopcorn = string.Empty;
                }
                else if (CombatResultColorStatusFlag == "WON" && !string.IsNullOrEmpty(m_monsterDamagePopcorn))
                {
                    float popVal = 0f;
                    if (!float.TryParse(m_monsterDamagePopcorn, out popVal))
                    {
                        Debug.LogError("Attempted to convert monster damage failed.");
                    }

                    ViewSignals.FloatValueText.Dispatch("MonsterTookDamage", popVal * -1.0f);
                    m_monsterDamagePopcorn = string.Empty;
                }

                bool playerTookSpiteDamage = false;
                bool enemyTookSpiteDamage = false;

                // Positive spite damage against the player is dispatched negated. A result of "0"
                // parses to 0 and dispatches nothing.
                if (!string.IsNullOrEmpty(EnemySpiteResult))
                {
                    float popVal = 0f;
                    if (!float.TryParse(EnemySpiteResult, out popVal))
                    {
                        Debug.LogError("Attempted to convert monster spite damage failed.");
                    }

                    if (popVal > 0f)
                    {
                        ViewSignals.FloatValueText.Dispatch("PlayerTookSpiteDamage", popVal * -1.0f);
                        playerTookSpiteDamage = true;
                    }
                }

                if (!string.IsNullOrEmpty(PlayerSpiteResult))
                {
                    float popVal = 0f;
                    if (!float.TryParse(PlayerSpiteResult, out popVal))
                    {
                        Debug.LogError("Attempted to convert player spite damage failed.");
                    }

                    if (popVal > 0f)
                    {
                        ViewSignals.FloatValueText.Dispatch("MonsterTookSpiteDamage", popVal * -1.0f);
                        enemyTookSpiteDamage = true;
                    }
                }

                // Each of the four combinations of the two flags maps to one status line, with
                // empty text when neither side took spite damage.
                if (!playerTookSpiteDamage && !enemyTookSpiteDamage)
                {
                    SpiteDamageStatus = string.Empty;
                }
                else if (playerTookSpiteDamage && !enemyTookSpiteDamage)
                {
                    SpiteDamageStatus = "YOU TOOK SPITE DAMAGE";
                }
                else if (!playerTookSpiteDamage && enemyTookSpiteDamage)
                {
                    SpiteDamageStatus = "ENEMY TOOK SPITE DAMAGE";
                }
                else if (playerTookSpiteDamage && enemyTookSpiteDamage)
                {
                    SpiteDamageStatus = "YOU BOTH TOOK SPITE DAMAGE";
                }

                // The next round starts only when the player clicks, through ContinueNextRound.
                RollAttackCommand = new SimpleBind.EventBinding.Command("KEEP FIGHTING!", ContinueNextRound);
            }
        }

        /// <summary>
        /// Always fills the spite label and result fields, with "0" when there was no spite damage.
        /// It then returns a sentence that starts with a newline, or an empty string when both
        /// amounts are zero.
        /// </summary>
        private string BuildSpiteDamageString(RoundContext currentRound, bool playerDied, bool enemyDied)
        {
            var playerSpiteDamage = currentRound.PlayerAssignedDamage.GetDamageOfType(DamageTypes.Spite);
            // The player's own spite damage comes from PlayerAssignedDamage, while the enemy
            // amount is the round-wide total from GetTotalDamageOfType.
            var enemySpiteDamage = currentRound.GetTotalDamageOfType(DamageTypes.Spite);

            EnemySpite = "SPITE";
            EnemySpiteResult = string.Format("{0}", playerSpiteDamage);
            PlayerSpite = "SPITE";
            PlayerSpiteResult = string.Format("{0}", enemySpiteDamage);

            if (playerSpiteDamage == 0 && enemySpiteDamage == 0) return string.Empty;

            var enemyString = string.Empty;

            var playerString = string.Empty;

            if (playerSpiteDamage > 0)
            {
                var multiple = playerSpiteDamage > 1;
                var many = multiple ? "s" : string.Empty;

                // A death suffix is added to the player's sentence only when the caller passes
                // playerDied.
                var deadString = playerDied ? string.Format(" and are now DEAD!") : string.Empty;

                playerString = string.Format("You take {0} point{1} of Spite damage{2}", playerSpiteDamage, many, deadString);
            }

            if (enemySpiteDamage > 0)
            {
                // Only the first AssignedDamage target is consulted. If more than one living
                // monster shares its name, the sentence uses the plural name and plural verb.
                var multipleTypes = m_enemyNameCount[currentRound.AssignedDamage.First().Value.Target.Name].Count > 1;
                var many = enemySpiteDamage > 1;

                var type = multipleTypes ? currentRound.AssignedDamage.First().Value.Target.PluralName : currentRound.AssignedDamage.First().Value.Target.Name;
                // A singular subject gets "takes" and a plural one "take". The point count chooses
                // "point" or "points" on its own.
                var verb = multipleTypes ? string.Empty : "s";
                var plural = many ? "s" : string.Empty;
                // For example, a plural name with enemyDied gives "... of Spite damage and are now
                // all DEAD!". Without a death the sentence ends with ".".
                var deadString = enemyDied ?string.Format(" and {0} DEAD!", multipleTypes ? "are now all" : "is now") : ".";

                enemyString = string.Format("The {0} take{1} {2} point{3} of Spite damage{4}", type, verb, enemySpiteDamage, plural, deadString);
            }

            // A newline is placed between the two sentences only when both exist, e.g. "\nThe X
            // takes 2 points of Spite damage.\nYou take 1 point of Spite damage".
            var combiner = !string.IsNullOrEmpty(playerString) && !string.IsNullOrEmpty(enemyString) ? Environment.NewLine : string.Empty;

            return string.Format("{0}{1}{2}{3}", Environment.NewLine, enemyString, combiner, playerString);
        }

        /// <summary>
        /// Every path sets the flag to "LOST" and returns "YOU LOST THE ROUND!". Only
        /// ExtraStatusResult and the popcorn text differ with the armor and physical damage.
        /// </summary>
        private string BuildPlayerDamageString(RoundContext currentRound, bool playerIsDead)
        {
            // The death suffix appears only in the no-armor message. The only call here passes
            // false.
            var deadString = playerIsDead ? " - YOU ARE DEAD!" : string.Empty;
            var playerDamage = currentRound.PlayerAssignedDamage;

            // With no damage record, the popcorn is emptied. InitializeRoundHandler then fails to
            // parse it and dispatches 0.
            if (playerDamage == null)
            {
                CombatResultColorStatusFlag = "LOST";
                ExtraStatusResult = string.Empty;
                m_playerDamagePopcorn = string.Empty;

                return "YOU LOST THE ROUND!";
            }

            int physicalDamage = playerDamage.GetDamageOfType(DamageTypes.Physical);
            int armorDamage = playerDamage.GetDamageOfType(DamageTypes.Armor);

            // Armor damage decides the wording. For example, physical 0 and armor 4 gives "YOU
            // TAKE 4 DAMAGE - ALL ABSORBED BY ARMOR", while physical 3 and armor 2 gives "YOU TAKE
            // 3 DAMAGE AND YOUR ARMOR ABSORBED 2 hits".
            if (armorDamage > 0)
            {
                if (physicalDamage == 0)
                {
                    ExtraStatusResult = string.Format("YOU TAKE {0} DAMAGE - ALL ABSORBED BY ARMOR", armorDamage);
                    CombatResultColorStatusFlag = "LOST";
                    // The popcorn is "0" here, so the floating text shows zero damage.
                    m_playerDamagePopcorn = physicalDamage.ToString();

                    return string.Format("YOU LOST THE ROUND!");
                }

                ExtraStatusResult = string.Format("YOU TAKE {0} DAMAGE AND YOUR ARMOR ABSORBED {1} hits", physicalDamage, armorDamage);
                CombatResultColorStatusFlag = "LOST";
                m_playerDamagePopcorn = physicalDamage.ToString();

                return string.Format("YOU LOST THE ROUND!");
            }

            CombatResultColorStatusFlag = "LOST";
            ExtraStatusResult = string.Format("You took {0} damage{1}", physicalDamage, deadString);
            m_playerDamagePopcorn = physicalDamage.ToString();

            return string.Format("YOU LOST THE ROUND!");
        }

        /// <summary>
        /// Groups the damaged targets by name into a readable list, then picks a message from
        /// armor, physical and spite totals. It stores the physical damage as popcorn text along
        /// the way.
        /// </summary>
        private string BuildEnemyDamageString(RoundContext round, out bool multiple)
        {
            var enemiesTooked = string.Empty;
            // True when more than one damage entry exists. It counts entries, not distinct names,
            // so two monsters with the same name still give "take".
            multiple = round.AssignedDamage.Count > 1 ? true : false;
            var take = multiple ? "take" : "takes";
            var names = new Dictionary<string, MonsterCount>();

            foreach (var target in round.AssignedDamage.Values)
            {
                if (names.ContainsKey(target.Target.Name))
                {
                    names[target.Target.Name].Count++;
                }
                else
                {
                    names.Add(target.Target.Name, new MonsterCount
                    {
                        Monster = target.Target as Monster,
                        Count = 1
                    });
                }
            }

            // The names are joined with commas and a final " and ". Three names A, B and C give
            // "A, B and C", and two give "A and B".
            for (int i = 0; i < names.Count; i++)
            {
                if (i > 0)
                {
                    if (names.Count > 2 && i < names.Count - 1)
                    {
                        enemiesTooked += ", ";
                    }
                    else
                    {
                        enemiesTooked += " and ";
                    }
                }

                var naming = names.ElementAt(i);
                // A repeated name is shown with the PluralName of the first monster stored under
                // it.
                enemiesTooked += naming.Value.Count > 1 ? naming.Value.Monster.PluralName : naming.Key;
            }

            int physicalDamage = round.GetTotalDamageOfType(DamageTypes.Physical);
            int armorDamage = round.GetTotalDamageOfType(DamageTypes.Armor);
            int spiteDamage = round.GetTotalDamageOfType(DamageTypes.Spite);

            // Armor is checked before every other case. For example, physical 5 and armor 2 gives
            // "You dealt <EnemyDamage> total hits. The A takes 5 damage with 2 absorbed by armor".
            if (armorDamage > 0)
            {
                if (physicalDamage > 0)
                {
                    m_monsterDamagePopcorn = physicalDamage.ToString();

                    return string.Format("You dealt {4} total hits. The {0} {1} {2} damage with {3} absorbed by armor", enemiesTooked, take, physicalDamage, armorDamage, round.EnemyDamage);
                }

                m_monsterDamagePopcorn = physicalDamage.ToString();

                return string.Format("You dealt {0} total hits and all of it was absorbed by the enemies armor", round.EnemyDamage);
            }

            // One target was hit while other monsters are still alive, so the message names it as
            // "One of the <PluralName>" instead of by its own name.
            if (!multiple)
            {
                // DeadCheck runs over the whole monster list, including monsters not hit this
                // round.
                var livingCount = m_combatContext.Monsters.Count(t => !t.DeadCheck().IsDead);

                if (livingCount > 1 || (livingCount == 1 && round.AssignedDamage.First().Value.IsDead))
                {
                    m_monsterDamagePopcorn = physicalDamage.ToString();

                    return string.Format("One of the {0} {1} {2} damage", round.AssignedDamage.First().Value.Target.PluralName, take, physicalDamage);
                }
            }

            // A win that dealt only spite damage returns no text and clears the popcorn, so no
            // physical floating number is sent.
            if (physicalDamage == 0 && spiteDamage > 0)
            {
                m_monsterDamagePopcorn = string.Empty;

                return string.Empty;
            }

            m_monsterDamagePopcorn = physicalDamage.ToString();
            return string.Format("The {0} {1} {2} damage", enemiesTooked, take, physicalDamage);
        }

        /// <summary>
        /// Refreshes the header from the monsters still alive and marks later rounds so the enemy
        /// roll starts without a FIGHT! click. Only then does it hand the context to the combat
        /// system.
        /// </summary>
        private void ContinueNextRound()
        {
            UpdateFieldsForEndOfRound();
            SecondRoll = true;
            m_combatSystem.ProcessCombat(m_combatContext);
        }

        /// <summary>
        /// Fills the header and dice fields for both sides from current attributes. Dead monsters
        /// are skipped for names and totals.
        /// </summary>
        private void UpdateFieldsForEndOfRound()
        {
            float totalCon = 0f;
            float totalDice = 0f;
            float totalAdds = 0f;
            int lifeCount = 0;

            // The grouping is rebuilt from scratch each time, so counts reflect only monsters
            // alive now.
            m_enemyNameCount.Clear();
            foreach (var enemy in m_combatContext.Monsters)
            {
                if (enemy.DeadCheck().IsDead)
                {
                    continue;
                }

                if (m_enemyNameCount.ContainsKey(enemy.Name))
                {
                    m_enemyNameCount[enemy.Name].Count++;
                }
                else
                {
                    m_enemyNameCount.Add(enemy.Name, new MonsterCount
                    {
                        Monster = enemy,
                        Count = 1
                    });
                }

                totalCon += enemy.GetAttributeValueOrZero("CON");
                totalDice += enemy.GetAttributeValueOrZero("DICE");
                totalAdds += enemy.GetAttributeValueOrZero("ADDS");
                lifeCount++;
            }

            // With no living monsters, EnemyHeader keeps its previous text.
            if (lifeCount > 0)
            {
                EnemyHeader = string.Empty;

                for (int i = 0; i < m_enemyNameCount.Count; i++)
                {
                    if (i > 0)
                    {
                        EnemyHeader += Environment.NewLine;
                    }

                    var monster = m_enemyNameCount.ElementAt(i);
                    // For example, two living monsters named A and one named B give "2 <PluralName
                    // of A>", a newline, then "B".
                    EnemyHeader += monster.Value.Count > 1 ? string.Format("{0} {1}", monster.Value.Count, monster.Value.Monster.PluralName) : monster.Key;
                }
            }

            // The image always comes from the first monster, whether or not it is alive.
            var enemyMonster = m_combatContext.Monsters[0];
            EnemyImage = enemyMonster.ImagePath;

            // Totals are floats formatted with "{0}", so 8 becomes "8" and fractional sums keep
            // their decimals.
            EnemyCon = string.Format("{0}", totalCon);
            EnemyAdds = string.Format("{0}", totalAdds);
            EnemyDice = string.Format("{0}", totalDice);



            var dieEnemy = string.Empty;
            // A total below 2 shows the singular " DIE ". For example, 8 dice and 6 adds give "8
            // DICE + 6".
            if (totalDice < 2)
            {
                dieEnemy = " DIE ";
            }
            else
            {
                dieEnemy = " DICE ";
            }

            var addEnemy = string.Empty;
            if (totalAdds > 0)
            {
                addEnemy = "+ ";
            }

            EnemyDicePlusAdds = EnemyDice + dieEnemy + addEnemy + EnemyAdds;

            // Only the first player is displayed and rolled for.
            var character = m_combatContext.Players[0];
            PlayerHeader = character.Name;
            PlayerImage = character.ImagePath;
            PlayerLevel = string.Format("{0}", character.GetAttributeValueOrZero("LVL"));
            PlayerKindred = character.Race.Name;
            PlayerClassType = character.Type.Name;
            PlayerCon = string.Format("{0}", character.GetAttributeValueOrZero("CON"));
            PlayerAdds = string.Format("{0}", character.GetAttributeValueOrZero("ADDS"));
            var dice = character.GetAttributeValueOrZero("DICE");
            PlayerDice = string.Format("{0}", dice);

            var die = string.Empty;
            if (dice < 2)
            {
                die = " DIE ";
            }
            else
            {
                die = " DICE ";
            }

            var add = string.Empty;
            var adds = character.GetAttributeValueOrZero("ADDS");
            if (adds > 0)
            {
                add = "+ ";
            }

            PlayerDicePlusAdds = PlayerDice + die + add + PlayerAdds;
        }

        private void UpateAllFieldsForNewRound()
        {
            EnemyRollResult = string.Empty;
            PlayerRollResult = string.Empty;
            PlayerRolled = string.Empty;
            PlayerTotal = string.Empty;
            EnemyResult = string.Empty;
            PlayerResult = string.Empty;
            PlayerSpite = string.Empty;
            PlayerSpiteResult = string.Empty;
            EnemySpite = string.Empty;
            EnemySpiteResult = string.Empty;
            OverallResult = string.Empty;
            ExtraStatusResult = string.Empty;
            SpiteDamageStatus = string.Empty;
            CombatResultColorStatusFlag = string.Empty;
            m_playerDamagePopcorn = string.Empty;
            m_monsterDamagePopcorn = string.Empty;
        }

        /// <summary>
        /// On the first round it waits for the player to press FIGHT!. Once SecondRoll is set, the
        /// KEEP FIGHTING! click already counts as that press, so it rolls at once.
        /// </summary>
        private void EnemyAttackHandlerDuelingDice()
        {
            if (!SecondRoll)
            {
                RollAttackCommand = new SimpleBind.EventBinding.Command("FIGHT!", RollDuelingDice);
            }
            else
            {
                RollDuelingDice();
            }
        }

        /// <summary>
        /// Dispatches the enemy roll flagged as dueling dice and then, without waiting for its
        /// callback, the player roll. Each result comes back through its own completion handler.
        /// </summary>
        private void RollDuelingDice()
        {
            RollEnemyDice(duelingDice: true);
            PlayerRollAttack();
        }

        private void EnemyAttackHandler()
        {
            RollEnemyDice();
        }

        private void RollEnemyDice(bool duelingDice = false)
        {
            // Adds the DICE of living monsters only, cast to int. With no living monster or no
            // DICE values, NumberOfDie is 0.
            var totalEnemyDice = (int)m_combatContext.Monsters.Where(t => !t.DeadCheck().IsDead).Sum(t => t.GetAttributeValueOrZero("DICE"));

            var enemyRollConfig =
                new RollConfiguration
                {
                    DieType = DieType.D6,
                    NumberOfDie = totalEnemyDice,
                    RollType = RollType.Standard,
                };

            DiceSignals.EnemyVisualRoll.Dispatch(enemyRollConfig, EnemyRollComplete, null, duelingDice);
        }

        /// <summary>
        /// Stores the enemy roll on the current round before handing the context to the combat
        /// system.
        /// </summary>
        private void EnemyRollComplete(RollResults rollResults)
        {
            m_combatContext.CurrentRound.EnemyRollResults = rollResults;
            m_combatSystem.ProcessCombat(m_combatContext);
        }

        /// <summary>
        /// Shows the enemy raw roll and the EnemyAttack total. It sets no command because the
        /// player roll was already dispatched in RollDuelingDice.
        /// </summary>
        private void PlayerAttackHandlerDueling()
        {
            var enemyRollResults = m_combatContext.CurrentRound.EnemyRollResults.TotalCount;
            var enemyAttackTotal = m_combatContext.CurrentRound.EnemyAttack;

            EnemyRolled = "ROLLED";
            EnemyRollResult = string.Format("{0}", enemyRollResults);
            EnemyTotal = "TOTAL";
            EnemyResult = string.Format("{0}", enemyAttackTotal);
        }

        private void PlayerAttackHandler()
        {
            var enemyRollResults = m_combatContext.CurrentRound.EnemyRollResults.TotalCount;
            var totalEnemyAdds = m_combatContext.Monsters.Sum(t => t.GetAttributeValueOrZero("ADDS"));
            var enemyAttackTotal = m_combatContext.CurrentRound.EnemyAttack;

            EnemyRolled = string.Format("ROLLED");
            EnemyRollResult = string.Format("{0}", enemyRollResults);
            EnemyTotal = string.Format("Total");
            EnemyResult = string.Format("{0}", enemyAttackTotal);

            RollAttackCommand = new SimpleBind.EventBinding.Command("FIGHT!", PlayerRollAttack);
        }

        /// <summary>
        /// The command is cleared before the roll starts. The die count is clamped to at least 1,
        /// so DICE 0 rolls one die and a DICE of 3.7 rolls three.
        /// </summary>
        private void PlayerRollAttack()
        {
            RollAttackCommand = null;

            var playerRollConfig =
                new RollConfiguration
                {
                    DieType = DieType.D6,
                    NumberOfDie = Math.Max((int)m_combatContext.Players[0].GetAttributeValueOrZero("DICE"), 1),
                    RollType = RollType.Standard,
                };

            DiceSignals.VisualRoll.Dispatch(playerRollConfig, PlayerRollComplete, null, null);
        }

        /// <summary>
        /// Partial results only update the displayed running total. Only the final result is stored
        /// on the round and passed on.
        /// </summary>
        private void PlayerRollComplete(RollResults rollResults)
        {
            if (rollResults.IsPartialResults)
            {
                PlayerRolled = string.Format("ROLLED");
                PlayerRollResult = string.Format("{0}", rollResults.TotalCount);
                return;
            }

            m_combatContext.CurrentRound.PlayerRollResults = rollResults;
            m_combatSystem.ProcessCombat(m_combatContext);
        }

        /// <summary>
        /// Shows the player's raw roll and PlayerAttack total, then passes the context on at once
        /// without waiting for input.
        /// </summary>
        private void CompleteRoundHandler()
        {
            var playerRollResults = m_combatContext.CurrentRound.PlayerRollResults.TotalCount;
            var totalPlayerAdds = m_combatContext.Players[0].GetAttributeValueOrZero("ADDS");
            var playerAttackTotal = m_combatContext.CurrentRound.PlayerAttack;

            PlayerRolled = string.Format("ROLLED");
            PlayerRollResult = string.Format("{0}", playerRollResults);
            PlayerTotal = string.Format("TOTAL");
            PlayerResult = string.Format("{0}", playerAttackTotal);

            m_combatSystem.ProcessCombat(m_combatContext);
        }

        /// <summary>
        /// Splits on PlayersSurvived. Each branch sets the spite fields, headline, flag and status
        /// for the last round's Result, then offers CONTINUE....
        /// </summary>
        private void CompletedHandler()
        {
            var currentRound = m_combatContext.CurrentRound;
            // When players did not survive, a winning round still lists the damage dealt to the
            // enemies.
            var playersDead = !m_combatContext.PlayersSurvived;

            if (playersDead)
            {
                switch (currentRound.Result)
                {
                    case RoundResult.Tied:
                        {
                            BuildSpiteDamageString(currentRound, true, false);
                            OverallResult = "COMBAT ROUND TIED";
                            CombatResultColorStatusFlag = "TIED";
                            ExtraStatusResult = string.Empty;
                        }
                        break;

                    case RoundResult.PlayerLost:
                        {
                            BuildSpiteDamageString(currentRound, true, false);
                            OverallResult = "YOU LOST THE ROUND!";
                            CombatResultColorStatusFlag = "LOST";
                            ExtraStatusResult = string.Empty;
                        }
                        break;

                    case RoundResult.PlayersWin:
                        {
                            bool multiple;
                            var extraStatus = BuildEnemyDamageString(currentRound, out multiple);
                            BuildSpiteDamageString(currentRound, true, false);
                            OverallResult = "YOU WON THE ROUND!";
                            CombatResultColorStatusFlag = "WON";
                            ExtraStatusResult = extraStatus;
                        }
                        break;
                }
            }
            else
            {
                switch (currentRound.Result)
                {
                    case RoundResult.Tied:
                        {
                            BuildSpiteDamageString(currentRound, false, true);
                            OverallResult = "COMBAT ROUND TIED";
                            CombatResultColorStatusFlag = "TIED";
                            ExtraStatusResult = string.Empty;

                        }
                        break;

                    case RoundResult.PlayerLost:
                        {
                            BuildSpiteDamageString(currentRound, false, true);
                            OverallResult = "YOU LOST THE ROUND!";
                            CombatResultColorStatusFlag = "LOST";
                            ExtraStatusResult = string.Empty;
                        }
                        break;

                    case RoundResult.PlayersWin:
                        {
                            //THIS IS THE FINAL ROUND AND ARE ALL DEAD!
                            bool multiple;
                            var extraStatus = BuildEnemyDamageString(currentRound, out multiple);
                            // Uses the damage-entry count, so one entry gives "The A takes 4
                            // damage and is now DEAD!" and several give "... are all DEAD!".
                            var theyAre = multiple ? "are all" :"is now";
                            BuildSpiteDamageString(currentRound, false, true);

                            CombatResultColorStatusFlag = "WON";
                            OverallResult = string.Format("YOU WON THE ROUND!");
                            ExtraStatusResult = string.Format("{0} and {1} DEAD!", extraStatus, theyAre);
                        }
                        break;
                }
            }

            // Combat ends only when the player clicks, through CompleteCombat.
            RollAttackCommand = new SimpleBind.EventBinding.Command("CONTINUE...", CompleteCombat);
        }

        /// <summary>
        /// Clears the enemy image and unsubscribes before the final ProcessCombat call. Any
        /// CombatUpdated dispatch after that no longer reaches this instance.
        /// </summary>
        private void CompleteCombat()
        {
            EnemyImage = string.Empty;
            CombatSignals.CombatUpdated.RemoveListener(CombatUpdatedHandler);
            m_combatSystem.ProcessCombat(m_combatContext);
        }
    }
}
