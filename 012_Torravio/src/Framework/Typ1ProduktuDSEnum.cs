/*
 * Two values: Typ is 0 and Kategorie is 1.
 */
namespace Torravio.Framework
{
    public enum Typ1ProduktuDSEnum
    {
        Typ,
        Kategorie
    }
}
