/*
 * Plain data holders for matching bank payments against ledger items, with no behaviour of their
 * own. KandidatParovaniSalda is a candidate item with amount, specific symbol and the ledger item
 * itself, and ZdrojKandidataParovaniSalda is the raw row it can be built from.
 * DavkovaCacheParovaniSalda groups candidates for one batch: incoming and outgoing lists keyed by
 * variable symbol, the set of symbols already covered, and the rounding limits per bank movement
 * type.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using System;
using System.Collections.Generic;

namespace Alvilia.Aplikace
{
    sealed class KandidatParovaniSalda
    {
        public int Oid { get; set; }
        public decimal Castka { get; set; }
        public string SpecifickySymbol { get; set; }
        public PolozkaSaldokonta Polozka { get; set; }
    }

    sealed class ZdrojKandidataParovaniSalda
    {
        public int Oid { get; set; }
        public string VariabilniSymbol { get; set; }
        public decimal MajiZaplatit { get; set; }
        public decimal MameZaplatitBezOdeslano { get; set; }
        public string SpecifickySymbol { get; set; }
    }

    sealed class KriteriumZaokrouhleniBanky
    {
        public DruhPohybuBanky DruhPohybu { get; set; }
        public decimal Limit { get; set; }
    }

    sealed class DavkovaCacheParovaniSalda
    {
        /// <summary>
        /// All lookups here ignore case, so variable symbols "ab12" and "AB12" share one set entry
        /// and one dictionary list.
        /// </summary>
        public HashSet<string> PokryteVariabilniSymboly { get; } = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, List<KandidatParovaniSalda>> PrijmyPodleVs { get; } = new Dictionary<string, List<KandidatParovaniSalda>>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, List<KandidatParovaniSalda>> VydejePodleVs { get; } = new Dictionary<string, List<KandidatParovaniSalda>>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Starts as an empty array rather than null, so code can loop over it before any criteria
        /// are assigned.
        /// </summary>
        public KriteriumZaokrouhleniBanky[] KriteriaZaokrouhleni { get; set; } = Array.Empty<KriteriumZaokrouhleniBanky>();
    }

}
