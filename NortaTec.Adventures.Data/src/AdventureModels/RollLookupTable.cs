/*
 * Maps integer roll results to float or string values, with IRollLookupTable exposing lookups as
 * object so callers need not know the value type.
 */
using System;
using System.Collections.Generic;

namespace NortaTec.Adventures.Data.AdventureModels
{
    public class RollLookupTable : RollLookupTable<float>
    {
        
    }

    public class RollStringLookupTable : RollLookupTable<String>
    {
        
    }

    public class RollLookupTable<T> : IRollLookupTable
    {
        public String Name { get; set; }
        public String Description { get; set; }
        public RollConfiguration Config { get; set; }
        public Dictionary<int, T> Values { get; set; }

        public bool TryGetValue(int key, out object value)
        {
            T typed;

            // Values has no initializer, so it must be assigned before lookup; on a miss the out
            // value is default(T), 0 for floats and null for strings.
            if (Values.TryGetValue(key, out typed))
            {
                value = typed;
                return true;
            }
            
            value = default(T);
            return false;
        }
    }
}
