/*
 * Runs a step-by-step character creation wizard. The constructor loads the reference data (prime
 * attribute definitions, races, types, height and weight tables) from IDataPersistanceSystem.
 * CurrentStep selects a handler in one of two dictionaries keyed by CreationSteps.
 * CompleteCurrentStep validates the current step and advances it, and GotoPreviousStep moves it
 * back. BeginCreation must run first, because the handlers work on Character. A snapshot of the
 * unmodified prime attributes lets the wizard step back past the race choice and undo its
 * modifiers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using NortaTec.Core.Extentions;
using NortaTec.Core.Services;

using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Systems.CharacterCreator.Interfaces;

namespace NortaTec.Adventures.Systems.CharacterCreator
{
	public class CharacterCreationEngine : ICharacterCreationEngine
	{
		/// <summary>
		/// Equals the count of prime attribute keys; CompleteRollForPrimeNumbers needs exactly this
		/// many available values.
		/// </summary>
		public int NumberOfRequiredValues { get; private set; }
		/// <summary>
		/// Threshold for ADDS: each adds attribute above it contributes its excess.
		/// </summary>
		public float AddsOverValue { get; private set; }
		public string[] AddsAttributeKeys { get; private set; }

		public IList<int> AvailableValues { get; private set; }
		public string[] PrimeAttributeKeys { get; private set; }

		/// <summary>
		/// Definitions found for PrimeAttributeKeys; keys without a definition are logged and
		/// skipped, so this list can be shorter than the keys.
		/// </summary>
		public IList<AdventureAttributeDefinition> PrimeAttributes { get; private set; }

		public IList<CharacterRace> Races { get; private set; }

		public IList<CharacterType> Types { get; private set; }

		public RollLookupTable HeightTable { get; private set; }
		public RollLookupTable WeightTable { get; private set; }

		public IList<string> PossibleHeroPortraits { get; private set; }

		public Character Character { get; private set; }
		public CreationSteps CurrentStep { get; private set; }

		private readonly IDataPersistanceSystem m_dataPersistanceSystem;
		private readonly string m_weightTableName;
		private readonly string m_heightTableName;
		/// <summary>
		/// Written as INVBASESIZE by BeginCreation and again by GoBackCalculateAdds.
		/// </summary>
		private readonly float m_baseInventorySpace;
		
		/// <summary>
		/// Prime attribute values taken when AssignPrimeAttributes completes; GoBackCalculateAdds
		/// rebuilds the attributes from it to drop the race modifiers and ADDS.
		/// </summary>
		private IList<AdventureAttribute> m_basePrimeAttributes = new List<AdventureAttribute>();

		/// <summary>
		/// One handler per CreationSteps value; each returns false when the step is not ready and
		/// CurrentStep stays.
		/// </summary>
		private readonly Dictionary<CreationSteps, Func<bool>> m_stepCompletionHandlers = new Dictionary<CreationSteps, Func<bool>>();
		private readonly Dictionary<CreationSteps, Func<bool>> m_stepGoBackHandlers = new Dictionary<CreationSteps, Func<bool>>();

		public CharacterCreationEngine(IDataPersistanceSystem dataPersistanceSystem)
		{
			m_dataPersistanceSystem = dataPersistanceSystem;

			PrimeAttributeKeys = AdventureObject.PrimeAttributeKeys;
			NumberOfRequiredValues = PrimeAttributeKeys.Length;

			AddsAttributeKeys = AdventureObject.AddsAttributeKeys;

			AddsOverValue = AdventureObject.AddsOverValue;

			m_weightTableName = "Weight";
			m_heightTableName = "Height";
			m_baseInventorySpace = 30f;

			BuildPrimeAttributes();
			BuildRaces();
			BuildTypes();
			BuildHeightAndWeightTables();

			// Dictionary.Add throws on a duplicate key, so each step can be registered only once.
			RegisterCompletionHandlers();
			RegisterGoBackHandlers();
		}

		private void BuildHeightAndWeightTables()
		{
			HeightTable = m_dataPersistanceSystem.LookupTables[m_heightTableName];
			WeightTable = m_dataPersistanceSystem.LookupTables[m_weightTableName];
		}

		private void BuildTypes()
		{
			Types = m_dataPersistanceSystem.AvailableCharacterTypes.ToList();
		}

		private void BuildRaces()
		{
			Races = m_dataPersistanceSystem.AvailableCharacterRaces.ToList();
		}

		private void BuildPrimeAttributes()
		{
			PrimeAttributes = new List<AdventureAttributeDefinition>(NumberOfRequiredValues);

			foreach (var key in PrimeAttributeKeys)
			{
				AdventureAttributeDefinition attributeDefinition;
				if (m_dataPersistanceSystem.AttributeDefinitions.TryGetValue(key, out attributeDefinition))
				{
					PrimeAttributes.Add(attributeDefinition);
				}
				else
				{
					Console.WriteLine("Attribute Not Found: " + key);
				}
			}
		}

		private void RegisterCompletionHandlers()
		{
			m_stepCompletionHandlers.Add(CreationSteps.RollForPrimeAttributes, CompleteRollForPrimeNumbers);
			m_stepCompletionHandlers.Add(CreationSteps.AssignPrimeAttributes, CompleteAssignPrimeAttributes);
			m_stepCompletionHandlers.Add(CreationSteps.ChooseRace, CompleteChooseRace);
			m_stepCompletionHandlers.Add(CreationSteps.CalculateAdds, CompleteCalculateAdds);
			m_stepCompletionHandlers.Add(CreationSteps.ChooseType, CompleteChooseType);
			m_stepCompletionHandlers.Add(CreationSteps.Confirmation, CompleteConfirmation);
		}

		private void RegisterGoBackHandlers()
		{
			m_stepGoBackHandlers.Add(CreationSteps.RollForPrimeAttributes, GoBackRollForPrimeAttributes);
			m_stepGoBackHandlers.Add(CreationSteps.AssignPrimeAttributes, GoBackAssignPrimeAttributes);
			m_stepGoBackHandlers.Add(CreationSteps.ChooseRace, GoBackChooseRace);
			m_stepGoBackHandlers.Add(CreationSteps.CalculateAdds, GoBackCalculateAdds);
			m_stepGoBackHandlers.Add(CreationSteps.ChooseType, GoBackChooseType);
			m_stepGoBackHandlers.Add(CreationSteps.Confirmation, GoBackConfirmation);
		}

		/// <summary>
		/// The first step has no earlier step, so CurrentStep stays and the result is true.
		/// </summary>
		private bool GoBackRollForPrimeAttributes()
		{
			return true;
		}

		private bool GoBackAssignPrimeAttributes()
		{
			CurrentStep = CreationSteps.RollForPrimeAttributes;

			return true;
		}

		private bool GoBackChooseRace()
		{
			CurrentStep = CreationSteps.AssignPrimeAttributes;

			return true;
		}

		/// <summary>
		/// Replaces all attributes with the snapshot, which discards race modifiers, ADDS and
		/// anything else added since; DICE and INVBASESIZE are then set again, as in BeginCreation.
		/// </summary>
		private bool GoBackCalculateAdds()
		{
			Character.Attributes = new Dictionary<string, AdventureAttribute>();
			foreach (var attribute in m_basePrimeAttributes)
			{
				Character.SetAttribute(attribute.AttributeDefinition, attribute.Value);
			}

			Character.SetAttribute("DICE", 1f);
			Character.SetAttribute("INVBASESIZE", m_baseInventorySpace);

			CurrentStep = CreationSteps.ChooseRace;

			return true;
		}

		private bool GoBackChooseType()
		{
			CurrentStep = CreationSteps.CalculateAdds;

			return true;
		}
		
		/// <summary>
		/// Confirmation is reached directly from CalculateAdds, whose completion also runs the type
		/// step, so going back returns there.
		/// </summary>
		private bool GoBackConfirmation()
		{
			CurrentStep = CreationSteps.CalculateAdds;
			
			return true;
		}

		/// <summary>
		/// For example, with five prime keys, five values advance the step, while four values or
		/// none return false.
		/// </summary>
		private bool CompleteRollForPrimeNumbers()
		{
			if (AvailableValues != null && AvailableValues.Count == NumberOfRequiredValues)
			{
				CurrentStep = CreationSteps.AssignPrimeAttributes;

				return true;
			}

			return false;
		}

		/// <summary>
		/// New AdventureAttribute objects hold the values, so later changes to the character's
		/// attributes do not reach the snapshot; prime attributes the character lacks are skipped.
		/// </summary>
		private bool CompleteAssignPrimeAttributes()
		{
			// build a list of the unmodified prime attributes
			m_basePrimeAttributes.Clear();
			foreach (var primeAttribute in PrimeAttributes)
			{
				var attribute = Character.GetAttributeOrNull(primeAttribute.Key);
				if (attribute == null)
				{
					continue;
				}

				m_basePrimeAttributes.Add(new AdventureAttribute
				{
					AttributeDefinition = attribute.AttributeDefinition,
					Value = attribute.Value
				});
			}

			CurrentStep = CreationSteps.ChooseRace;

			return true;
		}

		private bool CompleteChooseRace()
		{
			// Without a chosen race the step cannot complete and stays.
			if (Character.Race == null)
			{
				return false;
			}

			// add modifiers from race 
			foreach (var kvp in Character.Race.Modifiers)
			{
				// Missing attributes are added first, so a race can modify an attribute the
				// character did not have.
				var attribute = Character.GetAttributeOrAdd(kvp.Key);
				attribute.Value = attribute.ApplyModifiers(kvp.Value);
			}

			// determine the number of Adds
			var adds = 0f;
			foreach (var key in AddsAttributeKeys)
			{
				var attribute = Character.Attributes[key];
				if (attribute.Value > AddsOverValue)
				{
					adds += (attribute.Value - AddsOverValue);
				}
			}

			Character.SetAttribute(m_dataPersistanceSystem.AttributeDefinitions["ADDS"], adds);

			CurrentStep = CreationSteps.CalculateAdds;

			return true;
		}

		/// <summary>
		/// Takes the first type as a default and runs the type step's completion, so CurrentStep
		/// moves straight to Confirmation.
		/// </summary>
		private bool CompleteCalculateAdds()
		{
			Character.Type = Types.FirstOrDefault();

			return CompleteChooseType();
		}

		private bool CompleteChooseType()
		{
			// Portraits must match both the type name and the race name of the character.
			var heroPortraitDefinitions = m_dataPersistanceSystem.AvailableHeroPortraitDefinitions
				.Where(t => t.TypeName.Equals(Character.Type.Name) && t.RaceName.Equals(Character.Race.Name));

			PossibleHeroPortraits = heroPortraitDefinitions?.SelectMany(t => t.ImagePaths).ToList().Shuffle() ?? new List<string>();

			// The first of the shuffled paths becomes the image, or null if no portraits match.
			Character.ImagePath = PossibleHeroPortraits.FirstOrDefault();

			DetermineCharacterLevel();

			CurrentStep = CreationSteps.Confirmation;

			return true;
		}

		private bool CompleteConfirmation()
		{
			// Rerun the setup the character so that it adds all values based
			//  on the changes made
			Character.Initialize();

			return true;
		}
		
		/// <summary>
		/// Level is the highest prime attribute divided by ten and rounded down, starting from 0;
		/// for example a highest value of 27 gives level 2.
		/// </summary>
		private void DetermineCharacterLevel()
		{
			var maxAttribute = 0f;
			foreach (var key in PrimeAttributeKeys)
			{
				maxAttribute = Math.Max(maxAttribute, Character.GetAttributeOrNull(key).Value);
			}

			var level = (int)Math.Floor(maxAttribute / 10f);
			var definition = m_dataPersistanceSystem.AttributeDefinitions["LVL"];

			Character.SetAttribute(definition, level);
		}

		/// <summary>
		/// Starts a new Character and resets the wizard to its first step; call this before any
		/// other step method.
		/// </summary>
		public void BeginCreation()
		{
			Character = new Character
			{
				CreationDate = DateTime.UtcNow
			};

			Character.Initialize();
			Character.SetAttribute("DICE", 1f);
			Character.SetAttribute("INVBASESIZE", m_baseInventorySpace);

			CurrentStep = CreationSteps.RollForPrimeAttributes;
		}

		/// <summary>
		/// Runs the handler for CurrentStep; false means the step stayed.
		/// </summary>
		public bool CompleteCurrentStep()
		{
			return m_stepCompletionHandlers[CurrentStep]();
		}

		public bool GotoPreviousStep()
		{
			return m_stepGoBackHandlers[CurrentStep]();
		}

		/// <summary>
		/// Only at Confirmation is the character handed to ICharacterManager; otherwise it is
		/// returned unsaved.
		/// </summary>
		public Character SaveCharacter()
		{
			// only save character if we are on the confirmation step
			if (CurrentStep == CreationSteps.Confirmation)
			{
				var manager = Provider.Get<ICharacterManager>();
				manager.CreateCharacter(Character);
			}

			return Character;
		}

		/// <summary>
		/// Stores the list as given and always returns true; its count is checked only when the
		/// roll step completes.
		/// </summary>
		public bool SetAvailableValues(IList<int> availableValues)
		{
			AvailableValues = availableValues;

			return true;
		}

		/// <summary>
		/// Filters by race only and does not depend on the current character.
		/// </summary>
		public IList<string> GetPortraitsForRace(string race)
		{
			var heroPortraitDefinitions = m_dataPersistanceSystem.AvailableHeroPortraitDefinitions.Where(t => t.RaceName.Equals(race));

			return heroPortraitDefinitions?.SelectMany(t => t.ImagePaths).ToList().Shuffle() ?? new List<string>();
		}
	}
}
