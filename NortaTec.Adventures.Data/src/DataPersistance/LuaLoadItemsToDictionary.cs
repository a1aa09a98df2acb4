/*
 * Loads TValue objects from a Lua script into a dictionary keyed by a caller-supplied function.
 * The constructor registers TValue with the object-to-string mapping under the Lua function name;
 * Load binds that same name as a global so each call adds one entry, and Save writes the whole
 * dictionary through the mapping.
 */
using System;
using System.Collections.Generic; 
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Data.LuaFramework;
using MoonSharp.Interpreter;

namespace NortaTec.Adventures.Data.DataPersistance
{
	public class LuaLoadItemsToDictionary<TKey, TValue>
	{
		readonly IDataLoader m_dataLoader;
		readonly IObjectToStringMapping m_objectToStringMapping;
		readonly string m_luaFunctionName;
		readonly Func<TValue, TKey> m_keyFunction;

		public LuaLoadItemsToDictionary(
			string luaFunctionName,
			Func<TValue, TKey> keyFunction,
			IDataLoader dataLoader,
			IObjectToStringMapping objectToStringMapping)
			: this(luaFunctionName, dataLoader, objectToStringMapping)
		{ 
			m_keyFunction = keyFunction;
		}

		public LuaLoadItemsToDictionary(
			string luaFunctionName,
			IDataLoader dataLoader,
			IObjectToStringMapping objectToStringMapping)
		{
			m_luaFunctionName = luaFunctionName;
			m_dataLoader = dataLoader;
			m_objectToStringMapping = objectToStringMapping;

			// Ties the Lua function name to TValue in the shared mapping, so saved output uses the
			// same name the loader listens for.
			m_objectToStringMapping.RegisterType<TValue>(m_luaFunctionName);
		}

		Dictionary<TKey, TValue> m_results;

		public virtual Dictionary<TKey, TValue> Load(string filename)
		{
			// New dictionary per Load; keys from earlier files never carry over.
			m_results = new Dictionary<TKey, TValue>();
			var script = new Script();

			script.Globals[m_luaFunctionName] = (Action<DynValue>)Define;

			// Errors are printed and swallowed, and entries added before the failure are returned.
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

		public virtual void Save(Dictionary<TKey, TValue> lookups, string filename)
		{
			// Serializes the dictionary as one object rather than item by item.
			var data = m_objectToStringMapping.ObjectToString(lookups);

			m_dataLoader.SaveStringToFile(filename, data);
		}

		protected virtual void Define(DynValue luaTable)
		{
			var item = LuaReader.Read<TValue>(luaTable);

			// The key comes from the converted item, for example an item whose key function
			// returns its Id of 3 is stored under 3.
			var key = m_keyFunction.Invoke(item); 
			// Add throws on a duplicate key, which ends the script run; the catch in Load prints
			// it and keeps earlier entries.
			m_results.Add(key, item);	 
		}
	}
}
