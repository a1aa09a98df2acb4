/*
 * Holds the loaded characters and creates, saves, deletes or reloads them; Initialize returns the
 * manager, so the call can be chained.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.DataPersistance {
	public interface ICharacterManager {
		IEnumerable<Character> Characters { get; }
		ICharacterManager Initialize();
		void ReloadAllCharacters();
		bool CreateCharacter(Character character);
		bool SaveCharacter(Character character);
		bool DeleteCharacter(Character character);
	}
}
