/*
 * Holds state for one import batch of received invoices: which of the given company IDs exist, and
 * answers to duplicate-VS and ledger-item questions where its sets cover the case. Prednacti
 * builds the cache, the constructor runs one query for the given IDs, and the cache then attaches
 * itself to the data space, remembering the one attached before. Each lookup method takes a
 * fallback delegate that runs when memory does not cover the case, and raises PocetZasahu or
 * PocetDoplnujicichVyhledani. Dispose restores the earlier cache.
 */
using DevExpress.Xpo;

namespace Alvilia.Aplikace;

/// <summary>
/// Jednorázová cache stavu importovaných došlých faktur pro aktuální dávku.
/// Cache je aktivní jen po dobu, kdy je připojena k datovému prostoru.
/// </summary>
public sealed partial class DavkovaCacheImportuFakturDoslych : IDisposable
{
    private DatovyProstor? prostor;
    private readonly DavkovaCacheImportuFakturDoslych? predchozi;
    /// <summary>
    /// Normalized IDs (trimmed, upper case) that the batch covers; a blank input adds "".
    /// </summary>
    private readonly HashSet<string> pokrytaIca = new(StringComparer.Ordinal);
    private readonly HashSet<string> existujiciIca = new(StringComparer.Ordinal);
    private readonly HashSet<int> pokrytiDodavatele = [];
    private readonly HashSet<string> pokrytiVs = new(StringComparer.Ordinal);
    /// <summary>
    /// Invoice oids per supplier oid and variable symbol; read only when both the supplier and the
    /// symbol are covered.
    /// </summary>
    private readonly Dictionary<(int Dodavatel, string Vs), int[]> fakturyPodleVs = [];
    private readonly HashSet<int> pokrytiDokladuPolozekSalda = [];
    private readonly Dictionary<int, PolozkaSaldokonta[]> polozkySaldaPodleDokladu = [];
    /// <summary>
    /// Memo of NajdiPolozkuSalda per invoice oid, nulls included.
    /// </summary>
    private readonly Dictionary<int, PolozkaSaldokonta?> vysledkyPolozekSalda = [];

    public int PocetZasahu { get; private set; }

    public int PocetDoplnujicichVyhledani { get; private set; }

    /// <summary>
    /// Vytvoří cache pro zadaná IČ a připojí ji do datového prostoru.
    /// </summary>
    public static DavkovaCacheImportuFakturDoslych Prednacti(DatovyProstor prostor, IEnumerable<string> ica)
    {
        ArgumentNullException.ThrowIfNull(prostor);
        ArgumentNullException.ThrowIfNull(ica);

        DavkovaCacheImportuFakturDoslych cache = new(prostor, ica);
        prostor.DavkovaCacheImportuFakturDoslych = cache;

        return cache;
    }

    /// <summary>
    /// Covers the given company IDs and notes which of them a company already has; the cache attached
    /// before is kept for Dispose.
    /// </summary>
    private DavkovaCacheImportuFakturDoslych(DatovyProstor prostor, IEnumerable<string> ica)
    {
        this.prostor = prostor;
        predchozi = prostor.DavkovaCacheImportuFakturDoslych;
        foreach (string ico in ica)
        {
            pokrytaIca.Add(Normalizovat(ico));
        }

        // The empty key is left out of the query, so a blank ID is covered but never found and
        // answers false from memory.
        string[] hledana = pokrytaIca.Where(x => x != "").ToArray();
        foreach (string ico in prostor.Session.Query<Firma>().Where(x => hledana.Contains(x.Ico)).Select(x => x.Ico).ToArray())
        {
            // Returned IDs are normalized again so they compare equal to the covered keys.
            existujiciIca.Add(Normalizovat(ico));
        }
    }

    internal bool ExistujeIco(string? ico, Func<bool> nacti)
    {
        string normalizovane = Normalizovat(ico);
        // A covered ID that is not in existujiciIca gives false without a query.
        if (pokrytaIca.Contains(normalizovane))
        {
            PocetZasahu++;
            return existujiciIca.Contains(normalizovane);
        }

        PocetDoplnujicichVyhledani++;
        return nacti();
    }

    internal int PocetDuplicitnichVs(FakturaDosla faktura, Func<int> nacti)
    {
        int dodavatel = faktura.Subjekt?.Oid ?? 0;
        string vs = faktura.VariabilniSymbol;
        // An invoice without a supplier (oid 0) counts as having no duplicates and skips the
        // fallback.
        if (dodavatel <= 0)
        {
            PocetZasahu++;
            return 0;
        }

        if (dodavatel > 0 && pokrytiDodavatele.Contains(dodavatel) && pokrytiVs.Contains(vs))
        {
            PocetZasahu++;
            // The invoice itself is left out: oids [5, 8] for invoice 5 give 1, and a covered pair
            // missing from the dictionary gives 0.
            return fakturyPodleVs.TryGetValue((dodavatel, vs), out int[]? oidy)
                ? oidy.Count(x => x != faktura.Oid)
                : 0;
        }

        PocetDoplnujicichVyhledani++;
        return nacti();
    }

    internal PolozkaSaldokonta? NajdiPolozkuSalda(FakturaDosla faktura, Func<PolozkaSaldokonta?> nacti)
    {
        if (vysledkyPolozekSalda.TryGetValue(faktura.Oid, out PolozkaSaldokonta? vysledek))
        {
            PocetZasahu++;
            return vysledek;
        }

        // Memory answers only for a covered document with at most one ledger item; the indexer
        // reads the entry directly, so every covered document needs one, and two or more items go
        // to the fallback.
        if (pokrytiDokladuPolozekSalda.Contains(faktura.Oid)
            && polozkySaldaPodleDokladu[faktura.Oid] is { Length: <= 1 } kandidati)
        {
            PocetZasahu++;
            vysledek = kandidati.FirstOrDefault();
            vysledkyPolozekSalda[faktura.Oid] = vysledek;
            return vysledek;
        }

        PocetDoplnujicichVyhledani++;
        vysledek = nacti();
        vysledkyPolozekSalda[faktura.Oid] = vysledek;

        return vysledek;
    }

    private static string Normalizovat(string? hodnota)
    {
        // " cz12 " becomes "CZ12"; null and whitespace become "".
        return string.IsNullOrWhiteSpace(hodnota) ? "" : hodnota.Trim().ToUpperInvariant();
    }

    public void Dispose()
    {
        if (prostor == null)
        {
            return;
        }

        // The earlier cache is restored only while this one is still attached, and clearing
        // prostor makes a second Dispose return early.
        if (ReferenceEquals(prostor.DavkovaCacheImportuFakturDoslych, this))
        {
            prostor.DavkovaCacheImportuFakturDoslych = predchozi;
        }

        prostor = null;
    }
}
