/*
 * Four values numbered 0 to 3. Neúčtovat_průběžně (0) is the default.
 */
namespace Alvilia.Aplikace
{
    public enum VariantaPrubeznehoVyuctovaniEnum
    {
        Neúčtovat_průběžně = 0,
        Ke_konci_měsíce = 1,
        Dle_periody = 2,
        K_zadanému_datu = 3,
    }
}
