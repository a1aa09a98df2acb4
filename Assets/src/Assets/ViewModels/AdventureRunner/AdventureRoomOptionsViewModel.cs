/*
 * Drives the in-room options menu. ToggleOptions flips its visibility, and both pause and abandon
 * hide the menu first. Pausing dispatches its signal at once. Abandoning only shows a yes/no
 * dialog, whose yes callback dispatches the abandon signal for this context.
 */
using Assets.ViewModels.Dialogs;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using SimpleBind.EventBinding;

using Assets.Signals;

namespace Assets.ViewModels.AdventureRunner
{
	public class AdventureRoomOptionsViewModel
	{
		private IAdventureContext m_adventureContext;

		public AdventureRoomOptionsViewModel(IAdventureContext context)
		{
			m_adventureContext = context;
		}

		public bool ShowOptions { get; private set; }

		public void ToggleOptions()
		{
			ShowOptions = !ShowOptions;
		}

		public void PauseAdventure()
		{
			ShowOptions = false;
			AdventureSignals.AdventurePaused.Dispatch(m_adventureContext);
		}

		public void AbandonAdventure()
		{
			ShowOptions = false;
			var dialog = new AdventureFrameYesNoDialogViewModel("Abandon Adventure", "Are you sure you want to abandon this adventure?",
				AbandonAdventureExecuted, () => { });
			ViewSignals.ShowDialog.Dispatch(dialog);
		}

		public void AbandonAdventureExecuted()
		{
			AdventureSignals.AdventureAbandoned.Dispatch(m_adventureContext);
		}
	}
}
