/*
 * Machine loan states run 0 to 4 in order; then Nabídka jumps to 8 and Stornováno to 9.
 */
using Torravio.Framework;

namespace Torravio.Framework
{
    public enum StavZapujckyStrojeEnum
    {
        Není_zápůjčka, Rezervace, Zapůjčeno, Vráceno, Vyúčtováno, Nabídka = 8, Stornováno = 9
    }
}
