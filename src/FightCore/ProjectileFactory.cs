/*
 * Reuses projectiles through a first-in, first-out pool. FromSkill takes a pooled or new
 * projectile and places it at the caster's X, line and facing; Init must still be called to set
 * the target and data. ReturnProjectile puts a projectile back for later reuse.
 */
using System.Collections.Generic;

namespace DalleMex.FightCore
{
    public class ProjectileFactory
    {
        private readonly Queue<Projectile> Pool = new Queue<Projectile>();
        
        public Projectile FromSkill(Skill skill)
        {
            Projectile projectile;
        
            if (Pool.Count == 0) {
                projectile = new Projectile();
            } else {
                projectile = Pool.Dequeue();
            } 
        
            projectile.OnAcquiredPooler();
            
            projectile.Skill = skill;
            
            projectile.Mover.IsLookingLeft = skill.Unit.Mover.IsLookingLeft;
            projectile.Mover.SetStartPosition(skill.Unit.Mover.X);
            projectile.Mover.Line = skill.Unit.Mover.Line;
            
            return projectile;
        }

        public void ReturnProjectile(Projectile projectile)
        {
            projectile.OnReturnedPooler();
            Pool.Enqueue(projectile);
        }
    }
}
