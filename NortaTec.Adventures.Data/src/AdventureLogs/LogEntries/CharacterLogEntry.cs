using System;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureLogs.LogEntries
{
	/// <summary>
	/// Log entry that occurs when a character is created
	/// </summary>
	public class CharacterLogEntry : AdventureObjectLog, IAdventureLogEntry
	{
		/// <summary>
		/// Id of the log entry
		/// </summary>
		public int LogEntryId { get; set; }

		/// <summary>
		/// The time of the creation
		/// </summary>
		public DateTime TimeStamp { get; set; }

		/// <summary>
		/// Guid of the character
		/// </summary>
		public Guid Guid { get; set; }

		/// <summary>
		/// Default constructor for CharacterLogEntry
		/// </summary>
		public CharacterLogEntry(){}
		/// <summary>
		/// Constructor for CharacterLogEntry
		/// </summary>
		/// <param name="character">The character that is being logged</param>
		public CharacterLogEntry(Character character) : base(character)
		{
			TimeStamp = DateTime.Now;
			Guid = character.Guid;
		}
	}
}
