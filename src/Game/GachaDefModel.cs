/*
 * Definition row for one gacha: the single-draw price and the ten-draw price, each as a currency
 * name and amount, plus the free-draw cooldown. GachasDefData is the table that holds these rows.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;
using DalleMex.Game;

namespace DalleMex.Game
{
  /// <summary>
  /// Class to hold gacha definition content.
  /// </summary>
  [Serializable]
  public class GachaDefData : Definition,
   IDefItem
  {
    #region properties

    public string Id { get { return this.id; } }
    public int DefId { get { return this.def_id; } }

    #endregion

    public string id;
    public int def_id;
    /// <summary>
    /// Currency name that GachaModel.GetPriceForOneGacha resolves to a price id through PriceModel;
    /// ten_price_id is used the same way for ten draws.
    /// </summary>
    public string price_id = string.Empty;
    public int price_amount;
    public string ten_price_id = string.Empty;
    public int ten_price_amount;
    /// <summary>
    /// Compared with the seconds elapsed since the last free draw in GachaModel.SecondsToFreeGacha.
    /// </summary>
    public int free_cooldown;

    #region object lifecycle

    public void Parse()
    {
    }

    #endregion
  }

  [Serializable]
  public struct GachasDefData : DefData<GachaDefData>
  {
    public List<GachaDefData> Gacha;

    public List<GachaDefData> Data
    {
      get { return this.Gacha; }
      set { this.Gacha = value; }
    }
  }
}
