using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Core.Signals;

namespace NortaTec.Adventures.Data.AdventureSignals
{
	public static class StyleSignals
	{
		/// <summary>
		/// Raised when all styles are loaded
		/// </summary>
		public static Signal<StyleConfiguration> StylesLoaded = new Signal<StyleConfiguration>();
	}
}
