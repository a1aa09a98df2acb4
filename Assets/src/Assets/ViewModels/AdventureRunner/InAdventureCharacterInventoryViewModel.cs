/*
 * Shows a character's details and inventory during an adventure. Initialize has to run first: it
 * stores the adventure context that both navigation methods dispatch, passes the context's
 * character to the base inventory setup, and fills the bound text fields and header. GoBack only
 * hides the inventory, while GotoAdventure also hides the party information.
 */
using System;

using Assets.ViewModels.Common;

using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureRunner;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;

using SimpleBind.EventBinding;

namespace Assets.ViewModels.AdventureRunner
{
	public class InAdventureCharacterInventoryViewModel : CharacterInventoryViewModel
	{
		#region Constructors

		#endregion
		
		#region Bindings
		
		public string Name { get; private set; }

		public string Kindred { get; private set; }

		public string Type { get; private set; }

		public string Level { get; private set; }

		#endregion

		private IAdventureContext m_context;

		public void Initialize(IAdventureContext context)
		{
			m_context = context;

			InitializeCharacter(m_context.Character);

			Name = context.Character.Name;
			Kindred = context.Character.Race.Name;
			Type = context.Character.Type.Name;
			Level = context.Character.GetAttributeValueOrZero("LVL").ToString();

			Header = new CommonHeaderViewModel
						 {
							 Title = Character.Name + " Information",
							 BackCommand = new Command("Return to Character Details", GoBack)
						 };
		}

		public void GotoAdventure()
		{
			AdventureSignals.HideInventory.Dispatch(m_context);
			AdventureSignals.HidePartyInformation.Dispatch(m_context);
		}

		private void GoBack()
		{
			AdventureSignals.HideInventory.Dispatch(m_context);
		}
	}
}
