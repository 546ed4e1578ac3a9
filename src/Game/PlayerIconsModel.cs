/*
 * Gives the game access to the icons a player owns by passing each query and change to a session
 * model it creates and registers. The constructor ties both the envelope type and that session
 * model to the same "player_icons" key. Start does nothing, so icon state is usable as soon as the
 * object is built.
 */
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    public class PlayerIconsModel : GameModel, IPlayerIconsModel
    {
        private readonly PlayerIconsSessionModel _playerIconsSessionModel;

        private PlayerIconsDefModel _playerIconsDefModel;

        public PlayerIconsModel(GameContext gameContext) : base(gameContext)
        {
            _playerIconsDefModel = gameContext.DefinitionsModel.PlayerIconsDefModel;
            _progressModelEnvelope = new PlayerIconsEnvelope();
            gameContext.RegisterEnvelope("player_icons", typeof(PlayerIconsEnvelope));

            _playerIconsSessionModel = new PlayerIconsSessionModel();
            gameContext.RegisterSessionModel("player_icons", _playerIconsSessionModel);
        }

        public override void Start()
        {
        }

        public bool HasIcon(int iconId)
        {
            return _playerIconsSessionModel.HasIcon(iconId);
        }

        public void AddIcon(int iconId)
        {
            _playerIconsSessionModel.AddIcon(iconId);
        }

        public List<PlayerIconSessionData> GetPlayerIcons()
        {
            return _playerIconsSessionModel.GetPlayerIcons();
        }
    }
}
