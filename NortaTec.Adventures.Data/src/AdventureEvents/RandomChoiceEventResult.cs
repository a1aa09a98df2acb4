/*
 * Result type for a RandomChoiceEvent that adds nothing to the generic event result base.
 */
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureEvents {
	public class RandomChoiceEventResult : AdventureEventResult<RandomChoiceEvent> {
		public RandomChoiceEventResult() {
		}
	}
}
