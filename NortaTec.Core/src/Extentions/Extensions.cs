/*
 * Small helpers: delegate calls and dictionary lookups that tolerate null, float comparisons with
 * a fixed tolerance, and an in-place shuffle using one shared Random.
 */
using System;
using System.Collections.Generic;

namespace NortaTec.Core.Extentions
{
    public static class Extensions
    {
        /// <summary>
        /// Absolute tolerance: EpsilonEqual(1.0f, 1.000005f) is true, but near 1000 float spacing
        /// already exceeds 0.00001, so there only exactly equal values compare equal.
        /// </summary>
        const float Epsilon = 0.00001f;

        static readonly Random m_random = new Random();

        public static void TryExecute(this Action action)
        {
            if (action != null)
                action();
        }

        public static void TryExecute<T>(this Action<T> action, T arg)
        {
            if (action != null)
                action(arg);
        }

        public static string GetOrEmpty(this IDictionary<string, string> dictionary, string key)
        {
            string value;
            return dictionary != null && dictionary.TryGetValue(key, out value) ? value : String.Empty;
        }

        public static TValue GetOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            TValue value;
            return dictionary != null && dictionary.TryGetValue(key, out value) ? value : default(TValue);
        }

        public static bool EpsilonZero(this float value)
        {
            return Math.Abs(value) < Epsilon;
        }

        public static bool EpsilonEqual(this float value, float other)
        {
            return Math.Abs(value - other) < Epsilon;
        }

        public static List<T> Shuffle<T>(this List<T> list)
        {
            // Random is not thread-safe, so the shared instance is locked for the whole shuffle.
            lock (m_random)
            {
                // Fisher–Yates: each position from the end swaps with a random index in 0..i,
                // itself included; the list is changed in place and the same list returned.
                for (var i = list.Count - 1; i > 0; i--)
                {
                    var j = m_random.Next(i + 1);
                    var swap = list[i];
                    list[i] = list[j];
                    list[j] = swap;
                }
            }
            return list;
        }
    }
}
