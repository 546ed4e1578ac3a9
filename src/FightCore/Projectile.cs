/*
 * A pooled projectile fired by a skill; it flies along X toward its target unit and reports
 * arrival. The factory sets its position and facing, then Init binds skill, fight, target and
 * data. Update moves it toward the target's current X each tick and fires OnHit once the X
 * distance is within Size. After either OnHit or End dispatches, both signals are emptied, so
 * listeners must subscribe again for the next use.
 */
namespace DalleMex.FightCore
{
    public class Projectile : IStats
    {
        /// <summary>
        /// Shared by all instances. Id is assigned on construction, so a reused pooled projectile
        /// keeps its Id.
        /// </summary>
        private static int _counter;
        
        public readonly int Id;
        
        public Stats Stats { get; }
        
        private ProjectileData _data;
        
        public Skill Skill;
        public Fight Fight;
        
        public Unit TargetUnit;
        public readonly Mover Mover;
        
        public int TimeToLive;
        public int HitCount;
        
        private const double Size = 100;
        private double _distanceToTarget;

        public readonly Signal<Projectile, Unit> OnHit = new Signal<Projectile, Unit>();
        public readonly Signal<Projectile> OnEnd = new Signal<Projectile>();

        public Projectile()
        {
            Id = _counter++;

            Stats = new Stats();
            Mover = new Mover(this);
        }

        public void Init(Skill skill, Unit targetUnit, ProjectileData data)
        {
            Skill = skill;
            Fight = skill.Fight;
            TargetUnit = targetUnit;
            _data = data;

            Stats.FromProjectileData(data);
            
            TimeToLive = _data.TimeToLive;
            HitCount = _data.HitCount;
            
            Mover.FaceUnit(TargetUnit);
        }

        public void Update(double deltaTime)
        {
            Mover.MoveTowards(TargetUnit.Mover.X, deltaTime);
            
            // Only the X distance counts, as an absolute value. At X 350 with the target at 300
            // the distance is 50, below Size 100, so the projectile hits.
            _distanceToTarget = Mover.X - TargetUnit.Mover.X;
            if (_distanceToTarget < 0) {
                _distanceToTarget *= -1;
            }
            if (_distanceToTarget < Size) {
                _distanceToTarget = 0;
                Hit();
            }
        }

        private void Hit()
        {
            OnHit.Dispatch(this, TargetUnit);
            OnHit.RemoveAll();
            OnEnd.RemoveAll();
        }

        public void End()
        {
            OnEnd.Dispatch(this);
            OnHit.RemoveAll();
            OnEnd.RemoveAll();
        }

        public void OnAcquiredPooler()
        {
            
        }

        public void OnReturnedPooler()
        {
        }

        public override string ToString()
        {
            return "[ Projectile " + Id + " target:" + TargetUnit + ", distance to target:" + _distanceToTarget + "]";
        }
    }
}
