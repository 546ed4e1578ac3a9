/*
 * Converts between comma-separated strings and lists, arrays and sets of enums, strings, ints,
 * floats, doubles and bools. Every parser throws on null input and splits with RemoveEmptyEntries,
 * so "a,,b" and "a,b," both give two items and an empty string gives an empty result. Enum items
 * go through ToEnum and must be exact member names with no surrounding spaces, while the number
 * and bool parsers accept surrounding whitespace. The enum joiners put commas only between items,
 * whereas the string joiners end every item with a comma.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace DalleMex.FightCore
{
    /// <summary>
    /// All parse functions should go through here
    /// </summary>
    public static class ParseUtils
    {
         /// <summary>
         /// Items are written with their ToString. For example, [Fire, Water] gives "Fire,Water",
         /// which GetEnumListFromCommaString reads back unchanged, and an empty list gives an empty
         /// string.
         /// </summary>
         public static string GetCommaStringFromEnumList<T>(List<T> list)
        {
            string result = string.Empty;
            for (int i = 0; i < list.Count; i++)
            {
                T enumValue = list[i];
                result += enumValue;
                if (i != list.Count - 1)
                {
                    result += ",";
                }
            }

            return result;
        }

        /// <summary>
        /// The array form gives the same output as the list join.
        /// </summary>
        public static string GetCommaStringFromEnumArray<T>(T[] array)
        {
            string result = string.Empty;
            for (int i = 0; i < array.Length; i++)
            {
                T enumValue = array[i];
                result += enumValue;
                if (i != array.Length - 1)
                {
                    result += ",";
                }
            }

            return result;
        }

        /// <summary>
        /// Returns an array sized to the split count, filled in input order.
        /// </summary>
        public static T[] GetEnumArrayFromCommaString<T>(string s)
        {
            if (s == null)
            {
                throw new Exception("ParseUtils GetEnumListFromCommaString is null for type " + typeof(T));
            }

            // With RemoveEmptyEntries, ",Fire,,Water," yields exactly two items.
            string[] split = s.Split(new[] {","}, StringSplitOptions.RemoveEmptyEntries);
            T[] list = new T[split.Length];
            // Any exception from ToEnum is replaced by one generic message that does not include
            // the failing item.
            try
            {
                for (int i = 0; i < split.Length; i++)
                {
                    list[i] = split[i].ToEnum<T>();
                }
            }
            catch
            {
                throw new Exception("ParseUtils unknown enum value!");
            }

            return list;
        }

        /// <summary>
        /// Same rules as the array form, but the result is a list.
        /// </summary>
        public static List<T> GetEnumListFromCommaString<T>(string s)
        {
            if (s == null)
            {
                throw new Exception("ParseUtils GetEnumListFromCommaString is null for type " + typeof(T));
            }

            string[] split = s.Split(new[] {","}, StringSplitOptions.RemoveEmptyEntries);
            List<T> list = new List<T>();
            try
            {
                foreach (string item in split)
                {
                    list.Add(item.ToEnum<T>());
                }
            }
            catch
            {
                throw new Exception("ParseUtils unknown enum value!");
            }

            return list;
        }

        /// <summary>
        /// Items are returned untrimmed, so "a, b" yields "a" and " b".
        /// </summary>
        public static string[] GetArrayFromCommaString(string s)
        {
            if (s == null)
            {
                throw new Exception("ParseUtils GetStringListFromCommaString is null");
            }

            string[] split = s.Split(new[] {","}, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < split.Length; i++)
            {
                if (string.IsNullOrEmpty(split[i]))
                {
                    throw new Exception("Error ParseUtils GetStringListFromCommaString found null or empty string on " +
                                        i + ". place in: " + s);
                }
            }

            return split;
        }
        
        /// <summary>
        /// Builds the set from all split items before the check, so duplicates collapse: "x,y,x"
        /// gives {x, y}. Comparison uses the default case-sensitive ordinal string equality.
        /// </summary>
        public static HashSet<string> GetHashSetFromCommaString(string s)
        {
            if (s == null)
            {
                throw new Exception("ParseUtils GetHashSetFromCommaString is null");
            }

            string[] split = s.Split(new[] {","}, StringSplitOptions.RemoveEmptyEntries);
            HashSet<string> set = new HashSet<string>(split);
            for (int i = 0; i < split.Length; i++)
            {
                if (string.IsNullOrEmpty(split[i]))
                {
                    throw new Exception("Error ParseUtils GetHashSetFromCommaString found null or empty string on " +
                                        i + ". place in: " + s);
                }
            }

            return set;
        }
        
        /// <summary>
        /// The generic extension form converts each item with ToEnum as it adds it. An invalid name
        /// throws ToEnum's own message, and repeated names become one member.
        /// </summary>
        public static HashSet<T> GetHashSetFromCommaString<T>(this string s)
        {
            if (s == null)
            {
                throw new Exception("ParseUtils GetHashSetFromCommaString is null");
            }

            string[] split = s.Split(new[] {","}, StringSplitOptions.RemoveEmptyEntries);
            HashSet<T> set = new HashSet<T>();
            for (int i = 0; i < split.Length; i++)
            {
                if (string.IsNullOrEmpty(split[i]))
                {
                    throw new Exception("Error ParseUtils GetHashSetFromCommaString found null or empty string on " +
                                        i + ". place in: " + s);
                }
                set.Add(split[i].ToEnum<T>());
            }

            return set;
        }

		/// <summary>
		/// Appends a comma after every item, including the last, so [a, b] gives "a,b,".
		/// GetArrayFromCommaString drops the resulting empty tail when reading it back.
		/// </summary>
		public static string GetStringFromListOfString(List<string> a)
		{
            string result = string.Empty;
			foreach(string s in a)
			{
				result += s + ",";
			}
            return result;
		}
		
		/// <summary>
		/// Same trailing-comma format as the list version.
		/// </summary>
		public static string GetStringFromArrayString(string[] a)
		{
            string result = string.Empty;
			foreach(string s in a)
			{
				result += s + ",";
			}
            return result;
		}
		
		/// <summary>
		/// Items appear in the set's enumeration order, which HashSet does not define.
		/// </summary>
		public static string GetStringFromHashSet(HashSet<string> a)
		{
            string result = string.Empty;
			foreach(string s in a)
			{
				result += s + ",";
			}
            return result;
		}

        /// <summary>
        /// Uses int.TryParse with the current culture's default integer style. Surrounding spaces
        /// are allowed, but "1.5" or a value beyond the int range throws with the whole input in
        /// the message.
        /// </summary>
        public static List<int> GetIntListFromCommaString(string s)
        {
            if (s == null)
            {
                throw new Exception("ParseUtils GetIntListFromCommaString is null");
            }

            string[] split = s.Split(new[] {","}, StringSplitOptions.RemoveEmptyEntries);
            List<int> list = new List<int>(split.Length);
            foreach (string item in split)
            {
                int result;
                if (!int.TryParse(item, out result))
                {
                    throw new Exception("Failed to parse int list, original: " + s);
                }

                list.Add(result);
            }

            return list;
        }

        /// <summary>
        /// Same rules as the int list, filling a pre-sized array.
        /// </summary>
        public static int[] GetIntArrayFromCommaString(string s)
        {
            if (s == null)
            {
                throw new Exception("ParseUtils GetIntListFromCommaString is null");
            }

            string[] split = s.Split(new[] {","}, StringSplitOptions.RemoveEmptyEntries);
            int[] array = new int[split.Length];
            for (int i = 0; i < split.Length; i++)
            {
                string value = split[i];
                int result;
                if (!int.TryParse(value, out result))
                {
                    throw new Exception("Failed to parse float array, original: " + s);
                }

                array[i] = result;
            }

            return array;
        }

        /// <summary>
        /// Uses the invariant culture, so the decimal separator is always a dot. Commas are split
        /// out first, so "1,000.5" becomes the two values 1 and 0.5.
        /// </summary>
        public static float[] GetFloatArrayFromCommaString(string s)
        {
            if (s == null)
            {
                throw new Exception("ParseUtils GetFloatListFromCommaString is null");
            }

            string[] split = s.Split(new[] {","}, StringSplitOptions.RemoveEmptyEntries);
            float[] array = new float[split.Length];
            for (int i = 0; i < split.Length; i++)
            {
                string value = split[i];
                float result;
                if (!float.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result))
                {
                    throw new Exception("Failed to parse float array, original: " + s);
                }

                array[i] = result;
            }

            return array;
        }
        
        /// <summary>
        /// Same parsing rules as the float version, at double precision.
        /// </summary>
        public static double[] GetDoubleArrayFromCommaString(string s)
        {
            if (s == null)
            {
                throw new Exception("ParseUtils GetFloatListFromCommaString is null");
            }

            string[] split = s.Split(new[] {","}, StringSplitOptions.RemoveEmptyEntries);
            double[] array = new double[split.Length];
            for (int i = 0; i < split.Length; i++)
            {
                string value = split[i];
                double result;
                if (!double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result))
                {
                    throw new Exception("Failed to parse double array, original: " + s);
                }

                array[i] = result;
            }

            return array;
        }

        /// <summary>
        /// bool.TryParse accepts true or false in any letter case, with surrounding spaces. "1" or
        /// "yes" throw.
        /// </summary>
        public static bool[] GetBoolArrayFromCommaString(string s)
        {
            if (s == null)
            {
                throw new Exception("ParseUtils GetBoolListFromCommaString is null");
            }

            string[] split = s.Split(new[] {","}, StringSplitOptions.RemoveEmptyEntries);
            bool[] array = new bool[split.Length];
            for (int i = 0; i < split.Length; i++)
            {
                string value = split[i];
                bool result;
                if (!bool.TryParse(value, out result))
                {
                    throw new Exception("Failed to parse bool array, original: " + s);
                }

                array[i] = result;
            }

            return array;
        }
    }

}
