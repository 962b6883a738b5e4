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
            return Enumerable.Range(0, count).Select(i => random.NextUInt32()).ToArray();
        }

        [Fact]
        public void numberedSplitsAnInterval()
        {
            var n = new Numbered("-i1-37");
            Assert.Equal(37, n.number());
            Assert.True(n.trimmed_sequence());
            Assert.Equal(1, n.subnumber());
            Assert.Equal("-i", n.parameter());
        }

        [Fact]
        public void mersenneTwisterGivesKnownAnswers()
        {
            Assert.Equal(3499211612u, new MersenneTwister(5489).NextUInt32());
            Assert.Equal(new uint[] { 545331265, 2211535594, 4152021490, 3857419313, 1118735928 }, draws(new MersenneTwister(123456), 5));
        }
    }
}
