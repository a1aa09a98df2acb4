/*
 * Two IItemCriteria checks on an AdventureObject. AttributeCriteria compares a numeric attribute
 * with Value using Compare, which defaults to GreaterOrEqualTo. TagCriteria matches a tag string
 * without regard to case. Both return false for a null target.
 */
using System;

namespace NortaTec.Adventures.Data.AdventureModels
{
	public class AttributeCriteria : IItemCriteria
	{
		public string Attribute { get; set; }
		public float Value { get; set; }
		public CompareOperator Compare { get; set; }

		public AttributeCriteria()
		{
			Compare = CompareOperator.GreaterOrEqualTo;
		}

		public IItemCriteria Clone()
		{
			return new AttributeCriteria
			{
				Attribute = Attribute,
				Value = Value,
				Compare = Compare
			};
		}

		public bool MeetsCriteria(AdventureObject target)
		{
			if(target == null)
			{
				return false;
			}

			var attributeValue = target.GetAttributeValueOrZero(Attribute);

			// The check reads as attribute op Value. With GreaterOrEqualTo and Value 10,
			// attributes of 10 and 12 pass and 9.5 fails.
			switch(Compare)
			{
				case CompareOperator.Equal:
					// Exact float equality, so values that differ only by rounding do not match.
					return attributeValue == Value;
				case CompareOperator.GreaterOrEqualTo:
					return attributeValue >= Value;
				case CompareOperator.GreaterThan:
					return attributeValue > Value;
				case CompareOperator.LowerOrEqualTo:
					return attributeValue <= Value;
				case CompareOperator.LowerThan:
					return attributeValue < Value;
				default:
					// Any other enum value is logged and fails.
					Console.WriteLine("Invalid CompareOperator: " + Compare);
					return false;
			}
		}
	}

	public class TagCriteria : IItemCriteria
	{
		public string Tag { get; set; }
		public string Value { get; set; }

		public IItemCriteria Clone()
		{
			return new TagCriteria
			{
				Tag = Tag,
				Value = Value
			};
		}

		public bool MeetsCriteria(AdventureObject target)
		{
			if(target == null)
			{
				return false;
			}

			var tagValue = target.GetTagOrNull(Tag);

			// A missing or empty tag matches only when Value is also null or empty.
			if(string.IsNullOrEmpty(tagValue))
			{
				return string.IsNullOrEmpty(Value);
			}

			// Case is ignored under the invariant culture, so "Fire" matches "fire".
			return tagValue.Equals(Value, StringComparison.InvariantCultureIgnoreCase);
		}
	}
}
