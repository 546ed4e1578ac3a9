/*
 * Renders one row of the profile stats panel as "name: value". The stat's definition is looked up
 * by the enum member's name. An invisible definition hides the row; otherwise the row is shown and
 * its text rebuilt from the player stats or campaign model.
 */
using DalleMex.Presentation;
using TMPro;
using UnityEngine;
using DalleMex.Game;

namespace DalleMex.Presentation
{
  public class PlayerProfileStatLine : Behaviour
  {
    [SerializeField] public TextMeshProUGUI Text;

    public void ShowStat(PlayerStat playerStat)
    {
      var definition = DefinitionsModel.PlayerStatsDefModel.GetDefinition(playerStat.ToString(), false);
      if (definition.visible)
      {
        gameObject.SetActive(true);
        UpdateText(playerStat, definition);
      }
      else
      {
        gameObject.SetActive(false);
      }
    }

    private void UpdateText(PlayerStat playerStat, PlayerStatDefData definition)
    {
      var playerStats = GameContext.PlayerStatsModelReadOnly;
      var text = definition.name + ": ";
      // Only HighestStage reads the campaign model, and FavouriteHero and FavouriteWeapon always
      // show "-"; the rest read the player stats model. With a definition name of "Boss Kills" and
      // 12 kills, the text is "Boss Kills: 12".
      switch (playerStat)
      {
        case PlayerStat.HighestStage:
          text += GameContext.CampaignModelReadOnly.GetMaxStageId().ToString();
          break;
        case PlayerStat.HighestArenaRank:
          text += playerStats.HighestArenaRank.ToString();
          break;
        case PlayerStat.BossKills:
          text += playerStats.BossKills.ToString();
          break;
        case PlayerStat.EnemyKills:
          text += playerStats.EnemyKills.ToString();
          break;
        case PlayerStat.HeroDeaths:
          text += playerStats.HeroDeaths.ToString();
          break;
        case PlayerStat.TotalVictories:
          text += playerStats.TotalVictories.ToString();
          break;
        case PlayerStat.TotalDefeats:
          text += playerStats.TotalDefeats.ToString();
          break;
        case PlayerStat.FavouriteHero:
          text += "-";
          break;
        case PlayerStat.FavouriteWeapon:
          text += "-";
          break;
        case PlayerStat.TimeTravels:
          text += playerStats.TimeTravels.ToString();
          break;
        default:
          // Any PlayerStat member without a case here throws when its row is shown.
          throw new System.ArgumentOutOfRangeException(nameof(playerStat), playerStat, null);
      }

      Text.text = text;
    }
  }
}
