/*
 * Shows a player's avatar and level. SetData resolves the avatar id to an icon definition, then
 * sets the sprite and the level text. While registered, the icon also follows player icon change
 * events.
 */
using UnityEngine;
using UnityEngine.UI;
using DalleMex.Common;
using DalleMex.Game;
using TMPro;

namespace DalleMex.Presentation
{
    public class PlayerIcon : Behaviour
    {
        public Image Icon;
        public TextMeshProUGUI LevelText;
        private string _avatarId;

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            Context.GameContext.EventAggregator.Register<PlayerModel.PlayerIconChangedEvent>(OnPlayerIconChangedHandler);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            Context.GameContext.EventAggregator.Unregister<PlayerModel.PlayerIconChangedEvent>(OnPlayerIconChangedHandler);
        }

        private void OnPlayerIconChangedHandler(PlayerModel.PlayerIconChangedEvent evt)
        {
            // Only the sprite changes here; the level text keeps its last value.
            UpdateIcon(evt.AvatarIconId);
        }

        private void UpdateIcon(int avatarIconId)
        {
            var def = GameContext.DefinitionsModel.PlayerIconsDefModel.GetDefinition(avatarIconId, true, true);
            // An id with no definition leaves the current sprite unchanged.
            if (def != null)
            {
                Icon.sprite = AssetModel.GetSprite(def.icon);
            }
        }

        public void SetData(int avatarIconId, int level)
        {
            UpdateIcon(avatarIconId);
            LevelText.text = "Lv." + level;
        }
    }
}
