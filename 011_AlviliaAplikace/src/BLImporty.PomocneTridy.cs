/*
 * Nested helper types of BLImporty that hold shared state for import code. Both context classes
 * only group XPO collections, string-keyed lookup dictionaries and default objects, with no logic
 * of their own. ProduktInfo and SadaInfo describe a code and an optional list of code-and-count
 * pairs. Whoever creates a context must fill every member it needs before reading it.
 */
using DevExpress.Xpo;
using Alvilia.Aplikace.Properties;

namespace Alvilia.Aplikace;


public partial class BLImporty
{
    /// <summary>
    /// Reference properties start as null! only to silence nullable warnings, so a property read
    /// before it is assigned is null at runtime.
    /// </summary>
    private sealed class ImportProduktuPocatecnichStavuContext
    {
        public DatovyProstor DatovyProstor { get; set; } = null!;
        public XPCollection<Produkt> Produkty { get; set; } = null!;
        public XPCollection<TypProduktu> TypyProduktu { get; set; } = null!;

        public Dictionary<string, Produkt> ProduktyDict { get; set; } = null!;
        public Dictionary<string, MaterialovaSkupina> MaterialoveSkupinyDict { get; set; } = null!;
        public Dictionary<string, Jednotka> JednotkyDict { get; set; } = null!;
        public Dictionary<string, Ucet> UctyDict { get; set; } = null!;
        public Dictionary<string, Firma> FirmyPodleIcoDict { get; set; } = null!;
        public Dictionary<string, Zeme> ZemeDict { get; set; } = null!;
        public Dictionary<string, KombinovanaNomenklatura> KombinovaneNomenklaturyDict { get; set; } = null!;
        public Dictionary<string, TypProduktu> TypyProduktuDict { get; set; } = null!;
        public Dictionary<string, CenikNaObdobi> Obdobi { get; set; } = null!;
        public Dictionary<string, CenaProduktu> Ceny { get; set; } = null!;

        public MaterialovaSkupina VychoziMaterialovaSkupina { get; set; } = null!;
        public Jednotka VychoziJednotka { get; set; } = null!;
    }

    private sealed class ImportPocatecnichStavuSkladuContext
    {
        public DatovyProstor DatovyProstor { get; set; } = null!;
        public RadaDokladu RadaPr { get; set; } = null!;
        /// <summary>
        /// A plain DateTime with no initializer, so it stays DateTime.MinValue until set.
        /// </summary>
        public DateTime DatumPrijmu { get; set; }

        public XPCollection<Sklad> Sklady { get; set; } = null!;
        public Dictionary<string, Sklad> SkladyDict { get; set; } = null!;
        public Dictionary<string, UlozneMisto> LokaceDict { get; set; } = null!;
        public XPCollection<SkupinaSkladu> SkupinySkladu { get; set; } = null!;
        public SkupinaSkladu VychoziSkupinaSkladu { get; set; } = null!;
        public XPCollection<Serie> Serie { get; set; } = null!;
        public Dictionary<string, Serie> SerieDict { get; set; } = null!;
        public XPCollection<Stroj> Stroje { get; set; } = null!;
        public Dictionary<string, Stroj> StrojDict { get; set; } = null!;

        public Prijemka Prijemka { get; set; } = null!;
        public DruhPohybuMaterialu DpPocatecniStav { get; set; } = null!;
        /// <summary>
        /// An int that starts at zero with each new context, and nothing in this class resets or
        /// bounds it.
        /// </summary>
        public int CitacRadkuKZapisu { get; set; }
    }

    /// <summary>
    /// Both members are nullable, so callers must handle a missing Kod and a missing Sada list as
    /// separate cases.
    /// </summary>
    private class ProduktInfo
    {
        public string? Kod { get; set; }
        public List<SadaInfo>? Sada { get; set; }
    }

    private class SadaInfo
    {
        public string? Kod { get; set; }
        /// <summary>
        /// A double, so counts may be fractional.
        /// </summary>
        public double Pocet { get; set; }
    }
}
