/*
 * A popup listing damage and healing per hero for every fight of a run. FightStatsProperties
 * carries three parallel lists indexed by fight: fight results, left team heroes and right team
 * heroes. On activation, one FightStatsWave row is filled per fight. Rows from earlier openings
 * are reused, missing ones are created from the prototype under ScrollContent, and any extra rows
 * are hidden.
 */
using System.Collections.Generic;
using DalleMex.FightCore;
using DalleMex.Game;
using TMPro;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class FightStatsBehaviour : PopupBehaviour<FightStatsBehaviour.FightStatsProperties>
    {
        public class FightStatsProperties : PopupProperties
        {
            public List<FightData> FightsData;
            public List<List<IHeroDataReadOnly>> LeftTeams;
            public List<List<IHeroDataReadOnly>> RightTeams;
        }
        
        public Transform ScrollContent;

        [Header("Header Left")]
        public PlayerIcon LeftPlayerIcon;
        public TextMeshProUGUI LeftPlayerName;
        public TextMeshProUGUI LeftGuildName;
        
        [Header("Header Right")]
        public PlayerIcon RightPlayerIcon;
        public TextMeshProUGUI RightPlayerName;
        public TextMeshProUGUI RightGuildName;
        
        [Header("Prototypes")]
        public FightStatsHero FightStatsHeroPrototype;
        public FightStatsWave FightStatsWavePrototype;

        private readonly List<FightStatsWave> _waves = new List<FightStatsWave>();

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            PopupId = Popup.FightStats;
        }

        protected override void OnActivateStarted(FightStatsProperties properties)
        {
            base.OnActivateStarted(properties);
            SetData(_openProperties.FightsData, _openProperties.LeftTeams, _openProperties.RightTeams);
        }

        private void SetData(List<FightData> fights, List<List<IHeroDataReadOnly>> leftTeams, List<List<IHeroDataReadOnly>> rightTeams)
        {
            // leftTeams and rightTeams must each hold at least fights.Count entries.
            for (int currentFightPositionIndex = 0; currentFightPositionIndex < fights.Count; currentFightPositionIndex++)
            {
                FightStatsWave fightStatsWave = GetFightStatsWave(currentFightPositionIndex);
                fightStatsWave.gameObject.SetActive(true);
                fightStatsWave.SetData(fights[currentFightPositionIndex], leftTeams[currentFightPositionIndex], rightTeams[currentFightPositionIndex], FightStatsHeroPrototype);
            }
            
            // For example, if rows 0 to 2 exist from a previous opening and two fights arrive,
            // rows 0 and 1 are refilled and row 2 is hidden.
            for (int i = fights.Count; i < _waves.Count; i++)
            {
                _waves[i].gameObject.SetActive(false);
            }
        }

        private FightStatsWave GetFightStatsWave(int id)
        {
            // Ids are requested in order from 0, so a missing id always equals the count and one
            // new row fills it.
            if (id >= _waves.Count)
            {
                var fightStatsWave = Instantiate(FightStatsWavePrototype);
                // Passing false keeps the prototype's local layout under the scroll content.
                fightStatsWave.transform.SetParent(ScrollContent, false);
                _waves.Add(fightStatsWave);
            }
            
            return _waves[id];
        }
    }
}
