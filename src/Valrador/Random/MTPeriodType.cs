/*
 * Ten members, each with an int value equal to the number in its name, so
 * (int)MTPeriodType.MT19937 is 19937.
 */
using System;

namespace Telvalin.Tabulate.Valrador.Random
{
    public enum MTPeriodType
    {
        MT607 = 607,
        MT1279 = 1279,
        MT2281 = 2281,
        MT4253 = 4253,
        MT11213 = 11213,
        MT19937 = 19937,
        MT44497 = 44497,
        MT86243 = 86243,
        MT132049 = 132049,
        MT216091 = 216091
    }
}
