/*
 * Two recognition modes: operational is 0 and accounting is 1.
 */
namespace Torravio.Framework
{
    public enum VariantaUznaniZavazkuEnum
    {
        Operativní, Účetní
    }
}
