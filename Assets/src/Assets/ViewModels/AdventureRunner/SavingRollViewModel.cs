/*
 * Drives the saving roll screen for one SavingRollEvent. The constructor sets the target to the
 * event's ToHit minus the character's attribute value, raised to SavingRollEvent.MinimumNeeded if
 * lower, and fills the display strings. RollDice clears Command and dispatches a visual roll with
 * RollComplete as its callback. Partial results (doubles) offer another roll. A final result is
 * compared with the target, plays a sound, sets the colour flag and offers Continue. Continue
 * hands control back to the adventure context, and roll results are stored on the event between
 * rolls.
 */
using NortaTec.Adventures.Data;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using SimpleBind.EventBinding;

namespace Assets.ViewModels.AdventureRunner
{
    public class SavingRollViewModel
    {
        /// <summary>
        /// The total the dice must reach, fixed after construction. Example: ToHit 20 and attribute
        /// 14 give 6; with attribute 18 the result is 2, which is raised to MinimumNeeded if that
        /// is larger.
        /// </summary>
        private readonly float m_neededValue;
        private readonly SavingRollEvent m_savingRollEvent;
        private readonly IAdventureContext m_adventureContext;

        public SavingRollViewModel(SavingRollEvent savingRollEvent, IAdventureContext adventureContext)
        {
            m_savingRollEvent = savingRollEvent;
            m_adventureContext = adventureContext;

            // Stays NONE until a final roll sets it to SUCCESS or FAILURE, and is exposed for
            // choosing the result colour.
            SavingThrowResultColorStatusFlag = "NONE";

            // A missing attribute counts as zero, so the full ToHit must be rolled.
            float attributeValue = m_adventureContext.Character.GetAttributeValueOrZero(m_savingRollEvent.Attribute);
            int toHit = savingRollEvent.ToHit;
            m_neededValue = toHit - attributeValue;

            if (savingRollEvent.ReRollAttempts > 0)
            {
                TopTitle = "As a human, you may reroll the dice.";
            }

            string attributeKey = AdventureObject.AttributeDefinitions[m_savingRollEvent.Attribute].Key;
            string attributeName = AdventureObject.AttributeDefinitions[m_savingRollEvent.Attribute].Name;

            Required = $"{toHit} - {attributeKey}";
            Title = "SAVING ROLL";
            SubTitle = string.Empty;

            if (m_neededValue < SavingRollEvent.MinimumNeeded)
            {
                m_neededValue = SavingRollEvent.MinimumNeeded;
                NeedToRoll = $"{m_neededValue}";
                // The minimum hint appears only when no reroll is available, so it never
                // overwrites the reroll title set above.
                if (savingRollEvent.ReRollAttempts == 0)
                {
                    TopTitle = "Must roll minimum of 4";
                }
            }
            else
            {
                NeedToRoll = $"{m_neededValue}";
            }

            Command = new Command("Throw the dice!", RollDice);
        }

        public string TopTitle { get; set; }
        public string Title { get; set; }
        public string SubTitle { get; set; }

        public string Required { get; set; }

        public string NeedToRoll { get; set; }

        public string Result { get; set; }

        public Command Command { get; private set; }

        public string SavingThrowResultColorStatusFlag { get; private set; }

        public void RollComplete(RollResults result)
        {
            // Stored before branching so the next RollDice passes these results back to the roll
            // as the prior results.
            m_savingRollEvent.RollResults = result;

            if (result.IsPartialResults)
            {
                TopTitle = string.Empty;
                Title = "Doubles";
                SubTitle = "Keep 'em coming!";
                Result = $"{result.TotalCount}";
                NeedToRoll = $"{m_neededValue}";
                Command = new Command("Roll again!", RollDice);
            }
            else
            {
                TopTitle = string.Empty;
                // Ties succeed: a total equal to the target counts as success.
                if (result.TotalCount >= m_neededValue)
                {
                    NortaTec.Adventures.Data.AdventureSignals.SoundSignals.PlaySoundEffect.Dispatch("Play_victory");
                    Title = "SUCCESS!";
                    SavingThrowResultColorStatusFlag = "SUCCESS";
                    SubTitle = "You rolled well enough";
                    Result = $"{result.TotalCount}";
                    NeedToRoll = $"{m_neededValue}";
                }
                else
                {
                    NortaTec.Adventures.Data.AdventureSignals.SoundSignals.PlaySoundEffect.Dispatch("Play_defeat");
                    Title = "FAILURE...";
                    SavingThrowResultColorStatusFlag = "FAILURE";
                    SubTitle = "You did not roll well";
                    Result = $"{result.TotalCount}";
                    NeedToRoll = $"{m_neededValue}";
                }

                Command = new Command("Continue", Continue);
            }

        }

        public void RollDice()
        {
            // Clearing the command removes the button while the dice animate, so a second roll
            // can't start; RollComplete assigns a new command.
            Command = null;
            DiceSignals.VisualRoll.Dispatch(
                m_savingRollEvent.RollConfiguration, 
                RollComplete,
                m_savingRollEvent.RollResults,
                null);
        }

        private void Continue()
        {
            // Advancing is left to the context, and the event already holds the final RollResults.
            m_adventureContext.ProcessCurrentEvent(); 
        }
    }
}
