/*
 * Loads, in a few bulk queries, the ZIP-code districts and regions, exchange-rate lines, VAT
 * registrations and, on request, the VAT groups and VAT months that a batch of documents needs,
 * then attaches itself to the data space. Each lookup method takes a fallback, either a delegate
 * or a query filter, and answers from memory only when the preloaded data settles the case. When
 * memory finds more than one candidate, or the case lies outside what was loaded, the fallback
 * runs instead. Answers are remembered per key, nulls included, and every call raises either
 * PocetZasahu or PocetDoplnujicichVyhledani. Dispose puts back the cache that was attached before,
 * so caches can nest.
 */
using DevExpress.Xpo;
using System.Linq.Expressions;

namespace Alvilia.Aplikace;

/// <summary>
/// Jednorázově načtená data číselníků pro zpracování daného rozsahu dokladů.
/// Instance je dočasně připojena k datovému prostoru a používá se jen během dávkového zpracování.
/// </summary>
public sealed partial class DavkovaCacheCiselnikuDokladu : IDisposable
{
    private DatovyProstor? prostor;
    /// <summary>
    /// Cache that was attached to the data space before this one; Dispose puts it back.
    /// </summary>
    private readonly DavkovaCacheCiselnikuDokladu? predchoziCache;
    private readonly Session session;
    private readonly HashSet<int> meny;
    private readonly DateTime datumOd;
    private readonly DateTime datumDo;
    private readonly bool nacistCiselnikyFakturDoslych;
    private KurzovniListekMena[]? kurzy;
    private RegistracekDPH[]? registrace;
    private SkupinaDPH[]? skupinyDph;
    /// <summary>
    /// VAT months grouped by year and month; null unless nacistCiselnikyFakturDoslych was set.
    /// </summary>
    private ILookup<(int Rok, int Mesic), MesicDPH>? mesiceDph;
    /// <summary>
    /// Keys are ZIP codes with spaces removed; values are the distinct district oids of the
    /// matching rows, with null for a row that has no district.
    /// </summary>
    private readonly Dictionary<string, int?[]> okresyPsc = new(StringComparer.Ordinal);
    private readonly Dictionary<string, int?[]> krajePsc = new(StringComparer.Ordinal);
    private readonly List<Okres> okresy = [];
    private readonly List<Kraj> kraje = [];
    /// <summary>
    /// Memo of NajdiKurz results keyed by currency and calendar day; a stored null means nothing
    /// was found, and the lookup is not repeated.
    /// </summary>
    private readonly Dictionary<(int Mena, DateTime Datum), KurzovniListekMena?> vysledkyKurzu = [];
    private readonly Dictionary<(int Zeme, DateTime Od, DateTime Do), RegistracekDPH?> vysledkyRegistraci = [];
    private readonly Dictionary<(int Rok, int Mesic), MesicDPH?> vysledkyMesicuDph = [];

    /// <summary>
    /// Calls answered from memory, memoized nulls included.
    /// </summary>
    public int PocetZasahu { get; private set; }

    /// <summary>
    /// Calls that had to run the caller's fallback or a database query.
    /// </summary>
    public int PocetDoplnujicichVyhledani { get; private set; }

    /// <summary>
    /// Připojí jednorázovou cache do datového prostoru a načte data do paměti.
    /// </summary>
    public static DavkovaCacheCiselnikuDokladu Prednacti(
        DatovyProstor prostor,
        IEnumerable<string> psc,
        IEnumerable<int> meny,
        DateTime datumOd,
        DateTime datumDo,
        bool nacistCiselnikyFakturDoslych = false)
    {
        ArgumentNullException.ThrowIfNull(prostor);
        ArgumentNullException.ThrowIfNull(psc);
        ArgumentNullException.ThrowIfNull(meny);
        // Only the date parts are compared, so 10:00 and 08:00 on the same day still form a valid
        // one-day range.
        if (datumOd.Date > datumDo.Date)
        {
            throw new ArgumentException("Neplatný rozsah dat kurzů.");
        }

        DavkovaCacheCiselnikuDokladu cache = new(prostor, meny, datumOd, datumDo, nacistCiselnikyFakturDoslych);
        cache.NactiPsc(psc);
        cache.NactiKurzyARegistrace();
        // The cache is attached only after both loads succeed, so an exception in a query leaves
        // the earlier cache attached.
        prostor.DavkovaCacheCiselnikuDokladu = cache;
        return cache;
    }

    private DavkovaCacheCiselnikuDokladu(
        DatovyProstor prostor,
        IEnumerable<int> meny,
        DateTime datumOd,
        DateTime datumDo,
        bool nacistCiselnikyFakturDoslych)
    {
        this.prostor = prostor;
        this.session = prostor.Session;
        // Read here, before Prednacti attaches the new cache, so it holds the earlier cache and
        // not this instance.
        this.predchoziCache = prostor.DavkovaCacheCiselnikuDokladu;
        this.meny = new HashSet<int>(meny);
        this.datumOd = datumOd.Date;
        this.datumDo = datumDo.Date;
        this.nacistCiselnikyFakturDoslych = nacistCiselnikyFakturDoslych;
    }

    /// <summary>
    /// Districts and regions of the given ZIP codes (spaces removed, as the address rules ask for them),
    /// with their district and region objects loaded into the session.
    /// </summary>
    private void NactiPsc(IEnumerable<string> psc)
    {
        // Blank entries are dropped, spaces are removed and duplicates merged: "110 00" and
        // "11000" both become the single key "11000".
        string[] klice = psc.Where(x => !string.IsNullOrWhiteSpace(x)).Select(x => x.Replace(" ", "")).Distinct().ToArray();
        if (klice.Length == 0)
        {
            return;
        }

        // One query fetches the rows for all keys; the loop below groups them in memory.
        var radky = session.Query<PSC>().Where(x => klice.Contains(x.Psc)).ToArray();
        foreach (string klic in klice)
        {
            var radkyPsc = radky.Where(x => x.Psc == klic).ToArray();
            // A key with no rows gets an empty array, which is still cached, so later lookups for
            // it count as hits.
            okresyPsc[klic] = radkyPsc.Select(x => x.Okres?.Oid).Distinct().ToArray();
            krajePsc[klic] = radkyPsc.Select(x => x.Okres?.Kraj?.Oid).Distinct().ToArray();
        }
        okresy.AddRange(radky.Where(x => x.Okres != null).Select(x => x.Okres).Distinct());
        // Regions come from the loaded districts, so a region is listed only if some district row
        // points to it.
        kraje.AddRange(okresy.Where(x => x.Kraj != null).Select(x => x.Kraj).Distinct());
    }

    /// <summary>
    /// Exchange-rate lines of the cached currencies whose sheet overlaps datumOd..datumDo, all VAT
    /// registrations and, for received invoices, the VAT groups and VAT months.
    /// </summary>
    private void NactiKurzyARegistrace()
    {
        int[] menyOids = meny.ToArray();
        // A sheet counts when its period overlaps the cached range: for the 5th to the 10th, a
        // sheet for the 1st to the 6th is loaded and one for the 11th to the 20th is not.
        kurzy = session.Query<KurzovniListekMena>().Where(x => menyOids.Contains(x.Mena.Oid)
            && x.KurzovniListek.DatumOd.Date <= datumDo && x.KurzovniListek.DatumDo.Date >= datumOd).ToArray();
        // All VAT registrations are loaded without a filter, which is why NajdiRegistraci needs no
        // coverage check.
        registrace = session.Query<RegistracekDPH>().ToArray();
        if (nacistCiselnikyFakturDoslych)
        {
            skupinyDph = session.Query<SkupinaDPH>().ToArray();
            mesiceDph = session.Query<MesicDPH>().ToArray().ToLookup(x => (x.Rok, x.Mesic));
        }
    }

    /// <summary>
    /// The key is used as given, so a ZIP code that still contains spaces misses the preloaded
    /// entry, runs nacti and is cached under that spelling.
    /// </summary>
    internal int?[] DejOkresyPsc(string psc, Func<int?[]> nacti) => DejPsc(okresyPsc, psc, nacti);

    internal int?[] DejKrajePsc(string psc, Func<int?[]> nacti) => DejPsc(krajePsc, psc, nacti);

    public IEnumerable<SkupinaDPH> DejSkupinyDph(Func<IEnumerable<SkupinaDPH>> nacti)
    {
        // Null only when the groups were not preloaded; the first call then loads them through
        // nacti, and later calls are hits.
        if (skupinyDph == null)
        {
            PocetDoplnujicichVyhledani++;
            skupinyDph = nacti().ToArray();
        }
        else
        {
            PocetZasahu++;
        }

        return skupinyDph;
    }

    internal MesicDPH? NajdiMesicDph(int rok, int mesic, Func<MesicDPH?> nacti)
    {
        (int Rok, int Mesic) klic = (rok, mesic);
        if (vysledkyMesicuDph.TryGetValue(klic, out MesicDPH? vysledek))
        {
            PocetZasahu++;
            return vysledek;
        }

        // Take(2) is enough to tell none, one and several apart; the lookup returns an empty
        // sequence for a missing key.
        MesicDPH?[]? predpocitany = mesiceDph?[klic].Take(2).ToArray() ?? [];
        // With no preloaded months, or with two rows for the same year and month, the fallback
        // decides.
        if (mesiceDph != null && predpocitany.Length <= 1)
        {
            PocetZasahu++;
            vysledek = predpocitany.FirstOrDefault();
        }
        else
        {
            PocetDoplnujicichVyhledani++;
            vysledek = nacti();
        }

        vysledkyMesicuDph[klic] = vysledek;
        return vysledek;
    }

    /// <summary>
    /// Shared by both ZIP lookups; a miss stores the result of nacti, so it runs at most once per
    /// key.
    /// </summary>
    private int?[] DejPsc(Dictionary<string, int?[]> cache, string psc, Func<int?[]> nacti)
    {
        if (cache.TryGetValue(psc, out int?[]? trojice))
        {
            PocetZasahu++;
            return trojice;
        }

        PocetDoplnujicichVyhledani++;
        return cache[psc] = nacti();
    }

    internal KurzovniListekMena? NajdiKurz(int mena, DateTime datum, Expression<Func<KurzovniListekMena, bool>> filtr)
    {
        (int Mena, DateTime Datum) klic = (mena, datum.Date);
        if (vysledkyKurzu.TryGetValue(klic, out KurzovniListekMena? vysledek))
        {
            PocetZasahu++;
            return vysledek;
        }

        // Memory is trusted only for a preloaded currency on a day inside datumOd..datumDo;
        // outside that, the lines in kurzy may be incomplete.
        bool pokryteObdobi = this.meny.Contains(mena) && datum.Date >= datumOd && datum.Date <= datumDo;
        KurzovniListekMena[]? predpocitane = pokryteObdobi
            ? kurzy!.Where(filtr.Compile()).Take(2).ToArray()
            : Array.Empty<KurzovniListekMena>();
        // No match in a covered period gives null without a query; two or more matches send the
        // filter to the database, where FirstOrDefault picks one.
        if (pokryteObdobi && predpocitane.Length <= 1)
        {
            PocetZasahu++;
            vysledek = predpocitane.FirstOrDefault();
        }
        else
        {
            PocetDoplnujicichVyhledani++;
            vysledek = session.Query<KurzovniListekMena>().FirstOrDefault(filtr);
        }

        vysledkyKurzu[klic] = vysledek;
        return vysledek;
    }

    internal RegistracekDPH? NajdiRegistraci(int zeme, DateTime od, DateTime doData, Expression<Func<RegistracekDPH, bool>> filtr)
    {
        (int Zeme, DateTime Od, DateTime Do) klic = (zeme, od, doData);
        if (vysledkyRegistraci.TryGetValue(klic, out RegistracekDPH? vysledek))
        {
            PocetZasahu++;
            return vysledek;
        }

        // Prednacti always sets registrace before handing out the cache, which the null-forgiving
        // operator relies on; the filter is compiled again on every miss.
        RegistracekDPH[] predpocitane = registrace!.Where(filtr.Compile()).Take(2).ToArray();
        if (predpocitane.Length <= 1)
        {
            PocetZasahu++;
            vysledek = predpocitane.FirstOrDefault();
        }
        else
        {
            PocetDoplnujicichVyhledani++;
            vysledek = session.Query<RegistracekDPH>().FirstOrDefault(filtr);
        }
        vysledkyRegistraci[klic] = vysledek;
        return vysledek;
    }

    public void Dispose()
    {
        if (prostor == null)
        {
            return;
        }

        // The earlier cache is restored only while this cache is still the attached one, so a
        // cache attached later is not dropped.
        if (ReferenceEquals(prostor.DavkovaCacheCiselnikuDokladu, this))
        {
            prostor.DavkovaCacheCiselnikuDokladu = predchoziCache;
        }

        // Clearing prostor makes a second Dispose return early.
        prostor = null;
    }
}
