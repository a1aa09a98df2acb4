/*
 * Loads every CharacterType a Lua script defines. The script calls the global characterType once
 * per type; each table is converted with LuaReader and appended to a list that Load returns, even
 * after a failed read.
 */
using System;
using System.Collections.Generic; 
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Data.LuaFramework;
using MoonSharp.Interpreter;

namespace NortaTec.Adventures.Data.DataPersistance
{
	public class LuaCharacterTypesLoader
	{
		readonly IDataLoader m_dataLoader;
		readonly IObjectToStringMapping m_objectToStringMapping;

		public LuaCharacterTypesLoader(
		IDataLoader dataLoader,
		IObjectToStringMapping objectToStringMapping)
		{
			m_dataLoader = dataLoader;
			m_objectToStringMapping = objectToStringMapping;
		} 
		  
		List<CharacterType> m_characterTypes;

		public List<CharacterType> Load(string filename)
		{
			// Fresh list per call, so loading two files with one loader does not mix their types.
			m_characterTypes = new List<CharacterType>();
			var script = new Script();

			script.Globals["characterType"] = (Action<DynValue>)DefineCharacterType;

			// Any read or script error is printed and swallowed; the count below then reports only
			// the types read before it.
			try
			{
				var data = m_dataLoader.LoadFileAsString(filename);
				script.DoString(data);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
			}

			Console.WriteLine("Character Types Loaded: " + m_characterTypes.Count);

			return m_characterTypes;
		}

		void DefineCharacterType(DynValue luaTable)
		{
			var characterType = LuaReader.Read<CharacterType>(luaTable);
			// Order follows the script's calls, and repeated definitions are all kept.
			m_characterTypes.Add(characterType);
		}
	}
}
