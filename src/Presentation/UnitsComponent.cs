/*
 * Manages the pooled views of both teams' units for one core loop. On spawn, it acquires a view
 * for each hero of every squad, records it in the hero-to-view map and the squad's UnitViews, and
 * places each squad at an offset spawn point. A later move event runs the current wave's squads to
 * their fight positions and counts arrivals; once the count reaches zero, it fires an all-arrived
 * event after a delay. Removed units leave their squad data at once, but their views wait out a
 * countdown in Tick before returning to the pool. A stage end returns every mapped view and
 * cancels pending work.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DalleMex.FightCore;
using DalleMex.Game;
using DalleMex.CatsApplication;
using DalleMex.Common;
using UnityEngine;
using Debug = System.Diagnostics.Debug;
using Random = UnityEngine.Random;

namespace DalleMex.Presentation {
    public class UnitsComponent : FightComponentBehaviour, ITickable {
        /// <summary>
        /// Owns every view acquired for the stage, keyed by hero data; DisposeUnits and
        /// UpdateVisual walk it.
        /// </summary>
        private readonly Dictionary<IHeroDataReadOnly, UnitView> _heroDataToUnitViewMap = new Dictionary<IHeroDataReadOnly, UnitView>();

        /// <summary>
        /// Index-aligned with _unitsViewsWaitingTimeLeft: entry i of each list belongs to the same
        /// pending removal.
        /// </summary>
        private readonly List<UnitView> _unitViewsWaitingToBeRemoved = new List<UnitView>();
        private readonly List<float> _unitsViewsWaitingTimeLeft = new List<float>();

        /// <summary>
        /// Kept so DisposeUnits can kill the delayed all-arrived call if the stage ends before it
        /// fires.
        /// </summary>
        private Tween _delayedCallOnAllUnitsReachedStartPosition;

        /// <summary>
        /// Reset for each move event, raised once per started run and lowered once per arrival.
        /// </summary>
        private int _unitsRunningToStartPosition;

        private FightTeam LeftFightTeam {
            get { return FightViewDataProvider.LeftFightTeam; }
        }

        private FightTeam RightFightTeam {
            get { return FightViewDataProvider.RightFightTeam; }
        }

        public override void OnGameContextReady() {
            base.OnGameContextReady();
            
            // Registered for the component's whole life, so pending removals keep counting down
            // between fights.
            PresentationContext.AddTickableBehaviour(this);
        }

        protected override void RegisterEvents() {
            base.RegisterEvents();
            
            EventAggregator.Register<SpawnFightUnits>(SpawnFightUnits);
            EventAggregator.Register<StageEndedEvent>(OnStageEnded);
            EventAggregator.Register<MoveUnitsToStartPositionsEvent>(MoveUnitsToStartPositions);
            EventAggregator.Register<RequestUnitInSlotEvent>(OnUnitInSlotRequested);
        }

        protected override void UnregisterEvents() {
            base.UnregisterEvents();

            EventAggregator.Unregister<SpawnFightUnits>(SpawnFightUnits);
            EventAggregator.Unregister<StageEndedEvent>(OnStageEnded);
            EventAggregator.Unregister<MoveUnitsToStartPositionsEvent>(MoveUnitsToStartPositions);
            EventAggregator.Unregister<RequestUnitInSlotEvent>(OnUnitInSlotRequested);
        }

        private void OnUnitInSlotRequested(RequestUnitInSlotEvent evt) {
            if (evt.CoreLoop != CoreLoop) {
                return;
            }
            
            // Defaults to the right team's current-wave squad and switches to the left one when
            // requested. The slot is looked up by SquadPositionIndex, not list position.
            FightSquad squad = RightFightTeam.Squads[FightViewDataProvider.CurrentWaveRight];
            if (evt.IsLeftTeam) {
                squad = LeftFightTeam.Squads[FightViewDataProvider.CurrentWaveLeft];
            }

            UnitView unitView = squad.GetUnitView(evt.SquadSlotIndex);
            IHeroDataReadOnly heroData = squad.GetHeroData(evt.SquadSlotIndex);

            // Only the view is checked, because heroData comes from the same index and is found
            // whenever the view is.
            if (unitView == null) {
                Log.Warning($"Requested unit in slot:{evt.SquadSlotIndex}, isLeftTeam:{evt.IsLeftTeam}, for loop:{evt.CoreLoop} was not found!");
                return;
            }
            
            Unit unit = unitView.Unit;

            EventAggregator.Trigger(new RequestedUnitFoundEvent() {
                CoreLoop = CoreLoop,
                HeroData = heroData,
                Unit = unit,
                UnitView = unitView
            });
        }

        private void SpawnFightUnits(SpawnFightUnits evt) {
            if (evt.CoreLoop != CoreLoop) {
                return;
            }
            LogMethod("UnitsComponent.SpawnFightUnits");
            // Both teams get all their views before any view is placed.
            InstantateTeam(LeftFightTeam, true);
            InstantateTeam(RightFightTeam, false);

            TeleportTeamsToSpawnPositions();
        }

        private void InstantateTeam(FightTeam newTeam, bool isLeft) {
            LogMethod($"UnitsComponent.InstantateTeam isLeft:{isLeft}");
            if (newTeam == null) {
                Log.Error("UnitsComponent.InstantiateTeam is null in: " + CoreLoop + FightViewDataProvider.GetDebugInfo());
                return;
            }
            
            if (newTeam.Squads == null) {
                Log.Error("UnitsComponent.InstantiateTeam has null Squads in: " + CoreLoop + FightViewDataProvider.GetDebugInfo());
                return;
            }
            
            // Every squad of the team is built now, not only the current wave, so later waves
            // already have views.
            foreach (FightSquad squad in newTeam.Squads) {
                foreach (IHeroDataReadOnly heroData in squad.HeroDatas) {
                    var pools = PresentationContext.Pools;
                    // Views are parented to this transform and appended in HeroDatas order, which
                    // keeps UnitViews aligned with the data lists.
                    UnitView unitView = pools.Acquire<UnitView>(transform);

                    squad.UnitViews.Add(unitView);

                    InitUnitView(heroData, unitView, isLeft);
                }
            }
        }

        private void InitUnitView(IHeroDataReadOnly heroData, UnitView unitView, bool isLeft) {
            LogMethod("UnitsComponent.InitUnitView " + heroData);
            // Dictionary.Add throws if the same hero data is spawned twice before DisposeUnits
            // clears the map.
            _heroDataToUnitViewMap.Add(heroData, unitView);

            unitView.Init(heroData, isLeft, FightBaseBehaviour);
            unitView.SetLayer(gameObject.layer);
            // Stays hidden until TeleportSquadToSpawn places it and turns it on.
            unitView.gameObject.SetActive(false);
            EventAggregator.Trigger(new UnitSpawnedEvent() {CoreLoop = CoreLoop, UnitView = unitView});
        }

        private void TeleportTeamsToSpawnPositions() {
            // Each squad's list index is passed as fightIndex, so every wave gets its own offset
            // from GetFightOffset.
            for (var fightUnitSquadIndex = 0; fightUnitSquadIndex < LeftFightTeam.Squads.Count; fightUnitSquadIndex++) {
                FightSquad leftSquad = LeftFightTeam.Squads[fightUnitSquadIndex];
                TeleportSquadToSpawn(leftSquad, fightUnitSquadIndex, true);
            }

            for (var fightUnitSquadIndex = 0; fightUnitSquadIndex < RightFightTeam.Squads.Count; fightUnitSquadIndex++) {
                FightSquad rightSquad = RightFightTeam.Squads[fightUnitSquadIndex];
                TeleportSquadToSpawn(rightSquad, fightUnitSquadIndex, false);
            }
        }

        private void TeleportSquadToSpawn(FightSquad fightSquad, int fightIndex, bool isLeft) {
            
            var lines = DefinitionsModel.FightsOffsetDefModel.GetDefinition(FightViewDataProvider.FightsOffsetId).lines;

            for (int unitIndex = 0; unitIndex < fightSquad.UnitViews.Count; unitIndex++) {
                UnitView unitView = fightSquad.UnitViews[unitIndex];
                UnitData unitData = fightSquad.UnitDatas[unitIndex];

                int line = FightUtils.GetLineForSquadPositionIndex(unitData.SquadPositionIndex, lines);

                int x = FightUtils.GetFightUnitPositionX(isLeft, unitData.SquadPositionIndex);
                // UnitData keeps the base X and line; the offsets added below only move the spawn
                // point, and the run target is later computed from the base position.
                unitData.X = x;
                unitData.Line = line;

                var spawnOffsetPx = Constants.Instance.fight_unit_spawn_offset;
                // The pixel offset is converted to logical units, then negated for the left team,
                // so the two sides are shifted in opposite directions.
                var spawnOffsetLogical = spawnOffsetPx * Constants.Instance.pixel_to_logical;;
                if (isLeft) {
                    spawnOffsetLogical *= -1;
                }

                x += FightBaseBehaviour.GetFightOffset(fightIndex);
                
                // Integer Random.Range excludes the upper bound, so this jitter lies in [-30000,
                // 29999] and is drawn separately for each unit.
                var randomVariokLogi = UnityEngine.Random.Range(-30000, 30000);
                x += randomVariokLogi;

                // Example: base x 100000, fight offset 0, jitter 5000 and a left-team offset of
                // -20000 give a spawn x of 85000.
                var xForSpawnPosition = x + spawnOffsetLogical;
                unitView.transform.localPosition = unitView.GetUnityPosition(xForSpawnPosition, line, false, unitData.SquadPositionIndex);
                unitView.transform.localEulerAngles = Vector3.zero;
                unitView.gameObject.SetActive(true);
            }
        }

        private void MoveUnitsToStartPositions(MoveUnitsToStartPositionsEvent evt) {
            if (evt.CoreLoop != CoreLoop) {
                return;
            }
            
            LogMethod("UnitsComponent.MoveUnitsToStartPositions");
            // The arrival counter restarts for each move event.
            _unitsRunningToStartPosition = 0;

            float leftRunDelay = 0;
            float rightRunDelay = 0;

            // Only non-first waves are delayed, and only on one side. When IsGoingRight is true,
            // the right team waits fight_run_delay while the left runs at once; when it is false,
            // the reverse.
            if (!evt.IsFirstWave) {
                if (evt.IsGoingRight) {
                    rightRunDelay = Constants.Instance.fight_run_delay;
                } else {
                    leftRunDelay = Constants.Instance.fight_run_delay;
                }
            }

            RunToFightStartPosition(LeftFightTeam, evt.CurrentWaveLeft, true, leftRunDelay);
            RunToFightStartPosition(RightFightTeam, evt.CurrentWaveRight, false, rightRunDelay);
        }

        private void RunToFightStartPosition(FightTeam fightTeam, int currentWave, bool isLeft, float delay) {
            // Only the squad at the current wave index runs; other squads' views stay where they
            // were placed.
            for (int unitIndex = 0; unitIndex < fightTeam.Squads[currentWave].UnitViews.Count; unitIndex++) {
                UnitView unitView = fightTeam.Squads[currentWave].UnitViews[unitIndex];
                UnitData unitData = fightTeam.Squads[currentWave].UnitDatas[unitIndex];

                int fightUnitPositionX = FightUtils.GetFightUnitPositionX(isLeft, unitData.SquadPositionIndex);
                
                Vector3 targetUnityPosition = unitView.GetUnityPosition(
                    fightUnitPositionX,
                    unitData.Line,
                    true,
                    unitData.SquadPositionIndex
                );
                // Counted once per unit, so a squad of three sets it to 3, and the third arrival
                // brings it back to 0.
                _unitsRunningToStartPosition++;
                    
                unitView.OnRunToPositionReached.AddOnce(OnUnitReachedSquadPosition);
                unitView.RunToPosition(targetUnityPosition, delay);
            }
        }

        private void OnUnitReachedSquadPosition(UnitView unitView) {
            LogMethod("UnitsComponent.OnUnitReachedSquadPosition " + unitView);
            _unitsRunningToStartPosition--;
            EventAggregator.Trigger(new UnitReachedStartPositionEvent() {CoreLoop = CoreLoop, UnitView = unitView});
            
            // Reaching zero schedules the all-arrived event after fight_wave_start_delay instead
            // of firing it immediately. A negative count means more arrivals than started runs,
            // and it is only logged.
            if (_unitsRunningToStartPosition == 0) {
                _delayedCallOnAllUnitsReachedStartPosition = DelayedCall.To(
                    OnAllUnitsReachedFightStartPosition,
                    Constants.Instance.fight_wave_start_delay);
            }else if (_unitsRunningToStartPosition < 0) {
                Log.Error($"UnitsComponent: _unitsRunningToStartPosition < 0, in: {CoreLoop}");
            }
        }


        private void OnAllUnitsReachedFightStartPosition() {
            LogMethod("UnitsComponent.OnAllUnitsReachedFightStartPosition");
            // Cleared first, so DisposeUnits does not try to kill a call that has already run.
            _delayedCallOnAllUnitsReachedStartPosition = null;
            EventAggregator.Trigger(new AllUnitsReachedStartPositionsEvent() {CoreLoop = CoreLoop});
        }

        private void OnStageEnded(StageEndedEvent evt) {
            if (evt.CoreLoop != CoreLoop) {
                return;
            }
            
            LogMethod("UnitsComponent.OnStageEnded");
            DisposeUnits();
        }

        private void DisposeUnits() {
            LogMethod("UnitsComponent.DisposeUnits");
            
            // Killing the pending call stops the all-arrived event from firing after this stage's
            // units are gone.
            if (_delayedCallOnAllUnitsReachedStartPosition != null) {
                _delayedCallOnAllUnitsReachedStartPosition.Kill();
            }

            _delayedCallOnAllUnitsReachedStartPosition = null;

            // Views still waiting in the removal queue are also in the map, so they return to the
            // pool here. Clearing the queues below stops Tick from returning them a second time.
            foreach (UnitView unitView in _heroDataToUnitViewMap.Values) {
                PresentationContext.Pools.Return(unitView);
            }

            _heroDataToUnitViewMap.Clear();
            _unitViewsWaitingToBeRemoved.Clear();
            _unitsViewsWaitingTimeLeft.Clear();
        }

        /// <summary>
        /// Takes the unit's hero out of its current-wave squad data straight away, while the view
        /// stays mapped and visible until Tick's countdown expires.
        /// </summary>
        public void RemoveUnit(UnitView unitView) {
            LogMethod("UnitsComponent.RemoveUnit " + unitView);

            if (unitView == null) {
                Log.Warning("FightBaseBehaviour.RemoveUnit UnitView is null");
                return;
            }

            if (LeftFightTeam == null || RightFightTeam == null) {
                Log.Warning("FightBaseBehaviour.RemoveUnit LeftFightTeam or RightFightTeam is null");
                return;
            }
            
            if (PresentationContext == null) {
                Log.Warning("FightBaseBehaviour.RemoveUnit PresentationContext is null");
                return;
            }

            if (_heroDataToUnitViewMap == null) {
                Log.Warning("FightBaseBehaviour.RemoveUnit _heroDataToUnitViewMap is null");
                return;
            }

            IHeroDataReadOnly heroData = unitView.GetHeroData();
            // Contains compares references while Remove matches InstId. The left current-wave
            // squad is checked before the right one.
            if (LeftFightTeam.Squads[FightViewDataProvider.CurrentWaveLeft].Contains(heroData)) {
                LeftFightTeam.Squads[FightViewDataProvider.CurrentWaveLeft].Remove(heroData);
            } else if (RightFightTeam.Squads[FightViewDataProvider.CurrentWaveRight].Contains(heroData)) {
                RightFightTeam.Squads[FightViewDataProvider.CurrentWaveRight].Remove(heroData);
            } else {
                Log.Error("UnitsComponent.RemoveUnit faild to find unit: " + unitView + " in any team of current wave");
            }
            // The view is queued even when no squad held it, so it still goes back to the pool
            // after the countdown.
            _unitViewsWaitingToBeRemoved.Add(unitView);
            // Tick subtracts Time.deltaTime from this value, so it lasts about five seconds of
            // game time.
            _unitsViewsWaitingTimeLeft.Add(5);
        }

        public void Tick() {
            var deltaTime = Time.deltaTime;

            // Walks backward, so RemoveAt on the two aligned lists never shifts an entry that has
            // not been visited yet.
            for (int unitsWaitingRemovalIndex = _unitsViewsWaitingTimeLeft.Count - 1; unitsWaitingRemovalIndex >= 0; unitsWaitingRemovalIndex--) {
                _unitsViewsWaitingTimeLeft[unitsWaitingRemovalIndex] -= deltaTime;

                if (_unitsViewsWaitingTimeLeft[unitsWaitingRemovalIndex] <= 0) {
                    _unitsViewsWaitingTimeLeft.RemoveAt(unitsWaitingRemovalIndex);
                    UnitView unitView = _unitViewsWaitingToBeRemoved[unitsWaitingRemovalIndex];
                    _unitViewsWaitingToBeRemoved.RemoveAt(unitsWaitingRemovalIndex);

                    // The map entry is removed before pooling, so DisposeUnits and UpdateVisual no
                    // longer see the returned view.
                    if (_heroDataToUnitViewMap.ContainsKey(unitView.GetHeroData())) {
                        _heroDataToUnitViewMap.Remove(unitView.GetHeroData());
                    }

                    PresentationContext.Pools.Return(unitView);
                }
            }
        }

        /// <summary>
        /// Refreshes every view still in the map, including views waiting out their removal
        /// countdown.
        /// </summary>
        public void UpdateVisual() {
            foreach (UnitView unitView in _heroDataToUnitViewMap.Values) {
                unitView.UpdateVisual();
            }
        }
    }
}
