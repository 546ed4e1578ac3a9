/*
 * Serialized projectile settings. Projectile.Init copies TimeToLive and HitCount and hands the
 * whole record to Stats.FromProjectileData.
 */
using System;

namespace DalleMex.FightCore
{
    [Serializable]
    public class ProjectileData 
    {
        public string Id;

        public int TimeToLive;
        public int HitCount;
        public bool AutoAim;
        public bool CanHitSameAgain;
        public bool CanHitOnlyTarget;
        public bool CanHitEnemy;
        public bool CanHitAlly;
        public double MoveSpeed;
        public int SplashRadius;
    }
}
