/*
 * Whether stock may go negative: always, according to the warehouse setting, or never.
 */
namespace Torravio.Framework
{
    public enum VydejZasobDoMinusuEnum
    {
        Povolit_vždy,
        Podle_nastavení_skladu,
        Nepovolit,
    }
}
