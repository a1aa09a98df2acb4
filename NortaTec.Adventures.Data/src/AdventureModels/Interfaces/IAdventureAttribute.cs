/*
 * A float value paired with its attribute definition and key.
 */
namespace NortaTec.Adventures.Data.AdventureModels.Interfaces {
	public interface IAdventureAttribute {
		IAdventureAttributeDefinition AttributeDefinition { get; set; }
		string Key { get; }
		float Value { get; set; }
	}
}
