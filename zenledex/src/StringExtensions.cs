/*
 * Substring test with a chosen comparison mode; a null source returns false.
 */
using System;

namespace zenledex
{
    public static class StringExtensions
    {
        public static bool Contains(this string source, string toCheck, StringComparison comp)
        {
            return source?.IndexOf(toCheck, comp) >= 0;
        }
    }
}
