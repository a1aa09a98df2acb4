/*
 * Loads Gender definitions from a Lua script: each call to the global gender converts one table
 * with LuaReader and adds it to a list, which Load returns after printing how many were read.
 */
using System;
using System.Collections.Generic; 
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Data.LuaFramework;
using MoonSharp.Interpreter;

namespace NortaTec.Adventures.Data.DataPersistance
{
	public class LuaGenderLoader
	{
		readonly IDataLoader m_dataLoader;
		readonly IObjectToStringMapping m_objectToStringMapping;

		public LuaGenderLoader(
			IDataLoader dataLoader,
			IObjectToStringMapping objectToStringMapping)
		{
			m_dataLoader = dataLoader;
			m_objectToStringMapping = objectToStringMapping;
		}

		List<Gender> m_genders;

		public List<Gender> Load(string filename)
		{
			// Reset per call so each Load returns only this file's genders.
			m_genders = new List<Gender>();
			var script = new Script();

			script.Globals["gender"] = (Action<DynValue>)DefineGender;

			// A failed read or script error is printed; genders defined before it stay in the
			// result.
			try
			{
				var data = m_dataLoader.LoadFileAsString(filename);
				script.DoString(data);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
			}

			Console.WriteLine("Genders Loaded: " + m_genders.Count);

			return m_genders;
		}

		void DefineGender(DynValue luaTable)
		{
			var gender = LuaReader.Read<Gender>(luaTable);
			m_genders.Add(gender);
		}
	}
}
