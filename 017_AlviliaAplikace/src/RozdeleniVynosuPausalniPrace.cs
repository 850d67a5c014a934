/*
 * Splits a flat-rate invoice revenue among accounting centres by the work recorded for the same
 * order, request and calendar month. Spocitej finds the rule for the product code and filters the
 * work records with it. It then groups the matches by centre in ascending id order. It returns
 * either per-centre weights plus the ids of matched records that have no request, or an error
 * naming the invoice line. A failed result always carries empty lists.
 */
namespace Alvilia.Aplikace;

/// <summary>
/// Váha jednoho účetního střediska v rozdělení paušálního výnosu.
/// </summary>
internal sealed class VahaStrediskaPausalniPrace
{
    /// <summary>
    /// Vaha is a raw weight, not a fraction: it is 1 for a lone centre, otherwise that centre's sum
    /// of hours times cost rate.
    /// </summary>
    public VahaStrediskaPausalniPrace(int strediskoOid, decimal vaha)
    {
        StrediskoOid = strediskoOid;
        Vaha = vaha;
    }

    public int StrediskoOid { get; }
    public decimal Vaha { get; }
}

/// <summary>
/// Výsledek rozdělení paušálního výnosu mezi práci v útvaru D.
/// </summary>
internal sealed class VysledekRozdeleniVynosuPausalniPrace
{
    /// <summary>
    /// Only Ok and ChybaVypoctu call this, so Chyba is null on success and both lists are empty on
    /// failure.
    /// </summary>
    private VysledekRozdeleniVynosuPausalniPrace(
        Boolean uspech,
        String chyba,
        System.Collections.Generic.IReadOnlyList<VahaStrediskaPausalniPrace> rozdeleni,
        System.Collections.Generic.IReadOnlyList<Int32> pohybyKVazbe)
    {
        Uspech = uspech;
        Chyba = chyba;
        Rozdeleni = rozdeleni;
        PohybyKVazbe = pohybyKVazbe;
    }

    public static VysledekRozdeleniVynosuPausalniPrace Ok(
        System.Collections.Generic.IReadOnlyList<VahaStrediskaPausalniPrace> rozdeleni,
        System.Collections.Generic.IReadOnlyList<Int32> pohybyKVazbe)
    {
        return new VysledekRozdeleniVynosuPausalniPrace(true, null, rozdeleni, pohybyKVazbe);
    }

    public static VysledekRozdeleniVynosuPausalniPrace ChybaVypoctu(String chyba)
    {
        return new VysledekRozdeleniVynosuPausalniPrace(
            false,
            chyba,
            System.Array.Empty<VahaStrediskaPausalniPrace>(),
            System.Array.Empty<Int32>());
    }

    public Boolean Uspech { get; }
    public String Chyba { get; }
    public System.Collections.Generic.IReadOnlyList<VahaStrediskaPausalniPrace> Rozdeleni { get; }
    public System.Collections.Generic.IReadOnlyList<Int32> PohybyKVazbe { get; }
}

/// <summary>
/// Deterministicky rozděluje paušální výnos podle práce ve stejné zakázce, požadavku a měsíci.
/// </summary>
internal static class RozdeleniVynosuPausalniPrace
{
    internal const String KodProduktuUctPausal = "UCT_PAUŠÁL";
    internal const String KodProduktuEkoPoradPausal = "EKO_PORAD_PAUŠÁL";
    internal const String KodProduktuDanPorPausal = "DAŇ_POR_PAUŠÁL";
    internal const String KodVyloucenehoKataloguPrace = "MZD";

    /// <summary>
    /// A work record counts toward the flat-rate product only if its work type code and both flags
    /// equal these values exactly.
    /// </summary>
    private sealed class PravidloPausalniPrace
    {
        public PravidloPausalniPrace(
            String kodProduktuPausal,
            String kodProduktuTypuPrace,
            Boolean? schvaleno,
            Boolean fakturovat)
        {
            KodProduktuPausal = kodProduktuPausal;
            KodProduktuTypuPrace = kodProduktuTypuPrace;
            Schvaleno = schvaleno;
            Fakturovat = fakturovat;
        }

        public String KodProduktuPausal { get; }
        public String KodProduktuTypuPrace { get; }
        public Boolean? Schvaleno { get; }
        public Boolean Fakturovat { get; }
    }

    /// <summary>
    /// The UCT rule takes records marked for billing whose approval value equals null; the other
    /// two take approved records not marked for billing.
    /// </summary>
    private static readonly System.Collections.Generic.IReadOnlyList<PravidloPausalniPrace> Pravidla =
        new[]
        {
            new PravidloPausalniPrace(KodProduktuUctPausal, "UCT", null, true),
            new PravidloPausalniPrace(KodProduktuEkoPoradPausal, "EKO_PORAD_HODINY", true, false),
            new PravidloPausalniPrace(KodProduktuDanPorPausal, "DAŇ_POR_HODINY", true, false)
        };

    internal static Boolean JePausalniProdukt(String kodProduktu)
    {
        return NajdiPravidlo(kodProduktu) != null;
    }

    internal static VysledekRozdeleniVynosuPausalniPrace Spocitej(
        System.Collections.Generic.IEnumerable<PodkladPausalniPrace> podklady,
        String kodProduktuPausal,
        Int32 zakazkaOid,
        Int32 pozadavekOid,
        DateTime duzp,
        Int32 cisloRadku)
    {
        var pravidlo = NajdiPravidlo(kodProduktuPausal);
        if (pravidlo == null)
            return VysledekRozdeleniVynosuPausalniPrace.ChybaVypoctu(
                $"Řádek faktury {cisloRadku}: produkt {kodProduktuPausal} nemá pravidlo pro rozdělení paušální práce.");

        // A DUZP on the 17th selects records from the 1st of that month up to, but not including,
        // the 1st of the next month.
        var datumOd = new DateTime(duzp.Year, duzp.Month, 1);
        var datumDo = datumOd.AddMonths(1);

        // A null source counts as empty. Records without a request id match any request. Records
        // from the excluded work catalogue are dropped even if everything else matches.
        var kandidati = (podklady ?? Enumerable.Empty<PodkladPausalniPrace>())
            .Where(x =>
                x.ZakazkaOid == zakazkaOid &&
                (!x.PozadavekOid.HasValue || x.PozadavekOid.Value == pozadavekOid) &&
                x.Datum >= datumOd &&
                x.Datum < datumDo &&
                x.Schvaleno == pravidlo.Schvaleno &&
                x.Fakturovat == pravidlo.Fakturovat &&
                String.Equals(x.ProduktTypuPraceKod, pravidlo.KodProduktuTypuPrace, StringComparison.Ordinal) &&
                !String.Equals(x.KodKataloguPrace, KodVyloucenehoKataloguPrace, StringComparison.Ordinal))
            .ToList();

        // No matching work is a success with an empty Rozdeleni, not an error.
        if (kandidati.Count == 0)
            return VysledekRozdeleniVynosuPausalniPrace.Ok(
                System.Array.Empty<VahaStrediskaPausalniPrace>(),
                System.Array.Empty<Int32>());

        // One record without a centre rejects the whole line, since it fits no group.
        var pohybBezStrediska = kandidati.FirstOrDefault(x => !x.StrediskoOid.HasValue);
        if (pohybBezStrediska != null)
            return VysledekRozdeleniVynosuPausalniPrace.ChybaVypoctu(
                $"Řádek faktury {cisloRadku}: pohyb práce {pohybBezStrediska.PohybOid} nemá účetní středisko.");

        // Sorting by centre id gives the same weight order for the same input, whatever order the
        // records arrive in.
        var skupiny = kandidati
            .GroupBy(x => x.StrediskoOid!.Value)
            .OrderBy(x => x.Key)
            .ToList();
        // Only matched records without a request id are returned for linking, each record id once.
        var pohyby = kandidati
            .Where(x => !x.PozadavekOid.HasValue)
            .Select(x => x.PohybOid)
            .Distinct()
            .ToList();

        // With one centre it takes weight 1, and the hours and cost checks below are skipped.
        if (skupiny.Count == 1)
            return VysledekRozdeleniVynosuPausalniPrace.Ok(new[]
            {
                new VahaStrediskaPausalniPrace(skupiny[0].Key, 1m)
            }, pohyby);

        var vahy = new System.Collections.Generic.List<VahaStrediskaPausalniPrace>();
        foreach (var skupina in skupiny)
        {
            // With several centres a record with zero or negative hours or cost rate would carry
            // no weight, so the first such record is named in the error.
            var pohybBezHodiny = skupina.FirstOrDefault(x =>
                x.Hodin <= 0.0 ||
                x.CenaNaklad <= 0.00m);
            if (pohybBezHodiny != null)
                return VysledekRozdeleniVynosuPausalniPrace.ChybaVypoctu(
                    $"Řádek faktury {cisloRadku}: pohyb práce {pohybBezHodiny.PohybOid} nemá kladné hodiny nebo nákladovou sazbu.");

            // Example: centre 3 with 1.5 h at 400 and centre 5 with 2 h at 500 give weights 600
            // and 1000, listed in that order, shares 600/1600 and 1000/1600.
            var vaha = skupina.Sum(x => Convert.ToDecimal(x.Hodin) * x.CenaNaklad);
            vahy.Add(new VahaStrediskaPausalniPrace(skupina.Key, vaha));
        }

        var soucet = vahy.Sum(x => x.Vaha);
        if (soucet <= 0.00m)
            return VysledekRozdeleniVynosuPausalniPrace.ChybaVypoctu(
                $"Řádek faktury {cisloRadku}: součet vah pro rozdělení paušálního výnosu není kladný.");

        // Weights are returned undivided by soucet.
        return VysledekRozdeleniVynosuPausalniPrace.Ok(vahy, pohyby);
    }

    /// <summary>
    /// Ordinal and case-sensitive; an unknown or null code gives null.
    /// </summary>
    private static PravidloPausalniPrace NajdiPravidlo(String kodProduktu)
    {
        return Pravidla.FirstOrDefault(x => String.Equals(x.KodProduktuPausal, kodProduktu, StringComparison.Ordinal));
    }
}
