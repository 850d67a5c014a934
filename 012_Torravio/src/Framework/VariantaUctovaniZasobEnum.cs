/*
 * Stock accounting variants with explicit values: variant A is 0 and variant B is 1.
 */
namespace Torravio.Framework
{
    public enum VariantaUctovaniZasobEnum
    {
        A_třída_1_Zásoby = 0, //původní varianta
        B_třída_5_Náklady = 1
    }
}
