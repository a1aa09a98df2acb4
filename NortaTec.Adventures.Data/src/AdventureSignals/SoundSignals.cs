/*
 * Static signals for audio: playing music by name, pausing and resuming it, firing sound effects
 * or sound triggers by name, and loading a list of sound banks.
 */
using System.Collections.Generic;
using NortaTec.Core.Signals;

namespace NortaTec.Adventures.Data.AdventureSignals
{
	public static class SoundSignals
	{
		public static Signal<string> PlayMusic = new Signal<string>();
		public static Signal PauseMusic = new Signal();
		public static Signal ResumeMusic = new Signal();

		//take a sound effect name
		public static Signal<string> PlaySoundEffect = new Signal<string>();
		//take a sound trigger name
		public static Signal<string> PlaySoundTrigger = new Signal<string>();

		public static Signal<List<string>> LoadSoundBanks = new Signal<List<string>>();
	}
}
