/*
 * Collects one dice total per required prime value and hands the totals to the engine. The player
 * rolls each value, or AutoRoll rolls them all at once. Rolls go out through dice signals and come
 * back through OnRollResult, which finds its row through the result's TagData. A partial result
 * enables a follow-up ARO roll on that row. GoForward opens the assign step only when the engine
 * ends up on AssignPrimeAttributes; otherwise it just logs.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.ViewModels.CharacterCreation;
using Assets.ViewModels.Interfaces;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.CharacterCreator;
using NortaTec.Adventures.Systems.CharacterCreator.Interfaces;
using UnityEngine;

namespace Assets.ViewModels.CharacterCreation
{
    public class RollForPrimeAttributesViewModel : NavigatableViewModel
    {
        /// <summary>
        /// Three six-sided dice with the ARO roll type, shared by every roll on this screen.
        /// </summary>
        private readonly RollConfiguration m_rollConfiguration = new RollConfiguration()
        {
            DieType = DieType.D6, RollType = RollType.ARO, NumberOfDie = 3
        };

        private RollResults m_currentRollResult;

        private readonly ICharacterCreationEngine m_creationEngine;

		public RollForPrimeAttributesViewModel(INavigationContainer navigation, ICharacterCreationEngine creationEngine) : base(navigation)
		{
			m_creationEngine = creationEngine;
			ClearAllValues();
        }

	    public List<RollViewModel> Rolls { get; private set; }

        private RollViewModel m_currentRoll { get; set; }

        public bool AllRollsComplete { get; private set; }

        public bool AllowAroRoll { get; private set; }

        public void ClearAllValues()
        {
            AllRollsComplete = false;
            AllowAroRoll = false;
            Rolls = new List<RollViewModel>();

			for (int i = 1; i <= m_creationEngine.NumberOfRequiredValues; i++)
			{
				Rolls.Add(new RollViewModel(RollDice){ Title = "Roll #" + i});
			}
		}

        public void AutoRoll()
        {
            foreach (RollViewModel rollViewModel in Rolls)
            {
                // Rows that already have results are skipped, so AutoRoll only fills the rows not
                // yet rolled.
                if(rollViewModel.Results == null)
                    DiceSignals.SystemRoll.Dispatch(m_rollConfiguration, OnRollResult, rollViewModel);
            }
        }

        public void RollAroDice()
        {
            AllowAroRoll = false;
            // Passes the partial results and the same row as the tag, so the follow-up result
            // replaces that row's Results.
            DiceSignals.VisualRoll.Dispatch(m_rollConfiguration, OnRollResult, m_currentRoll.Results, m_currentRoll);
        }

        private void RollDice(RollViewModel rollViewModel)
        {
            if (rollViewModel.Results == null)
            {
                DiceSignals.VisualRoll.Dispatch(m_rollConfiguration, OnRollResult, null, rollViewModel);
            }
        }

        private void OnRollResult(RollResults result)
        {
            RollViewModel rollViewModel = result.TagData as RollViewModel;
            rollViewModel.Results = result;
            rollViewModel.Title = result.TotalCount.ToString();
            AllowAroRoll = result.IsPartialResults;

            if (AllowAroRoll)
            {
                m_currentRoll = rollViewModel;
            }
            else
            {
                // True once every row has Results. For example, with three rows it stays false
                // until the third row returns.
                AllRollsComplete = Rolls.TrueForAll(t => t.Results != null);
            }
        }

		public void GoBack()
		{
			Parent.GoBack();
		}

		public void GoForward()
		{
			// The totals are passed in row order, one per required value.
			m_creationEngine.SetAvailableValues(Rolls.Select(t => t.Results.TotalCount).ToList());
			m_creationEngine.CompleteCurrentStep();

			if (m_creationEngine.CurrentStep == CreationSteps.AssignPrimeAttributes)
			{
				Parent.GoForward(new AssignPrimeAttributesViewModel(Parent, m_creationEngine));
			}
			else
			{
				Debug.Log("Wrong State: " + m_creationEngine.CurrentStep);
			}
		}
	}
}
