namespace Telvalin.Tabulate.Valrador.Random
{
    /// <summary>
    /// RANROT-B: a lagged Fibonacci generator that adds two rotated words of its buffer.
    /// </summary>
    public class RanrotB : RandomBase
    {
        private const int KK = 17;
        private const int JJ = 10;
        private const int R1 = 13;
        private const int R2 = 9;

        protected uint[] Buffer = new uint[KK];
        protected int P1;
        protected int P2;

        /// <summary>
        /// Fills the buffer from (uint)seed, then throws the first 9 draws away.
        /// </summary>
        public RanrotB(int seed)
        {
            uint s = (uint)seed;
            for (int i = 0; i < KK; i++)
            {
                s = s * 2891336453 + 1;
                Buffer[i] = s;
            }
            P1 = 0;
            P2 = JJ;
            for (int i = 0; i < 9; i++)
            {
                NextUInt32();
            }
        }

        /// <summary>
        /// Generates the next uint32 value.
        /// </summary>
        /// <returns>The uint32 value.</returns>
        public override uint NextUInt32()
        {
            uint x = Buffer[P1] = uint.RotateLeft(Buffer[P2], R1) + uint.RotateLeft(Buffer[P1], R2);

            // step both positions down, wrapping round
            if (--P1 < 0)
            {
                P1 = KK - 1;
            }
            if (--P2 < 0)
            {
                P2 = KK - 1;
            }
            return x;
        }
    }
}
