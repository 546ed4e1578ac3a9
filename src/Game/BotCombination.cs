/*
 * Data types for bot fights. BotCombination holds one matchup: unit ids and weapon ids for each
 * side, plus the levels to use. BotCombinations holds lists of string lists for each side, the
 * same levels, and a map from ProfessionType to weapon ids.
 */
using System.Collections.Generic;

namespace DalleMex.Game
{
    
    public class BotCombination
    {
        public string id;
        
        public string[] Left;
        public string[] Right;
        public string[] LeftWeapon;
        public string[] RightWeapon;

        public int LeftLevel;
        public int RightLevel;
        public int WeaponLevel;

        /// <summary>
        /// Lists the Left ids, each followed by a space, then " VS ", then the Right ids. Example:
        /// Left {"a","b"} and Right {"c"} give "a b  VS c ". Weapons and levels are not included.
        /// </summary>
        public override string ToString()
        {
            var text = string.Empty;
            
            for ( int i = 0; i < Left.Length; i++ )
            {
                text += Left[ i ] + " ";
            }
            
            text += " VS ";
            
            for ( int i = 0; i < Right.Length; i++ )
            {
                text += Right[ i ] + " ";
            }

            return text;
        }
    }
    
    public class BotCombinations
    {
        public readonly List<List<string>> Left = new List<List<string>>();
        public readonly List<List<string>> Right = new List<List<string>>();
        public readonly List<List<string>> LeftWeapon = new List<List<string>>();
        public readonly List<List<string>> RightWeapon = new List<List<string>>();

        public int LeftLevel;
        public int RightLevel;
        public int WeaponLevel;

        public Dictionary<ProfessionType, List<string>> WeaponsForProfession = new Dictionary<ProfessionType, List<string>>();
    }
}
