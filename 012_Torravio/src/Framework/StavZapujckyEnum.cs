/*
 * Loan states in order of progress; Nabídka is -1, so it sorts before Stornováno at 0.
 */
using Torravio.Framework;

namespace Torravio.Framework
{
    public enum StavZapujckyEnum
    {
        Nabídka = -1,
        Stornováno = 0,
        Rezervace = 1,
        Zapůjčeno = 2,
        Vráceno = 3,
        Vyúčtováno_DL = 4,
        Vyúčtováno_prodejka = 5
    }
}
