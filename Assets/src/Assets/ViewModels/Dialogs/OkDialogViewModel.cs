/*
 * Dialog with a single button. The button's command closes the dialog and then runs the optional
 * ok action. The shorter constructor labels the button "Ok".
 */
using System;
using SimpleBind.EventBinding;

namespace Assets.ViewModels.Dialogs
{
    public class OkDialogViewModel : DialogViewModel
    {
        private readonly Action m_okAction;
 
        public OkDialogViewModel(string title, string text, Action okAction = null)
            : this(title, text, "Ok", okAction)
        {
        }

        public OkDialogViewModel(string title, string text, string okLabel, Action okAction)
            : base(title, text)
        {
            m_okAction = okAction;

            OkCommand = new Command(okLabel, () =>
            {
                CloseDialog(m_okAction);
            });
        }

        public Command OkCommand { get; private set; }
    }
}
