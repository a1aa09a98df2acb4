/*
 * Stands in for SimpleBind's Command (event binding): a labelled action that a bound button runs.
 * The label is the command's identity; the host lists commands by it and runs them.
 */
using System;

namespace SimpleBind.EventBinding
{
    public class Command
    {
        private readonly Action m_execute;
        private readonly Func<bool> m_canExecute;

        public Command(string name, Action execute)
            : this(name, execute, null)
        {
        }

        public Command(string name, Action execute, Func<bool> canExecute)
        {
            Name = name;
            m_execute = execute;
            m_canExecute = canExecute;
        }

        public string Name { get; private set; }

        /// <summary>
        /// False for a command with no action, or when its canExecute says no.
        /// </summary>
        public bool CanExecute()
        {
            return m_execute != null && (m_canExecute == null || m_canExecute());
        }

        public void Execute()
        {
            if (CanExecute())
            {
                m_execute();
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
