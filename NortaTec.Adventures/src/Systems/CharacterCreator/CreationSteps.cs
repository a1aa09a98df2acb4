/*
 * Steps of character creation in order; CharacterCreationEngine keys its completion and go-back
 * handlers by these values.
 */
using NortaTec.Adventures.Data;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Systems.CharacterCreator.Interfaces;

namespace NortaTec.Adventures.Systems.CharacterCreator
{
    public enum CreationSteps
    {
        RollForPrimeAttributes,
        AssignPrimeAttributes,
        ChooseRace,
        CalculateAdds,
        ChooseType,
        Confirmation
    }
}
