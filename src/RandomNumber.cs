using System;
using Telvalin.Tabulate.Valrador.Random;

namespace Telvalin.Tabulate
{
    /// <summary>
    /// Draws two-digit numbers with the chosen generator and writes them as a table, to a file
    /// or to standard output.
    /// </summary>
    public class RandomNumber
    {
        #region fields
        private const int GROUPING_FROM = 0;
        private const int GROUPING_TO = 63;

        private int seed;
        private int from;
        private int interval_0;
        private int interval_1;
        private int kilo;
        private bool csv;
        private bool grouping;
        #endregion

        public RandomNumber(int seed, int from, int interval_0, int interval_1, int kilo, bool csv, bool grouping)
        {
            this.seed = seed;
            this.from = from;
            this.interval_0 = interval_0;
            this.interval_1 = interval_1;
            this.kilo = kilo;
            this.csv = csv;
            this.grouping = grouping;
        }

        #region createBeldadexText
        /// <summary>
        /// Writes items while the size counted by the writer is under kilo kilobytes. Returns
        /// false when writing the table throws, e.g. when the output directory does not exist.
        /// </summary>
        public bool createBeldadexText(string pathName, int prng, bool produce_beldadex_text)
        {
            // -s0: time is used as seed.
            int s = seed == 0 ? Environment.TickCount : seed;
            RandomBase random;
            switch (prng)
            {
                case 3:
                    random = new RanrotB(s);
                    break;
                case 4:
                    random = new SFMT(s, MTPeriodType.MT19937);
                    break;
                case 5:
                    random = new Well(s);
                    break;
                case 6:
                    random = new Xorshift(s);
                    break;
                default: // 1, -pm
                    random = new MersenneTwister(s);
                    break;
            }
            // idling
            for (int i = 0; i < from; i++)
            {
                random.NextUInt32();
            }
            int i0 = grouping ? GROUPING_FROM : interval_0;
            int i1 = grouping ? GROUPING_TO : interval_1;
            Feedable feed;
            if (produce_beldadex_text)
            {
                feed = new FileOutputNewLine(pathName);
            }
            else
            {
                feed = new StandardOutputNewLine();
            }
            try
            {
                feed.setting(csv ? "," : " ");
                int size = 0;
                while (size < kilo * 1024)
                {
                    long item = i0 + random.NextUInt32() % (uint)(i1 - i0 + 1);
                    size = feed.writing(item.ToString("D2"));
                }
                feed.ending(csv);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion
    }
}
