/*
 * Serializable single-fight input. StageId is text that the calculators parse with int.Parse, and
 * LeftHeroes forms the player team.
 */
using DalleMex.Game;

namespace DalleMex.Server
{
    using System.Collections.Generic;
    
    [System.Serializable]
    public class ServerInput : IServerInput
    {
        public bool OfflineProgress;
        public string LoopId;
        public string StageId;
        public List<HeroesSessionData> LeftHeroes;
        public List<WeaponSessionData> Weapons;
        public List<int> OfflineCheckpoints;
        public List<HeroesSessionData> RightHeroes;
    }
}
