/*
 * Loads HeroPortraitDefinition entries from a Lua script. The script calls the global heroPortrait
 * once per portrait; each table is converted by LuaReader and appended to a list that Load returns
 * after printing the count.
 */
using System;
using System.Collections.Generic; 
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Data.LuaFramework;
using MoonSharp.Interpreter;

namespace NortaTec.Adventures.Data.DataPersistance
{
	public class LuaHeroPortaitDefinitionLoader
	{
		readonly IDataLoader m_dataLoader;
		readonly IObjectToStringMapping m_objectToStringMapping;

		public LuaHeroPortaitDefinitionLoader(
		IDataLoader dataLoader,
		IObjectToStringMapping objectToStringMapping)
		{
			m_dataLoader = dataLoader;
			m_objectToStringMapping = objectToStringMapping;
		}

		List<HeroPortraitDefinition> m_heroPortraitDefinitions;

		public List<HeroPortraitDefinition> Load(string filename)
		{
			// Rebuilt on every Load, so a second call does not return the first file's portraits
			// as well.
			m_heroPortraitDefinitions = new List<HeroPortraitDefinition>();
			var script = new Script();

			script.Globals["heroPortrait"] = (Action<DynValue>)DefineHeroPortrait;

			// A missing file or script error is printed, not thrown; the list then holds only what
			// was defined before it.
			try
			{
				var data = m_dataLoader.LoadFileAsString(filename);
				script.DoString(data);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
			}

			Console.WriteLine("Hero Portraits Loaded: " + m_heroPortraitDefinitions.Count);

			return m_heroPortraitDefinitions;
		}

		void DefineHeroPortrait(DynValue luaTable)
		{
			var portraitDef = LuaReader.Read<HeroPortraitDefinition>(luaTable);
			// Kept in script call order; repeated definitions are not merged.
			m_heroPortraitDefinitions.Add(portraitDef);
		}
	}
}
