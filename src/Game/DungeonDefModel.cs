/*
 * Holds dungeon stage rows, which extend enemy definitions with an icon, a prefab id and the id of
 * the dungeon they belong to, together with a fixed nine-slot squad layout for dungeon fights. The
 * layout is built once in the constructor and is either returned whole or filtered by slot type,
 * hero type or slot Id. GetDefinitionForDungeon selects the loaded rows of one dungeon by
 * dungeon_id, and OnStart forwards the game context to each row.
 */
using System;
using System.Collections.Generic;

using DalleMex.CatsApplication;
using DalleMex.FightCore;
using SQLite4Unity3d;

namespace DalleMex.Game
{
    [Serializable]
    [TableAttribute("Dungeon")]
    public class DungeonDefData : EnemyDefData
    {
        public string icon = null;
        public string prefab_id = null;
        /// <summary>
        /// Groups stages: GetDefinitionForDungeon returns every row whose dungeon_id equals the
        /// requested id, in loaded order.
        /// </summary>
        public int dungeon_id = 0;
    }

    [Serializable]
    public class DungeonsDefData : DefData<DungeonDefData>
    {
        public List<DungeonDefData> Dungeon;

        public List<DungeonDefData> Data
        {
            get { return Dungeon; }
            set { Dungeon = value; }
        }
    }

    public class DungeonDefModel : DefModel<DungeonsDefData, DungeonDefData>
    {
        /// <summary>
        /// Fixed layout in which Id runs from 1 to 9 and Position from 0 to 8, so each Position is
        /// its Id minus one.
        /// </summary>
        private readonly List<SquadSlotDefinition> _squadDefinition;

        public DungeonDefModel()
        {
            _squadDefinition = new List<SquadSlotDefinition>();

            // Position 1 is the only Leader slot, positions 0 and 2 are Disabled, position 4 is
            // the only FriendHero slot, and the rest are Basic Hero slots.
            _squadDefinition.Add(new SquadSlotDefinition { Id = 1, Position = 0, SquadHeroType = SquadHeroType.Hero, SquadSlotType = SquadSlotType.Disabled });
            _squadDefinition.Add(new SquadSlotDefinition { Id = 2, Position = 1, SquadHeroType = SquadHeroType.Hero, SquadSlotType = SquadSlotType.Leader });
            _squadDefinition.Add(new SquadSlotDefinition { Id = 3, Position = 2, SquadHeroType = SquadHeroType.Hero, SquadSlotType = SquadSlotType.Disabled });
            _squadDefinition.Add(new SquadSlotDefinition { Id = 4, Position = 3, SquadHeroType = SquadHeroType.Hero, SquadSlotType = SquadSlotType.Basic });
            _squadDefinition.Add(new SquadSlotDefinition { Id = 5, Position = 4, SquadHeroType = SquadHeroType.FriendHero, SquadSlotType = SquadSlotType.Basic });
            _squadDefinition.Add(new SquadSlotDefinition { Id = 6, Position = 5, SquadHeroType = SquadHeroType.Hero, SquadSlotType = SquadSlotType.Basic });
            _squadDefinition.Add(new SquadSlotDefinition { Id = 7, Position = 6, SquadHeroType = SquadHeroType.Hero, SquadSlotType = SquadSlotType.Basic });
            _squadDefinition.Add(new SquadSlotDefinition { Id = 8, Position = 7, SquadHeroType = SquadHeroType.Hero, SquadSlotType = SquadSlotType.Basic });
            _squadDefinition.Add(new SquadSlotDefinition { Id = 9, Position = 8, SquadHeroType = SquadHeroType.Hero, SquadSlotType = SquadSlotType.Basic });
        }
        public int GetStageCount()
        {
            // Counts the dungeon rows of every dungeon together, not the stages of a single
            // dungeon_id.
            return _table.Dungeon.Count;
        }

        public List<SquadSlotDefinition> GetSquadDefinition()
        {
            // Returns the stored list itself, so a caller that changes the list changes the layout
            // seen by every later call.
            return _squadDefinition;
        }

        /// <summary>
        /// Builds a new list in layout order; for example, Basic gives six slots with Ids 4 to 9,
        /// Disabled gives Ids 1 and 3, and Leader gives only Id 2.
        /// </summary>
        public List<SquadSlotDefinition> GetSquadSlots(SquadSlotType squadSlotType)
        {
            List<SquadSlotDefinition> result = new List<SquadSlotDefinition>();
            foreach (SquadSlotDefinition squadSlotDefinition in _squadDefinition)
            {
                if (squadSlotDefinition.SquadSlotType == squadSlotType)
                {
                    result.Add(squadSlotDefinition);
                }
            }

            return result;
        }

        /// <summary>
        /// FriendHero gives only the slot with Id 5, and Hero gives the other eight slots.
        /// </summary>
        public List<SquadSlotDefinition> GetSquadSlots(SquadHeroType squadHeroType)
        {
            List<SquadSlotDefinition> result = new List<SquadSlotDefinition>();
            foreach (SquadSlotDefinition squadSlotDefinition in _squadDefinition)
            {
                if (squadSlotDefinition.SquadHeroType == squadHeroType)
                {
                    result.Add(squadSlotDefinition);
                }
            }

            return result;
        }

        /// <summary>
        /// An Id outside 1 to 9 returns a newly constructed SquadSlotDefinition rather than null,
        /// so a miss cannot be detected by a null check.
        /// </summary>
        public SquadSlotDefinition GetSquadSlotDefinition(int idDefinition)
        {
            foreach (SquadSlotDefinition squadSlotDefinition in _squadDefinition)
            {
                if (squadSlotDefinition.Id == idDefinition)
                {
                    return squadSlotDefinition;
                }
            }

            return new SquadSlotDefinition();
        }

        public void OnStart(GameContext gameContext)
        {
            // Iterates _table.Data, which is the same Dungeon list that GetStageCount counts.
            foreach (DungeonDefData defData in _table.Data)
            {
                defData.OnStart(gameContext);
            }
        }

        public List<DungeonDefData> GetDefinitionForDungeon(int dungeonId)
        {
            List<DungeonDefData> result = new List<DungeonDefData>();
            List<DungeonDefData> dungeonDefDatas = GetDefinitions();
            foreach (DungeonDefData dungeonDefData in dungeonDefDatas)
            {
                if (dungeonDefData.dungeon_id == dungeonId)
                {
                    result.Add(dungeonDefData);
                }
            }
            return result;
        }
    }
}
