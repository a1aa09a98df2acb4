/*
 * Loads every CharacterRace defined in a Lua script. Each call the script makes to the global
 * characterRace converts its table with LuaReader and appends it to a list, which is returned once
 * the script finishes or fails.
 */
using System;
using System.Collections.Generic; 
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Data.LuaFramework;
using MoonSharp.Interpreter;

namespace NortaTec.Adventures.Data.DataPersistance
{
	public class LuaCharacterRacesLoader
	{
		readonly IDataLoader m_dataLoader;
		readonly IObjectToStringMapping m_objectToStringMapping;

		public LuaCharacterRacesLoader(
		IDataLoader dataLoader,
		IObjectToStringMapping objectToStringMapping)
		{
			m_dataLoader = dataLoader;
			m_objectToStringMapping = objectToStringMapping;
		}

		List<CharacterRace> m_characterRaces;

		public List<CharacterRace> Load(string filename)
		{
			// A new list per Load, so repeated loads never accumulate races from earlier files.
			m_characterRaces = new List<CharacterRace>();
			var script = new Script();

			script.Globals["characterRace"] = (Action<DynValue>)DefineCharacterRace;

			// Errors are printed, not thrown; races added before the failing statement are still
			// returned.
			try
			{
				var data = m_dataLoader.LoadFileAsString(filename);
				script.DoString(data);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
			}

			Console.WriteLine("Character Races Loaded: " + m_characterRaces.Count);

			return m_characterRaces;
		}

		void DefineCharacterRace(DynValue luaTable)
		{
			var characterRace = LuaReader.Read<CharacterRace>(luaTable);
			// Appended in script call order; duplicates are kept.
			m_characterRaces.Add(characterRace);
		}
	}
}
