/*
 * Groups one side's squads, indexed by wave, and reports a boss if any squad contains one.
 */
using System.Collections.Generic;
using DalleMex.FightCore;
using DalleMex.Game;

namespace DalleMex.Presentation {
    public class FightTeam {
        public readonly List<FightSquad> Squads = new List<FightSquad>();

        public bool HasBoss() {
            foreach (FightSquad fightUnitSquad in Squads) {
                if (fightUnitSquad.HasBoss()) {
                    return true;
                }
            }
            return false;
        }
    }
}
