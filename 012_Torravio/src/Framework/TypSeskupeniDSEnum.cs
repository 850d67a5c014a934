/*
 * Two grouping modes: Standartní is 0 and TypMístoPoložky is 1.
 */
namespace Torravio.Framework
{
    public enum TypSeskupeniDSEnum
    {
        Standartní,
        TypMístoPoložky
    }
}
