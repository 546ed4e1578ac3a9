/*
 * Tests whether a string is empty or has whitespace at either end; an empty string counts as true.
 */
using System;

namespace DalleMex.FightCore
{
    public static class ExtensionMethods
    {
	    public static bool StartsOrEndsWithWhitespace(this string s)
	    {
		    return s.Length == 0 || char.IsWhiteSpace(s[s.Length - 1]) || char.IsWhiteSpace(s[0]);
	    }
    }
}
