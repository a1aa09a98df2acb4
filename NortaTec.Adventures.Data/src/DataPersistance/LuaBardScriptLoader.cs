/*
 * Loads a bard script by running it in Lua, with bard setting the bard, bardRoom collecting rooms,
 * and a smaller set of event and criteria functions bound as in the adventure loader. Criteria
 * calls are queued until the next event that accepts criteria, which takes and clears them. A
 * BardScript is built only when the script defined a bard, with its rooms keyed by Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.LuaFramework;
using MoonSharp.Interpreter;
using IQueryCriteria = NortaTec.Adventures.Data.AdventureEvents.IQueryCriteria;

namespace NortaTec.Adventures.Data.DataPersistance
{
	public class LuaBardScriptLoader
	{
        readonly IDataLoader m_dataLoader;
        private Bard m_bard;
        readonly List<BardRoom> m_rooms = new List<BardRoom>();
        private readonly List<IQueryCriteria> m_temporaryCriteria = new List<IQueryCriteria>();

        public LuaBardScriptLoader(IDataLoader dataLoader)
        {
            m_dataLoader = dataLoader;
        }


        /// <summary>
        /// Returns null when the script never calls bard, or when loading, running or assembling
        /// fails.
        /// </summary>
        public BardScript LoadBardScript(string filename)
        {
            m_bard = null;
            m_rooms.Clear();
            // Clears state left over from any earlier load.
            m_temporaryCriteria.Clear();

            BardScript bardScript = null;

            var script = new Script();
            script.Globals["bard"] = new Action<DynValue>(DefineBard);
            script.Globals["bardRoom"] = new Action<DynValue>(DefineBardRoom);
            RegisterAdventureEvents(script);

            try
            {
                string data = m_dataLoader.LoadFileAsString(filename);
                script.DoString(data);

                if ( m_bard != null)
                {
                    // ToDictionary throws on a duplicate room Id, and the catch below then leaves
                    // the result null.
                    bardScript = new BardScript
                                     {
                                         Bard = m_bard,
                                         BardRooms = m_rooms.ToDictionary(t => t.Id, t => t),
                                     };
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }

            return bardScript;
        }

        private void RegisterAdventureEvents(Script lua)
        {
            RegisterAdventureEvent<BardTextEvent>(lua, "bardText");
            RegisterAdventureEvent<RandomChoiceEvent>(lua, "randomChoice");
            RegisterAdventureEvent<QueryEvent>(lua, "query");
            RegisterAdventureEvent<QueryItemEvent>(lua, "queryItem");

            RegistgerQueryCriteria<SingleCriteria>(lua, "singleResult");
            RegistgerQueryCriteria<RangeCriteria>(lua, "rangeResult");
            RegistgerQueryCriteria<GreaterThanCriteria>(lua, "greaterThanResult");
            RegistgerQueryCriteria<LessThanCriteria>(lua, "lessThanResult");
            RegistgerQueryCriteria<GreaterThanOrEqualCriteria>(lua, "greaterThanOrEqualResult");
            RegistgerQueryCriteria<LessThanOrEqualCriteria>(lua, "lessThanOrEqualResult");
        }

        private void RegisterAdventureEvent<T>(Script lua, string globalName)
        {
            UserData.RegisterType<T>(InteropAccessMode.Default);
            lua.Globals[globalName] = new Func<DynValue, T>(CreateEventReader<T>);
        }


        /// <summary>
        /// Lua evaluates a table constructor before calling the event function, so criteria written
        /// inside the event's table are queued first and this event takes all of them.
        /// </summary>
        private T CreateEventReader<T>(DynValue luaTable)
        {
            var adventureEvent = LuaReader.Read<T>(luaTable);
            var criteriaEvent = adventureEvent as IQueryCriteriaAdventureEvent;
            if( criteriaEvent != null)
            {
                // Copied because the shared list is cleared and reused by the next event.
                criteriaEvent.Criteria = m_temporaryCriteria.ToList();
                m_temporaryCriteria.Clear();
            }

            return adventureEvent;
        }

        private void RegistgerQueryCriteria<T>(Script lua, string globalName)
        {
            lua.Globals[globalName] = new Action<DynValue>(CreateQueryCriteriaReader<T>);
        }

        private void CreateQueryCriteriaReader<T>(DynValue luaTable)
        {
            var value = LuaReader.Read<T>(luaTable);
            // A type that does not implement IQueryCriteria queues null.
            var criteria = value as IQueryCriteria;
            m_temporaryCriteria.Add(criteria);
        }

        /// <summary>
        /// Unlike the adventure loader, a failing room is logged and skipped, so the script keeps
        /// running and the room is left out of the result.
        /// </summary>
        private void DefineBardRoom(DynValue luaTable)
        {
            try
            {
                var room = LuaReader.Read<BardRoom>(luaTable);
                room.Initialize();
                m_rooms.Add(room);
            }
            catch (Exception e)
            {
                // String is null when the table has no string Id.
                var roomId = luaTable.Table.Get("Id").String;
                Console.WriteLine("RoomId = " + roomId + "\n" + e.ToString());
            }
        }

        private void DefineBard(DynValue luaTable)
        {
            // A later bard call replaces an earlier one.
            m_bard = LuaReader.Read<Bard>(luaTable);
        }

    }
}
