/*
 * Metadata proxy for ServisniZakazka that builds short and long descriptions from SPZ and the
 * customer name when SPZ has text, and otherwise leaves them to the base metadata.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(ServisniZakazka))]
    public class ServisniZakazkaSolrozoMetadata : ServisniZakazkaMetadata
    {
        public override string DejKratkyPopisObjektu(object data, DefinicePopisuObjektu vzorec = null)
        {
            ServisniZakazka zakazka = data as ServisniZakazka;
            // A null object, a non-ServisniZakazka object, or an SPZ that is blank or only
            // whitespace falls through to the base description.
            if (zakazka != null && !string.IsNullOrWhiteSpace(zakazka.SPZ))
            {
                // Both parts are trimmed, and a blank name adds nothing: SPZ " ABC 123 " with name
                // "Novak " gives "ABC 123 (Novak)".
                return zakazka.SPZ.Trim() + (string.IsNullOrWhiteSpace(zakazka.NazevOdberatele) ? "" : " (" + zakazka.NazevOdberatele.Trim() + ")");
            }
            return base.DejKratkyPopisObjektu(data, vzorec);
        }
        public override string DejDlouhyPopisObjektu(object data, DefinicePopisuObjektu vzorec = null)
        {
            ServisniZakazka zakazka = data as ServisniZakazka;
            if (zakazka != null && !string.IsNullOrWhiteSpace(zakazka.SPZ))
            {
                // Same as the short form, prefixed with Kod and " | ", for example "K1 | ABC 123
                // (Novak)".
                return zakazka.Kod + " | " + zakazka.SPZ.Trim() + (string.IsNullOrWhiteSpace(zakazka.NazevOdberatele) ? "" : " (" + zakazka.NazevOdberatele.Trim() + ")");
            }
            return base.DejDlouhyPopisObjektu(data, vzorec);
        }
    }
}
