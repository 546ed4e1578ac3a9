/*
 * Definition row for one star rank of a gacha: gacha_id names the gacha, stars the rank, and
 * chance its weight in the first draw of GachaModel.GetRandomHero. GachaChancesDefData is the
 * table that holds these rows.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;
using DalleMex.Game;

namespace DalleMex.Game
{
  /// <summary>
  /// Class to hold gacha chance definition content.
  /// </summary>
  [Serializable]
  public class GachaChanceDefData : Definition,
   IDefItem
  {
    #region properties

    /// <summary>
    /// Id is the gacha name, shared by all rank rows of one gacha, while DefId is the row's own id.
    /// </summary>
    public string Id { get { return this.gacha_id; } }
    public int DefId { get { return this.id; } }

    #endregion

    public int id;
    public string gacha_id = string.Empty;
    public int stars;
    /// <summary>
    /// Used as a weight among the rank rows of the same gacha.
    /// </summary>
    public int chance;

    #region object lifecycle

    public void Parse()
    {
    }

    #endregion
  }

  [Serializable]
  public class GachaChancesDefData : Definition, DefData<GachaChanceDefData>
  {
    public List<GachaChanceDefData> GachaChances;

    public List<GachaChanceDefData> Data
    {
      get { return GachaChances; }
      set { GachaChances = value; }
    }
  }
}
