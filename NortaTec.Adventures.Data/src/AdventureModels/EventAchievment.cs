/*
 * Achievement holds the fields every kind shares. Each Clone override creates its own subclass,
 * sets the fields that only it has, and then calls CloneTo to copy the shared ones. This keeps the
 * runtime type intact when an achievement is copied.
 */
using System.Collections.Generic;
using System.Linq;

namespace NortaTec.Adventures.Data.AdventureModels
{
	public class Achievement
	{
		public string GroupId { get; set; }
		public string GroupName { get; set; }
		public string Key { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }

		public virtual Achievement Clone()
		{
			var ach = new Achievement();
			CloneTo(ach);
			return ach;
		}

		/// <summary>
		/// Any override of Clone must call this, or the copy's shared fields stay null.
		/// </summary>
		protected virtual void CloneTo(Achievement clone)
		{
			clone.GroupId = GroupId;
			clone.GroupName = GroupName;
			clone.Key = Key;
			clone.Name = Name;
			clone.Description = Description;
		}
	}

	public class EventAchievment : Achievement
	{
		public override Achievement Clone()
		{
			// Adds no fields of its own, so only the shared fields are copied.
			var ach = new EventAchievment();
			CloneTo(ach);
			return ach;
		}
	}

	public class AttributeAchievement : Achievement
	{
		public string Target { get; set; }
		public string Attribute { get; set; }
		public float Amount { get; set; }

		public override Achievement Clone()
		{
			var ach = new AttributeAchievement
			{
				Target = Target,
				Attribute = Attribute,
				Amount = Amount
			};

			CloneTo(ach);
			return ach;
		}
	}

	public class ItemAchievement : Achievement
	{
		public List<IItemCriteria> Criteria { get; set; }

		public override Achievement Clone()
		{
			// Each criterion is cloned through IItemCriteria.Clone, so the copy shares no criteria
			// objects. A null Criteria list makes Select throw ArgumentNullException.
			var ach = new ItemAchievement
			{
				Criteria = Criteria.Select(t => t.Clone()).ToList()
			};

			CloneTo(ach);
			return ach;
		}
	}
}
