/*
 * Plain data record with five settable properties, two integer ids and three strings, and no logic
 * or validation.
 */
namespace Alvilia.Aplikace
{
    public class DLkFakturaci
    {
        public string SkupinaFakturace { get; set; }
        public int OidDL { get; set; }
        public int OidFaktury { get; set; }
        public string Faktura { get; set; }
        public string Poznamka { get; set; }
    }
}
