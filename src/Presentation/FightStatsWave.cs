/*
 * One fight's block in the stats popup. SetData first moves all current hero lines back to a queue
 * of unused lines. It then finds the highest damage and healing over both teams and builds one
 * line per unit, Team0 into ContentLeft and Team1 into ContentRight. Lines come from the queue and
 * are cloned from the prototype only when the queue is empty, so repeated SetData calls reuse the
 * same objects.
 */
using System.Collections.Generic;
using DalleMex.FightCore;
using DalleMex.Game;
using TMPro;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class FightStatsWave : Behaviour
    {
        public TextMeshProUGUI Caption;
        public Transform ContentLeft;
        public Transform ContentRight;
    
        private FightStatsHero _fightStatsHeroPrototype;
        private readonly List<FightStatsHero> _leftHeroes = new List<FightStatsHero>();
        private readonly List<FightStatsHero> _rightHeroes = new List<FightStatsHero>();
        /// <summary>
        /// Holds hidden lines waiting for reuse; a line may move between the left and right
        /// containers.
        /// </summary>
        private readonly Queue<FightStatsHero> _unusedHeroes = new Queue<FightStatsHero>();

        public void SetData(FightData fightData, List<IHeroDataReadOnly> leftTeam, List<IHeroDataReadOnly> rightTeam, FightStatsHero fightStatsHeroPrototype)
        {
            Clear();
            
            _fightStatsHeroPrototype = fightStatsHeroPrototype;
            // The maxima start at zero and span both teams, so all heroes' bars share one scale.
            // For example, if the left side's best damage is 800 and the right side's is 1200, the
            // left hero's bar sits at about 0.67.
            double maxDamage = 0;
            double maxHealing = 0;
            foreach (UnitData unitData in fightData.Team0)
            {
                if (unitData.DamageDealt > maxDamage)
                {
                    maxDamage = unitData.DamageDealt;
                }

                if(unitData.HealingDealt > maxHealing)
                {
                    maxHealing = unitData.HealingDealt;
                }
            }
            
            foreach (UnitData unitData in fightData.Team1)
            {
                if (unitData.DamageDealt > maxDamage)
                {
                    maxDamage = unitData.DamageDealt;
                }

                if(unitData.HealingDealt > maxHealing)
                {
                    maxHealing = unitData.HealingDealt;
                }
            }

            for (int i = 0; i < fightData.Team0.Count; i++)
            {
                UnitData unitData = fightData.Team0[i];
                // Hero data is read with the unit's index, so leftTeam must list heroes in Team0
                // order and be at least as long; the same holds for rightTeam and Team1.
                IHeroDataReadOnly heroData = leftTeam[i];
                FightStatsHero fightStatsHero = AddUnitStats(unitData, heroData, ContentLeft, maxDamage, maxHealing);
                _leftHeroes.Add(fightStatsHero);
            }
        
            for (int i = 0; i < fightData.Team1.Count; i++)
            {
                UnitData unitData = fightData.Team1[i];
                IHeroDataReadOnly heroData = rightTeam[i];
                FightStatsHero fightStatsHero = AddUnitStats(unitData, heroData, ContentRight, maxDamage, maxHealing);
                _rightHeroes.Add(fightStatsHero);
            }
        }

        private FightStatsHero AddUnitStats(UnitData unitData, IHeroDataReadOnly heroData, Transform container, double maxDamage, double maxHealing)
        {
            var fightStatsHero = GetFightStatsHero();
            fightStatsHero.transform.SetParent(container);
            fightStatsHero.gameObject.SetActive(true);
            fightStatsHero.SetData(heroData, unitData.DamageDealt, unitData.HealingDealt, maxDamage, maxHealing);

            return fightStatsHero;
        }

        private FightStatsHero GetFightStatsHero()
        {
            // A new clone is queued and then dequeued at once, so both paths leave the method
            // through the queue.
            if (_unusedHeroes.Count == 0)
            {
                // Clones use the prototype from the latest SetData call, which is stored before
                // any line is built.
                FightStatsHero unitBar = Instantiate(_fightStatsHeroPrototype);
                _unusedHeroes.Enqueue(unitBar);
            }

            return _unusedHeroes.Dequeue();
        }

        private void Clear()
        {
            foreach (FightStatsHero fightStatsHero in _leftHeroes)
            {
                RemoveFightStatsHero(fightStatsHero);
            }
            
            foreach (FightStatsHero fightStatsHero in _rightHeroes)
            {
                RemoveFightStatsHero(fightStatsHero);
            }
            
            _leftHeroes.Clear();
            _rightHeroes.Clear();
        }

        private void RemoveFightStatsHero(FightStatsHero fightStatsHero)
        {
            fightStatsHero.gameObject.SetActive(false);
            _unusedHeroes.Enqueue(fightStatsHero);
        }
    }
    
}
