/*
 * Wraps one character attribute for display. Key, name and value are read live from the attribute,
 * and Modifier is a string the caller sets.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace Assets.ViewModels.CharacterCreation
{
	public class AttributesViewModel
	{
		public AdventureAttribute Attribute { get; private set; }

		public string Modifier { get; set; }

		public string Key
		{
			get { return Attribute.Key; }
		}

		public string Name
		{
			get { return Attribute.AttributeDefinition.Name; }
		}

		public float Value
		{
			get { return Attribute.Value; }
		}

		public AttributesViewModel(AdventureAttribute attribute)
		{
			Attribute = attribute;
		}
	}
}
