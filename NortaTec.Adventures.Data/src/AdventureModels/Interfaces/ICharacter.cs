/*
 * Adventure object that can refer to a base character.
 */
namespace NortaTec.Adventures.Data.AdventureModels.Interfaces {
	public interface ICharacter : IAdventureObject, IDisplayDetails {
		ICharacter BaseCharacter { get; }
	}
}
