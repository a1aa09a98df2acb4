/*
 * Named lookup table with a roll configuration, queried by integer key through TryGetValue.
 */
using MoonSharp.Interpreter;

namespace NortaTec.Adventures.Data.AdventureModels {
	public interface IRollLookupTable
	{
		string Name { get; set; }
		string Description { get; set; }
		RollConfiguration Config { get; set; }
		bool TryGetValue(int key, out object value);
	}
}
