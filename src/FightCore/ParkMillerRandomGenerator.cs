namespace DalleMex.FightCore
{
    /// <summary>
    /// Park-Miller minimal standard generator: each draw moves the state to state * 16807 mod
    /// (2^31 - 1). Seed reads the live state, so writing it back and setting it later continues
    /// the same sequence.
    /// </summary>
    public class ParkMillerRandomGenerator : IRandom
    {
        private const int Modulus = int.MaxValue;
        private const int Multiplier = 16807;

        private int _state;

        public ParkMillerRandomGenerator(int seed)
        {
            Seed = seed;
        }

        /// <summary>
        /// The state must lie in 1..2^31 - 2: other values are taken modulo 2^31 - 1, and a result
        /// of 0 (as for the seeds 0 and int.MaxValue) becomes 2^31 - 2.
        /// </summary>
        public int Seed
        {
            get { return _state; }
            set
            {
                int state = value % Modulus;
                if (state < 0)
                {
                    state += Modulus;
                }

                if (state == 0)
                {
                    state = Modulus - 1;
                }

                _state = state;
            }
        }

        private int Next()
        {
            _state = (int)((long)_state * Multiplier % Modulus);
            return _state;
        }

        /// <summary>
        /// A draw in [0, 1).
        /// </summary>
        private double NextDouble()
        {
            return (Next() - 1) / (double)(Modulus - 1);
        }

        public bool Bool()
        {
            return NextDouble() < 0.5;
        }

        /// <summary>
        /// max is excluded, so Int(0, 10) gives 0 to 9.
        /// </summary>
        public int Int(int min, int max)
        {
            return (int)(min + (long)(NextDouble() * ((long)max - min)));
        }

        public float Float(float min, float max)
        {
            return (float)(min + NextDouble() * (max - min));
        }

        public double Double(double min, double max)
        {
            return min + NextDouble() * (max - min);
        }
    }
}
