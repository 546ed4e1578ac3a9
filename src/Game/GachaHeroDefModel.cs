/*
 * Definition row that puts one hero into a gacha pool with a weight. GachaModel.GetRandomHero
 * keeps the rows whose hero has the drawn star rank and picks among them by weight.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;
using DalleMex.Game;

namespace DalleMex.Game
{
  /// <summary>
  /// Class to hold gacha hero definition content.
  /// </summary>
  [Serializable]
  public class GachaHeroDefData : Definition,
   IDefItem
  {
    #region properties

    /// <summary>
    /// Id is the gacha name shared by all pool rows of one gacha; DefId is the row's own id.
    /// </summary>
    public string Id { get { return this.gacha_id; } }
    public int DefId { get { return this.id; } }

    #endregion

    public int id;
    public string gacha_id = string.Empty;
    /// <summary>
    /// Looked up in the hero definitions; rows whose hero is missing are skipped with a warning.
    /// </summary>
    public string hero_id = string.Empty;
    public int weight;

    #region object lifecycle

    public void Parse()
    {
    }

    #endregion
  }

  [Serializable]
  public class GachaHeroesDefData : Definition, DefData<GachaHeroDefData>
  {
    public List<GachaHeroDefData> GachaHeroes;

    public List<GachaHeroDefData> Data
    {
      get { return GachaHeroes; }
      set { GachaHeroes = value; }
    }
  }
}
