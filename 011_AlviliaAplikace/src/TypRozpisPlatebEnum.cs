/*
 * Payment breakdown sources. Each code from 0 to 18 is used exactly once, but members are not
 * declared in numeric order, so code must go by the explicit value and not by position.
 */
namespace Alvilia.Aplikace
{
    public enum TypRozpisPlatebEnum
    {
        Dobírka_Schenker = 6,
        Dobírka_123Kurier = 7,
        Platební_brána_GOPAY = 2,
        Building_manager = 8,
        Building_manager_zalohy = 9,
        Platební_brána_PayU_PayPro = 4,
        Platební_brána_ComGate = 0,
        Platební_brána_GlobalPayment = 1,
        Platební_brána_KBSmartPay = 3,
        Platební_karty_CSOB = 5,
        Dobírka_GLS_PL = 10,
        Zápoč_pokladna_CSV = 11,
        Dobírka_DPD_PL = 12,
        EMAG_statement = 13,
        Kaufland_statement = 14,
        /// <summary>
        /// One statement source is split into two separate codes.
        /// </summary>
        EMAG_HU_statement_part1 = 15,
        EMAG_HU_statement_part2 = 16,
        Dobírka_InPost = 17,
        Platební_brána_PayPal = 18
    }
}
