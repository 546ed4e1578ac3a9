/*
 * Shows health bars for the boss enemies of the current fight. When this view's fight starts, it
 * scans the squad of the right team's current wave for heroes whose definition carries the "Boss"
 * tag. Each boss is bound to the next slider in BossHpSliders, and the sliders left over are
 * hidden. At stage end all sliders are hidden.
 */
using System;
using System.Collections.Generic;
using DalleMex.Common;
using DalleMex.Game;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    public class BossHpBarComponent : FightComponentBehaviour
    {
        public List<BossHpSlider> BossHpSliders;
        /// <summary>
        /// Counts the sliders handed out in the current wave; it is reset to zero on each scan.
        /// </summary>
        private int _nextBossHpSliderIndex = 0;
        
        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
        }

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            EventAggregator.Register<FightStartedEvent>(OnFightStarted);
            EventAggregator.Register<StageEndedEvent>(OnStageEnded);
        }
        
        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            EventAggregator.Unregister<FightStartedEvent>(OnFightStarted);
            EventAggregator.Unregister<StageEndedEvent>(OnStageEnded);
        }

        private void OnFightStarted(FightStartedEvent evt)
        {
            if (evt.CoreLoop != CoreLoop)
            {
                return;
            }
            CheckIfEnemyTeamContainsBoss();
        }

        private void CheckIfEnemyTeamContainsBoss()
        {
            _nextBossHpSliderIndex = 0;
            // HeroDatas and UnitViews are read with the same index, so both must list the squad's
            // members in the same order.
            var fightSquad = FightViewDataProvider.RightFightTeam.Squads[FightViewDataProvider.CurrentWaveRight];
            for (int i = 0; i < fightSquad.HeroDatas.Count; i++)
            {
                
                IHeroDataReadOnly heroData = fightSquad.HeroDatas[i];
                if (heroData.GetDefinition().Tags.Contains("Boss"))
                {
                    // Bosses take sliders in list order, so the list needs at least as many
                    // sliders as the wave has bosses. For example, bosses at squad positions 1 and
                    // 3 get sliders 0 and 1, and the loop below hides slider 2 onward.
                    var bossHpSlider = BossHpSliders[_nextBossHpSliderIndex++];
                    ActivateBossWave(bossHpSlider, fightSquad.UnitViews[i]);
                }
            }
            
            for (int i = _nextBossHpSliderIndex; i < BossHpSliders.Count; i++)
            {
                BossHpSliders[i].gameObject.SetActive(false);
            }
        }

        private void ActivateBossWave(BossHpSlider bossHpSlider, UnitView bossUnitView)
        {
            // The loop is set before SetUnit so that damage events from the slider carry this
            // view's CoreLoop.
            bossHpSlider.SetCoreLoop(CoreLoop);
            bossHpSlider.gameObject.SetActive(true);
            bossHpSlider.SetUnit(bossUnitView);
        }

        private void OnStageEnded(StageEndedEvent evt)
        {
            foreach (var bossHpSlider in BossHpSliders)
            {
                bossHpSlider.gameObject.SetActive(false);
            }
        }
    }
}
