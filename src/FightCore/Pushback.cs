/*
 * Moves its unit away from the caster of the applying skill on each update; bosses are not moved.
 */
namespace DalleMex.FightCore
{
    public class Pushback:CustomBuff
    {
        public bool IsMovingLeft = false;

        public Pushback() : base()
        {
        }

        public override void OnAdded()
        {
            base.OnAdded();
            
            // The direction is fixed once: a unit that starts left of the caster keeps moving
            // left.
            IsMovingLeft = Unit.Mover.X < Skill.Unit.Mover.X;
        }

        public override void Update(double deltaTime)
        {
            if (Unit.Status.IsBoss)
            {
                return;
            }
            
            // The step is Value per 1000 time units, truncated to an int: Value 500 and deltaTime
            // 16 give 8.
            var pushbackDelta = (int)(Value * deltaTime / 1000.0f);

            if (IsMovingLeft)
            {
                Unit.Mover.X -= pushbackDelta;
            }
            else
            {
                Unit.Mover.X += pushbackDelta;
            }

            Unit.Mover.CapX();
            
            base.Update(deltaTime);
        }
    }
}
