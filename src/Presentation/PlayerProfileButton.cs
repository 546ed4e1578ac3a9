/*
 * Shows the player's avatar and level on a button and opens the player profile popup when clicked.
 * The avatar and level are set once when the game context is ready; afterwards only the level text
 * is refreshed, on each level-up event.
 */
using DalleMex.Common;
using DalleMex.Game;
using DalleMex.Presentation;
using UnityEngine;

namespace DalleMex.Presentation
{
  public class PlayerProfileButton : Behaviour
  {
    [SerializeField] public PlayerIcon PlayerIcon;

    public override void OnGameContextReady()
    {
      base.OnGameContextReady();

      int avatarId = GameContext.PlayerModelReadOnly.GetAvatarId();
      PlayerIcon.SetData(avatarId, GameContext.PlayerModelReadOnly.GetLevel());
    }

    protected override void RegisterEvents()
    {
      base.RegisterEvents();
      EventAggregatorGame.Register<PlayerModel.OnPlayerLevelUpEvent>(OnPlayerLevelUp);
    }

    protected override void UnregisterEvents()
    {
      base.UnregisterEvents();
      EventAggregatorGame.Unregister<PlayerModel.OnPlayerLevelUpEvent>(OnPlayerLevelUp);
    }

    private void OnPlayerLevelUp(PlayerModel.OnPlayerLevelUpEvent evt)
    {
      PlayerIcon.LevelText.text = GameContext.PlayerModelReadOnly.GetLevel().ToString();
    }

    public void OnClicked()
    {
      // Opened with null properties, which the profile popup does not read.
      Context.PopupModel.OpenPopup<PopupProperties>(Popup.PlayerProfile);
    }
  }
}
