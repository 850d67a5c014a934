/*
 * Whether rates load for the current date, for a past date, or not at all.
 */
namespace Torravio.Framework
{
    public enum VariantaNacteniKurzuEnum
    {
        Aktuální_datum,
        Minulé_datum,
        Nenačítat
    }
}
