/*
 * Caches the string form of each HeroTagEnum value in a static dictionary, adding each entry on
 * first request. The dictionary's comparer compares and hashes values as integers.
 */
using System.Collections.Generic;

public class HeroTag
{
    public static string ToString(HeroTagEnum tag)
    {
        if (!TagToStringMap.ContainsKey(tag))
        {
            TagToStringMap.Add(tag, tag.ToString());
        }

        return TagToStringMap[tag];
    }

    private static readonly Dictionary<HeroTagEnum, string> TagToStringMap = new Dictionary<HeroTagEnum, string>(new HeroTagComparer());
}

public struct HeroTagComparer : IEqualityComparer<HeroTagEnum>
{
    public bool Equals(HeroTagEnum x, HeroTagEnum y)
    {
        return x == y;
    }

    public int GetHashCode(HeroTagEnum obj)
    {
        return (int) obj;
    }
}
