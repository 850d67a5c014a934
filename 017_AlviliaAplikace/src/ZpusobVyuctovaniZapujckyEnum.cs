/*
 * Four values numbered 0 to 3. Prodejka_hotově (0) is the default.
 */
namespace Alvilia.Aplikace
{
    public enum ZpusobVyuctovaniZapujckyEnum
    {
        Prodejka_hotově = 0,
        Prodejka_kartou = 1,
        Prodejka = 2,
        DL_k_fakturaci = 3,
    }
}
