/*
 * Lets a type write itself out through a LuaWriter.
 */
using MoonSharp.Interpreter;

namespace NortaTec.Adventures.Data.LuaFramework {
	public interface ICustomLuaSerializer {
		void Serialize(LuaWriter luaWriter);
	}
}
