/*
 * Runs a combat event in two passes. The first call, made while Success is still null, builds a
 * CombatContext from the monsters and the player, stores it on the event and hands it to the
 * combat system, then returns null. When there are no monsters, it marks the event a success and
 * builds results at once. The call made after Success is set goes to BuildResults. That step may
 * start a monster's post-combat event group instead of finishing, and otherwise it grants summed
 * rewards, clears defeated monsters from the room and updates kill counts on the user profile
 * before logging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Systems.Combat;
using NortaTec.Adventures.Systems.Combat.Interfaces;
using NortaTec.Core.Services;

using Console = System.Console;

namespace NortaTec.Adventures.AdventureEvents
{
    public class CombatEventProcessor : AdventureEventProcessor<CombatEvent>
    {
        public override IAdventureEventResult Process(CombatEvent adventureEvent, IAdventureContext context)
        {
            // A null Success means combat has not run yet for this event.
            if (adventureEvent.Success == null)
            {
                return PerformCombat(adventureEvent, context);
            }

            return BuildResults(adventureEvent, context);
        }

        private IAdventureEventResult PerformCombat(CombatEvent adventureEvent, IAdventureContext context)
        {
            var combatContext = new CombatContext
            {
                AdventureContext = context,
                Monsters = DeterminMonsters(adventureEvent, context),
                Players = GetPlayersFromContext(context)
            };

            // The context is stored on the event so that the later BuildResults pass can read the
            // monsters, players and rounds.
            adventureEvent.CombatContext = combatContext;
            if (combatContext.Monsters.Any())
            {
                // The null returned below means no result exists yet; results are built on the
                // later Process call, once Success has been set.
                Provider.Get<ICombatSystem>().ProcessCombat(combatContext);
            }
            else
            {                
                Console.WriteLine("There are no monsters in the Room: " + context.CurrentRoom.Id);
                // An empty encounter counts as a win and is resolved immediately rather than
                // waiting on the combat system.
                adventureEvent.Success = true;
                return BuildResults(adventureEvent, context);
            }

            return null;
        }

        private List<Monster> DeterminMonsters(CombatEvent combatEvent, IAdventureContext context)
        {            
            // With no monster expression, the encounter uses whatever monsters are in the current
            // room.
            if (string.IsNullOrEmpty(combatEvent.MonsterExp))
            {
                // Get Monster from Room
                return GetMonstersFromRoom(context.CurrentRoom);
            }
         
            var monsters = new List<Monster>();
            // When the expression does not evaluate to a Monster, the list stays empty, and
            // PerformCombat then treats the fight as having no monsters.
            var monster = new AdventureExpression(combatEvent.MonsterExp).Evaluate(context) as Monster;
            if (monster != null)
            {
                // A MonsterCount of zero or less still yields one monster; a count of 3 yields
                // three separate clones, each with QTY 1.
                int total = Math.Max(1, combatEvent.MonsterCount); 
                for (int i = 0; i < total; i++)
                {
                    var m = monster.CloneMonster();
                    m.SetAttribute("QTY", 1);
                    monsters.Add(m);
                }
            }
            else
            {
                Console.WriteLine("Unable to determine Monsters: " + combatEvent.MonsterExp);
            }
            return monsters;
        }

        /// <summary>
        /// Expands each room monster into single-unit clones. A monster with QTY 2 becomes two
        /// combatants, and a fractional QTY such as 2.5 produces three, because i runs through 0, 1
        /// and 2.
        /// </summary>
        private List<Monster> GetMonstersFromRoom(Room currentRoom)
        {
            var monsters = new List<Monster>();
            foreach (var monster in currentRoom.Items.OfType<Monster>())
            {
                // A room monster that has no QTY is given QTY 1 directly on the room's own object,
                // not only on its clones.
                if (monster.HasAttribute("QTY") == false)
                {
                    monster.SetAttribute("QTY", 1);
                }

                float total = monster.GetAttributeValueOrZero("QTY");
                for (int i = 0; i < total; i++)
                {
                    var m = monster.CloneMonster();
                    m.SetAttribute("QTY", 1);
                    monsters.Add(m);
                }
            }

            return monsters;
        }

        private List<Character> GetPlayersFromContext(IAdventureContext context)
        {
            // Only the context's single character takes part in combat.
            return new List<Character> {context.Character};
        }

        private IAdventureEventResult BuildResults(CombatEvent adventureEvent, IAdventureContext context)
        {
            // This is the context stored by PerformCombat on the earlier pass.
            var combatContext = adventureEvent.CombatContext as CombatContext;      
            
            // When a post-combat event group has been started, this event is neither reset nor
            // logged; null is returned instead.
            if (HandlePostCombatEvents(adventureEvent, combatContext, context))
            {
                return null;
            }

            AssignRewards(adventureEvent, combatContext);

            //Remove Monsters from Room that are alive (if Players won)
            if (combatContext.PlayersSurvived)
            {
                // ToList takes a snapshot, so removing monsters from the room does not disturb
                // this loop.
                var monsters = context.CurrentRoom.Items.OfType<Monster>().Cast<AdventureObject>().ToList();
                foreach(var monster in monsters)
                {
                    // Monsters flagged RESPAWN stay in the room but are still added to the kill
                    // counts below.
                    if (monster.IsAttributeFlagTrue("RESPAWN") == false)
                    {
                        context.CurrentRoom.RemoveItem(monster);
                    }
                                        
                    // KillCount
                    var qty = monster.GetAttributeValueOrZero("QTY");
                    // Kill counts use the QTY of the monster in the room, not the combat clones.
                    context.UserProfile.ModifyAttribute("KillCount", qty);

                    //MonsterType ModifyAttribute
                    var monsterType = monster.GetTagOrNull("MonsterType");
                    if (monsterType != null)
                    {
                        // A MonsterType tag of "Orc", for example, also increments
                        // "KillCount.Orc".
                        string attribName = $"KillCount.{monsterType}";
                        context.UserProfile.ModifyAttribute(attribName, qty);
                    }
                }
            }
                        
            // Each combatant clone is logged along with the number of rounds fought.
            var result = new CombatEventResult(adventureEvent)
            {
                Monsters = combatContext.Monsters.Select(t => new AdventureObjectLog(t)).ToList(),
                RoundCount = combatContext.Rounds.Count
            };

            adventureEvent.Reset();
            context.Log.Record(result);
            return result;
        }

        private void AssignRewards(CombatEvent adventureEvent, CombatContext combatContext)
        {
            // Rewards are granted only on an explicit win.
            if (adventureEvent.Success == true)
            {
                var rewards = new Dictionary<string, float>();

                // Collect Rewards from Monsters
                foreach (var m in combatContext.Monsters)
                {
                    // Reward attributes are summed by key across all monsters. Two monsters that
                    // each carry a reward of 10 under the same key give a total of 20.
                    var r = m.GetItemOrNull("Rewards");
                    if (r != null)
                    {
                        foreach (var attrib in r.Attributes.Values)
                        {
                            if (rewards.ContainsKey(attrib.Key) == false)
                            {
                                rewards.Add(attrib.Key, 0f);
                            }

                            rewards[attrib.Key] += attrib.Value;
                        }
                    }
                }

                // Give Rewards to Players
                if (rewards.Count > 0)
                {
                    foreach (var attrib in rewards)
                    {
                        foreach (var player in combatContext.Players)
                        {
                            // Every player receives the full total for each key; rewards are not
                            // split between players.
                            player.ModifyBaseAttribute(attrib.Key, attrib.Value);
                        }
                    }
                }
            }            
        }

        private bool HandlePostCombatEvents(CombatEvent adventureEvent, CombatContext combatContext, IAdventureContext context)
        {            
            // Check for EventGroups
            var groupTag = adventureEvent.Success == true ? "PostCombatWin" : "PostCombatLoss";
            AdventureEventGroup eventGroup = null;            
            // The first monster that defines a group for the tag wins, and the loop breaks as soon
            // as one is found. A failed TryGetValue leaves eventGroup null.
            foreach (var monster in combatContext.Monsters)
            {
                if (monster.EventGroups != null && monster.EventGroups.TryGetValue(groupTag, out eventGroup))
                {
                    break;
                }
            }
           
            // A group that is already complete is skipped, so combat then finishes normally.
            if (eventGroup != null && eventGroup.IsComplete == false)
            {
                Console.WriteLine("Post Combat Event Group: " + groupTag);
                var eventContext = new AdventureEventContext();
                eventContext.Initialize(eventGroup, context);                                    

                // When the group's first event needs input, a signal announces the new current
                // event and processing waits. Otherwise the event is run immediately through the
                // context.
                if (eventContext.CurrentEvent.InputRequired && eventContext.CurrentEvent.SkipNextInputRequired == false)
                {
                    // Have to wait for user input, so exit..
                    AdventureSignals.CurrentEventChanged.Dispatch(context);
                }
                else
                {
                    context.ProcessCurrentEvent();
                }

                // Returning true tells BuildResults to return null without granting rewards,
                // removing monsters or logging.
                return true;
            }                    
            
            return false;            
        }
    }
}
