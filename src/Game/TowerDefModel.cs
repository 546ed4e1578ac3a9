/*
 * Serves the tower definitions table together with a fixed nine-slot squad layout built in the
 * constructor. The query methods filter that layout by slot type, hero type or id, and OnStart
 * passes the game context to each tower definition once the table is loaded.
 */
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    public class TowerDefModel : DefModel<TowersDefData, TowerDefData>
    {
        /// <summary>
        /// Shared with callers, since GetSquadDefinition returns this list itself rather than a
        /// copy.
        /// </summary>
        private readonly List<SquadSlotDefinition> _squadDefinition;

        public TowerDefModel()
        {
            _squadDefinition = new List<SquadSlotDefinition>();
            // Ids run 1 to 9 at positions 0 to 8. Ids 1 and 3 are Disabled, id 2 is the Leader,
            // and ids 4 to 9 are Basic. Id 5 alone takes a FriendHero, so
            // GetSquadSlots(SquadSlotType.Basic) returns six slots and
            // GetSquadSlots(SquadHeroType.Hero) returns eight.
            _squadDefinition.Add(new SquadSlotDefinition() {Id = 1, Position = 0, SquadHeroType = SquadHeroType.Hero, SquadSlotType = SquadSlotType.Disabled});
            _squadDefinition.Add(new SquadSlotDefinition() {Id = 2, Position = 1, SquadHeroType = SquadHeroType.Hero, SquadSlotType = SquadSlotType.Leader});
            _squadDefinition.Add(new SquadSlotDefinition() {Id = 3, Position = 2, SquadHeroType = SquadHeroType.Hero, SquadSlotType = SquadSlotType.Disabled});
            _squadDefinition.Add(new SquadSlotDefinition() {Id = 4, Position = 3, SquadHeroType = SquadHeroType.Hero, SquadSlotType = SquadSlotType.Basic});
            _squadDefinition.Add(new SquadSlotDefinition() {Id = 5, Position = 4, SquadHeroType = SquadHeroType.FriendHero, SquadSlotType = SquadSlotType.Basic});
            _squadDefinition.Add(new SquadSlotDefinition() {Id = 6, Position = 5, SquadHeroType = SquadHeroType.Hero, SquadSlotType = SquadSlotType.Basic});
            _squadDefinition.Add(new SquadSlotDefinition() {Id = 7, Position = 6, SquadHeroType = SquadHeroType.Hero, SquadSlotType = SquadSlotType.Basic});
            _squadDefinition.Add(new SquadSlotDefinition() {Id = 8, Position = 7, SquadHeroType = SquadHeroType.Hero, SquadSlotType = SquadSlotType.Basic});
            _squadDefinition.Add(new SquadSlotDefinition() {Id = 9, Position = 8, SquadHeroType = SquadHeroType.Hero, SquadSlotType = SquadSlotType.Basic});

        }

        /// <summary>
        /// Counts the rows of the tower table.
        /// </summary>
        public int GetStageCount()
        {
            return _table.Tower.Count;
        }

        public List<SquadSlotDefinition> GetSquadDefinition()
        {
            return _squadDefinition;
        }

        /// <summary>
        /// Builds a new list, in layout order, on each call.
        /// </summary>
        public List<SquadSlotDefinition> GetSquadSlots(SquadSlotType squadSlotType)
        {
            List<SquadSlotDefinition> slotsByType = new List<SquadSlotDefinition>();

            foreach (SquadSlotDefinition def in _squadDefinition)
            {
                if (def.SquadSlotType == squadSlotType) slotsByType.Add(def);
            }

            return slotsByType;
        }

        public List<SquadSlotDefinition> GetSquadSlots(SquadHeroType squadHeroType)
        {
            List<SquadSlotDefinition> slotsByType = new List<SquadSlotDefinition>();

            foreach (SquadSlotDefinition def in _squadDefinition)
            {
                if (def.SquadHeroType == squadHeroType) slotsByType.Add(def);
            }

            return slotsByType;
        }

        /// <summary>
        /// An unknown id yields a newly constructed SquadSlotDefinition rather than null.
        /// </summary>
        public SquadSlotDefinition GetSquadSlotDefinition(int idDefinition)
        {
            foreach (SquadSlotDefinition def in _squadDefinition)
            {
                if (def.Id == idDefinition) return def;
            }

            return new SquadSlotDefinition();
        }

        /// <summary>
        /// Must run after the table is loaded, since it walks _table.Data.
        /// </summary>
        public void OnStart(GameContext gameContext)
        {
            foreach (TowerDefData def in _table.Data)
            {
                def.OnStart(gameContext);
            }
        }
    }
}
