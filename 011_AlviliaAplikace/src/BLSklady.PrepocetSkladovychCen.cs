/*
 * Produces a plain-text report of how many components a bill of materials needs for 150 pieces,
 * and when missing components can be delivered. It also finds the largest availability value in a
 * bill-of-materials tree and starts the stock price recalculation. A recursive walk over nested
 * bills flattens per-product requirements before the report compares them with stock. The
 * recalculation entry points forward to a remote API when connected; otherwise they run the
 * recalculation locally.
 */
using System.Linq;
using System.Net.Http.Headers;
using Torravio.Framework;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using DevExpress.Xpo;
using static Alvilia.Komunikace.API;

namespace Alvilia.Aplikace;

public partial class BLSklady
{
    private static string VytvorDodaciTerminReport(
        int kusovnikOid,
        double? skutecneMnozstviKDispozici,
        string dostupnostText,
        KusovnikVypocetContext context)
    {
        const double pozadovaneMnozstvi = 150;

        // Keyed by product Oid, holding the total quantity needed across the whole tree; null
        // product Oid means only the bill itself is expanded at the top level.
        var pozadavkyProduktu = new Dictionary<int, double>();
        AgregujPozadavkyKomponent(null, kusovnikOid, pozadovaneMnozstvi, pozadavkyProduktu, context.PolozkyPodleKusovniku);

        var radky = new List<(string Status, string Kod, string Skladem, string Chybi, string DodaciTermin)>();
        // Sorts by product code where one is known, otherwise by the key as text, so uncoded keys
        // order as strings ("12" before "9").
        foreach (var p in pozadavkyProduktu.OrderBy(x => context.KodyProduktu.TryGetValue(x.Key, out var k) ? k : x.Key.ToString()))
        {
            // A missing stock entry leaves zasoba null and counts as 0, and negative balances are
            // clamped to 0; e.g. need 300 with Zustatek 120 gives chybi 180 and status "!!!".
            context.Zasoba.TryGetValue(p.Key, out var zasoba);
            var skladem = Math.Max(0, zasoba?.Zustatek ?? 0);
            var chybi = Math.Max(0, p.Value - skladem);
            var status = chybi > 0 ? "!!!" : "OK";
            var kod = context.KodyProduktu.TryGetValue(p.Key, out var kodText) ? kodText : $"#{p.Key}";
            // Shortfall with a positive Dostupnost becomes today plus that many days; zero,
            // negative or missing availability reads "nedostupne".
            var dodaciTermin = chybi > 0
                ? ((zasoba?.Dostupnost ?? 0) > 0
                    ? DateTime.Today.AddDays(zasoba?.Dostupnost ?? 0).ToShortDateString()
                    : "nedostupne")
                : "skladem";

            // Stock is rounded down and shortfall up, so a fractional shortage like 0.2 still
            // shows as 1.
            radky.Add((status, kod, $"{Math.Floor(skladem):0}", $"{Math.Ceiling(chybi):0}", dodaciTermin));
        }

        const string statusHeader = "Status";
        const string kodHeader = "Kod";
        const string sklademHeader = "Skladem";
        const string chybiHeader = "Chybi";
        const string dodaciTerminHeader = "Dodaci termin";

        // Each column is as wide as its longest value or header plus two spaces; with no rows the
        // header alone sets the width.
        var sirkaStatus = Math.Max(statusHeader.Length, radky.Any() ? radky.Max(x => x.Status.Length) : 0) + 2;
        var sirkaKod = Math.Max(kodHeader.Length, radky.Any() ? radky.Max(x => x.Kod.Length) : 0) + 2;
        var sirkaSkladem = Math.Max(sklademHeader.Length, radky.Any() ? radky.Max(x => x.Skladem.Length) : 0) + 2;
        var sirkaChybi = Math.Max(chybiHeader.Length, radky.Any() ? radky.Max(x => x.Chybi.Length) : 0) + 2;
        var sirkaDodaciTermin = Math.Max(dodaciTerminHeader.Length, radky.Any() ? radky.Max(x => x.DodaciTermin.Length) : 0) + 2;

        // Text columns are left-aligned and numeric or date columns right-aligned, matching the
        // row formatting below.
        var hlavicka = statusHeader.PadRight(sirkaStatus)
                       + kodHeader.PadRight(sirkaKod)
                       + sklademHeader.PadLeft(sirkaSkladem)
                       + chybiHeader.PadLeft(sirkaChybi)
                       + dodaciTerminHeader.PadLeft(sirkaDodaciTermin);

        var radkyReportu = new List<string>
        {
            $"Dodaci termin pro {pozadovaneMnozstvi} ks",
            $"Mnozstvi k dispozici: {(skutecneMnozstviKDispozici ?? 0)} ks {dostupnostText}",
            "",
            "Kusovnik",
            hlavicka,
            new string('-', hlavicka.Length)
        };

        foreach (var r in radky)
        {
            radkyReportu.Add(
                r.Status.PadRight(sirkaStatus)
                + r.Kod.PadRight(sirkaKod)
                + r.Skladem.PadLeft(sirkaSkladem)
                + r.Chybi.PadLeft(sirkaChybi)
                + r.DodaciTermin.PadLeft(sirkaDodaciTermin));
        }

        return string.Join(Environment.NewLine, radkyReportu);
    }

    private static void AgregujPozadavkyKomponent(
        int? produktOid,
        int? kusovnikOid,
        double pozadovaneMnozstvi,
        Dictionary<int, double> pozadavkyProduktu,
        Dictionary<int, KusovnikPolozkaDTO[]> polozkyPodleKusovniku)
    {
        // Each bill item scales its per-unit need by the requested quantity, so 150 pieces of an
        // item needing 2 yields 300, passed down through nested bills.
        if (kusovnikOid is > 0 && polozkyPodleKusovniku.TryGetValue(kusovnikOid.Value, out var polozky))
        {
            foreach (var polozka in polozky)
            {
                var potreba = polozka.PotrebneMnozstvi * pozadovaneMnozstvi;
                if (polozka.VnorenyKusovnikOid > 0)
                {
                    AgregujPozadavkyKomponent(null, polozka.VnorenyKusovnikOid, potreba, pozadavkyProduktu, polozkyPodleKusovniku);
                }

                // An item with both a nested bill and a component product contributes through both
                // calls.
                if (polozka.KomponentaProduktOid > 0)
                {
                    AgregujPozadavkyKomponent(polozka.KomponentaProduktOid, null, potreba, pozadavkyProduktu, polozkyPodleKusovniku);
                }
            }

            // Returning here means a product whose bill was expanded is never counted itself; only
            // leaf products land in the dictionary.
            return;
        }

        if (produktOid is > 0)
        {
            if (!pozadavkyProduktu.ContainsKey(produktOid.Value))
            {
                pozadavkyProduktu[produktOid.Value] = 0;
            }

            pozadavkyProduktu[produktOid.Value] += pozadovaneMnozstvi;
        }
    }

    private static double? DejMaxDostupnostProduktuVKusovniku(
        int? produktOid,
        int? kusovnikOid,
        Dictionary<int, ZasobaDTO> zasobaProduktu,
        Dictionary<int, KusovnikPolozkaDTO[]> polozkyKusovniku)
    {
        double? vysledek = null;

        // Collects the largest availability over all branches of the bill, recursing into both
        // component and nested bill of each item.
        if (kusovnikOid is > 0 && polozkyKusovniku.TryGetValue(kusovnikOid.Value, out var polozky))
        {
            foreach (var polozka in polozky)
            {
                var dostupnostVVetvi = DejMaxDostupnostProduktuVKusovniku(
                    polozka.KomponentaProduktOid,
                    polozka.VnorenyKusovnikOid,
                    zasobaProduktu,
                    polozkyKusovniku);

                // A null branch replaces the result only while nothing has been found yet; once a
                // value is set, null branches never overwrite it.
                if (vysledek is null || dostupnostVVetvi > vysledek)
                {
                    vysledek = dostupnostVVetvi;
                }
            }
        }

        // The product's own stock entry, when present, replaces whatever the bill branches
        // produced.
        if (produktOid is > 0 && zasobaProduktu.TryGetValue(produktOid.Value, out var vlastniZasoba))
        {
            vysledek = vlastniZasoba.Dostupnost;
        }

        return vysledek;
    }

    [GodFunction]
    public static async Task<PrubehBehuUlohy> PrepoctiSkladoveCeny()
    {
        // Wraps the synchronous overload as a running task so progress and log are tracked through
        // PrubehBehuUlohy.
        return await BeziciUloha.SpustUlohu((BeziciUloha.SynchronniUlohaKeSpusteni)PrepoctiSkladoveCeny, true);
    }

    public static void PrepoctiSkladoveCeny(PrubehBehuUlohy p)
    {
        // The core result's Message becomes the task log; a null result leaves the log null.
        p.TextLogu = PrepoctiSkladoveCenyCore("", "", "", null)?.Message;
    }


    [Api]
    public static string PrepoctiSkladoveCenyVybranychPolozek(IEnumerable<int> kliceProduktuKPrepoctu)
    {
        // When connected, the same-named remote endpoint does the work and its string is returned
        // instead.
        if (IsConnected)
        {
            return GET<string>("PrepoctiSkladoveCenyVybranychPolozek", kliceProduktuKPrepoctu);
        }
        return PrepoctiSkladoveCenyCore("", "", "", kliceProduktuKPrepoctu)?.Message;
    }
    
    [Api]
    public static async Task<string> PrepoctiSkladoveCenyVsechPolozek()
    {
        if (IsConnected)
        {
            return GET<string>("PrepoctiSkladoveCenyVsechPolozek");
        }
        // Locally, the whole recalculation runs as a task and its log text is returned.
        return (await PrepoctiSkladoveCeny()).TextLogu;
    }
}
