/*
 * Holds a screen header's title and its back and next commands, filled in by the screen that owns
 * it.
 */
using SimpleBind.EventBinding;

namespace Assets.ViewModels.Common
{
	public class CommonHeaderViewModel
	{
		public CommonHeaderViewModel()
		{
		}

		public Command BackCommand { get; set; }
		public Command NextCommand { get; set; }
		public string Title { get; set; }
	}
}
