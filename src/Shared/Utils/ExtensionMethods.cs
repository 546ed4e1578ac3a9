using System.Collections.Generic;
using DalleMex.FightCore;

namespace Shared.Utils
{
    /// <summary>
    /// Parsing of definition strings as extension methods; the rules are those of FightUtils.ToEnum
    /// and ParseUtils.
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// Accepts only exact enum names and throws on anything else.
        /// </summary>
        public static T ToEnum<T>(this string value)
        {
            return FightUtils.ToEnum<T>(value);
        }

        /// <summary>
        /// Empty pieces are dropped and surrounding spaces are kept.
        /// </summary>
        public static string[] GetArrayFromCommaString(this string value)
        {
            return ParseUtils.GetArrayFromCommaString(value);
        }

        public static List<int> GetIntListFromCommaString(this string value)
        {
            return ParseUtils.GetIntListFromCommaString(value);
        }
    }
}
