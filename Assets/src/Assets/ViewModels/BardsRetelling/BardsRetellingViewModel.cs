/*
 * Builds the text shown on the bards' retelling screen for one character's run through one
 * adventure. The constructor stores both and sets a header whose back command returns to the
 * existing-character view. It then fills Retelling once from the bard and adventure-log systems,
 * which it fetches through Provider; nothing refreshes the text later.
 */
using System;
using System.Linq;
using Assets.ViewModels.Common;
using NortaTec.Adventures.Data.AdventureLogs.Interfaces;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.BardsRetelling.Interfaces;
using NortaTec.Core.Services;
using SimpleBind.EventBinding;

namespace Assets.ViewModels.BardsRetelling
{
    public class BardsRetellingViewModel
    {
        private readonly Character m_character;
        private readonly Adventure m_adventure;


        public BardsRetellingViewModel(Adventure adventure, Character character)
        {
            m_adventure = adventure;
            m_character = character;

            Header = new CommonHeaderViewModel()
                     {
                         Title =
                             "Tales of the Hero " + character.Name + " through the journey of " +
                             adventure.Name,
                         BackCommand = new Command("BACK", () => NavigationSignals.SetTopLevelView.Dispatch(NavigationViewNames.ChooseExistingCharacter))
                     };
            BuildRetelling();
        }


        public CommonHeaderViewModel Header { get; private set; }
        public string Retelling { get; set; }


        private void BuildRetelling()
        {
            var bardsystem =
                Provider.Get<IBardRetellingSystem>();
            var bardscripts = bardsystem.GetBardsForAdventure(m_adventure);
            var logs = Provider.Get<IAdventureLogSystem>();
            var log = logs.GetAdventureLog(m_adventure, m_character, false);

            // There are three outcomes. With no bards, the empty-tavern text is shown. With bards
            // but no log or no entries, the not-yet-recorded text is shown. Otherwise a randomly
            // chosen bard retells the log.
            if (bardscripts.Any()) {
                if ((log != null) && (log.Entries != null)) {
                    // Next excludes its upper bound, so with three bards the index is 0, 1 or 2.
                    Retelling = bardsystem.Retell(
                            bardscripts[new System.Random().Next(0, bardscripts.Count)],
                            log);
                }
                else {
                    Retelling = "The story for this hero has yet to be recorded";
                }
            }
            else {
                Retelling = "The tavern is empty...there are no Bards to re-tell the heroic tales!";
            }
        }
    }
}
