/*
 * Bit flags that can be combined; Vše is 1023, which sets ten bits and so covers every listed
 * flag.
 */
namespace Torravio.Framework
{
    public enum PravoKUlozeEnum
    {
        Žádné = 0,
        Spouštět = 1,
        Nastavovat_podnikové_nastavení = 2,
        Nastavovat_uživatelské_nastavení = 4,
        Vše = 1023
    }
}
