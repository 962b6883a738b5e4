/*
 * Generates 32-bit values with SFMT. The constructor picks one parameter row for the chosen
 * period, sizes the state from that period, fills it with a multiplicative recurrence and then
 * enforces the period certification. NextUInt32 hands out the state's 32-bit words in order. Once
 * all 4N words are used, it regenerates every 128-bit word in place, reading neighbours through
 * word and the stored parameters. The constructor sets Index to the state length, so the first
 * draw always triggers a regeneration.
 */
using System;
using System.Collections.Generic;

namespace Telvalin.Tabulate.Valrador.Random
{
    /// <summary>
    /// SFMT, the SIMD-oriented Fast Mersenne Twister, for each period of MTPeriodType. Its state
    /// is N words of 128 bits, held as 4N words of 32 bits, the lowest first.
    /// </summary>
    public class SFMT : RandomBase
    {
        /// <summary>
        /// POS1, SL1, SL2, SR1, SR2, MSK1 to MSK4 and PARITY1 to PARITY4 of each period.
        /// </summary>
        private static readonly Dictionary<MTPeriodType, uint[]> PARAMETERS = new Dictionary<MTPeriodType, uint[]>
        {
            { MTPeriodType.MT607, new uint[] { 2, 15, 3, 13, 3, 0xfdff37ff, 0xef7f3f7d, 0xff777b7d, 0x7ff7fb2f, 0x00000001, 0x00000000, 0x00000000, 0x5986f054 } },
            { MTPeriodType.MT1279, new uint[] { 7, 14, 3, 5, 1, 0xf7fefffd, 0x7fefcfff, 0xaff3ef3f, 0xb5ffff7f, 0x00000001, 0x00000000, 0x00000000, 0x20000000 } },
            { MTPeriodType.MT2281, new uint[] { 12, 19, 1, 5, 1, 0xbff7ffbf, 0xfdfffffe, 0xf7ffef7f, 0xf2f7cbbf, 0x00000001, 0x00000000, 0x00000000, 0x41dfa600 } },
            { MTPeriodType.MT4253, new uint[] { 17, 20, 1, 7, 1, 0x9f7bffff, 0x9fffff5f, 0x3efffffb, 0xfffff7bb, 0xa8000001, 0xaf5390a3, 0xb740b3f8, 0x6c11486d } },
            { MTPeriodType.MT11213, new uint[] { 68, 14, 3, 7, 3, 0xeffff7fb, 0xffffffef, 0xdfdfbfff, 0x7fffdbfd, 0x00000001, 0x00000000, 0xe8148000, 0xd0c7afa3 } },
            { MTPeriodType.MT19937, new uint[] { 122, 18, 1, 11, 1, 0xdfffffef, 0xddfecb7f, 0xbffaffff, 0xbffffff6, 0x00000001, 0x00000000, 0x00000000, 0x13c9e684 } },
            { MTPeriodType.MT44497, new uint[] { 330, 5, 3, 9, 3, 0xeffffffb, 0xdfbebfff, 0xbfbf7bef, 0x9ffd7bff, 0x00000001, 0x00000000, 0xa3ac4000, 0xecc1327a } },
            { MTPeriodType.MT86243, new uint[] { 366, 6, 7, 19, 1, 0xfdbffbff, 0xbff7ff3f, 0xfd77efff, 0xbf9ff3ff, 0x00000001, 0x00000000, 0x00000000, 0xe9528d85 } },
            { MTPeriodType.MT132049, new uint[] { 110, 19, 1, 21, 1, 0xffffbb5f, 0xfb6ebf95, 0xfffefffa, 0xcff77fff, 0x00000001, 0x00000000, 0xcb520000, 0xc7e91c7d } },
            { MTPeriodType.MT216091, new uint[] { 627, 11, 3, 10, 1, 0xbff7bff7, 0xbfffffff, 0xbffffa7f, 0xffddfbfb, 0xf8000001, 0x89e80709, 0x3bd2b64b, 0x0c64b1e4 } }
        };

        protected uint[] State;
        protected int Index;
        private readonly uint[] p;
        private readonly int N;

        /// <summary>
        /// Seeds the state as init_gen_rand does with (uint)seed, then certifies the period.
        /// </summary>
        public SFMT(int seed, MTPeriodType period)
        {
            p = PARAMETERS[period];
            // The state size comes from the enum's integer value; for example, a value of 19937
            // gives 19937 / 128 = 155, plus one, so N is 156.
            N = (int)period / 128 + 1;
            State = new uint[4 * N];
            State[0] = (uint)seed;
            for (uint i = 1; i < State.Length; i++)
            {
                State[i] = 1812433253 * (State[i - 1] ^ (State[i - 1] >> 30)) + i;
            }
            // The seeded words are never returned as they are: the first call regenerates them
            // before reading.
            Index = State.Length;

            // period certification
            uint inner = 0;
            // Each of the first four words is masked with the matching PARITY word (p[9] to p[12])
            // and XORed together.
            for (int k = 0; k < 4; k++)
            {
                inner ^= State[k] & p[9 + k];
            }
            // Shifts of 16, 8, 4, 2 and 1 fold all 32 bits into bit 0, so bit 0 becomes the parity
            // of the masked bits.
            for (int k = 16; k > 0; k >>= 1)
            {
                inner ^= inner >> k;
            }
            // An odd parity already meets the certification, and the state is left untouched.
            if ((inner & 1) == 1)
            {
                return;
            }
            for (int k = 0; k < 4; k++)
            {
                uint parity = p[9 + k];
                if (parity != 0)
                {
                    // parity & (~parity + 1) keeps only the lowest set bit; for example, 0b1100
                    // gives 0b0100. Flipping one masked bit turns the parity odd, and only the
                    // first nonzero PARITY word is used.
                    State[k] ^= parity & (~parity + 1);
                    return;
                }
            }
        }

        private UInt128 word(int i)
        {
            // Word i takes State[4i] as its lowest 32 bits and State[4i + 3] as its highest.
            return new UInt128(((ulong)State[4 * i + 3] << 32) | State[4 * i + 2], ((ulong)State[4 * i + 1] << 32) | State[4 * i]);
        }

        /// <summary>
        /// Generates the next uint32 value.
        /// </summary>
        /// <returns>The uint32 value.</returns>
        public override uint NextUInt32()
        {
            // regenerate all N words when they are used up
            if (Index >= State.Length)
            {
                // r1 and r2 start at the last two words, so the first new word mixes in the old
                // tail. After each step they slide to the two words just regenerated.
                int r1 = N - 2;
                int r2 = N - 1;
                for (int i = 0; i < N; i++)
                {
                    // SL2 and SR2 are byte counts, so they are multiplied by 8 for a shift across
                    // the whole 128 bits.
                    UInt128 x = word(i) << (int)(8 * p[2]);
                    UInt128 y = word(r1) >> (int)(8 * p[4]);
                    // For large i the index wraps, so word b has already been regenerated in this
                    // pass.
                    int b = (i + (int)p[0]) % N;
                    for (int k = 0; k < 4; k++)
                    {
                        // For each 32-bit lane k, (uint)(x >> 32k) takes that lane of the shifted
                        // words. Word b's lane is shifted right by SR1 and masked with MSKk, and
                        // word r2's lane is shifted left by SL1.
                        State[4 * i + k] ^= (uint)(x >> 32 * k) ^ ((State[4 * b + k] >> (int)p[3]) & p[5 + k]) ^ (uint)(y >> 32 * k) ^ (State[4 * r2 + k] << (int)p[1]);
                    }
                    r1 = r2;
                    r2 = i;
                }
                Index = 0;
            }
            return State[Index++];
        }
    }
}
