/*
 * Declares static signals for switching top-level views, starting or continuing an adventure
 * attempt for a character, leaving or abandoning an adventure, jumping to a room, showing the
 * score screen and opening adventure details. Starting and continuing each come in three forms:
 * with an Adventure, with a shared Adventure, or with two strings and a Character. The nested
 * constants give SetTopLevelView, which takes a plain int, named values to dispatch.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Core.Signals;
using NortaTec.Core.Services;

namespace NortaTec.Adventures.Signals
{
	public static class NavigationSignals
	{
		#region Signals
        public static Signal<int> SetTopLevelView = new Signal<int>();
		public static Signal<object> SetTopLevelViewModel = new Signal<object>();
        public static Signal ChooseExistingCharacter = new Signal();
		public static Signal<Adventure, Character> StartNewAdventureAttempt = new Signal<Adventure, Character>();
		public static Signal<Adventure, Character> StartNewSharedAdventureAttempt = new Signal<Adventure, Character>();
        public static Signal<string, string, Character> StartNewAdventureAttemptByIpAndId = new Signal<string, string, Character>();

        public static Signal<Adventure, Character> ContinueLastAdventureAttempt = new Signal<Adventure, Character>();
		public static Signal<Adventure, Character> ContinueLastSharedAdventureAttempt = new Signal<Adventure, Character>();
        public static Signal<string, string, Character> ContinueLastAdventureAttemptByIpAndId = new Signal<string, string, Character>();

        public static Signal AbandonPausedAdventure = new Signal();
		public static Signal ExitCurrentAdventure = new Signal();
		public static Signal<string> GotoRoom = new Signal<string>();

		public static Signal<Dictionary<string,float>, IAdventureContext> AdventureScoreScreen = new Signal<Dictionary<string,float>, IAdventureContext>();

        public static Signal<string> NavigatedToAdventureDetails = new Signal<string>();
		#endregion

		/// <summary>
		/// The keys SetTopLevelView takes, one for each of NortaTec.Adventures.Enums.TopLevelViews
		/// </summary>
		public static class TopLevelViews
		{
			/// <summary>
			/// Each value is the cast enum member. As a C# const it is copied into calling
			/// assemblies at compile time, so changing the enum needs those callers rebuilt.
			/// </summary>
			public const int ChooseAdventure = (int)Enums.TopLevelViews.ChooseAdventure;
			public const int CharacterCreation = (int)Enums.TopLevelViews.CharacterCreation;
			public const int CharacterMenu = (int)Enums.TopLevelViews.CharacterMenu;
			public const int Adventure = (int)Enums.TopLevelViews.Adventure;
			/// <summary>
			/// An alias, so dispatching StorysOverview selects the same view as ChooseAdventure.
			/// </summary>
			public const int StorysOverview = ChooseAdventure;
		}
	}
}
