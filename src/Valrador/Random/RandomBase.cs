/*
 * Builds signed 32-bit, 64-bit, byte and double outputs on one abstract 32-bit source, so a
 * subclass only supplies NextUInt32. Xorshift supplies it with four 32-bit state words that each
 * call advances. Seeding with one int fixes the other three words, while the parameterless
 * constructor seeds from Environment.TickCount and so differs between runs.
 */
using System;

namespace Telvalin.Tabulate.Valrador.Random
{
    public abstract class RandomBase
    {

        public abstract uint NextUInt32();

        public virtual int NextInt32()
        {
            // The cast keeps the bits, so in an unchecked context values from 2^31 up turn
            // negative: 0xFFFFFFFF gives -1.
            return (int)NextUInt32();
        }

        public virtual ulong NextUInt64()
        {
            // The first draw fills the high 32 bits and the second the low.
            ulong num = (ulong)this.NextUInt32() << 32;
            uint num2 = this.NextUInt32();
            return num | num2;
        }

        public virtual long NextInt64()
        {
            ulong num = (ulong)this.NextUInt32() << 32;
            uint num2 = this.NextUInt32();
            return (long)(num | num2);
        }

        public virtual void NextBytes(byte[] buffer)
        {
            int i = 0;
            uint num;
            while (i + 4 <= buffer.Length)
            {
                num = this.NextUInt32();
                buffer[i++] = (byte)num;
                buffer[i++] = (byte)(num >> 8);
                buffer[i++] = (byte)(num >> 16);
                buffer[i++] = (byte)(num >> 24);
            }
            // A tail of 1 to 3 bytes takes the low bytes of one extra draw. A 6-byte buffer uses
            // two draws and drops the second draw's top two bytes.
            if (i >= buffer.Length)
            {
                return;
            }
            num = this.NextUInt32();
            buffer[i++] = (byte)num;
            if (i >= buffer.Length)
            {
                return;
            }
            buffer[i++] = (byte)(num >> 8);
            if (i >= buffer.Length)
            {
                return;
            }
            buffer[i++] = (byte)(num >> 16);
        }

        public virtual double NextDouble()
        {
            // 27 bits of the first draw and 26 of the second make a 53-bit fraction in [0, 1).
            uint num = this.NextUInt32() >> 5;
            uint num2 = this.NextUInt32() >> 6;
            // Multiplying by 2^26 places the 27-bit part above the 26-bit part, and dividing by
            // 2^53 scales the sum below 1.
            double num3 = num * 67108864.0 + num2;
            return num3 / (9007199254740992.0);
        }

    }

    public class Xorshift : RandomBase
    {

        protected uint StateX;
        protected uint StateY;
        protected uint StateZ;
        protected uint StateW;

       

        public Xorshift() : this(Environment.TickCount)
        { }

        public Xorshift(int seed): this((uint)seed, 362436069, 521288629, 88675123)
        { }

        public Xorshift(uint seed1, uint seed2, uint seed3, uint seed4)
        {
            this.StateX = seed1;
            this.StateY = seed2;
            this.StateZ = seed3;
            this.StateW = seed4;
        }

        /// <summary>
        /// Generates the next uint32 value.
        /// </summary>
        /// <returns>The uint32 value.</returns>
        public override uint NextUInt32()
        {
            // get the simple xorshift value
            uint t = StateX ^ (StateX << 11);

            // shift values one down
            StateX = StateY;
            StateY = StateZ;
            StateZ = StateW;

            // now, make w even more random
            return StateW = (StateW ^ (StateW >> 19)) ^ (t ^ (t >> 8));
        }
    }

}
