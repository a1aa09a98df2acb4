/*
 * Two-button dialog. Each command closes the dialog and then runs its own stored action, and the
 * no action may be left out. The shorter constructors use the labels "Yes" and "No".
 * AdventureFrameYesNoDialogViewModel adds no behaviour of its own; its constructors pass every
 * argument unchanged to the matching base constructor.
 */
using System;
using SimpleBind.EventBinding;

namespace Assets.ViewModels.Dialogs
{
    public class YesNoDialogViewModel : DialogViewModel
    {
        private readonly Action m_yesAction;
        private readonly Action m_noAction;

        public YesNoDialogViewModel(string title, string text, Action yesAction, Action noAction = null)
            : this(title, text, "Yes", "No", yesAction, noAction)
        {
        }

        public YesNoDialogViewModel(string title, string text, string yesLabel, string noLabel, Action yesAction, Action noAction = null)
            : base(title, text)
        {
            m_yesAction = yesAction;
            m_noAction = noAction;

            // Each command's lambda reads its own field, so the Yes and No buttons run separate
            // callbacks.
            YesCommand = new Command(yesLabel, () =>
            {
                CloseDialog(m_yesAction);
            });

            NoCommand = new Command(noLabel, () =>
            {
                CloseDialog(m_noAction);
            });
        }

        public Command YesCommand { get; private set; }
        public Command NoCommand { get; private set; }
    }

    public class AdventureFrameYesNoDialogViewModel : YesNoDialogViewModel
    {
        public AdventureFrameYesNoDialogViewModel(string title, string text, Action yesAction, Action noAction) : base(title, text, yesAction, noAction)
        {
        }

        public AdventureFrameYesNoDialogViewModel(string title, string text, string yesLabel, string noLabel, Action yesAction, Action noAction) : base(title, text, yesLabel, noLabel, yesAction, noAction)
        {
        }
    }
}
