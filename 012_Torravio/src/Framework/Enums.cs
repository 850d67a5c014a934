/*
 * Declares a colour enum with explicit values 0 to 3 and a four-member enum numbered implicitly.
 */
namespace Torravio.Framework
{
    public enum Enums
    {
        Green=0,
        Blue=1,
        Red=2,
        Yellow=3

    }

    public enum ZpusobVyuctovaniZapujckyEnum
    {
        Prodejka_hotově, Prodejka_kartou, Prodejka, DL_k_fakturaci
    }

}
