/*
 * Ongoing billing options: none, at month end, by period, or at a given date.
 */
namespace Torravio.Framework
{
    public enum VariantaPrubeznehoVyuctovaniEnum
    {
        Neúčtovat_průběžně,
        Ke_konci_měsíce,
        Dle_periody,
        K_zadanému_datu
    }
}
