/*
 * Gathers what the end-of-adventure results screen shows: the adventure cover, the character's
 * details and the earnings passed in, all read once in the constructor. The close command plays a
 * menu sound and returns the top-level view to the stories overview.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureSignals;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;

namespace Assets.ViewModels.AdventureRunner
{
	public class AdventureScoreViewModel
	{
		#region Commands

		public SimpleBind.EventBinding.Command CloseScoreScreen;

		#endregion

		public AdventureScoreViewModel(Dictionary<string, float> characterScoreElements, IAdventureContext adventureContext)
		{
			AdventureCoverPath = adventureContext.Adventure.CoverImage;
			CharacterName = adventureContext.Character.Name;
			CharacterImagePath = adventureContext.Character.ImagePath;
			CharacterKindred = adventureContext.Character.Race.Name;
			CharacterType = adventureContext.Character.Type.Name;
			CharacterLevel = adventureContext.Character.GetAttributeValueOrZero("LVL").ToString();
			// The score dictionary must contain the AP, GPV and LVLPTS keys, or the indexer throws
			// KeyNotFoundException. Each value is floored, so 12.9 becomes 12 and -0.5 becomes -1,
			// and the result is stored as a float.
			AdventurePointsEarned = UnityEngine.Mathf.FloorToInt(characterScoreElements["AP"]);
			GoldEarned = UnityEngine.Mathf.FloorToInt(characterScoreElements["GPV"]);
			LevelPointsEarned = UnityEngine.Mathf.FloorToInt(characterScoreElements["LVLPTS"]);

			CloseScoreScreen = new SimpleBind.EventBinding.Command("Close Adventure Results", CloseScoreScreenCommand);
		}

		public string CharacterImagePath { get; private set; }
		public string AdventureCoverPath { get; private set; }
		public string CharacterName { get; private set; }
		public string CharacterKindred { get; private set; }
		public string CharacterType { get; private set; }
		public string CharacterLevel { get; private set; }
		public float AdventurePointsEarned { get; private set; }
		public float GoldEarned { get; private set; }
		public float LevelPointsEarned { get; private set; }

		private void CloseScoreScreenCommand()
		{
			SoundSignals.PlaySoundEffect.Dispatch("Main_Menu");
			NavigationSignals.SetTopLevelView.Dispatch(NavigationSignals.TopLevelViews.StorysOverview);
		}
	}
}
