/*
 * Owns the one active adventure context and carries it through start, resume, pause, abandon and
 * completion. Initialize must run first: it resolves the persistence and event services the other
 * methods use, and subscribes the three signal handlers. A new adventure is verified through the
 * asset cache, loaded from its local path, and wrapped in an AdventureContext with a fresh log. A
 * resumed adventure reuses the stored log when one exists. Each handler acts only when the
 * signalled context is the current one, then disposes and clears it.
 */
using System;
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureLogs.Interfaces;
using NortaTec.Adventures.Data.AdventureSignals;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Core.ErrorHandling;
using NortaTec.Core.Services;
using NortaTec.Adventures.Signals;

namespace NortaTec.Adventures.Systems.AdventureRunner
{
	public class AdventureRunnerSystem : IAdventureRunnerSystem
	{
		/// <summary>
		/// Null until an adventure starts, and null again once a handler has ended it; handlers
		/// compare against it by reference.
		/// </summary>
		public IAdventureContext CurrentAdventure
		{
			get; 
			private set;
		}

		private IDataPersistanceSystem m_dataPersistanceSystem;
		private IAdventureEventSystem m_adventureEventSystem;

		//----------------------------
		// Initialize
		//----------------------------
		public IAdventureRunnerSystem Initialize ()
		{
			m_dataPersistanceSystem = Provider.Get<IDataPersistanceSystem> ();
			m_adventureEventSystem = Provider.Get<IAdventureEventSystem> ();

			AdventureSignals.AdventurePaused.AddListener (AdventurePausedHandler);
			AdventureSignals.AdventureAbandoned.AddListener (AdventureAbandonedHandler);
			AdventureSignals.AdventureComplete.AddListener (AdventureCompletedHandler);

			return this;
		}

		private void AdventureAbandonedHandler(IAdventureContext context)
		{
			if (context == CurrentAdventure)
			{
				CurrentAdventure.Dispose ();
				CurrentAdventure = null;

				// The log is reached through the parameter because CurrentAdventure was just set
				// to null.
				context.Log.Completed(AdventureCompletedReason.Abandoned);

				SoundSignals.PlaySoundEffect.Dispatch("Main_Menu");
				NavigationSignals.SetTopLevelView.Dispatch(NavigationSignals.TopLevelViews.ChooseAdventure);
			}
		}

		private void AdventurePausedHandler(IAdventureContext context)
		{
			// Unlike the other two handlers, pausing writes no completion to the log and leaves
			// the in-progress adventure id as it is.
			if (context == CurrentAdventure)
			{
				CurrentAdventure.Dispose ();
				CurrentAdventure = null;

				SoundSignals.PlaySoundEffect.Dispatch("Main_Menu");
				NavigationSignals.SetTopLevelView.Dispatch(NavigationSignals.TopLevelViews.ChooseAdventure);
			}
		}

		private void AdventureCompletedHandler(IAdventureContext context)
		{
			if (context == CurrentAdventure)
			{
				// Cleared on the base character before either outcome, so the save made below no
				// longer marks any adventure as in progress, whether the character survived or
				// died.
				context.Character.BaseCharacter.InProgressAdventureStoreId = string.Empty;

				// Surviving needs both a status other than Died and a passing dead check; failing
				// either one takes the died path.
				if (context.Status != CompleteAdventureStatus.Died && !context.Character.DeadCheck().IsDead)
				{
					context.Log.Completed (AdventureCompletedReason.Survived);

					context.Character.ApplyChangesToBaseCharacter();

					m_dataPersistanceSystem.Save (context.Character.BaseCharacter);

					// set adventure to null
					ClearAdventure ();

					// move to main menu
					SoundSignals.PlaySoundEffect.Dispatch("Main_Menu");
					NavigationSignals.SetTopLevelView.Dispatch(NavigationSignals.TopLevelViews.ChooseAdventure);
				}
				else
				{
					// Score figures are differences between the adventure character and the base
					// character, taken before ApplyChangesToBaseCharacter runs. For example, base
					// AP 10 and adventure base-attribute AP 25 give AP 15. LVLPTS uses the current
					// value rather than the base value.
					context.Log.Completed (AdventureCompletedReason.Died);

					// build score screen data
					var scoreData = new Dictionary<string,float> 
					{
						{ "AP", context.Character.GetBaseAttributeValueOrZero("AP") - context.Character.BaseCharacter.GetAttributeValueOrZero("AP") }, 
						{ "GPV", context.Character.GetBaseAttributeValueOrZero("GOLD") - context.Character.BaseCharacter.GetAttributeValueOrZero("GOLD") },
						{ "LVLPTS", context.Character.GetAttributeValueOrZero("LVLPTS") - context.Character.BaseCharacter.GetAttributeValueOrZero("LVLPTS") }
					};

					// apply changes to base character
					context.Character.ApplyChangesToBaseCharacter();

					// save base character
					m_dataPersistanceSystem.Save (context.Character.BaseCharacter);

					// clear adventure
					ClearAdventure ();

					// show score screen
					NavigationSignals.AdventureScoreScreen.Dispatch(scoreData, context);
				}
			}
		}

		/// <summary>
		/// The file name is the id with .lua appended, and the result arrives later through the
		/// callback.
		/// </summary>
		public void StartNewAdventure(string adventureId, Character character)
		{
			// Get Adventure From Id
			Provider.Get<IAssetCache> ().GetOrAddIpIndex (m_dataPersistanceSystem.CurrentIpConfiguration.IpId)
				.VerifyAsset (adventureId + ".lua", AssetType.Adventure,
				              a => StartNewAdventureAssetStatusChangedHandler (a, character));
		}

		void StartNewAdventureAssetStatusChangedHandler (CachedAssetInfo asset, Character character)
		{
			// Only the Verified and Error statuses act; the callback does nothing for any other
			// status.
			if (asset.Status == CacheAssetStatus.Verified)
			{
				// get adventure
				var adventure = m_dataPersistanceSystem.LoadAdventure (asset.LocalPath);

				// start the new adventure with the adventure data
				StartNewAdventure (adventure, character);
			} 
			else if (asset.Status == CacheAssetStatus.Error)
			{
				Console.WriteLine ("Error getting adventure: " + asset.ErrorMessage);
				ErrorSignals.Error.Dispatch ("Unable to load Adventure");
				NavigationSignals.SetTopLevelView.Dispatch(NavigationSignals.TopLevelViews.ChooseAdventure);
			}
		}

		public void StartNewAdventure(Adventure adventure, Character character)
		{
			// A null adventure returns before any log, context or save is made, so
			// CurrentAdventure keeps its earlier value.
			if (adventure == null)
			{
				ErrorSignals.Error.Dispatch ("Adventure is not selected");
				return;
			}

			// create a new adventure log
			var adventureLog = Provider.Get<IAdventureLogSystem>().CreateNewAdventureLog(adventure.Id, character, true);

			// start the new adventure
			var userProfile = Provider.Get<IUserSystem> ().CurrentUserProfile;
			// SetAdventureState runs before the character is marked and saved, and before
			// AdventureStarted reaches listeners.
			CurrentAdventure = new AdventureContext (adventure, character, adventureLog, m_adventureEventSystem, userProfile);
			CurrentAdventure.SetAdventureState ();

			// set the in progress adventure id
			character.InProgressAdventureStoreId = adventure.Id;

			// save character
			m_dataPersistanceSystem.Save (character);

			// dispatch adventure started signal
			AdventureSignals.AdventureStarted.Dispatch (CurrentAdventure);
		}

		public void ContinueLastAdventure(Adventure adventure, Character character)
		{
			// get adventure log
			var adventureLog = Provider.Get<IAdventureLogSystem>().GetAdventureLog(adventure, character, true);
			// A missing log does not stop the resume: the player is told, and a new log takes its
			// place.
			if (adventureLog == null)
			{
				ErrorSignals.Error.Dispatch ("Unable to continue Adventure.  Starting Over...");
				adventureLog = Provider.Get<IAdventureLogSystem>().CreateNewAdventureLog(adventure.Id, character, true);
			} 

			// start the adventure
			var userProfile = Provider.Get<IUserSystem> ().CurrentUserProfile;
			// Unlike StartNewAdventure, resuming neither sets the in-progress id nor saves the
			// character.
			CurrentAdventure = new AdventureContext (adventure, character, adventureLog, m_adventureEventSystem, userProfile);
			CurrentAdventure.SetAdventureState ();

			AdventureSignals.AdventureResumed.Dispatch (CurrentAdventure);
		}

		void ClearAdventure ()
		{
			// Assumes CurrentAdventure is set; the only caller reaches this point after matching
			// it against the signalled context.
			CurrentAdventure.Dispose ();
			CurrentAdventure = null;
		}
	}
}
