/*
 * Builds CLR objects from Lua values: a table becomes an object whose public settable properties are
 * filled by key name, a list or a dictionary; userdata made by the factory constructors is handed
 * on as it is. Positional Void entries, left by definer calls inside a table, are skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using MoonSharp.Interpreter;

namespace NortaTec.Adventures.Data.LuaFramework
{
	public static class LuaReader
	{
		/// <summary>
		/// When the read gives null (nil, userdata of another type, or a scalar where a table is
		/// needed), the result is default(T). A value type therefore comes back as 0 or false
		/// instead of failing at the cast.
		/// </summary>
		public static T Read<T>(this DynValue table)
		{
			var value = ReadValue(typeof(T), table);

			return value == null ? default(T) : (T)value;
		}

		static object ReadValue(Type type, DynValue value)
		{
			// Nil, Void and a missing value all read as null, which callers take to mean "leave
			// the default".
			if (value == null || value.IsNil() || value.Type == DataType.Void)
			{
				return null;
			}

			if (value.Type == DataType.UserData)
			{
				// Userdata is passed through only when it is already of the requested type; it is
				// never converted.
				var userDataObject = value.UserData.Object;
				return type.IsInstanceOfType(userDataObject) ? userDataObject : null;
			}

			// A Nullable type is read as its underlying type, so int? is read exactly like int.
			type = Nullable.GetUnderlyingType(type) ?? type;

			if (type == typeof(string))
			{
				return value.CastToString();
			}
			if (type == typeof(bool))
			{
				return value.CastToBool();
			}
			if (type.IsEnum)
			{
				// A number converts directly to an enum value (2 becomes the member whose value is
				// 2). A string is parsed by name, ignoring case, and an unknown name throws.
				return value.Type == DataType.Number
					? Enum.ToObject(type, (int)value.Number)
					: Enum.Parse(type, value.String, true);
			}
			if (type == typeof(Guid))
			{
				return new Guid(value.String);
			}
			if (type == typeof(DateTime))
			{
				return DateTime.Parse(value.String, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
			}
			if (type.IsPrimitive || type == typeof(decimal))
			{
				// CastToNumber gives null for values it cannot convert, and those read as 0.
				// Convert rounds to the nearest even integer, so 3.7 read into an int gives 4 and
				// 2.5 gives 2.
				return Convert.ChangeType(value.CastToNumber() ?? 0, type, CultureInfo.InvariantCulture);
			}
			if (type == typeof(object))
			{
				// For an object target, scalars keep their Lua value, but a table gives null
				// because there is no type to build it into.
				return value.Type == DataType.Table ? null : value.ToObject();
			}
			// From here on only a table can produce a value; a scalar given for a collection or
			// object property reads as null.
			if (value.Type != DataType.Table)
			{
				return null;
			}

			if (type.IsArray)
			{
				var items = ReadList(type.GetElementType(), value.Table);
				var array = Array.CreateInstance(type.GetElementType(), items.Count);
				items.CopyTo(array, 0);
				return array;
			}

			// Dictionaries are checked before IEnumerable because every IDictionary<,> also
			// implements IEnumerable of its pairs.
			var dictionaryType = FindGenericInterface(type, typeof(IDictionary<,>));
			if (dictionaryType != null)
			{
				return ReadDictionary(type, dictionaryType.GetGenericArguments(), value.Table);
			}

			var listType = FindGenericInterface(type, typeof(IEnumerable<>));
			if (listType != null)
			{
				var items = ReadList(listType.GetGenericArguments()[0], value.Table);
				// For an interface type such as IList<T>, the List<T> built here is returned as
				// is. A concrete type is created with its parameterless constructor and filled
				// through its Add method.
				return type.IsInterface ? items : CopyInto(Activator.CreateInstance(type), items);
			}

			return ReadObject(type, value.Table);
		}

		static object ReadObject(Type type, Table table)
		{
			// A type without a public parameterless constructor reads as null.
			if (type.IsAbstract || type.IsInterface || type.GetConstructor(Type.EmptyTypes) == null)
			{
				return null;
			}

			var result = Activator.CreateInstance(type);

			foreach (var pair in table.Pairs)
			{
				// Only string keys can name properties, so positional entries are ignored,
				// including the Void values left by definer calls.
				if (pair.Key.Type != DataType.String)
				{
					continue;
				}

				var property = FindProperty(type, pair.Key.String);
				if (property == null)
				{
					continue;
				}

				var propertyValue = ReadValue(property.PropertyType, pair.Value);
				// A null reading leaves the property's initial value in place.
				if (propertyValue != null)
				{
					property.SetValue(result, propertyValue, null);
				}
			}

			return result;
		}

		static IList ReadList(Type elementType, Table table)
		{
			var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));

			// Only numeric keys are read, in ascending order, so keys 3, 1, 2 give items in the
			// order 1, 2, 3. Items that read as null are dropped, which shifts the positions of
			// the items after them.
			foreach (var pair in table.Pairs.Where(t => t.Key.Type == DataType.Number).OrderBy(t => t.Key.Number))
			{
				var item = ReadValue(elementType, pair.Value);
				if (item != null)
				{
					list.Add(item);
				}
			}

			return list;
		}

		static object ReadDictionary(Type type, Type[] keyValueTypes, Table table)
		{
			var concreteType = type.IsInterface ? typeof(Dictionary<,>).MakeGenericType(keyValueTypes) : type;
			var dictionary = (IDictionary)Activator.CreateInstance(concreteType);

			foreach (var pair in table.Pairs)
			{
				var key = ReadValue(keyValueTypes[0], pair.Key);
				var item = ReadValue(keyValueTypes[1], pair.Value);
				// An entry whose key or value reads as null is skipped. With string keys, the
				// number 1 and the string "1" both read as "1", and the entry enumerated later
				// overwrites the earlier one.
				if (key != null && item != null)
				{
					dictionary[key] = item;
				}
			}

			return dictionary;
		}

		static object CopyInto(object collection, IList items)
		{
			var add = collection.GetType().GetMethod("Add");
			foreach (var item in items)
			{
				add.Invoke(collection, new[] { item });
			}
			return collection;
		}

		static Type FindGenericInterface(Type type, Type genericInterface)
		{
			if (type.IsGenericType && type.GetGenericTypeDefinition() == genericInterface)
			{
				return type;
			}

			// The type itself is checked first because GetInterfaces on an interface type such as
			// IDictionary<K,V> does not include that type.
			return type.GetInterfaces().FirstOrDefault(t => t.IsGenericType && t.GetGenericTypeDefinition() == genericInterface);
		}

		/// <summary>
		/// The most derived public property of that name with a public setter that is not ignored.
		/// </summary>
		internal static PropertyInfo FindProperty(Type type, string name)
		{
			// The walk stops at the first class that declares the name. If that property is not
			// data, the result is null and no base-class property of the same name is used.
			for (var current = type; current != null; current = current.BaseType)
			{
				var property = current.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				if (property != null)
				{
					return IsData(property, typeof(System.Runtime.Serialization.IgnoreDataMemberAttribute)) ? property : null;
				}
			}

			return null;
		}

		internal static bool IsData(PropertyInfo property, Type excludedAttribute)
		{
			// A property counts as data when it is readable, has a public setter, takes no index
			// and is not a delegate. It must also lack the excluded attribute, which is checked on
			// inherited members as well. LuaWriter passes its own excluded attribute, or null.
			return property.CanRead && property.GetSetMethod() != null
				&& property.GetIndexParameters().Length == 0
				&& !typeof(Delegate).IsAssignableFrom(property.PropertyType)
				&& (excludedAttribute == null || !property.IsDefined(excludedAttribute, true));
		}
	}
}
