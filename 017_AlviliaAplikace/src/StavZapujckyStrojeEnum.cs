/*
 * Ten values from 0 to 10, with 7 skipped. Casting 7 to this type gives a value that matches no
 * member, and 0 is the default.
 */
namespace Alvilia.Aplikace
{
    public enum StavZapujckyStrojeEnum
    {
        Není_zápůjčka = 0,
        Rezervace = 1,
        Zapůjčeno = 2,
        Vráceno = 3,
        Vyúčtováno = 4,
        Nevyúčtováno = 5,
        Autovýúčtování_bez_spotřeb = 6,
        Nabídka = 8,
        Stornováno = 9,
        Schvalena = 10,
    }
}
