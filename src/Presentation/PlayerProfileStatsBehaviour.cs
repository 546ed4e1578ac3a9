/*
 * Builds the profile stats panel on demand. Each UpdateStats call walks _statsOrder and
 * instantiates a line from the prefab under Container only when there are fewer lines than stats.
 * It then has each line show the stat at the same index.
 */
using System.Collections.Generic;
using DalleMex.Game;
using DalleMex.Presentation;
using UnityEngine;

namespace DalleMex.Presentation
{
  public class PlayerProfileStatsBehaviour : Behaviour
  {
    [SerializeField] public PlayerProfileStatLine LinePrefab;
    [SerializeField] public Transform Container;

    /// <summary>
    /// Row order of the panel. It holds nine stats, so the first call creates nine lines and later
    /// calls reuse them; HeroDeaths is not listed and so is never shown.
    /// </summary>
    private readonly List<PlayerStat> _statsOrder = new List<PlayerStat>()
    {
      PlayerStat.HighestStage,
      PlayerStat.TimeTravels,
      PlayerStat.TotalVictories,
      PlayerStat.TotalDefeats,
      PlayerStat.BossKills,
      PlayerStat.EnemyKills,
      PlayerStat.FavouriteHero,
      PlayerStat.FavouriteWeapon,
      PlayerStat.HighestArenaRank
    };

    private readonly List<PlayerProfileStatLine> _lines = new List<PlayerProfileStatLine>();

    public void UpdateStats()
    {
      for (var i = 0; i < _statsOrder.Count; i++)
      {
        if (i >= _lines.Count)
        {
          AddLine();
        }

        var line = _lines[i];
        line.ShowStat(_statsOrder[i]);
      }
    }

    private void AddLine()
    {
      var line = Instantiate(LinePrefab, Container);
      _lines.Add(line);
    }
  }
}
