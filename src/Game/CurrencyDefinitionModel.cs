/*
 * Describes the currency definitions and the assets they need. CurrenciesDefData holds the loaded
 * rows, and CurrencyDefData is one row whose Id and DefId expose its text and numeric keys.
 * CurrencyDefModel reads those rows to list the sprites and icons to preload.
 */
using System.Collections.Generic;
using System;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [System.Serializable]
    public struct CurrenciesDefData : DefData<CurrencyDefData>
    {
        public List<CurrencyDefData> Currencies;

        public List<CurrencyDefData> Data
        {
            get { return Currencies; }
            set { Currencies = value; }
        }
    }
    
    [Serializable]
    public class CurrencyDefData : Definition, IDefItem
    {
	    public string id;
	    public int def_id;
	    public string name = string.Empty;
	    public string description = string.Empty;
	    public bool enabled;
	    public bool visible;
	    public string sprite = string.Empty;
	    public string icon = string.Empty;
	    public string use_prelink = string.Empty;
	    public string prelink_properties = string.Empty;
	    public bool in_storage;
	    public bool can_buy;

        public CurrencyDefData()
        {

        }

        public void Parse()
        {

        }

        public string Id => id;
        public int DefId => def_id;
    }

    public class CurrencyDefModel : DefModel<CurrenciesDefData, CurrencyDefData>
    {
        /// <summary>
        /// Returns two entries per currency, sprite then icon, in table order. Empty strings and
        /// repeated names are kept, and a missing table gives an empty list.
        /// </summary>
        public override List<string> GetAssetsToPreload()
        {
            var assets = new List<string>();
            if (_table.Currencies != null)
            {
                foreach (var item in _table.Currencies)
                {
                    assets.Add(item.sprite);
                    assets.Add(item.icon);
                }
            }

            return assets;
        }
    }
}
