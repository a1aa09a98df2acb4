/*
 * One roll row. RollDice hands the row itself to the owner's callback, and the owner fills in
 * Title and Results when the dice return.
 */
using System;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Signals;

namespace Assets.ViewModels.CharacterCreation
{
	public class RollViewModel
	{
		private readonly Action<RollViewModel> m_rollDiceAction;

		public RollViewModel(Action<RollViewModel> rollDiceAction)
		{
			m_rollDiceAction = rollDiceAction;
		}

		public string Title { get; set; }

		public RollResults Results { get; set; }

		public void RollDice()
		{
			m_rollDiceAction(this);
		}
	}
}
