/*
 * Runs one event group of an item generator definition as a nested event context. Initialize picks
 * and clones the group, gives events the generator's cloned items and an empty result object as
 * named targets, and copies the roll lookup tables. ProcessCurrentEvent advances the group and,
 * once it ends, pops this context and reports the collected items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Systems.AdventureRunner;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;

namespace NortaTec.Adventures.Systems.ItemGeneration
{
    /// <summary>
    /// Runs an item generator's event group as a child context of the adventure:
    /// "generator" holds the generator's items and the rolls, "generated" collects what was found
    /// </summary>
    public class ItemGenerator : AdventureEventContext, IItemGenerator
    {
        /// <summary>
        /// Backs the "generated" target; whatever events add to its Items is what
        /// GenerationComplete reports.
        /// </summary>
        private AdventureObject m_generated;

        public event EventHandler<ItemGenerationCompleteEventArgs> GenerationComplete;

        public void Initialize(ItemGeneratorDefinition itemGeneratorDefinition, string generatorEventGroup, IAdventureContext adventureContext)
        {
            // A null or empty group name falls back to the definition's DefaultEventGroup.
            var groupName = string.IsNullOrEmpty(generatorEventGroup) ? itemGeneratorDefinition.DefaultEventGroup : generatorEventGroup;
            Initialize(itemGeneratorDefinition.EventGroups[groupName].Clone(), adventureContext);

            var generator = new AdventureObject
            {
                Name = itemGeneratorDefinition.Name,
                Items = itemGeneratorDefinition.Items == null ? new List<AdventureObject>() : itemGeneratorDefinition.Items.Values.Select(t => t.Clone()).ToList()
            };
            m_generated = new AdventureObject { Items = new List<AdventureObject>() };

            // The generator lambda captures this call's local object, while the generated lambda
            // reads m_generated each time it is called.
            Targets.Add("generator", () => generator);
            Targets.Add("generated", () => m_generated);

            if (itemGeneratorDefinition.RollLookupTables != null)
                foreach (var table in itemGeneratorDefinition.RollLookupTables)
                    RollLookupTables.Add(table.Key, table.Value);
        }

        public override void ProcessCurrentEvent()
        {
            var result = m_adventureEventSystem.ProcessGroup(m_adventureEventGroup, m_adventureContext);
            if (result == null)
                return;

            // The group ends when processing returns int.MinValue as the next event id or marks
            // the group complete; PopContext is called before GenerationComplete is raised.
            if (result.NextEventId == int.MinValue || m_adventureEventGroup.IsComplete)
            {
                // the generate items event waits for the player's continue, so the parent is not processed here
                m_adventureContext.PopContext(new AdventureEventContextResult { Completed = true, NextRoomId = result.NextRoomId });

                // Copying the handler to a local stops a listener that unsubscribes after the null
                // check from causing a null call.
                var handler = GenerationComplete;
                if (handler != null)
                    handler(this, new ItemGenerationCompleteEventArgs(m_generated.Items));
            }
            else
            {
                OnCurrentEventChanged();
            }
        }
    }
}
