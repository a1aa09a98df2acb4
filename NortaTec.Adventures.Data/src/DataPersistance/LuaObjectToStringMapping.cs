/*
 * Keeps a two-way map between Lua function names and CLR types and serializes objects to Lua text
 * with LuaWriter. The writer is given NameFromType to look up registered names, and members marked
 * IgnoreDataMember are left out of the output.
 */
using System;
using System.Collections.Generic;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Data.LuaFramework;

namespace NortaTec.Adventures.Data.DataPersistance
{ 
	public class LuaObjectToStringMapping : IObjectToStringMapping
	{
		readonly Dictionary<string, Type> m_nameToTypeMap = new Dictionary<string, Type>();

		readonly Dictionary<Type, string> m_typeToNameMap = new Dictionary<Type, string>();

		public void RegisterType<T>(string name)
		{
			// Old entries for this name and this type are removed first, so registering the same
			// pair again replaces it instead of throwing on a duplicate key.
			m_nameToTypeMap.Remove(name);
			m_typeToNameMap.Remove(typeof (T));

			m_nameToTypeMap.Add(name, typeof (T));
			m_typeToNameMap.Add(typeof (T), name);
		}

		public string ObjectToString<T>(T data)
		{
			using (var writer = new LuaWriter())
			{
				// The writer asks this provider for names of the types it writes.
				writer.SetTypeToNameProvider(NameFromType);

				string resultTableName;
				m_typeToNameMap.TryGetValue(typeof(T), out resultTableName);

				writer.SetExcludedAttribute(typeof(System.Runtime.Serialization.IgnoreDataMemberAttribute));
				writer.WriteObject(data, true, false, true);

				return writer.ToString();
			}
		}

		string NameFromType(Type type)
		{
			string resultTableName;
			if (m_typeToNameMap.TryGetValue(type, out resultTableName))
			{
				return resultTableName;
			}

			// Unregistered types get an empty string.
			return string.Empty;
		}
		
		string NameFromTypeWithDefault(Type type)
		{
			string resultTableName;
			if (m_typeToNameMap.TryGetValue(type, out resultTableName))
			{
				return resultTableName;
			}

			// Falls back to the type's namespace-qualified full name when no name is registered.
			return type.FullName;
		}
	}
}
