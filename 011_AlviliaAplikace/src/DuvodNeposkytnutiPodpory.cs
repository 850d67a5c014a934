/*
 * Reasons for not granting support; 0 means not entered.
 */
namespace Alvilia.Aplikace;

public enum DuvodNeposkytnutiPodpory : int
{
    Nezadano = 0,
    Úmrtí_pojištěnce = 1,
    Zaměst_bez_účasti_na_pojištění_nebo_starobní_důchod = 2,
    Vybraná_zaměstnání = 3
}
