/*
 * Loads one Character from a Lua script by running it in a fresh MoonSharp Script whose global
 * function character passes its table to DefineCharacter, which converts it with LuaReader into
 * m_character. Save turns a Character back into text through the mapping and writes it with the
 * data loader.
 */
using System;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Data.LuaFramework;
using MoonSharp.Interpreter;

namespace NortaTec.Adventures.Data.DataPersistance
{
	public class LuaCharacterLoader
	{
		readonly IDataLoader m_dataLoader;
		readonly IObjectToStringMapping m_objectToStringMapping;

		public LuaCharacterLoader(
		IDataLoader dataLoader,
		IObjectToStringMapping objectToStringMapping)
		{
			m_dataLoader = dataLoader;
			m_objectToStringMapping = objectToStringMapping;
		} 
		  
		Character m_character;
		

		public Character Load(string filename)
		{
			// Cleared first so that a script which never calls character returns null, not the
			// previous load's character.
			m_character = null;
			var script = new Script();

			script.Globals["character"] = (Action<DynValue>)DefineCharacter; 
			
			
			// Read and script errors are only printed, so the caller gets null or whatever
			// character was defined before the failure.
			try
			{
				var data = m_dataLoader.LoadFileAsString(filename);
				script.DoString(data);
			} 
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
			}

			// Initialize runs only when the script actually defined a character.
			if (m_character != null)
			{
				m_character.Initialize();
			}

			return m_character;
		}

		public void Save(Character character, string filename)
		{
			var data = m_objectToStringMapping.ObjectToString(character);

			m_dataLoader.SaveStringToFile(filename, data);
		}

		void DefineCharacter(DynValue luaTable)
		{
			// A script that calls character more than once keeps only the last table.
			m_character = LuaReader.Read<Character>(luaTable); 
		}
	}
}
