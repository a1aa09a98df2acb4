using System;

namespace Assets.ViewModels.Interfaces
{
    /// <summary>
    /// A dialog shown through ViewSignals.ShowDialog; DialogManager removes it when Close is raised.
    /// </summary>
    public interface IDialogViewModel
    {
        event EventHandler Close;

        string Title { get; }

        string Text { get; }
    }
}
