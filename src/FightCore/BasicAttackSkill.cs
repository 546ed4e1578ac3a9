/*
 * Runs a unit's timed basic attack. Update advances three timers in order. The first is a cooldown
 * that sets IsReady once it reaches the AtkSpeed stat. The second is an action delay whose expiry
 * launches a projectile at the stored target. The third is a finish delay whose expiry sets
 * IsFinished. Use starts an attack by storing the target, starting the action delay and resetting
 * the cooldown, and registers a predicted damage amount with the target's incoming-damage manager;
 * projectile callbacks then apply the real damage and report back to that manager.
 */
using System;
using DalleMex.Game;

namespace DalleMex.FightCore {
    public class BasicAttackSkill : Skill, IBasicAttackSkill, ISkill {
        public bool IsReady { get; private set; }
        public bool IsFinished { get; private set; }
        public Targeting Targeting { get; private set; }
        public Target Target { get; private set; }
        
        private BasicAttackSkillData _data;
        /// <summary>
        /// Target chosen by the latest Use; it is read when the action delay expires, not when Use
        /// runs.
        /// </summary>
        private Unit _targetUnit;
        private ProjectileData _projectileData;

        public override void SetData(SkillData data) {
            base.SetData(data);
            _data = data as BasicAttackSkillData;
            if (_data == null) {
                throw new Exception("BasicAttackSkill.SetData wrong data: " + data);
            }

            Targeting = FightUtils.ToEnum<Targeting>(_data.Targeting);
            Target = FightUtils.ToEnum<Target>(_data.Target);
        }

        public override void AddToUnit(Unit unit) {
            base.AddToUnit(unit);
            _projectileData = new ProjectileData {
                MoveSpeed = unit.Data.BasicAttackProjectileSpeed
            };

            // IsFinished starts true and IsReady false, and the cooldown is pre-filled by a factor
            // of AtkSpeed: with AtkSpeed 1000 and start_basic_attack 0.4 it starts at 400, so 600
            // more of deltaTime must pass before the first attack is ready.
            IsFinished = true;
            Stats.Cooldown = Unit.GetTotalStatValue(StatName.AtkSpeed) * Constants.Instance.start_basic_attack;
        }
        public override void Update(double deltaTime) {
            base.Update(deltaTime);
            // Order matters: an action that expires in this step calls Execute, which sets
            // FinishTime, and UpdateFinishTime then subtracts this same deltaTime from it.
            UpdateCooldown(deltaTime);
            UpdateActionTime(deltaTime);
            UpdateFinishTime(deltaTime);
        }

        private void UpdateCooldown(double deltaTime) {
            if (!IsReady) {
                Stats.Cooldown += deltaTime;
                double atkSpeed = Unit.GetTotalStatValue(StatName.AtkSpeed);
                // AtkSpeed works as the wait between attacks, so a larger value means a slower
                // attack.
                if (Stats.Cooldown >= atkSpeed) {
                    IsReady = true;
                }
            }
        }
        public void ResetCooldown() {
            IsReady = false;
            Stats.Cooldown = 0;
        }

        private void UpdateActionTime(double deltaTime) {
            double actionTime = Stats.ActionTime;
            // Only a positive timer counts down, so Execute fires once, on the step that crosses
            // zero; with ActionTime 300 and steps of 100 that is the third Update.
            if (actionTime > 0) {
                actionTime -= deltaTime;
                Stats.ActionTime = actionTime;
                if (actionTime <= 0) {
                    Execute(_targetUnit);
                }
            }
        }
        private void UpdateFinishTime(double deltaTime) {
            double finishTime = Stats.FinishTime;
            if (finishTime > 0) {
                finishTime -= deltaTime;
                Stats.FinishTime = finishTime;
                if (finishTime <= 0) {
                    Finish();
                }
            }
        }

        protected virtual void Execute(Unit target) {
            // The projectile aims at the target stored by Use, and the finish delay starts only
            // here, after the action delay.
            Projectile projectile = ReleaseProjectile(_targetUnit, _projectileData);
            projectile.OnHit.AddOnce(OnProjectileHitTarget);
            projectile.OnEnd.AddOnce(OnProjectileEnded);
            Stats.FinishTime = _data.FinishTime;
        }
        private void Finish() {
            IsFinished = true;
        }

        private void OnProjectileEnded(Projectile projectile) {
            projectile.TargetUnit.IncomingDamageManager.OnDamageDealt(Unit);
        }
        private void OnProjectileHitTarget(Projectile projectile, Unit unit) {
            DamageResult damageResult = unit.Damage(projectile, this, GetDamage(), DamageParameters.GetDefault());
            // A dodge, miss or already-dead target skips both the report to the incoming-damage
            // manager and the damage events; OnProjectileEnded is then the remaining path that
            // reports to that manager.
            if (damageResult.IsDodge || damageResult.IsMiss || damageResult.IsTargetAlreadyDead) {
                return;
            }
            
            unit.IncomingDamageManager.OnDamageDealt(Unit);
            OnDamageDealt(damageResult);
            OnDamageDealtCumulative(damageResult, 1);
        }
        
        public override void Use(Unit target) {
            base.Use(target);
            // A still-pending earlier action is fired first, at its own target, so a new Use never
            // drops a queued attack.
            if (Stats.ActionTime > 0) {
                Execute(_targetUnit);
            }
            _targetUnit = target;
            IsFinished = false;
            Stats.ActionTime = _data.ActionTime;
            ResetCooldown();

            // A test-only, non-crit damage run against the target gives a predicted amount, which
            // is registered as incoming damage from this unit before any projectile exists.
            DamageParameters damageParameters = DamageParameters.GetDefault();
            damageParameters.IsTestOnly = true;
            damageParameters.CanCrit = false;
            
            DamageResult damageResult = _targetUnit.Damage(null, this, GetDamage(), damageParameters);
            _targetUnit.IncomingDamageManager.AddDamage(Unit, damageResult.FinalDamage);
        }
        private double GetDamage() {
            // With Dps 50 and AtkSpeed 1200, one attack deals 50 * 1200 / 1000 = 60.
            double dps = Unit.GetTotalStatValue(StatName.Dps);
            double atkSpeed = Unit.GetTotalStatValue(StatName.AtkSpeed);
            double damage = dps * atkSpeed / 1000;
            return damage;
        }
    }
}
