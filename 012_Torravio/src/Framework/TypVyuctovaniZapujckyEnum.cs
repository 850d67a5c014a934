/*
 * Settlement types, with Neurčeno as 0, followed by Průběžné, Konečné and Prodej.
 */
namespace Torravio.Framework
{
    public enum TypVyuctovaniZapujckyEnum
    {
        Neurčeno, Průběžné, Konečné, Prodej
    }
}
