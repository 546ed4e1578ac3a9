/*
 * Loads an offline progress input's weapons, heroes and campaign data into the game context's
 * models.
 */
using DalleMex.Game;

namespace DalleMex.Server
{
    public class ServerGameModelsFiller
    {
        public ServerGameModelsFiller(GameContext gameContext)
        {
            _gameContext = gameContext;
        }
        
        public void FillWithData(OfflineProgressServerInput input)
        {
            _gameContext.WeaponModel.LoadSessionData();
            // Weapons and Heroes must be non-null, because foreach throws on a null list.
            foreach (var sessionData in input.Weapons)
            {
                _gameContext.WeaponModel.AddWeapon(sessionData, true);
            }

            foreach (var heroSessionData in input.Heroes)
            {
                _gameContext.HeroModel.AddHeroFromSessionData(heroSessionData, true);
            }
            // Heroes are started only after all of them have been added.
            _gameContext.HeroModel.Start();

            var campaignSessionData = input.Campaign;
            var model = _gameContext.GetSessionModel("campaign");
            // The generic campaign session model receives the input before CampaignModel loads its
            // session data.
            model.Load(campaignSessionData);
            _gameContext.CampaignModel.LoadSessionData();
        }
        
        private readonly GameContext _gameContext;
    }
}
