/*
 * Pins the option splitter and four generators to fixed values. Numbered is checked on one
 * interval option. Each generator is seeded and its first draws are compared with stored answers,
 * so any change to seeding or stepping fails here.
 */
using System.Linq;
using Telvalin.Tabulate.Valrador.Random;
using Xunit;

namespace Telvalin.Tabulate.Tests
{
    /// <summary>
    /// The rules the jobs rest on: splitting an option, and the generators' known answers.
    /// </summary>
    public class RuleTests
    {
        private static uint[] draws(RandomBase random, int count)
        {
            // The draws are taken in order, so element k is the (k+1)th value after construction.
            return Enumerable.Range(0, count).Select(i => random.NextUInt32()).ToArray();
        }

        [Fact]
        public void numberedSplitsAnInterval()
        {
            // For "-i1-37", the part after the second dash is expected as number and the part
            // between the dashes as subnumber.
            var n = new Numbered("-i1-37");
            Assert.Equal(37, n.number());
            Assert.True(n.trimmed_sequence());
            Assert.Equal(1, n.subnumber());
            Assert.Equal("-i", n.parameter());
        }

        [Fact]
        public void mersenneTwisterGivesKnownAnswers()
        {
            // Each assert builds a new generator, so this one checks only the very first draw for
            // seed 5489.
            Assert.Equal(3499211612u, new MersenneTwister(5489).NextUInt32());
            Assert.InRange(new MersenneTwister(5489).NextDouble(), 0.0, 1.0);
            Assert.Equal(new uint[] { 545331265, 2211535594, 4152021490, 3857419313, 1118735928 }, draws(new MersenneTwister(123456), 5));
        }

        [Fact]
        public void ranrotBGivesKnownAnswers()
        {
            Assert.Equal(new uint[] { 443418103, 991600869, 2409115390, 2280119637, 2750582401 }, draws(new RanrotB(123456), 5));
        }

        [Fact]
        public void sfmtGivesKnownAnswers()
        {
            Assert.Equal(new uint[] { 3440181298, 1564997079, 1510669302, 2930277156, 1452439940 }, draws(new SFMT(1234, MTPeriodType.MT19937), 5));
            // MT607 checks a different parameter row and a smaller state than MT19937.
            Assert.Equal(1196421539u, new SFMT(1234, MTPeriodType.MT607).NextUInt32());
        }

        [Fact]
        public void wellGivesKnownAnswers()
        {
            Assert.Equal(new uint[] { 1363665522, 4175895299, 2207144341, 4213332872, 2240685580 }, draws(new Well(123456), 5));
        }
    }
}
