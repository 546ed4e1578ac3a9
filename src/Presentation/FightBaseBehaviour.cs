/*
 * Root of one fight view. OnGameContextReady creates the shared FightViewDataProvider and collects
 * every FightComponentBehaviour under the scene's root objects, inactive ones included. It then
 * hides the camera and canvas, builds the state machine and registers for ticks.
 * AfterGameContextReady passes CoreLoop and this object to each component and starts the state
 * machine, so the provider exists before any component reads it. Two clocks run side by side: Tick
 * advances the state machine with frame time, while FixedUpdate steps the fight simulation with a
 * fixed fight delta, repeated or spaced out according to TimeScale.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using DalleMex.CatsApplication;
using DalleMex.Common;
using DalleMex.FightCore;
using DalleMex.Game;
using Unity.Profiling;
using UnityEngine;
using UnityEngine.Profiling;
using UnityEngine.Rendering;

namespace DalleMex.Presentation
{
    public class FightBaseBehaviour : Behaviour, ITickable
    {
        /// <summary>
        /// Raised to restart the stage; only the view whose CoreLoop matches turns it into a state
        /// machine transition.
        /// </summary>
        public struct StageRestartRequestedEvent : IEvent
        {
            public CoreLoop CoreLoop;
        }

        internal CoreLoop CoreLoop;

        public Camera Camera;
        public Canvas Canvas;
        public Transform UnitBarContainer;

        /// <summary>
        /// A constant vertical offset, set at init by dividing fight_offset_y_global by
        /// unity_to_pixel; for example, 50 divided by 100 gives 0.5.
        /// </summary>
        public float GlobalUnitOffset { get; private set; }

        private bool _isActive = false;
        /// <summary>
        /// A countdown used only while TimeScale is below 1. It starts at zero, so the first slow
        /// step runs on the first FixedUpdate.
        /// </summary>
        private double _timeLeftForUpdate;

        protected FightBehaviourStateMachine StateMachine;
        /// <summary>
        /// The speed chosen through SetSpeed; it is kept while paused so that Unpause can restore
        /// it.
        /// </summary>
        protected float TimeScale { get; private set; }

        public UnitsComponent UnitsComponent;
        public FightComponent FightComponent;
        public FlyingTextComponent FlyingTextComponent;
        public ProjectilesComponent ProjectilesComponent;
        private readonly List<FightComponentBehaviour> _components = new List<FightComponentBehaviour>();
        public FightViewDataProvider FightViewDataProvider;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            
            LogMethod("FightBaseBehaviour.OnGameContextReady");
            
            TimeScale = 1;
            FightViewDataProvider = new FightViewDataProvider();
            var rootGameObjects = gameObject.scene.GetRootGameObjects();
            foreach (var rootGo in rootGameObjects)
            {
                // The true argument includes inactive objects, so components on disabled objects
                // are found too.
                _components.AddRange(rootGo.GetComponentsInChildren<FightComponentBehaviour>(true));
            }

            GlobalUnitOffset = DefinitionsModel.ConstantDefModel.Constants.fight_offset_y_global / Constants.Instance.unity_to_pixel;
            SetViewActive(false);
            StateMachine = new FightBehaviourStateMachine(this);
            PresentationContext.AddTickableBehaviour(this);
        }

        public override void AfterGameContextReady()
        {
            base.AfterGameContextReady();

            foreach (var component in _components)
            {
                component.Init(CoreLoop, this);
            }

            StateMachine.Init();
        }

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            EventAggregator.Register<StageRestartRequestedEvent>(OnStageRestartRequested);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            EventAggregator.Unregister<StageRestartRequestedEvent>(OnStageRestartRequested);
        }

        private void OnStageRestartRequested(StageRestartRequestedEvent evt)
        {
            if (evt.CoreLoop != CoreLoop)
            {
               return; 
            }
            StateMachine.ApplyTransition(FightStateEvent.StageRestartRequested);
        }

        public void ActivateView()
        {
            // The guard skips redundant switches, so SetViewActive and its log run only on a real
            // change.
            if (!_isActive)
            {
                SetViewActive(true);
            }
        }

        public void DeactivateView()
        {
            if (_isActive)
            {
                SetViewActive(false);
            }
        }

        private void SetViewActive(bool active)
        {
            LogMethod($"FightBaseBehaviour.SetViewActive active:{active}");
            
            _isActive = active;
            Camera.enabled = _isActive;
            Canvas.enabled = active;
        }

        public UnitView GetUnitView(Unit unit)
        {
            return FightComponent.GetUnitView(unit);
        }

        public ProjectileView GetProjectileView(Projectile projectile)
        {
            return ProjectilesComponent.GetProjectileView(projectile);
        }

        public int GetCurrentFightOffset()
        {
            return GetFightOffset(FightViewDataProvider.CurrentFightPositionIndex);
        }

        public int GetFightOffset(int fightIndex)
        {
            return FightUtils.GetFightOffset(FightViewDataProvider.FightsOffsetId, fightIndex);
        }

        public virtual void Tick()
        {
            LogMethod("FightBaseBehaviour.Tick");
            
            StateMachine.Update(Time.deltaTime);
        }
        
        private void FixedUpdate()
        {
            // Without an assigned FightComponent there is nothing to simulate.
            if (FightComponent == null)
            {
                return;
            }

            float deltaTime = Constants.Instance.fight_delta_time;
            UpdateFight(deltaTime);
        }

        private void UpdateFight(double deltaTime)
        {
            if (TimeScale >= 1)
            {
                // For a speed of 1 or more, the integer loop runs ceiling(TimeScale) steps per
                // FixedUpdate: a speed of 2 gives two steps, and 1.5 also gives two.
                for (int i = 0; i < TimeScale; i++)
                {
                    FightComponent.UpdateFight(deltaTime);    
                }
            }
            else
            {
                // For slower speeds, one step runs and the next waits deltaTime / TimeScale of
                // fixed time; at 0.5 it waits twice the fight delta.
                _timeLeftForUpdate -= Time.fixedDeltaTime;
                if (_timeLeftForUpdate <= 0)
                {
                    FightComponent.UpdateFight(deltaTime);
                    _timeLeftForUpdate = deltaTime / TimeScale;
                }
            }
        }

        public void SetSpeed(float speed)
        {
            LogMethod($"FightBaseBehaviour.SetSpeed speed{speed}");
            
            // The simulation multiplier and Unity's global time scale change together.
            TimeScale = Time.timeScale = speed;
        }

        public void Pause()
        {
            LogMethod("FightBaseBehaviour.Pause");
            
            // Zeroing Unity's time scale halts FixedUpdate, and with it UpdateFight, while
            // TimeScale keeps the chosen speed.
            Time.timeScale = 0;
            FightViewDataProvider.IsFightSimulationPaused = true;
        }

        public void Unpause()
        {
            LogMethod("FightBaseBehaviour.Unpause");
            
            Time.timeScale = TimeScale;
            FightViewDataProvider.IsFightSimulationPaused = false;
        }
    }
}
