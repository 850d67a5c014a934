/*
 * Three ways that days and quantity combine when a loan line is billed.
 */
namespace Torravio.Framework
{
    public enum VariantaUctovaniZapujckyDnyiMnozstviEnum
    {
        Mn_je_Mnozstvi_x_Dny,
        Cena_je_Cena_x_Mnozstvi,
        Cena_je_Cena_x_Dny,
    }
}
