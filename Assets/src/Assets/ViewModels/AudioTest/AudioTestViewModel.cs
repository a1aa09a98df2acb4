/*
 * Exposes a fixed set of labelled commands and a room-sound method that fire sound-effect and
 * music signals, so a test screen can trigger audio without any game state. The command list is
 * built once, in the constructor.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureSignals;
using SimpleBind.EventBinding;

namespace Assets.ViewModels.AudioTest
{
    public class AudioTestViewModel
    {
        public AudioTestViewModel()
        {
            BuildStates();
        }


        public List<Command> States { get; set; }


        public void PlaySound(string name)
        {
            // A name of "Cave" dispatches the effect id "Play_Room_Cave"; callers pass only the
            // room part and the prefix is added here.
            SoundSignals.PlaySoundEffect.Dispatch("Play_Room_" + name);
        }


        private void BuildStates()
        {
            // Labels and dispatched ids differ in case and spelling, and two commands share the
            // label Death: the first fires the Death effect, the second the death music.
            States = new List<Command>
                     {
                         new Command("Death", () => SoundSignals.PlaySoundEffect.Dispatch("Death")),
                         new Command("MainMenu",() => SoundSignals.PlaySoundEffect.Dispatch("Main_Menu")),
                         new Command("Combat",() => SoundSignals.PlayMusic.Dispatch("combat")),
                         new Command("Death",() => SoundSignals.PlayMusic.Dispatch("death")),
                         new Command("Defeat",() => SoundSignals.PlayMusic.Dispatch("defeat")),
                         new Command("Goblins",() => SoundSignals.PlayMusic.Dispatch("goblins")),
                         new Command("Mushrooms",() => SoundSignals.PlayMusic.Dispatch("mushrooms")),
                         new Command("Play_dice_2_auto_roll",() => SoundSignals.PlaySoundEffect.Dispatch("Play_dice_2_auto_roll")),
                     };
        }
    }
}
