/*
 * An item generator is itself an event context; it is initialized from a definition, an event
 * group name and the parent adventure context, and raises GenerationComplete.
 */
using System;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;

namespace NortaTec.Adventures.Systems.ItemGeneration
{
    public interface IItemGenerator : IAdventureEventContext
    {
        event EventHandler<ItemGenerationCompleteEventArgs> GenerationComplete;
        void Initialize(ItemGeneratorDefinition itemGeneratorDefinition, string generatorEventGroup, IAdventureContext adventureContext);
    }
}
