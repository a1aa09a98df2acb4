/*
 * An adventure with a name, a description and rooms keyed by string.
 */
using System.Collections.Generic;

namespace NortaTec.Adventures.Data.AdventureModels.Interfaces {
	public interface IAdventure {
		string Name { get; set; }
		string Description { get; set; }
		IDictionary<string, IRoom> Rooms { get; set; }
	}
}
