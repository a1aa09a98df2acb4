/*
 * Read-only key and value type for an attribute definition, with settable selectability.
 */
using NortaTec.Adventures.Data.AdventureEnums;

namespace NortaTec.Adventures.Data.AdventureModels.Interfaces {
	public interface IAdventureAttributeDefinition : IDisplayDetails {
		string Key { get; }
		bool IsSelectable { get; set; }
		AdventureAttributeValueType ValueType { get; }
	}
}
