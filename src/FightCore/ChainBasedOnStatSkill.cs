/*
 * Sends a heal or damage hop along a chain of units, its size taken from the owning unit's chosen
 * stat. A ChainComponent picks each next unit and raises UnitHit per unit and Finished at the end.
 * This class records each hit, applies the value with a falloff that shrinks every hop, sums the
 * results, and reports the summed result once when the chain ends. Execute resets that per-cast
 * state before each chain, and AddToUnit must run first so the component is set up and its events
 * are wired.
 */
using System.Collections.Generic;

namespace DalleMex.FightCore {
    public class ChainBasedOnStatSkill : SpecialSkill {
        private ChainBasedOnStatSkillData _data;
        private double _jumpCoef;
        private Targeting _jumpTargeting;
        private StatName _statName;
        /// <summary>
        /// Units reached in the current cast; its count becomes the target count of the cumulative
        /// report.
        /// </summary>
        private readonly List<Unit> _hitLine = new List<Unit>();
        private readonly ChainComponent _chainComponent = new ChainComponent();
        private DamageResult _totalDamageResult;
        private HealingResult _totalHealingResult;

        public override void SetData(SkillData data) {
            base.SetData(data);
            _data = data as ChainBasedOnStatSkillData;
            if (_data == null) {
                throw new System.Exception("ChainBasedOnStatSkill.SetData wrong data: " + data);
            }
            _statName = FightUtils.ToEnum<StatName>(_data.StatForValue);
            _jumpTargeting = FightUtils.ToEnum<Targeting>(_data.JumpTargeting);
        }

        public override void AddToUnit(Unit unit) {
            base.AddToUnit(unit);
            _chainComponent.Init(Fight, _data.NumberOfJumps, _data.CanHitSameAgain, _data.PreferringNonHitTarget, _jumpTargeting, _data.IgnoreFirst);
            _chainComponent.UnitHit += ChainComponentOnUnitHit;
            _chainComponent.Finished += ChainComponentOnFinished;
        }

        private void ChainComponentOnFinished(object sender, System.EventArgs e) {
            FinishedJumping();
        }

        private void ChainComponentOnUnitHit(object sender, ChainComponent.UnitHitEventArgs e) {
            TargetHit(e.Unit);
        }

        protected override void Execute(Unit target) {
            base.Execute(target);
            _hitLine.Clear();
            _totalDamageResult = new DamageResult();
            _totalHealingResult = new HealingResult();
            // Restores the falloff to its configured start, since TargetHit changes it on each
            // hop.
            _jumpCoef = _data.JumpCoef;
            _chainComponent.Chain(target);
        }

        protected virtual void TargetHit(Unit target) {
            // The unit is recorded before the result is checked, so dodged, missed or already dead
            // targets still count in _hitLine.
            _hitLine.Add(target);
            double unitValue = Unit.GetTotalStatValue(_statName);
            double totalValue = _data.ValueCoef * unitValue * _jumpCoef;
            // The coefficient is squared after each hop. With JumpCoef 0.5, ValueCoef 2 and a stat
            // of 100, hops deal 100, 50 and 12.5 as the factor goes 0.5, 0.25, 0.0625.
            _jumpCoef *= _jumpCoef;

            if (_data.Heal) {
                HealingResult result = target.Heal(null, this, totalValue);
                if (result.IsTargetAlreadyDead) {
                    return;
                }
                OnHealingDealt(result);
                _totalHealingResult = _totalHealingResult.Merge(result);
            } else {
                DamageResult result = target.Damage(null, this, totalValue, DamageParameters.GetDefault());
                if (result.IsDodge || result.IsMiss || result.IsTargetAlreadyDead) {
                    return;
                }
                OnDamageDealt(result);
                _totalDamageResult = _totalDamageResult.Merge(result);
            }
        }

        private void FinishedJumping() {
            if (_data.Heal) {
                // No report is sent for a chain that reached no unit.
                if (_hitLine.Count > 0) {
                    OnHealingDealtCumulative(_totalHealingResult, _hitLine.Count);
                }
            } else {
                if (_hitLine.Count > 0) {
                    OnDamageDealtCumulative(_totalDamageResult, _hitLine.Count);
                }
            }
        }
    }

    public class ChainBasedOnStatSkillData : SpecialSkillData {
        public bool CanHitSameAgain;
        public int NumberOfJumps;
        public bool Heal;
        public string StatForValue;
        public float ValueCoef;
        public float JumpCoef;
        public bool IgnoreFirst;
        public string JumpTargeting;
        public bool PreferringNonHitTarget;
    }
}
