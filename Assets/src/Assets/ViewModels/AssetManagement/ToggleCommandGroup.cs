using System.Collections.Generic;
using System.Linq;
using NortaTec.Core.Services;

namespace Assets.ViewModels.AssetManagement
{
    /// <summary>
    /// Keeps at most one toggle command on at a time, like a radio group. Commands report their
    /// changes through ToggledOn and ToggledOff. Turning one on switches the previous one off. With
    /// RequiredSelection, a current command that is switched off is switched back on after a delay.
    /// </summary>
    public class ToggleCommandGroup
    {
        private ToggleCommand m_currentIsOnCommand;
        private readonly List<ToggleCommand> m_toggleCommands = new List<ToggleCommand>();

        public List<ToggleCommand> Commands
        {
            get { return m_toggleCommands; }
        }

        public bool RequiredSelection { get; set; }

        /// <summary>
        /// Turns on the first command when none is current, and does nothing if the group is empty.
        /// </summary>
        public void EnsureCommandIsToggled()
        {
            if (m_currentIsOnCommand == null)
            {
                ToggleCommand toggle = Commands.FirstOrDefault();
                if (toggle != null)
                {
                    toggle.IsOn = true;
                }
            }
        }

        public void AddToggleCommand(ToggleCommand command)
        {
            if (command != null)
            {
                m_toggleCommands.Add(command);
                // This back-reference lets the command report changes to this group;
                // RemoveToggleCommand clears it.
                command.ToggleCommandGroup = this;
            }
        }

        public void RemoveToggleCommand(ToggleCommand command)
        {
            if (command != null)
            {
                m_toggleCommands.Remove(command);
                command.ToggleCommandGroup = null;
            }
        }

        public void ToggledOff(ToggleCommand toggleCommand)
        {
            if (m_currentIsOnCommand == toggleCommand)
            {
                m_currentIsOnCommand = null;

                // Optionally revert the state
                // HACK: Delay the toggle to happen so we don't get nested toggle event calls
                if (RequiredSelection)
                {
                    var taskManager = Provider.Get<NortaTec.Core.Threading.Interfaces.ITaskManager>();
                    // Queued through the task manager instead of set inline, so turning it back on
                    // does not raise toggle events inside the event that turned it off.
                    taskManager.QueueDelayOnMain(() => { toggleCommand.IsOn = true; }, taskManager.NextTaskId, 100);
                }
            }
        }

        public void ToggledOn(ToggleCommand toggleCommand)
        {
            if (toggleCommand != m_currentIsOnCommand)
            {
                ToggleCommand lastOnCommand = m_currentIsOnCommand;

                // Make the new command the current one
                m_currentIsOnCommand = toggleCommand;

                // Toggle the previous group item off, if it has one
                if (lastOnCommand != null)
                {
                    // Toggle the on command off
                    lastOnCommand.IsOn = false;
                }
            }
        }
    }
}
