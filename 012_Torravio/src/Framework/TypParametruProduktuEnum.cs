/*
 * The kind of a parameter value: free text, a number, or one of the defined values.
 */
namespace Torravio.Framework
{
    public enum TypParametruProduktuEnum
    {
        Text,
        Číslo,
        Definované_hodnoty
    }
}
