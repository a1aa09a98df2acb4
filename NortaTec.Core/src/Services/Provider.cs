using System;
using System.Collections.Concurrent;

namespace NortaTec.Core.Services
{
    /// <summary>
    /// Service locator: one instance per registered type. Register replaces, Get of an unregistered type gives null.
    /// </summary>
    public static class Provider
    {
        static readonly ConcurrentDictionary<Type, object> m_services = new ConcurrentDictionary<Type, object>();

        public static void Register<T>(T instance)
        {
            m_services[typeof(T)] = instance;
        }

        public static T Get<T>()
        {
            object instance;
            return m_services.TryGetValue(typeof(T), out instance) ? (T)instance : default(T);
        }
    }
}
