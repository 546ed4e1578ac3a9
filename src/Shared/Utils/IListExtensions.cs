using System.Collections.Generic;
using DalleMex.FightCore;

namespace Shared.Utils
{
    /// <summary>
    /// Random picks from lists, drawn from one shared generator that the application seeds.
    /// </summary>
    public static class IListExtensions
    {
        public static IRandom RandomGenerator;

        /// <summary>
        /// A random element; the list must not be empty.
        /// </summary>
        public static T Random<T>(this IList<T> list)
        {
            return list[RandomGenerator.Int(0, list.Count)];
        }

        /// <summary>
        /// Fisher-Yates shuffle in place.
        /// </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = RandomGenerator.Int(0, i + 1);
                T value = list[i];
                list[i] = list[j];
                list[j] = value;
            }
        }
    }
}
