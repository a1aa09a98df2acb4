/*
 * Holds one earned achievement as flat data: the same group, key, name and description fields that
 * Achievement carries, plus when it was earned, who earned it and the image paths for the achiever
 * and the adventure.
 */
using System;

namespace NortaTec.Adventures.Data.AdventureModels
{
	public class AchievementRecord
	{
		public string GroupId { get; set; }
		public string GroupName { get; set; }
		public string Key { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }

		public DateTime AchievedOn { get; set; }

		public Guid AchievedByGuid { get; set; }
		public string AchievedByName { get; set; }
		public string AchievedByRace { get; set; }
		public string AchievedByType { get; set; }
		public string AchievedByImagePath { get; set; }
		public string AdventureImagePath { get; set; }
	}
}
