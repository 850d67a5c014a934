/*
 * Five named values numbered 0 to 4. The default value is KódKlasik (0).
 */
namespace Alvilia.Aplikace
{
    public enum DruhIdentifikaceProduktuEnum
    {
        KódKlasik = 0,
        DodavatelskyKód = 1,
        OdberatelskyKód = 2,
        EanKód = 3,
        KódVýrobce = 4,
    }
}
