/*
 * Dialog that shows a rounded percentage. UpdateProgress takes a fraction, so 0.456 becomes
 * Progress 46 with the text "In Progress...46%". Complete closes the dialog with no action.
 */
using System;
using NortaTec.Adventures.Data.AdventureSignals;

namespace Assets.ViewModels.Dialogs
{
	public class ProgressDialogViewModel : DialogViewModel
	{
		public int Progress { get; private set; }

		public ProgressDialogViewModel (string title, float progress) : base (title, string.Empty)
		{
			UpdateProgress (progress);
		}

		public void UpdateProgress (float progress)
		{
			Progress = (int)Math.Round (progress * 100);
			Text = string.Format ("In Progress...{0}%", Progress);
		}

		public void Complete ()
		{
			CloseDialog (null);
		}

		public void UpdateTitle (string title)
		{
			Title = title;
		}
	}
}
