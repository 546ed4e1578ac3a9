/*
 * Holds one bot run's settings. For each side it has six hero slot specifiers and six weapon
 * specifiers as string arrays, with entries such as {"Random"}, {"Fire", "Mage"} or a hero id. It
 * also holds a hero level for each side, a weapon level, and the number of combinations to
 * generate.
 */
namespace DalleMex.Game
{
    public class BotSettings
    {
        public string[] Left1;
        public string[] Left2;
        public string[] Left3;
        public string[] Left4;
        public string[] Left5;
        public string[] Left6;
        public string[] LeftWeapon1;
        public string[] LeftWeapon2;
        public string[] LeftWeapon3;
        public string[] LeftWeapon4;
        public string[] LeftWeapon5;
        public string[] LeftWeapon6;
        public string[] Right1;
        public string[] Right2;
        public string[] Right3;
        public string[] Right4;
        public string[] Right5;
        public string[] Right6;
        public string[] RightWeapon1;
        public string[] RightWeapon2;
        public string[] RightWeapon3;
        public string[] RightWeapon4;
        public string[] RightWeapon5;
        public string[] RightWeapon6;
        public int LeftLevel;
        public int RightLevel;
        public int WeaponLevel;
        public int TotalCombinations;
    }
}
