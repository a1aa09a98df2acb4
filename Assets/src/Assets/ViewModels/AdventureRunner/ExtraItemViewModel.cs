/*
 * Offers one Drop command for an item. Choosing it shows a yes/no dialog. Only Yes dispatches
 * DiscardExtraItem with the item, and the No callback does nothing.
 */
using Assets.Signals;
using Assets.ViewModels.Dialogs;

using NortaTec.Adventures.Data.AdventureModels;

using SimpleBind.EventBinding;

namespace Assets.ViewModels.AdventureRunner
{
	public class ExtraItemViewModel : BaseItemViewModel
	{
		#region Constructors

		public ExtraItemViewModel(AdventureObject item)
		{
			InitializeItem(item);
			
			CommandList.Add(new Command("Drop", DiscardItem));
		}

		#endregion
		#region Private Methods

		private void DiscardItem()
		{
			var dialog = new YesNoDialogViewModel("Discard Item", "Are you sure you want to discard this item?", DropItemExecuted, () => { });
			ViewSignals.ShowDialog.Dispatch(dialog);
		}

		private void DropItemExecuted()
		{
			ViewSignals.DiscardExtraItem.Dispatch(Item);
		}

		#endregion
	}
}
