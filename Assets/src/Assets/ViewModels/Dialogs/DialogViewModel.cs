/*
 * Base class for dialog view models. It holds the title and text. CloseDialog raises the Close
 * event first and then runs the action of the button that was pressed, so listeners see the close
 * before that action runs.
 */
using System;
using Assets.ViewModels.Interfaces;
using NortaTec.Core.Extentions;

namespace Assets.ViewModels.Dialogs
{
	public abstract class DialogViewModel : IDialogViewModel
    {
		public event EventHandler Close;

        public string Title { get; protected set; }
        public string Text { get; protected set; }

        protected DialogViewModel(string title, string text)
        {
            Title = title;
            Text = text;
        }

		protected virtual void CloseDialog(Action action)
        {
			OnClose();
            action.TryExecute();
        }

		private void OnClose()
		{
			var handler = Close;
			if (handler != null) handler(this, null);
		}
    }
}
