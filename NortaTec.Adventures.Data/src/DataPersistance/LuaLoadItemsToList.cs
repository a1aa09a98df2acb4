/*
 * Loads TValue objects from a Lua script into a list and saves a list back out. The constructor
 * registers TValue under the Lua function name with the mapping; Load binds that name as a global
 * so each script call appends one converted item, and Save writes one serialized item per line.
 */
using System;
using System.Collections.Generic; 
using System.Text;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Data.LuaFramework;
using MoonSharp.Interpreter;

namespace NortaTec.Adventures.Data.DataPersistance
{
	public class LuaLoadItemsToList<TValue>
	{
		readonly IDataLoader m_dataLoader;
		readonly IObjectToStringMapping m_objectToStringMapping;
		readonly string m_luaFunctionName; 

		public LuaLoadItemsToList(
			string luaFunctionName,
			IDataLoader dataLoader,
			IObjectToStringMapping objectToStringMapping)
		{
			m_luaFunctionName = luaFunctionName;
			m_dataLoader = dataLoader;
			m_objectToStringMapping = objectToStringMapping;
			// Registration makes the saved text use the same name that Load binds.
			m_objectToStringMapping.RegisterType<TValue>(m_luaFunctionName);
		}
		  
		List<TValue> m_results;

		public virtual List<TValue> Load(string filename)
		{
			// Fresh list each Load, so results never stack across files.
			m_results = new List<TValue>();

			var script = new Script();

			script.Globals[m_luaFunctionName] = (Action<DynValue>)Define;

			// A failure is printed; items added before it remain in the result.
			try
			{
				var data = m_dataLoader.LoadFileAsString(filename);
				script.DoString(data);
			} 
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString()); 
			}
 
			Console.WriteLine("ItemsToDictionatyLoaded {0} : {1}", typeof(TValue), m_results.Count);

			return m_results;
		}

		public virtual void Save(List<TValue> list, string filename)
		{
			StringBuilder builder = new StringBuilder();
			// Serialized one at a time so each item comes out as its own top-level text; an empty
			// list writes an empty file.
			foreach (TValue item in list)
			{
				builder.AppendLine(m_objectToStringMapping.ObjectToString(item));
			}

			m_dataLoader.SaveStringToFile(filename, builder.ToString());
		}

		protected virtual void Define(DynValue luaTable)
		{
			var item = LuaReader.Read<TValue>(luaTable);
			 
			// Order follows the script; duplicates are allowed.
			m_results.Add(item);
		}
	}
}
