using DevExpress.Xpo;
using Alvilia.Aplikace.Properties;

namespace Alvilia.Aplikace;


public partial class BLImporty
{
    /// <summary>
    /// Column indexes for one opening-balance sheet, located from its header row before any data
    /// row is read.
    /// </summary>
    private sealed class ImportSloupcePocatecnichStavu
    {
        /// <summary>
        /// -1 marks a column that was not found in the sheet, so every index must be checked
        /// against -1 before a cell is read.
        /// </summary>
        public int Kod { get; set; } = -1;
        public int Nazev { get; set; } = -1;
        public int Nazev2 { get; set; } = -1;
        public int MaterialovaSkupina { get; set; } = -1;
        public int Jednotka { get; set; } = -1;
        public int Sklad { get; set; } = -1;
        public int Lokace { get; set; } = -1;
        public int Ean { get; set; } = -1;
        public int Typ { get; set; } = -1;
        public int KombinovanaNomenklatura { get; set; } = -1;
        public int SazbaDph { get; set; } = -1;
        public int TrzbovyUcet { get; set; } = -1;
        public int ZemePuvodu { get; set; } = -1;
        public int VahaKg { get; set; } = -1;
        public int SpalneTeplo { get; set; } = -1;
        public int IcoDodavatele { get; set; } = -1;
        public int KodDodavatele { get; set; } = -1;
        public int ZustatekMnozstvi { get; set; } = -1;
        public int ZustatekCena { get; set; } = -1;
        public int Serie { get; set; } = -1;
        public int VyrobniCislo { get; set; } = -1;
        public int DalsiCleneni { get; set; } = -1;
        public int Stroj { get; set; } = -1;
        public int PoznamkaSerie { get; set; } = -1;
        public int RzStroje { get; set; } = -1;

        /// <summary>
        /// Maps a price column name to its column index; the lookup ignores case, so "Cena" and
        /// "CENA" in a header refer to the same entry, and a second header differing only by case
        /// hits the same key.
        /// </summary>
        public Dictionary<string, int> Ceny { get; } = new(StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// One spreadsheet row after parsing; a null member means the cell was empty or its column was
    /// absent, which is different from a zero quantity or price.
    /// </summary>
    private sealed class ImportRadekZasobXls
    {
        public string? Kod { get; set; }
        public string? Nazev { get; set; }
        public string? Nazev2 { get; set; }
        public string? KodMaterialoveSkupiny { get; set; }
        public string? KodJednotky { get; set; }
        public string? KodSazbyDph { get; set; }
        public double? SazbaDph { get; set; }
        public string? Ean { get; set; }
        public string? KodTrzbovehoUctu { get; set; }
        public string? KodZemePuvodu { get; set; }
        public double? VahaKg { get; set; }
        public double? SpalneTeplo { get; set; }
        public string? IcoDodavatele { get; set; }
        public string? KodDodavatele { get; set; }
        public string? KodSkladu { get; set; }
        public string? KodLokace { get; set; }
        public string? KodKombinovaneNomenklatury { get; set; }
        public string? KodTypu { get; set; }
        public string? KodDalsihoCleneni { get; set; }
        public double? ZustatekMnozstvi { get; set; }
        public decimal? ZustatekCena { get; set; }
        public string? CisloSerie { get; set; }
        public string? VyrobniCislo { get; set; }
        public string? NazevStroje { get; set; }
        public string? PoznamkaSerie { get; set; }
        public string? RzStroje { get; set; }
        /// <summary>
        /// Prices keyed by the same column names as the column map's price entries, compared
        /// without regard to case.
        /// </summary>
        public Dictionary<string, decimal> Ceny { get; } = new(StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Lookups loaded once per product import so rows are resolved by code from dictionaries
    /// instead of a query per row.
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

        /// <summary>
        /// Used when a row gives no material group.
        /// </summary>
        public MaterialovaSkupina VychoziMaterialovaSkupina { get; set; } = null!;
        /// <summary>
        /// Used when a row gives no unit.
        /// </summary>
        public Jednotka VychoziJednotka { get; set; } = null!;
    }

    /// <summary>
    /// State shared while writing opening stock balances: one receipt document and the lookups for
    /// warehouses, locations, series and machines.
    /// </summary>
    private sealed class ImportPocatecnichStavuSkladuContext
    {
        public DatovyProstor DatovyProstor { get; set; } = null!;
        public RadaDokladu RadaPr { get; set; } = null!;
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

        /// <summary>
        /// The receipt that the imported rows are added to.
        /// </summary>
        public Prijemka Prijemka { get; set; } = null!;
        public DruhPohybuMaterialu DpPocatecniStav { get; set; } = null!;
        /// <summary>
        /// Counts rows added but not yet written, so writes can be grouped.
        /// </summary>
        public int CitacRadkuKZapisu { get; set; }
    }

    /// <summary>
    /// A product and its set components as read during product import; a null set means the product
    /// has no components.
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
        /// Quantity of this component per one set; it is a double, so fractional amounts are
        /// allowed.
        /// </summary>
        public double Pocet { get; set; }
    }
}
