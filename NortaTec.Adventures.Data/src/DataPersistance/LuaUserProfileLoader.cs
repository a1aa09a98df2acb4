/*
 * Loads one UserProfile from a Lua script: the script's call to userProfile passes a table that
 * LuaReader converts, and the profile is initialized before being returned. Save writes a profile
 * back as text through the mapping.
 */
using System;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Data.LuaFramework;
using MoonSharp.Interpreter;

namespace NortaTec.Adventures.Data.DataPersistance
{
	public class LuaUserProfileLoader
	{
		readonly IDataLoader m_dataLoader;
		readonly IObjectToStringMapping m_objectToStringMapping;

		public LuaUserProfileLoader(
		IDataLoader dataLoader,
		IObjectToStringMapping objectToStringMapping)
		{
			m_dataLoader = dataLoader;
			m_objectToStringMapping = objectToStringMapping;
		} 
		  
		UserProfile m_userProfile;
		

		public UserProfile Load(string filename)
		{
			// Reset so an earlier profile is never returned for a file that defines none.
			m_userProfile = null;
			var script = new Script();

			script.Globals["userProfile"] = (Action<DynValue>)DefineUserProfile; 
			
			
			try
			{
				var data = m_dataLoader.LoadFileAsString(filename);
				script.DoString(data);
				// Initialize runs inside the try, so if the script never called userProfile the
				// resulting NullReferenceException is caught and null is returned.
				m_userProfile.Initialize();
			} 
			catch (Exception ex)
			{
				// If Initialize itself throws, the profile read so far is still returned,
				// uninitialized.
				Console.WriteLine(ex.ToString());
			} 

			return m_userProfile;
		}

		public void Save(UserProfile userProfile, string filename)
		{
			var data = m_objectToStringMapping.ObjectToString(userProfile);

			m_dataLoader.SaveStringToFile(filename, data);
		}

		void DefineUserProfile(DynValue luaTable)
		{
			// Only the last userProfile call in the script is kept.
			m_userProfile = LuaReader.Read<UserProfile>(luaTable); 
		}
	}
}
