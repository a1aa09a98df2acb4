/*
 * Comparison operators for testing one value against another.
 */
namespace NortaTec.Adventures.Data.AdventureModels {
	public enum CompareOperator {
		Equal,
		GreaterThan,
		LowerThan,
		GreaterOrEqualTo,
		LowerOrEqualTo
	}
}
