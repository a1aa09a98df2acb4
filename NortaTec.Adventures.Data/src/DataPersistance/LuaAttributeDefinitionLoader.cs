/*
 * Runs an attribute definition script in Lua, where each defineAttribute call adds an
 * AdventureAttributeDefinition keyed by its Key, and returns the collected dictionary.
 */
using System;
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Data.LuaFramework;
using MoonSharp.Interpreter;

namespace NortaTec.Adventures.Data.DataPersistance
{
    public class LuaAttributeDefinitionLoader
    {
        private Dictionary<string, AdventureAttributeDefinition> m_adventureAttributeDefinitions = new Dictionary<string, AdventureAttributeDefinition>();
        private readonly IDataLoader m_dataLoader;
        private readonly IObjectToStringMapping m_objectToStringMapping;

        public LuaAttributeDefinitionLoader(IDataLoader dataLoader, IObjectToStringMapping objectToStringMapping)
        {
            m_dataLoader = dataLoader;
            m_objectToStringMapping = objectToStringMapping;
        }

        public Dictionary<string, AdventureAttributeDefinition> Load(string filename)
        {
            // A fresh dictionary for each call, so a dictionary returned earlier is not changed by
            // a later load.
            m_adventureAttributeDefinitions = new Dictionary<string, AdventureAttributeDefinition>();
            var script = new Script();

            script.Globals["defineAttribute"] = new Action<DynValue>(DefineAttribute);

            try
            {
                string data = m_dataLoader.LoadFileAsString(filename);
                script.DoString(data);

            }
            catch (Exception e)
            {
                // Errors are printed and swallowed; definitions added before the failure are still
                // returned.
                Console.WriteLine(e.ToString());
            }

            Console.WriteLine("AdventureAttributeDefinitions Loaded: " + m_adventureAttributeDefinitions.Count);
            return m_adventureAttributeDefinitions;
        }


        private void DefineAttribute(DynValue luaTable)
        {
            var definition = LuaReader.Read<AdventureAttributeDefinition>(luaTable);
            // Add throws on a duplicate Key, which stops the script at that point but keeps the
            // definitions added before it.
            m_adventureAttributeDefinitions.Add(definition.Key, definition);
        }

    }
}
