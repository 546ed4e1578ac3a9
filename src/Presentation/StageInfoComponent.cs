/*
 * Drives the stage header and boss-wave alert for one fight, and each handler ignores events whose
 * CoreLoop is not this component's. A stage-info request switches between the normal and boss
 * panels and fills the active one with the stage id and a one-based wave counter. Stage start and
 * wave wins turn on the boss overlay and alarm when the provider reports a boss wave. The overlay
 * is hidden when the game context is ready and again when the stage ends.
 */
using DG.Tweening;
using DalleMex.Game;
using DalleMex.FightCore;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DalleMex.CatsApplication;

namespace DalleMex.Presentation {
    public class StageInfoComponent : FightComponentBehaviour {
        public StagePanelBehaviour NormalPanel;
        public StagePanelBehaviour BossPanel;

        public GameObject BossFullScreenContainer;
        public GameObject BossAlarm;

        public override void OnGameContextReady() {
            base.OnGameContextReady();

            // Boss visuals start off, so they appear only after a boss-wave check turns them on.
            HideBossWave();
        }

        protected override void RegisterEvents() {
            base.RegisterEvents();
            
            EventAggregator.Register<UpdateStageInfoRequestedEvent>(OnStageInfo);
            EventAggregator.Register<WaveWonEvent>(OnWaveWon);
            EventAggregator.Register<StageStartedEvent>(OnStageStarted);
            EventAggregator.Register<StageEndedEvent>(OnStageEnded);
        }

        /// <summary>
        /// Must mirror RegisterEvents handler for handler, so nothing stays subscribed after
        /// unregistering.
        /// </summary>
        protected override void UnregisterEvents() {
            base.UnregisterEvents();
            
            EventAggregator.Unregister<UpdateStageInfoRequestedEvent>(OnStageInfo);
            EventAggregator.Unregister<WaveWonEvent>(OnWaveWon);
            EventAggregator.Unregister<StageStartedEvent>(OnStageStarted);
            EventAggregator.Unregister<StageEndedEvent>(OnStageEnded);
        }

        private void OnStageInfo(UpdateStageInfoRequestedEvent evt) {
            if (evt.CoreLoop != CoreLoop) {
                return;
            }
            
            FightViewDataProvider fightViewDataProvider = FightBaseBehaviour.FightViewDataProvider;

            // Exactly one panel is active at a time. The counter adds one to the zero-based
            // CurrentWaveRight, so wave index 0 of 3 displays as 1 of 3; only right-side wave
            // numbers are shown.
            if (fightViewDataProvider.IsBossStage) {
                NormalPanel.gameObject.SetActive(false);
                BossPanel.gameObject.SetActive(true);
                
                BossPanel.SetStage(fightViewDataProvider.CurrentStageId);
                BossPanel.WavesBarBehaviour.SetWave(fightViewDataProvider.CurrentWaveRight + 1, fightViewDataProvider.TotalWavesRight);
            } else {
                BossPanel.gameObject.SetActive(false);
                NormalPanel.gameObject.SetActive(true);
                
                NormalPanel.SetStage(fightViewDataProvider.CurrentStageId);
                NormalPanel.WavesBarBehaviour.SetWave(fightViewDataProvider.CurrentWaveRight + 1, fightViewDataProvider.TotalWavesRight);
            }
        }

        private void OnWaveWon(WaveWonEvent evt) {
            if (evt.CoreLoop != CoreLoop) {
                return;
            }
            
            // The Wave < TotalWavesRight check stops the alert after the last wave is won. With
            // TotalWavesRight 3, a WaveWonEvent carrying Wave 3 never shows it.
            if (evt.Wave < FightViewDataProvider.TotalWavesRight && FightViewDataProvider.IsBossWave) {
                OnBossWave();
            }
        }
        
        private void OnStageStarted(StageStartedEvent evt) {
            if (evt.CoreLoop != CoreLoop) {
                return;
            }
            
            // Covers a stage whose first wave is already a boss wave, since no wave-won event
            // comes before it.
            if (FightViewDataProvider.IsBossWave) {
                OnBossWave();
            }
        }

        /// <summary>
        /// Only turns the alert on; nothing in this component hides it again until the stage ends.
        /// </summary>
        private void OnBossWave() {
            BossFullScreenContainer.SetActive(true);
            BossAlarm.SetActive(true);
        }
        
        private void OnStageEnded(StageEndedEvent evt) {
            if (evt.CoreLoop != CoreLoop) {
                return;
            }
            
            HideBossWave();
        }

        private void HideBossWave() {
            BossFullScreenContainer.SetActive(false);
            BossAlarm.SetActive(false);
        }
    }
}
