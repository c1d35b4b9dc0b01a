/*
 * Small helpers for enum names, parsing strings into enums, and running an action over an
 * enumerator.
 */
using System;
using System.Collections.Generic;

namespace xCommons.Extensions
{
    public static class EnumExtensions
    {
        public static string GetKey(this Enum source)
        {
            return Enum.GetName(source.GetType(), source);
        }

        public static T GetValue<T>(this string source)
        {
            // Enum.Parse is case-sensitive here, also accepts numeric strings, and throws
            // ArgumentException for unknown names.
            return (T)Enum.Parse(typeof(T), source);
        }

        /// <summary>
        /// Consumes the enumerator from its current position and neither resets nor disposes it.
        /// </summary>
        public static void Iterate<T>(this IEnumerator<T> source, Action<T> action)
        {
            while (source.MoveNext())
            {
                var current = source.Current;
                action(current);
            }
        }
    }
}
