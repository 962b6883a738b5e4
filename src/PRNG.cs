/*
 * Declares PRNG, a class with no fields or methods.
 */
namespace Telvalin.Tabulate
{
    class PRNG
    {
    }
}
