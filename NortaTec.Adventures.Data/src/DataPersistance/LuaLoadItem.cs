/*
 * Loads a single object of type TValue from a Lua script that calls a configurable global function
 * with its table; LuaReader converts that table and the last one wins. The script can also call
 * monster to build a Monster, which is initialized and handed back to Lua for use inside the
 * item's table. Save writes the object as the function name followed by its serialized text.
 */
using System;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Data.LuaFramework;
using MoonSharp.Interpreter;

namespace NortaTec.Adventures.Data.DataPersistance
{
	public class LuaLoadItem<TValue>
	{
		readonly IDataLoader m_dataLoader; 
		readonly string m_luaFunctionName;

		public LuaLoadItem( 
			string luaFunctionName,
			IDataLoader dataLoader)
		{
			m_luaFunctionName = luaFunctionName;
			m_dataLoader = dataLoader;
		}

		TValue m_result;

		public virtual TValue Load(string filename)
		{
			// Reset so a script that never calls the function returns default(TValue), such as
			// null for a class.
			m_result = default(TValue);

			var script = new Script();
			// Lets the Monster returned by CreateMonster travel back into the script as userdata.
			UserData.RegisterType<Monster>();

			script.Globals[m_luaFunctionName] = (Action<DynValue>)Define;
			script.Globals["monster"] = (Func<DynValue, Monster>)CreateMonster;

			try
			{
				var data = m_dataLoader.LoadFileAsString(filename);
				script.DoString(data);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
			}

			// Prints only the type name; nothing here shows whether an item was actually defined.
			Console.WriteLine("Items Loaded: " + typeof(TValue));

			return m_result;
		}

		public virtual void Save(string luaFunctionName, TValue value, string filename, IObjectToStringMapping objectToStringMapping)
		{
			var data = objectToStringMapping.ObjectToString(value);

			// Produces text of the form "name data", which Lua runs as a call to that name when
			// data is a table constructor.
			m_dataLoader.SaveStringToFile(filename, luaFunctionName + " " + data);
		}

		protected virtual void Define(DynValue luaTable)
		{
			var item = LuaReader.Read<TValue>(luaTable);
			// Overwrites any earlier definition, so only the last call in the script is kept.
			m_result = item;
		}

		Monster CreateMonster(DynValue luaTable)
		{
			var monster = LuaReader.Read<Monster>(luaTable);
			// Initialized before the script receives it, so the parent item holds a ready Monster.
			monster.Initialize();

			return monster;
		}
	}
}
