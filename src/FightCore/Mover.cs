/*
 * Moves a unit along one horizontal axis in whole units. Update drives free movement in the facing
 * direction, with a ramp-up in speed while IsMoving is true. MoveTowards steps straight to a
 * target x at full speed. Both read MoveSpeed from the parent's stats as a per-second rate and
 * take deltaTime in milliseconds. Changes of IsMoving are announced through IsMovingChanged, which
 * Unit turns into fight events.
 */
namespace DalleMex.FightCore
{
    public class Mover
    {
        public int X;
        public int Line;
        public bool IsLookingLeft;
        
        public readonly Signal<bool> IsMovingChanged = new Signal<bool>();
        
        double _acceleration;
        /// <summary>
        /// Update clamps X to between minus and plus this value on every call, so it must be set
        /// before movement; with the default 0 any move ends at 0.
        /// </summary>
        public int HalfStageWidth;
        bool _isMoving;
        readonly IStats _parent;
        

        public Mover(IStats parent)
        {
            _parent = parent;
        }


        public bool IsMoving
        {
            get { return _isMoving; }
            set
            {
                if (_isMoving != value)
                {
                    // Listeners run before _isMoving is stored, so reading IsMoving inside a
                    // handler still gives the old value.
                    IsMovingChanged.Dispatch(value);
                    _isMoving = value;

                    if (!_isMoving)
                    {
                        // Stopping resets the ramp, so every new movement starts again from zero
                        // speed.
                        _acceleration = 0;
                    }
                }
            }
        }


        public void Update(double deltaTime)
        {
            // movement
            if (IsMoving)
            {
                var speed = _parent.Stats.GetValue(StatName.MoveSpeed);
                // Acceleration is applied before it grows, so the first tick after starting moves
                // 0; it gains 0.02 per call and reaches full speed after about 50 calls. Example:
                // speed 200 and deltaTime 16 at full speed give 3.2, cast to 3.
                speed *= _acceleration;
                if (_acceleration < 1)
                {
                    _acceleration += 0.02;
                }

                var translateMove = (int) (speed * deltaTime / 1000);

                if (IsLookingLeft)
                {
                    X -= translateMove;
                }
                else
                {
                    X += translateMove;
                }
            }

            CapX();
        }


        /// <summary>
        /// Unlike Update, this ignores acceleration, facing and the stage bounds, and stops exactly
        /// on targetX instead of stepping past it.
        /// </summary>
        public void MoveTowards(int targetX, double deltaTime)
        {
            var speed = _parent.Stats.GetValue(StatName.MoveSpeed);
            var translateMove = (int) (speed * deltaTime / 1000);
            if (X < targetX)
            {
                if (X + translateMove > targetX)
                {
                    X = targetX;
                }
                else
                {
                    X += translateMove;
                }
            }
            else
            {
                if (X - translateMove < targetX)
                {
                    X = targetX;
                }
                else
                {
                    X -= translateMove;
                }
            }
        }


        public void FaceUnit(Unit unit)
        {
            // Equal x counts as facing right.
            IsLookingLeft = unit.Mover.X < X ? true : false;
        }


        public void CapX()
        {
            if (X < -HalfStageWidth)
            {
                X = -HalfStageWidth;
            }
            else if (X > HalfStageWidth)
            {
                X = HalfStageWidth;
            }
        }


        /// <summary>
        /// Two movers are equal when they face the same way; position is not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is Mover))
            {
                return false;
            }

            var mover = (Mover) obj;
            if (IsLookingLeft != mover.IsLookingLeft)
            {
                return false;
            }

            return true;
        }


        public override int GetHashCode()
        {
            return base.GetHashCode();
        }


        public void SetStartPosition(int x)
        {
            X = x;
        }
    }
}
