/*
 * Static signals for user session and profile events: login, logout and going offline, inventory
 * updates, profile and all-character resets, changes to profile attributes, and changes to the
 * selected character's Guid.
 */
using System;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Core.Signals;

namespace NortaTec.Adventures.Data.AdventureSignals
{
	public static class UserSignals 
	{
		public static Signal<bool> UserLoggedIn = new Signal<bool>();
		public static Signal UserLoggedOut = new Signal();
		public static Signal UserOffline= new Signal();

		public static Signal UserInventoryUpdated = new Signal();
        public static Signal ProfileReset = new Signal();

		public static Signal<bool> AllCharactersReset = new Signal<bool>();

		/// <summary>
		/// Args - Target, Key, Amount
		/// </summary>
		public static Signal<UserProfile, AdventureAttribute, float> AttributeUpdated = new Signal<UserProfile, AdventureAttribute, float>();

		public static Signal<Guid> SelectedCharacterChanged = new Signal<Guid>();
	}
}
