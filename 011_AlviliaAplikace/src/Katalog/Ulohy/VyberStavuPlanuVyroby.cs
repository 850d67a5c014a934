/*
 * Production plan state filter: in production, produced, or both.
 */
namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public enum VyberStavuPlanuVyroby
    {
        VeVyrobe = 0,
        Vyrobeno = 1,
        Oba = 2
    }
}
