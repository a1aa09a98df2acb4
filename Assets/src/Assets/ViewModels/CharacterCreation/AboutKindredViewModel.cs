/*
 * Shows what a chosen race does to a character's attributes before the player commits to it. The
 * constructor takes the title and description from the race. It then sorts the race's modifiers
 * into advantage and disadvantage rows and leaves the unmodified prime attributes as a
 * comma-joined neutral list. GoForward hands the race back through the injected callback, and
 * GoBack defers to the parent navigation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.ViewModels.Interfaces;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Systems.CharacterCreator.Interfaces;

namespace Assets.ViewModels.CharacterCreation
{
    public class AboutKindredViewModel : NavigatableViewModel
    {
        private readonly Character m_character;
        private readonly CharacterRace m_race;
        private readonly ICharacterCreationEngine m_creationEngine;
        private readonly Action<CharacterRace> m_chooseRaceAction;


        public AboutKindredViewModel(CharacterRace race,
                                     Character character,
                                     ICharacterCreationEngine creationEngine,
                                     Action<CharacterRace> chooseRaceAction,
                                     INavigationContainer navigation) : base(navigation)
        {
            m_race = race;
            m_character = character;
            m_creationEngine = creationEngine;
            m_chooseRaceAction = chooseRaceAction;

            Title = string.Format("About {0}", m_race.PluralName);
            Description = m_race.FullDescription;
            BuildModifierLists();
        }


        public string Title { get; private set; }
        public string Description { get; private set; }

        public List<ModifiedAttributeViewModel> Advantages { get; private set; }
        public List<ModifiedAttributeViewModel> Disadvantages { get; private set; }
        public string NeutralStats { get; private set; }


        private void BuildModifierLists()
        {
            var advantages = new List<ModifiedAttributeViewModel>();
            var disadvantages = new List<ModifiedAttributeViewModel>();
            // Every prime attribute starts as neutral and is removed once a modifier lands on it.
            // What remains had no modifiers, or modifiers netting to zero change.
            var neutrals = m_creationEngine.PrimeAttributes.ToList();
            foreach (var modifiers in m_race.Modifiers) {
                // This is null when the key is not a prime attribute; the additive branches then
                // look the key up in the global definitions to get its description.
                var attribute = neutrals.FirstOrDefault(t => t.Key == modifiers.Key);
                var additive = 0f;
                var multiplier = 1f;
                // Additive amounts are summed, and multiply and divide amounts fold into one
                // factor; any other mode is ignored. For example, Multiply 2 then Division 4 gives
                // a factor of 0.5.
                foreach (var modifier in modifiers.Value) {
                    switch (modifier.Mode) {
                        case ModifierMode.Additive:
                            additive += modifier.Amount;
                            break;
                        case ModifierMode.Multiply:
                            multiplier *= modifier.Amount;
                            break;
                        case ModifierMode.Division:
                            multiplier /= modifier.Amount;
                            break;
                    }
                }

                // Branch order decides the row. A positive sum wins over any factor, and a
                // negative sum only counts when the factor is exactly 1, so additive -1 with
                // Multiply 2 is listed as an advantage.
                if (additive > 0f) {
                    if (attribute == null) {
                        AdventureObject.AttributeDefinitions.TryGetValue(modifiers.Key, out attribute);
                    }
                    advantages.Add(new ModifiedAttributeViewModel()
                                   {
                                       Title = attribute != null ? attribute.Description : modifiers.Key
                                   });
                    // Remove changes nothing when the attribute came from the global definitions
                    // or is still null, since neither is in the neutral list.
                    neutrals.Remove(attribute);
                }
                else if (multiplier > 1) {
                    // Attributes the character lacks count as zero, so Current and Result both
                    // show 0.
                    var baseValue = m_character.GetAttributeValueOrZero(modifiers.Key);
                    // Result is truncated toward zero, so base 15 with factor 1.5 shows 22.
                    advantages.Add(new ModifiedAttributeViewModel()
                                   {
                                       Title = string.Format("{0} x {1}", modifiers.Key, multiplier),
                                       Current = baseValue.ToString(),
                                       Result = ((int)(baseValue * multiplier)).ToString()
                                   });
                    neutrals.Remove(attribute);
                }
                else if (multiplier < 1) {
                    var baseValue = m_character.GetAttributeValueOrZero(modifiers.Key);
                    // Base 15 with factor 0.5 shows Current 15 and Result 7.
                    disadvantages.Add(new ModifiedAttributeViewModel()
                                   {
                                       Title = string.Format("{0} x {1}", modifiers.Key, multiplier),
                                       Current = baseValue.ToString(),
                                       Result = ((int)(baseValue * multiplier)).ToString()
                                   });
                    neutrals.Remove(attribute);
                }
                else if (additive < 0f) {
                    if (attribute == null) {
                        AdventureObject.AttributeDefinitions.TryGetValue(modifiers.Key, out attribute);
                    }
                    // Additive rows carry only a title; Current and Result stay null.
                    disadvantages.Add(new ModifiedAttributeViewModel()
                                   {
                                       Title = attribute != null ? attribute.Description : modifiers.Key
                                   });
                    neutrals.Remove(attribute);
                }
            }

            Advantages = advantages;
            Disadvantages = disadvantages;
            // Lists the keys of the remaining prime attributes, such as "Luck, Charisma", or gives
            // an empty string when every one was modified.
            NeutralStats = string.Join(", ", neutrals.Select(t => t.Key).ToArray());
        }

        public void GoBack()
        {
            Parent.GoBack();
        }


        public void GoForward()
        {
            // The callback decides what choosing the race does; this model does not navigate
            // forward itself.
            m_chooseRaceAction.Invoke(m_race);
        }
    }


    public class ModifiedAttributeViewModel
    {
        public string Title { get; set; }
        public string Current { get; set; }
        public string Result { get; set; }
    }
}
