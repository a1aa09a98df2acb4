/*
 * Loads one StyleConfiguration from a Lua script that calls the global styleconfiguration with a
 * table, converted by LuaReader, and saves one back through the object-to-string mapping and data
 * loader.
 */
using System;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Data.LuaFramework;
using MoonSharp.Interpreter;

namespace NortaTec.Adventures.Data.DataPersistance
{
	public class LuaStyleConfigurationLoader
	{
		readonly IDataLoader m_dataLoader;
		readonly IObjectToStringMapping m_objectToStringMapping;

		public LuaStyleConfigurationLoader(
		IDataLoader dataLoader,
		IObjectToStringMapping objectToStringMapping)
		{
			m_dataLoader = dataLoader;
			m_objectToStringMapping = objectToStringMapping;
		}

		StyleConfiguration m_styleConfig;

		public StyleConfiguration Load(string filename)
		{
			// Cleared first so a script that never calls styleconfiguration returns null.
			m_styleConfig = null;
			var script = new Script();

			script.Globals["styleconfiguration"] = (Action<DynValue>)DefineStyleConfiguration;

			try
			{
				var data = m_dataLoader.LoadFileAsString(filename);
				script.DoString(data);
				// Printed only when the whole script ran without error, even if it never defined a
				// configuration.
				Console.WriteLine("StyleConfiguration Loaded");
			}
			catch (Exception ex)
			{
				// Errors are printed and swallowed; the result is null or whatever configuration
				// was read before the failure.
				Console.WriteLine(ex.ToString());
			}

			return m_styleConfig;
		}

		public void Save(StyleConfiguration styleConfig, string filename)
		{
			var data = m_objectToStringMapping.ObjectToString(styleConfig);

			m_dataLoader.SaveStringToFile(filename, data);
		}

		void DefineStyleConfiguration(DynValue luaTable)
		{
			// Repeated calls overwrite each other; the last table is kept.
			m_styleConfig = LuaReader.Read<StyleConfiguration>(luaTable);
		}
	}
}
