namespace Telvalin.Tabulate.Valrador.Random
{
    /// <summary>
    /// MT19937, the Mersenne Twister with period 2^19937-1.
    /// </summary>
    public class MersenneTwister : RandomBase
    {
        private const int N = 624;
        private const int M = 397;
        private const uint MATRIX_A = 0x9908b0df;
        private const uint UPPER_MASK = 0x80000000;
        private const uint LOWER_MASK = 0x7fffffff;

        protected uint[] State = new uint[N];
        protected int Index;

        /// <summary>
        /// Seeds the state as init_genrand does with (uint)seed.
        /// </summary>
        public MersenneTwister(int seed)
        {
            State[0] = (uint)seed;
            for (uint i = 1; i < N; i++)
            {
                State[i] = 1812433253 * (State[i - 1] ^ (State[i - 1] >> 30)) + i;
            }
            Index = N;
        }

        /// <summary>
        /// Generates the next uint32 value.
        /// </summary>
        /// <returns>The uint32 value.</returns>
        public override uint NextUInt32()
        {
            // regenerate all N words when they are used up
            if (Index >= N)
            {
                for (int k = 0; k < N; k++)
                {
                    uint y = (State[k] & UPPER_MASK) | (State[(k + 1) % N] & LOWER_MASK);
                    State[k] = State[(k + M) % N] ^ (y >> 1) ^ ((y & 1) * MATRIX_A);
                }
                Index = 0;
            }

            // tempering
            uint t = State[Index++];
            t ^= t >> 11;
            t ^= (t << 7) & 0x9d2c5680;
            t ^= (t << 15) & 0xefc60000;
            return t ^ (t >> 18);
        }
    }
}
