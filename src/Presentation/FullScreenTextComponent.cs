/*
 * Shows full-screen banners for stage start, next wave, boss start, victory and defeat. Once the
 * game context is ready, each assigned animator prefab is instantiated once as a child and hidden.
 * Stage and wave events then pick a banner, set its text from the UI text definitions, and restart
 * its animation and particles. Prefabs left unassigned leave their instance null, and SetText and
 * Activate skip null instances.
 */
using DG.Tweening;
using DalleMex.Common;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class FullScreenTextComponent : FightComponentBehaviour
    {
        public Animator StageStartPrefab;
        public Animator NextWavePrefab;
        public Animator BossStartPrefab;
        public Animator VictoryPrefab;
        public Animator DefeatPrefab;

        /// <summary>
        /// Instances created from the prefabs above; any of them can stay null.
        /// </summary>
        private Animator _stageStart;
        private Animator _nextWave;
        private Animator _bossStart;
        private Animator _victory;
        private Animator _defeat;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();

            CreateInstances();
            HideAll();
        }

        private void CreateInstances()
        {
            if (StageStartPrefab != null)
            {
                _stageStart = Instantiate(StageStartPrefab, transform);
            }

            if (NextWavePrefab != null)
            {
                _nextWave = Instantiate(NextWavePrefab, transform);
            }

            if (BossStartPrefab != null)
            {
                _bossStart = Instantiate(BossStartPrefab, transform);
            }

            if (VictoryPrefab != null)
            {
                _victory = Instantiate(VictoryPrefab, transform);
            }

            if (DefeatPrefab != null)
            {
                _defeat = Instantiate(DefeatPrefab, transform);
            }
        }

        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            EventAggregator.Register<StageEndedEvent>(OnStageEnded);
            EventAggregator.Register<WaveWonEvent>(OnWaveWon);
            EventAggregator.Register<StageStartedEvent>(OnStageStarted);
            EventAggregator.Register<WaveLostEvent>(OnWaveLost);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();

            EventAggregator.Unregister<StageEndedEvent>(OnStageEnded);
            EventAggregator.Unregister<WaveWonEvent>(OnWaveWon);
            EventAggregator.Unregister<StageStartedEvent>(OnStageStarted);
            EventAggregator.Unregister<WaveLostEvent>(OnWaveLost);
        }

        private void OnStageEnded(StageEndedEvent evt)
        {
        }

        /// <summary>
        /// Activate never hides the other instances; this is the only place in this class that
        /// deactivates them.
        /// </summary>
        private void HideAll()
        {
            _stageStart?.gameObject.SetActive(false);
            _nextWave?.gameObject.SetActive(false);
            _bossStart?.gameObject.SetActive(false);
            _victory?.gameObject.SetActive(false);
            _defeat?.gameObject.SetActive(false);
        }

        private void OnWaveWon(WaveWonEvent evt)
        {
            if (evt.CoreLoop != CoreLoop)
                return;

            // Cleared waves at or beyond the total right-side wave count mean victory. For
            // example, with TotalWavesRight 3, wave 3 shows victory, and wave 2 shows the boss
            // banner or the next-wave banner depending on IsBossWave.
            if (evt.Wave >= FightViewDataProvider.TotalWavesRight)
            {
                string text = DefinitionsModel.UITextsDefModel.GetDefinition("CampaignFullScreenVictory").text;
                SetText(text, _victory);
                Activate(_victory);
            }
            else if (FightViewDataProvider.IsBossWave)
            {
                string text = DefinitionsModel.UITextsDefModel.GetDefinition("CampaignFullScreenBossStart").text;
                SetText(text, _bossStart);
                Activate(_bossStart);
            }
            else
            {
                string text = DefinitionsModel.UITextsDefModel.GetDefinition("CampaignFullScreenNextWave").text;
                SetText(text, _nextWave);
                Activate(_nextWave);
            }
        }
        
        private void OnStageStarted(StageStartedEvent evt)
        {
            if (evt.CoreLoop != CoreLoop)
                return;

            if (FightViewDataProvider.IsBossWave)
            {
                string text = DefinitionsModel.UITextsDefModel.GetDefinition("CampaignFullScreenBossStart").text;
                SetText(text, _bossStart);
                Activate(_bossStart);
            }
            else
            {
                string stageId = FightViewDataProvider.CurrentStageId;
                if (_stageStart != null)
                {
                    // The stage id is appended directly, with no separator added here; the text
                    // lookup happens only when the stage-start instance exists.
                    string text = DefinitionsModel.UITextsDefModel.GetDefinition("CampaignFullScreenStageStart").text + stageId;
                    SetText(text, _stageStart);
                    Activate(_stageStart);
                }
            }
        }

        private void OnWaveLost(WaveLostEvent evt)
        {
            if (evt.CoreLoop != CoreLoop)
                return;

            string text = DefinitionsModel.UITextsDefModel.GetDefinition("CampaignFullScreenDefeat").text;
            SetText(text, _defeat);
            Activate(_defeat);
        }

        /// <summary>
        /// The Restart trigger replays the animation. Each particle system, including those on
        /// inactive children, is rewound to time 0 through Simulate with restart set and then
        /// played, so it starts fresh every time.
        /// </summary>
        private void Activate(Animator animator)
        {
            if (animator != null)
            {
                animator.gameObject.SetActive(true);
                animator.SetTrigger("Restart");

                List<ParticleSystem> particleSystems = new List<ParticleSystem>(animator.GetComponentsInChildren<ParticleSystem>(true));
                foreach (ParticleSystem ps in particleSystems)
                {
                    ps.time = 0f;
                    ps.Simulate(0f, true, true);
                    ps.Play();
                }
            }
        }

        private static void SetText(string text, Animator animator)
        {
            if (animator != null)
            {
                // Looks for TextMeshPro only on the animator's own object, not its children; if it
                // is missing, the text is left unchanged.
                TextMeshPro textMeshPro = animator.GetComponent<TextMeshPro>();
                if (textMeshPro != null)
                {
                    textMeshPro.text = text;
                }
            }
        }

        private void BumpCamera()
        {
            // Requests a camera zoom to 5.8 over 0.2 s with InSine easing, run twice in Yoyo mode
            // so the zoom goes out and back, with no delay and no completion signal.
            EventAggregator.Trigger(new CameraZoomRequestedEvent
            {
                CoreLoop = CoreLoop,
                Duration = 0.2f,
                Ease = Ease.InSine,
                SignalOnCompleted = null,
                Zoom = 5.8f,
                Delay = 0,
                Loops = 2,
                LoopType = LoopType.Yoyo
            });
        }
    }
}
