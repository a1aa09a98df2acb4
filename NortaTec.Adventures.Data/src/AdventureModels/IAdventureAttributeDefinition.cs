/*
 * Attribute definition with a settable key and value type; the same-named interface in the
 * Interfaces namespace exposes those read-only.
 */
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureModels {
	public interface IAdventureAttributeDefinition : IDisplayDetails {
		bool IsSelectable { get; set; }
		string Key { get; set; }
		AdventureAttributeValueType ValueType { get; set; }
	}
}
