/*
 * Seven values from -1 to 5. A default-initialized value is Stornováno (0), not the -1 member.
 */
namespace Alvilia.Aplikace
{
    public enum StavZapujckyEnum
    {
        Nabídka = -1,
        Stornováno = 0,
        Rezervace = 1,
        Zapůjčeno = 2,
        Vráceno = 3,
        Vyúčtováno_DL = 4,
        Vyúčtováno_prodejka = 5,
    }
}
