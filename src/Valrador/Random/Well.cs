namespace Telvalin.Tabulate.Valrador.Random
{
    /// <summary>
    /// WELL512a, with 16 words of state.
    /// </summary>
    public class Well : RandomBase
    {
        protected uint[] State = new uint[16];
        protected int Index;

        /// <summary>
        /// Fills the state as init_genrand fills MT's, from (uint)seed.
        /// </summary>
        public Well(int seed)
        {
            State[0] = (uint)seed;
            for (uint i = 1; i < 16; i++)
            {
                State[i] = 1812433253 * (State[i - 1] ^ (State[i - 1] >> 30)) + i;
            }
            Index = 0;
        }

        /// <summary>
        /// Generates the next uint32 value.
        /// </summary>
        /// <returns>The uint32 value.</returns>
        public override uint NextUInt32()
        {
            uint a = State[Index];
            uint c = State[(Index + 13) & 15];
            uint z0 = State[(Index + 15) & 15];
            uint z1 = (a ^ (a << 16)) ^ (c ^ (c << 15));
            uint z2 = State[(Index + 9) & 15] ^ (State[(Index + 9) & 15] >> 11);
            uint w = State[Index] = z1 ^ z2;
            State[(Index + 15) & 15] = (z0 ^ (z0 << 2)) ^ (z1 ^ (z1 << 18)) ^ (z2 << 28) ^ (w ^ ((w << 5) & 0xda442d24));
            Index = (Index + 15) & 15;
            return State[Index];
        }
    }
}
