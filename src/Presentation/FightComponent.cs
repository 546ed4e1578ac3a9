/*
 * Connects presentation events to the logical Fight. A start request builds a FightData from
 * constants, definitions and the current wave squads of both sides, creates the Fight, maps each
 * logical unit to its UnitView, and raises FightStartedEvent. UpdateFight is called from outside
 * each frame; it advances the fight, including any requested extra time, and raises
 * FightEndedEvent once when the fight finishes. Pause, add-time, skill-use and end requests are
 * passed into the running fight. Leaving the fight state disposes the fight and releases its unit
 * views, and ending the stage clears the per-wave history. Each event handler ignores events whose
 * CoreLoop differs from this component's.
 */
using DalleMex.Common;
using DalleMex.FightCore;
using DalleMex.Game;
using System.Collections.Generic;

namespace DalleMex.Presentation
{
    public class FightComponent : FightComponentBehaviour
    {
        /// <summary>
        /// Logical fight in progress; null before the first start request and after DisposeFight,
        /// which is why UpdateFight, GetTimeLeft and the request handlers check it.
        /// </summary>
        private Fight _fight;
        /// <summary>
        /// Set once the fight reports it has finished, so later UpdateFight calls return early and
        /// FightEndedEvent is raised only once per fight; reset when a new fight is built.
        /// </summary>
        private bool _isCurrentFightFinished;
        /// <summary>
        /// Milliseconds collected from add-time requests; they build up until an UpdateFight call
        /// that passes its guards hands them to the fight and sets this back to zero.
        /// </summary>
        private int _timeToAddToFight;

        // contains lists containing all units from given teams for all given waves
        private readonly List<List<IHeroDataReadOnly>> _leftTeams = new List<List<IHeroDataReadOnly>>();
        private readonly List<List<IHeroDataReadOnly>> _rightTeams = new List<List<IHeroDataReadOnly>>();
        /// <summary>
        /// Maps each logical unit to the view that shows it; filled by MapUnitViews and emptied
        /// only in DisposeFight.
        /// </summary>
        private readonly Dictionary<Unit, UnitView> _unitToUnitViewMap = new Dictionary<Unit, UnitView>();

        /// <summary>
        /// Holds one entry per fight started in the current stage, in start order, so index 0 is
        /// the stage's first fight.
        /// </summary>
        public List<List<IHeroDataReadOnly>> LeftTeams {get { return _leftTeams; }}
        public List<List<IHeroDataReadOnly>> RightTeams {get { return _rightTeams; }}

        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            EventAggregator.Register<StartFightRequestedEvent>(OnStartFightRequested);
            EventAggregator.Register<PauseRequestedEvent>(OnPauseRequested);
            EventAggregator.Register<AddTimeRequestedEvent>(OnAddTimeRequested);
            EventAggregator.Register<FightUseSkillRequested>(OnFightUseSkillRequested);
            EventAggregator.Register<FightEndRequestedEvent>(OnFightEndRequested);
            EventAggregator.Register<FightStateExitEvent>(OnFightStateExit);
            EventAggregator.Register<StageEndedEvent>(OnStageEnded);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();

            EventAggregator.Unregister<StartFightRequestedEvent>(OnStartFightRequested);
            EventAggregator.Unregister<PauseRequestedEvent>(OnPauseRequested);
            EventAggregator.Unregister<AddTimeRequestedEvent>(OnAddTimeRequested);
            EventAggregator.Unregister<FightUseSkillRequested>(OnFightUseSkillRequested);
            EventAggregator.Unregister<FightEndRequestedEvent>(OnFightEndRequested);
            EventAggregator.Unregister<FightStateExitEvent>(OnFightStateExit);
            EventAggregator.Unregister<StageEndedEvent>(OnStageEnded);
        }

        /// <summary>
        /// Drops the per-stage history (the FightData list and both team lists), so the next stage
        /// records its fights from index zero again.
        /// </summary>
        private void OnStageEnded(StageEndedEvent evt)
        {
            if (evt.CoreLoop != CoreLoop)
                return;
            LogMethod("FightComponent.OnStageEnded");

            FightViewDataProvider.FightDatas.Clear();
            _leftTeams.Clear();
            _rightTeams.Clear();
        }

        private void OnFightStateExit(FightStateExitEvent evt)
        {
            if (evt.CoreLoop != CoreLoop)
                return;
            LogMethod("FightComponent.OnFightStateExit");
            DisposeFight();
        }

        private void OnStartFightRequested(StartFightRequestedEvent evt)
        {
            if (evt.CoreLoop != CoreLoop)
                return;
            LogMethod("FightComponent.OnStartFightRequested");
            InstantiateLogicalFight();
        }

        /// <summary>
        /// The order of steps matters here: FightData must be complete before the Fight is
        /// constructed, _fight must be set before RegisterFightEvents and MapUnitViews use it, and
        /// FightStartedEvent goes out last so listeners get a fight whose units are already mapped.
        /// </summary>
        private void InstantiateLogicalFight()
        {
            LogMethod("FightComponent.InstantiateLogicalFight");

            _isCurrentFightFinished = false;

            // The offsets definition supplies the lane layout, and FightUtils uses the same
            // offsets id plus the current position index to work out the stage width.
            FightsOffsetDefData offsets =
                DefinitionsModel.FightsOffsetDefModel.GetDefinition(FightViewDataProvider.FightsOffsetId, false);

            // Id joins the scene name, the stage id and the one-based right wave with spaces; for
            // example, scene "Arena", stage "3" and CurrentWaveRight 0 give "Arena 3 1".
            FightData fightData = new FightData
                                  {
                                      GettingHitEnergyGain = Constants.Instance.getting_hit_energy_gain,
                                      StartingEnergy = Constants.Instance.starting_energy,
                                      FightEndLastSkillDelay = Constants.Instance.fight_end_last_skill_delay,
                                      Id = gameObject.scene.name + " " +
                                             FightViewDataProvider.CurrentStageId + " " +
                                             (FightViewDataProvider.CurrentWaveRight + 1),
                                      Seed = FightViewDataProvider.FightSeed,
                                      StageWidth = FightUtils.GetFightWidth(FightViewDataProvider.FightsOffsetId, FightViewDataProvider.CurrentFightPositionIndex),
                                      Lines = offsets.lines
                                  };

            // OnFightIsFinished later reads the last entry of this list as the data of the fight
            // that just ended.
            FightViewDataProvider.FightDatas.Add(fightData);

            foreach (BuffDefData buffDefData in DefinitionsModel.BuffsDefModel.GetDefinitions())
            {
                fightData.BuffDatas.Add(FightUtils.BuffDefToBuffData(buffDefData));
            }

            fightData.ElementBonuses = DefinitionsModel.ElementDefModel.GetElementBonusesString();

            //adding teams
            foreach(UnitData unitData in FightViewDataProvider.LeftFightTeam.Squads[FightViewDataProvider.CurrentWaveLeft].UnitDatas)
            {
                fightData.Team0.Add(unitData);
            }

            foreach (UnitData unitData in FightViewDataProvider.RightFightTeam.Squads[FightViewDataProvider.CurrentWaveRight].UnitDatas)
            {
                fightData.Team1.Add(unitData);
            }

            // Adds a new slot to each history list for this fight and fills it with the hero data
            // of the squads used in the current waves.
            _leftTeams.Add(new List<IHeroDataReadOnly>());
            _rightTeams.Add(new List<IHeroDataReadOnly>());

            foreach (IHeroDataReadOnly hero in FightViewDataProvider.LeftFightTeam.Squads[FightViewDataProvider.CurrentWaveLeft].HeroDatas)
            {
                _leftTeams[_leftTeams.Count - 1].Add(hero);
            }

            foreach (IHeroDataReadOnly hero in FightViewDataProvider.RightFightTeam.Squads[FightViewDataProvider.CurrentWaveRight].HeroDatas)
            {
                _rightTeams[_rightTeams.Count - 1].Add(hero);
            }

            _fight = new Fight(fightData);

            RegisterFightEvents();
            MapUnitViews();
            EventAggregator.Trigger(new FightStartedEvent { CoreLoop = CoreLoop, Fight = _fight });
        }

        /// <summary>
        /// Pairs units with views by index: UnitDatas[i] and UnitViews[i] of the same squad must
        /// describe the same unit, and UnitViews needs at least as many entries as UnitDatas.
        /// Dictionary.Add throws if a unit is already in the map.
        /// </summary>
        private void MapUnitViews()
        {
            LogMethod("FightComponent.MapUnitViews");

            for (int i = 0; i < FightViewDataProvider.LeftFightTeam.Squads[FightViewDataProvider.CurrentWaveLeft].UnitDatas.Count; i++)
            {
                UnitData unitData = FightViewDataProvider.LeftFightTeam.Squads[FightViewDataProvider.CurrentWaveLeft].UnitDatas[i];
                UnitView unitView = FightViewDataProvider.LeftFightTeam.Squads[FightViewDataProvider.CurrentWaveLeft].UnitViews[i];
                Unit unit = _fight.GetUnit(unitData);
                _unitToUnitViewMap.Add(unit, unitView);
                unitView.AssignFightUnit(unit);
            }

            for (int i = 0; i < FightViewDataProvider.RightFightTeam.Squads[FightViewDataProvider.CurrentWaveRight].UnitDatas.Count; i++)
            {
                UnitData unitData = FightViewDataProvider.RightFightTeam.Squads[FightViewDataProvider.CurrentWaveRight].UnitDatas[i];
                UnitView unitView = FightViewDataProvider.RightFightTeam.Squads[FightViewDataProvider.CurrentWaveRight].UnitViews[i];
                Unit unit = _fight.GetUnit(unitData);
                _unitToUnitViewMap.Add(unit, unitView);
                unitView.AssignFightUnit(unit);
            }
        }

        private void RegisterFightEvents()
        {
            LogMethod("FightComponent.RegisterFightEvents");

            // Only forced skill uses are relayed; the handler is removed again in
            // UnregisterFightEvents before the fight reference is dropped.
            _fight.Events.ForcedSkillUsed.Add(OnForcedSkillUsed);
        }

        private void UnregisterFightEvents()
        {
            LogMethod("FightComponent.UnregisterFightEvents");

            _fight.Events.ForcedSkillUsed.Remove(OnForcedSkillUsed);
        }

        /// <summary>
        /// Returns without advancing when there is no fight, the simulation is paused, the fight
        /// has already finished, or the first recorded left team is empty. Pending extra time is
        /// applied before the update step, so it takes effect within the same call.
        /// </summary>
        public void UpdateFight(double deltaTime)
        {
            if (_fight == null)
            {
                return;
            }

            if (FightViewDataProvider.IsFightSimulationPaused)
            {
                return;
            }

            if (_isCurrentFightFinished)
            {
                return;
            }

            if (LeftTeams[0].Count == 0)
            {
                return;
            }
            
            if (_timeToAddToFight > 0)
            {
                _fight.AddTime(_timeToAddToFight);
                _timeToAddToFight = 0;
            }

            _fight.Update(deltaTime);
            
            // Copies the outcome to the provider before FightEndedEvent is raised, so listeners
            // can already read it.
            if (_fight.FightData.IsFinished)
            {
                FightViewDataProvider.CurrentFightLeftSideWon = _fight.FightData.IsWon;
                OnFightIsFinished();
            }
        }

        private void OnFightIsFinished()
        {
            LogMethod("FightComponent.OnFightIsFinished");

            _isCurrentFightFinished = true;
            
            EventAggregator.Trigger(new FightEndedEvent { CoreLoop = CoreLoop, Fight = _fight, FightData = FightViewDataProvider.FightDatas[FightViewDataProvider.FightDatas.Count - 1]  });
        }

        private void OnFightUseSkillRequested(FightUseSkillRequested evt) 
        {
            if (evt.CoreLoop != CoreLoop)
                return;
            LogMethod("FightComponent.OnFightUseSkillRequested");

            if(_fight != null)
            {
                // Arguments pass through unchanged; the fight reports the result through
                // ForcedSkillUsed, which OnForcedSkillUsed turns into FightUseSkillCompleted.
                _fight.ForceSkillUse(evt.IsLeftTeam, evt.Slot, evt.SkillId, evt.TargetIsLeftTeam, evt.TargetSlot);
            }
            else
            {
            Log.Warning("FightBehaviour.OnFightUseSkillRequested but Fight is null (no fight is currently running)");
            }
        }

        private void OnForcedSkillUsed(Unit caster, Skill skill, Unit target)
        {
            LogMethod("FightComponent.OnForcedSkillUsed");
            // Team 0 maps to the left side, and the slots are the units' squad position indexes,
            // so the fields mirror those of FightUseSkillRequested.
            EventAggregator.Trigger(new FightUseSkillCompleted
            {
                CoreLoop = CoreLoop,
                IsLeftTeam = caster.Team == 0,
                SkillId = skill.GetData().Id,
                Slot = caster.Data.SquadPositionIndex,
                TargetIsLeftTeam = target.Team == 0,
                TargetSlot = target.Data.SquadPositionIndex
            });
        }

        public UnitView GetUnitView(Unit unit)
        {
            // Returns null for a unit that was never mapped, and for every unit once DisposeFight
            // has cleared the map.
            return _unitToUnitViewMap.ContainsKey(unit) ? _unitToUnitViewMap[unit] : null;
        }

        private void OnFightEndRequested(FightEndRequestedEvent evt)
        {
            if (evt.CoreLoop != CoreLoop)
                return;
            LogMethod("FightComponent.OnFightEndRequested");

            if (_fight != null)
            {
                // Only passes the request to the fight; FightEndedEvent is raised from
                // UpdateFight, not here.
                _fight.ForceEnd();
            }
            else
            {
                Log.Warning("OnFightEndRequested but fight is null");
            }
        }

        private void OnAddTimeRequested(AddTimeRequestedEvent evt)
        {
            if (evt.CoreLoop != CoreLoop)
                return;
            LogMethod("FightComponent.OnAddTimeRequested");
            // Seconds become whole milliseconds, rounded down: 1.5 s adds 1500 and 0.0004 s adds
            // 0. Repeated requests add up.
            _timeToAddToFight += (int)(evt.Seconds * 1000);
        }

        private void OnPauseRequested(PauseRequestedEvent evt)
        {
            if (evt.CoreLoop != CoreLoop)
                return;
            LogMethod("FightComponent.OnPauseRequested");
            // Kept on the provider, which UpdateFight checks on every call; added time stays
            // pending while the fight is paused.
            FightViewDataProvider.IsFightSimulationPaused = evt.Pause;
        }


        /// <summary>
        /// Returns -1 when there is no fight, otherwise whatever the fight's GetTime reports.
        /// </summary>
        public double GetTimeLeft()
        {
            if (_fight == null)
            {
                return -1;
            }

            return _fight.GetTime();
        }

        /// <summary>
        /// Each view is unassigned before the dead check; dead views are removed from the units
        /// component, while living ones stay. Fight events are unregistered before _fight is set to
        /// null, because UnregisterFightEvents reaches the fight through that field.
        /// </summary>
        private void DisposeFight()
        {
            LogMethod("FightComponent.DisposeFight");

            foreach (UnitView unitView in _unitToUnitViewMap.Values)
            {
                unitView.UnassignFightUnit();
                if (unitView.IsUnitDead)
                {
                    FightBaseBehaviour.UnitsComponent.RemoveUnit(unitView);
                }
            }

            _unitToUnitViewMap.Clear();

            if (_fight != null)
            {
                UnregisterFightEvents();
                _fight = null;
            }
            else
            {
                Log.Error("DisposeFight called when fight is null");
            }
        }
    }
}
