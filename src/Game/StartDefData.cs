/*
 * Describes one starting setup: initial currencies, heroes, items, weapons and tutorials, plus
 * several levels and storage capacities. The raw comma-separated strings and the seven numbered
 * currency slots come from the data, and Parse turns them into the arrays and lists declared below
 * them. IsHeroInCampaign and any reader of those derived members rely on Parse having run.
 */
using DalleMex.CatsApplication;
using System;
using System.Collections.Generic;
using Shared.Utils;

namespace DalleMex.Game
{
    [Serializable]
    public class StartDefData : Definition, IDefItem
    {
        public string id;
        public int def_id;
        public string tutorials = string.Empty;
        public string currency_1 = string.Empty;
        public long currency_1_amount;
        public string currency_2 = string.Empty;
        public long currency_2_amount;
        public string currency_3 = string.Empty;
        public long currency_3_amount;
        public string currency_4 = string.Empty;
        public long currency_4_amount;
        public string currency_5 = string.Empty;
        public long currency_5_amount;
        public string currency_6 = string.Empty;
        public long currency_6_amount;
        public string currency_7 = string.Empty;
        public long currency_7_amount;
        public string heroes = string.Empty;
        public string heroes_in_campaign = string.Empty;
        public string items = string.Empty;
        public string weapons = string.Empty;
        
        public bool show_debug_buttons;
        public int campaign_stage;
        public int hero_level;
        public int player_level;
        public int weapons_storage_capacity;
        public int heroes_storage_capacity;

        /// <summary>
        /// Filled only by Parse.
        /// </summary>
        public string[] Tutorials;
        public List<int> Currencies;
        public List<long> CurrenciesAmounts;
        public string[] Heroes;
        public string[] HeroesInCampaign;
        public string[] Items;
        public string[] Weapons;
        
        public string Id { get { return id; } }

        public int DefId { get { return def_id; } }
         
        public void Parse()
        {
            Currencies = new List<int>();
            CurrenciesAmounts = new List<long>();

            // The two arrays are index-aligned, so slot N's name and amount stay together.
            string[] currencies = {currency_1, currency_2, currency_3, currency_4, currency_5, currency_6, currency_7};
            long[] currencyAmounts = {currency_1_amount, currency_2_amount, currency_3_amount, currency_4_amount, currency_5_amount, currency_6_amount, currency_7_amount};

            // Empty names are skipped without leaving a gap, so Currencies and CurrenciesAmounts
            // stay parallel. For example, with only currency_2 and currency_5 set, both lists get
            // two entries: index 0 from slot 2 and index 1 from slot 5.
            for (int iCurrency = 0; iCurrency < currencies.Length; iCurrency++)
            {
                if (!string.IsNullOrEmpty(currencies[iCurrency]))
                {
                    // Stored as the int value of the GameCurrency member parsed from the name.
                    Currencies.Add((int)currencies[iCurrency].ToEnum<GameCurrency>());
                    CurrenciesAmounts.Add(currencyAmounts[iCurrency]);
                }
            }

            Heroes = heroes.GetArrayFromCommaString();
            HeroesInCampaign = heroes_in_campaign.GetArrayFromCommaString();
            // Blank items, weapons and tutorials give an empty array directly, whereas heroes and
            // heroes_in_campaign are always passed to GetArrayFromCommaString.
            Items = string.IsNullOrEmpty(items) ? new string[]{} : items.GetArrayFromCommaString();
            Weapons = string.IsNullOrEmpty(weapons) ? new string[]{} : weapons.GetArrayFromCommaString();
            Tutorials = string.IsNullOrEmpty(tutorials) ? new string[]{} : tutorials.GetArrayFromCommaString();
        }

        /// <summary>
        /// Exact, case-sensitive match against HeroesInCampaign, which Parse must have filled.
        /// </summary>
        public bool IsHeroInCampaign(string heroDefId)
        {
            foreach (string definitionHero in HeroesInCampaign)
            {
                if (definitionHero == heroDefId)
                {
                    return true;
                }    
            }
            return false;
        }
    }
}
