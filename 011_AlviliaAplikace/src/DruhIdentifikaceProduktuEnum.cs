/*
 * Product identification kinds; value 2 is unused.
 */
namespace Alvilia.Aplikace
{
    public enum DruhIdentifikaceProduktuEnum
    {
        Kód = 0, DodavatelskyKód = 1, EanKód = 3, KódVýrobce = 4
    }
}
