/*
 * Holds the editable state of one stat on the adventure point spending screen. It keeps the
 * starting value, and AddStat and SubtractStat each move CurrentStatValue by one. Each change
 * reports its point cost to the owner through the StatUpdated callback, positive when adding and
 * negative when subtracting. SetCurrentAdventurePoints updates the remaining points that
 * CanAddStat is computed from.
 */
using NortaTec.Adventures.Data.AdventureModels;
using System;
using UnityEngine;

namespace Assets.ViewModels.ExistingCharacters
{
    public class SpendApStatBlockViewModel
    {
        private readonly Action<int> StatUpdated;

        public SpendApStatBlockViewModel(AdventureAttribute attribute, int currentAdventurePoints, Action<int> statUpdated)
        {
            HasAddedStat = false;
            OriginalStat = attribute;
            StatName = OriginalStat.AttributeDefinition.Name;
            // Truncated to int. Current and original start equal, so nothing can be subtracted
            // until something is added.
            CurrentStatValue = (int)OriginalStat.Value;
            OriginalStatValue = (int)OriginalStat.Value;
            CurrentStatCost = 1;
            StatUpdated = statUpdated;
            SetCurrentAdventurePoints(currentAdventurePoints);
            CanAddStat = CurrentStatCost <= CurrentAPValue;
        }

        public AdventureAttribute OriginalStat { get; set; }

        public string StatName { get; private set; }
        public int CurrentStatValue { get; private set; }
        public int CurrentStatCost { get; set; }
        private int CurrentAPValue { get; set; }
        private int OriginalStatValue { get; set; }

        public bool HasAddedStat { get; set; }
        public bool CanAddStat { get; set; }

        public void SetCurrentAdventurePoints(int currentAdventurePoints)
        {
            CurrentAPValue = currentAdventurePoints;
            CanAddStat = CurrentStatCost <= CurrentAPValue;
        }

        public void AddStat()
        {
            // The guard tests for any points at all rather than comparing with CurrentStatCost;
            // while the cost stays 1 the two agree.
            if (CurrentAPValue > 0)
            {
                HasAddedStat = true;
                // The callback fires before the value changes. CurrentAPValue is not reduced here,
                // so the CanAddStat check below uses the old points unless the callback leads to
                // SetCurrentAdventurePoints.
                StatUpdated.Invoke(CurrentStatCost);
                CurrentStatValue += 1;
                CurrentStatCost = 1;
            }
            else
            {
                Debug.LogWarningFormat("User was allowed to try to add a stat despite not having enough adventure points to spend. Cost: {0}, Available AP: {1}",
                    CurrentStatCost, CurrentAPValue);
            }
            CanAddStat = CurrentStatCost <= CurrentAPValue;
        }

        public void SubtractStat()
        {
            // The value never drops below its starting point. An invalid subtract resets to the
            // original and warns without calling StatUpdated.
            if (CurrentStatValue <= OriginalStatValue)
            {
                CurrentStatValue = OriginalStatValue;
                HasAddedStat = false;
                Debug.LogWarningFormat("User was allowed to try to subtract {0} despite current value of {0} being less than or equal to the original value of {1}", StatName,
                    OriginalStatValue);
            }
            else
            {
                CurrentStatValue -= 1;
                CurrentStatCost = 1;
                if (CurrentStatValue <= OriginalStatValue)
                {
                    HasAddedStat = false;
                }
                // Reports -1, refunding the point spent on this step.
                StatUpdated.Invoke(-CurrentStatCost);
            }

            CanAddStat = CurrentStatCost <= CurrentAPValue;
        }
    }
}
