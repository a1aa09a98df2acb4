/*
 * Keeps an in-memory list of characters in step with the IDataPersistanceSystem taken from the
 * Provider, and announces loads, creations and deletions through CharacterSignals. Initialize must
 * run first, because it fetches the persistence system every other method uses. The list changes
 * only when a persistence call reports success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NortaTec.Core.Signals;
using NortaTec.Core.Services;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureSignals;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;

namespace NortaTec.Adventures.Data.DataPersistance
{
	public class CharacterManager : ICharacterManager
	{
		public IEnumerable<Character> Characters
		{
			get
			{
				return m_characters.AsEnumerable<Character>();
			}
		}

		private  List<Character> m_characters = new List<Character>();
		private IDataPersistanceSystem m_dataPersistanceSystem;

		public ICharacterManager Initialize()
		{	
			m_dataPersistanceSystem = Provider.Get<IDataPersistanceSystem>();		

			ReloadAllCharacters();
			return this;
		}
		
		/// <summary>
		/// Replaces the whole list with what the persistence system returns, then signals.
		/// </summary>
		public void ReloadAllCharacters()
		{
			m_characters = m_dataPersistanceSystem.LoadAllCharacters();
				
				
			CharacterSignals.AllCharactersLoaded.Dispatch();
		}
			
		/// <summary>
		/// Assigns a new Guid and a UTC timestamp before saving, overwriting any Guid already set.
		/// The character is added and announced only if the save succeeds.
		/// </summary>
		public bool CreateCharacter(Character character)
		{
			character.Guid = Guid.NewGuid();
			
			character.LastModifiedDate = DateTime.UtcNow;
			
			var result = m_dataPersistanceSystem.Save(character);
			
			if (result)
			{
				m_characters.Add(character);
				
				CharacterSignals.CharacterCreated.Dispatch(character);
			}

			return result;
		}
		
		/// <summary>
		/// Saves without touching LastModifiedDate or the list, and dispatches no signal.
		/// </summary>
		public bool SaveCharacter(Character character)
		{
			return m_dataPersistanceSystem.Save(character);
		}
		
		/// <summary>
		/// Removes the character from the list and signals only after the persistence system
		/// reports the delete succeeded.
		/// </summary>
		public bool DeleteCharacter(Character character)
		{
			var result = m_dataPersistanceSystem.Delete(character);
			
			if (result)
			{
				m_characters.Remove(character);
				
				CharacterSignals.CharacterDeleted.Dispatch(character);
			}

			return result;
		}
	}
}
