/*
 * Declares a step-by-step character builder. BeginCreation starts it, CompleteCurrentStep and
 * GotoPreviousStep move through CreationSteps and each return a bool, and SaveCharacter returns
 * the finished Character. The other members expose what the steps draw on: available values, prime
 * attributes, races, types, height and weight tables and portraits.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Systems.CharacterCreator.Interfaces
{
    public interface ICharacterCreationEngine
    {
        int NumberOfRequiredValues { get; }
        IList<int> AvailableValues { get; }
        IList<AdventureAttributeDefinition> PrimeAttributes { get; }
        float AddsOverValue { get; }
        string[] AddsAttributeKeys { get; }
        IList<CharacterRace> Races { get; }
        IList<CharacterType> Types { get; }
        RollLookupTable HeightTable { get; }
        RollLookupTable WeightTable { get; }
        IList<string> PossibleHeroPortraits { get; }
        Character Character { get; }
        CreationSteps CurrentStep { get; }
        void BeginCreation();
        bool CompleteCurrentStep();
        bool GotoPreviousStep();
        Character SaveCharacter();
        bool SetAvailableValues(IList<int> availableValues);
        IList<string> GetPortraitsForRace(string race);
    }
}
