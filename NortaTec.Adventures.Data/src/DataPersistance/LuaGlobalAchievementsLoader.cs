/*
 * Loads achievements from a Lua script offering three definers, eventAchievement,
 * attributeAchievement and itemAchievement, each converting its table with LuaReader into its own
 * achievement kind and appending it to one shared list. Two helper functions, attributeCriteria
 * and tagCriteria, build criteria objects and return them to Lua, so a script can put criteria
 * inside an achievement table. Load returns the combined list in script order.
 */
using System;
using System.Collections.Generic; 
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Data.LuaFramework;
using MoonSharp.Interpreter;

namespace NortaTec.Adventures.Data.DataPersistance
{
	public class LuaGlobalAchievementsLoader
	{
		readonly IDataLoader m_dataLoader;
		readonly IObjectToStringMapping m_objectToStringMapping;

		public LuaGlobalAchievementsLoader(
		IDataLoader dataLoader,
		IObjectToStringMapping objectToStringMapping)
		{
			m_dataLoader = dataLoader;
			m_objectToStringMapping = objectToStringMapping;
		}

		List<Achievement> m_achievements;

		public List<Achievement> Load(string filename)
		{
			// One list for all three kinds, reset per call, so a file may mix kinds freely.
			m_achievements = new List<Achievement>();

			var script = new Script();

			script.Globals["eventAchievement"] = (Action<DynValue>)DefineEventAchievement;
			script.Globals["attributeAchievement"] = (Action<DynValue>)DefineAttributeAchievement;
			script.Globals["itemAchievement"] = (Action<DynValue>)DefineItemAchievement;

			// Registering these types lets MoonSharp pass the criteria objects returned below back
			// into the script as userdata; this has to happen before the script runs.
			UserData.RegisterType<AttributeCriteria>();
			UserData.RegisterType<TagCriteria>();

			// Unlike the definers, these return their result to the script instead of storing it,
			// so the value can be used in a later achievement table.
			script.Globals["attributeCriteria"] = (Func<DynValue, AttributeCriteria>)DefineAttributeCriteria;
			script.Globals["tagCriteria"] = (Func<DynValue, TagCriteria>)DefineTagCriteria;

			// Errors are printed only; achievements added before the failure are still returned.
			try
			{
				var data = m_dataLoader.LoadFileAsString(filename);
				script.DoString(data);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
			}

			Console.WriteLine("Global Achievements Loaded: " + m_achievements.Count);

			return m_achievements;
		}

		TagCriteria DefineTagCriteria(DynValue luaTable)
		{
			return LuaReader.Read<TagCriteria>(luaTable);
		}

		AttributeCriteria DefineAttributeCriteria(DynValue luaTable)
		{
			return LuaReader.Read<AttributeCriteria>(luaTable);
		}

		void DefineEventAchievement(DynValue luaTable)
		{
			// Each definer reads into its own concrete type and stores it in the common
			// Achievement list.
			var achievement = LuaReader.Read<EventAchievment>(luaTable);
			m_achievements.Add(achievement);
		}

		void DefineAttributeAchievement(DynValue luaTable)
		{
			var achievement = LuaReader.Read<AttributeAchievement>(luaTable);
			m_achievements.Add(achievement);
		}

		void DefineItemAchievement(DynValue luaTable)
		{
			var achievement = LuaReader.Read<ItemAchievement>(luaTable);
			m_achievements.Add(achievement);
		}
	}
}
