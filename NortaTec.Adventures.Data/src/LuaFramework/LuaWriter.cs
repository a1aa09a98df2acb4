/*
 * Writes CLR objects as Lua table constructors that LuaReader reads back: public settable properties
 * by name, lists as sequences, dictionaries by key. A value whose type differs from the declared
 * one is written as a call to its registered name (for example choice{...} inside Events), so the
 * loader's constructor of that name rebuilds the right type.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace NortaTec.Adventures.Data.LuaFramework
{
	/// <summary>
	/// The builder keeps everything written across WriteObject calls; only Dispose clears it.
	/// </summary>
	public class LuaWriter : IDisposable
	{
		/// <summary>
		/// A key that matches this pattern and is not in ReservedWords is written bare, as "name =
		/// ". Any other key is bracketed, so "end" is written as ["end"] = .
		/// </summary>
		static readonly Regex IdentifierPattern = new Regex("^[A-Za-z_][A-Za-z0-9_]*$");
		static readonly string[] ReservedWords =
		{
			"and", "break", "do", "else", "elseif", "end", "false", "for", "function", "goto", "if", "in",
			"local", "nil", "not", "or", "repeat", "return", "then", "true", "until", "while"
		};

		readonly StringBuilder m_builder = new StringBuilder();
		/// <summary>
		/// This default provider returns an empty name, so until another provider is set a subtype
		/// is written as a plain table.
		/// </summary>
		Func<Type, string> m_typeToNameProvider = t => string.Empty;
		Type m_excludedAttribute;
		bool m_writeNulls;
		bool m_indent;
		int m_depth;

		public void SetTypeToNameProvider(Func<Type, string> typeToNameProvider)
		{
			m_typeToNameProvider = typeToNameProvider;
		}

		public void SetExcludedAttribute(Type attributeType)
		{
			m_excludedAttribute = attributeType;
		}

		/// <summary>
		/// Writes the value; with writeTypeName the root table is written as a call to its registered name.
		/// </summary>
		public void WriteObject(object value, bool writeTypeName, bool writeNulls, bool indent)
		{
			m_writeNulls = writeNulls;
			m_indent = indent;

			// When writeTypeName is false, the declared type is the value's own type, so the root
			// table gets no name. When it is true, the declared type is null, which never matches,
			// so the root is written as a call to its registered name.
			WriteValue(value, writeTypeName || value == null ? null : value.GetType());
		}

		public void WriteValue(object value, Type declaredType)
		{
			var customSerializer = value as ICustomLuaSerializer;

			if (value == null)
			{
				m_builder.Append("nil");
			}
			else if (customSerializer != null)
			{
				// A custom serializer writes its own output through this writer. It is consulted
				// only after the null check.
				customSerializer.Serialize(this);
			}
			else if (value is string || value is Guid || value is Enum)
			{
				// Guids and enums are written as strings; LuaReader parses them back, reading enum
				// names without regard to case.
				WriteString(value.ToString());
			}
			else if (value is bool)
			{
				m_builder.Append((bool)value ? "true" : "false");
			}
			else if (value is DateTime)
			{
				// The round-trip "o" format matches LuaReader's RoundtripKind parse, so the
				// DateTime kind survives the round trip.
				WriteString(((DateTime)value).ToString("o", CultureInfo.InvariantCulture));
			}
			else if (value.GetType().IsPrimitive || value is decimal)
			{
				// The invariant culture keeps the decimal point, so 1.5 is written as 1.5 and
				// never as 1,5.
				m_builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
			}
			else if (value is IDictionary)
			{
				BeginTable(string.Empty);
				foreach (DictionaryEntry entry in (IDictionary)value)
				{
					// Values are compared against the dictionary's value type (generic argument
					// 1), so a value of a subtype is written with its registered name.
					WriteField(entry.Key, entry.Value, FindElementType(value.GetType(), 1));
				}
				EndTable();
			}
			else if (value is IEnumerable)
			{
				BeginTable(string.Empty);
				foreach (var item in (IEnumerable)value)
				{
					// Items have no key, so they are written positionally. Null items are skipped,
					// so a list [a, null, b] is written as { a, b }.
					WriteField(null, item, FindElementType(value.GetType(), 0));
				}
				EndTable();
			}
			else
			{
				var type = value.GetType();
				BeginTable(type != declaredType ? m_typeToNameProvider(type) : string.Empty);
				// Distinct is needed because GetProperties can return both a hiding property and
				// the base property it hides under one name; FindProperty then picks the derived
				// one.
				foreach (var name in type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Select(t => t.Name).Distinct())
				{
					var property = FindProperty(type, name);
					if (property != null)
					{
						WriteField(name, property.GetValue(value, null), property.PropertyType);
					}
				}
				EndTable();
			}
		}

		public override string ToString()
		{
			return m_builder.ToString();
		}

		public void Dispose()
		{
			m_builder.Clear();
		}

		void WriteField(object key, object value, Type declaredType)
		{
			// A null is written only for a keyed field, and only when writeNulls is set (for
			// example Name = nil). Null sequence items are always omitted.
			if (value == null && (!m_writeNulls || key == null))
			{
				return;
			}

			NewLine();

			var keyString = key as string;
			if (keyString != null && IdentifierPattern.IsMatch(keyString) && !ReservedWords.Contains(keyString))
			{
				m_builder.Append(keyString).Append(" = ");
			}
			else if (key != null)
			{
				m_builder.Append('[');
				// A key that is not an identifier is written as a value, so the number 3 gives [3]
				// = and the string "my key" gives ["my key"] = .
				WriteValue(key, key.GetType());
				m_builder.Append("] = ");
			}

			WriteValue(value, declaredType);
			// Every field ends with a comma, including the last one, which Lua accepts in a table
			// constructor.
			m_builder.Append(',');
		}

		void BeginTable(string name)
		{
			m_builder.Append(name).Append('{');
			m_depth++;
		}

		void EndTable()
		{
			// Depth is lowered before the closing newline, so the "}" lines up with the line that
			// opened the table.
			m_depth--;
			// An empty table stays as "{}" with nothing inside; a table with fields gets its
			// closing brace on a new line.
			if (m_builder[m_builder.Length - 1] != '{')
			{
				NewLine();
			}
			m_builder.Append('}');
		}

		void NewLine()
		{
			if (m_indent)
			{
				// With indenting on, each field starts a new line with one tab per nesting level;
				// with it off, a single space separates fields.
				m_builder.AppendLine().Append('\t', m_depth);
			}
			else
			{
				m_builder.Append(' ');
			}
		}

		void WriteString(string text)
		{
			m_builder.Append('"');
			foreach (var c in text)
			{
				switch (c)
				{
					case '\\': m_builder.Append("\\\\"); break;
					case '"': m_builder.Append("\\\""); break;
					case '\n': m_builder.Append("\\n"); break;
					case '\r': m_builder.Append("\\r"); break;
					default:
						if (c < ' ')
						{
							// Any other control character becomes a three-digit decimal escape, so
							// a tab (9) is written as \009, which Lua reads back as the same
							// character.
							m_builder.Append('\\').Append(((int)c).ToString("000"));
						}
						else
						{
							m_builder.Append(c);
						}
						break;
				}
			}
			m_builder.Append('"');
		}

		PropertyInfo FindProperty(Type type, string name)
		{
			for (var current = type; current != null; current = current.BaseType)
			{
				var property = current.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				if (property != null)
				{
					return LuaReader.IsData(property, m_excludedAttribute) ? property : null;
				}
			}

			return null;
		}

		static Type FindElementType(Type collectionType, int argumentIndex)
		{
			// An array uses its element type. A generic collection uses the matching argument of
			// the first IDictionary<,> or IEnumerable<> found, checking the type itself first. A
			// non-generic collection gives null, so each of its elements is treated as differing
			// from the declared type.
			var genericType = collectionType.IsArray
				? null
				: new[] { collectionType }.Concat(collectionType.GetInterfaces())
					.FirstOrDefault(t => t.IsGenericType && t.GetGenericArguments().Length > argumentIndex
						&& (t.GetGenericTypeDefinition() == typeof(System.Collections.Generic.IDictionary<,>)
							|| t.GetGenericTypeDefinition() == typeof(System.Collections.Generic.IEnumerable<>)));

			return genericType != null ? genericType.GetGenericArguments()[argumentIndex] : collectionType.GetElementType();
		}
	}
}
