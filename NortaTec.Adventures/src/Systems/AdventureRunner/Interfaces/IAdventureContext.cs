/*
 * Describes the running adventure's state (user, adventure, character, current room and status)
 * together with its log, lookup tables and item generator definitions. It extends the event
 * context with a stack of child event contexts pushed and popped around nested work, and resolves
 * named targets to adventure objects.
 */
using System;
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureLogs.Interfaces;
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Systems.AdventureRunner.Interfaces
{
    public interface IAdventureContext : IAdventureEventContext, IDisposable
    {
        UserProfile UserProfile { get; }
        Adventure Adventure { get; }
        Character Character { get; }
        Room CurrentRoom { get; }
        CompleteAdventureStatus Status { get; }
        void SetAdventureState();
        IDictionary<string, ItemGeneratorDefinition> ItemGeneratorDefinitions { get; }
        IAdventureLog Log { get; }
        /// <summary>
        /// PushContext and PopContext pair up; PopContext takes the finishing result and returns a
        /// context.
        /// </summary>
        void PushContext(IAdventureEventContext childContext);
        IAdventureEventContext PopContext(AdventureEventContextResult result);
        IAdventureEventContextResult LastChildContextResult { get; }
        IRollLookupTable GetLookupTable(string name);
        /// <summary>
        /// The processors here treat a null return as an unresolvable target and skip the write.
        /// </summary>
        AdventureObject DetermineTarget(string target);
        AdventureObject DetermineTarget(string target, string targetId);
    }
}
