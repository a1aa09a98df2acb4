using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Systems.AdventureEvents.Interfaces;

namespace NortaTec.Adventures.Systems.AdventureEvents
{
	public abstract class AdventureEventProcessor<T> : IAdventureEventProcessor<T> where T : class
	{
		/// <summary>
		/// Processes the specified event and context.
		/// </summary>
		/// <returns>The process.</returns>
		/// <param name="adventureEvent">Adventure event.</param>
		/// <param name="context">Context.</param>
		public abstract IAdventureEventResult Process (T adventureEvent, IAdventureContext context);

		/// <summary>
		/// Process the specified generalized event and context.
		/// </summary>
		/// <param name="adventureEvent">Adventure event.</param>
		/// <param name="context">Context.</param>
		public IAdventureEventResult Process (AdventureEvent adventureEvent, IAdventureContext context)
		{
			return Process (adventureEvent as T, context);
		}
	}
}
