/*
 * A displayable object that carries attributes keyed by string.
 */
using System.Collections.Generic;

namespace NortaTec.Adventures.Data.AdventureModels.Interfaces {
	public interface IAdventureObject : IDisplayDetails {
		Dictionary<string, IAdventureAttribute> Attributes { get; }
	}
}
