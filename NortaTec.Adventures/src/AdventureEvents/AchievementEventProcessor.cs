/*
 * Handles an achievement event by dispatching an unlock request with the event's Key and the
 * context's character, then builds a result from the event, resets the event, records the result
 * in the context log and returns it.
 */
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;

namespace NortaTec.Adventures.AdventureEvents
{
	public class AchievementEventProcessor : AdventureEventProcessor<AchievementEvent>
	{
		#region Public
		public override NortaTec.Adventures.Data.AdventureModels.Interfaces.IAdventureEventResult Process(AchievementEvent adventureEvent, IAdventureContext context)
		{
            AchievementSignals.RequestAchievmentUnlock.Dispatch(adventureEvent.Key, context.Character);

			var result = new AchievementEventResult(adventureEvent);
			adventureEvent.Reset();
			context.Log.Record(result);

			return result;
		}
		#endregion
	}
}
