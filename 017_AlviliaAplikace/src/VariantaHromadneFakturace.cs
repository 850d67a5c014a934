/*
 * Eight values numbered 0 to 7 in declaration order. Za_subjekt (0) is the default, and any other
 * integer cast to this type matches no member.
 */
namespace Alvilia.Aplikace
{
    public enum VariantaHromadneFakturace
    {
        Za_subjekt = 0,
        Za_právní_subjekt = 1,
        Za_zakázku = 2,
        Za_subjekt_a_číslo_objednávky = 3,
        Za_právní_subjekt_a_číslo_objednávky = 4,
        Každá_zápůjčka_samostatně = 5,
        Dle_nastavení_fakturace_na_subjektu = 6,
        Za_právní_subjekt_a_zakázku_odběratele = 7,
    }
}
