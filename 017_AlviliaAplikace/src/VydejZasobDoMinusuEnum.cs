/*
 * Three values numbered 0 to 2. An unset value reads as Povolit_vždy (0).
 */
namespace Alvilia.Aplikace
{
    public enum VydejZasobDoMinusuEnum
    {
        Povolit_vždy = 0,
        Podle_nastavení_skladu = 1,
        Nepovolit = 2,
    }
}
