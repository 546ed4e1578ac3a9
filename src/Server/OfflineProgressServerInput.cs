/*
 * Offline progress input. Offline and loot times are in seconds, which calculators convert to
 * milliseconds, and the rest is player, campaign, hero and weapon session data.
 */
using System.Collections.Generic;
using DalleMex.Game;

namespace DalleMex.Server
{
    [System.Serializable]
    public class OfflineProgressServerInput : IServerInput
    {
        public int OfflineSeconds;
        public PlayerSessionData Player;
        public CampaignSessionData Campaign;
        public int LootTimeLeft;
        public List<HeroSessionData> Heroes;
        public List<WeaponSessionData> Weapons;
    }
}
