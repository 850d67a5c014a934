/*
 * Turns Kaufland, PayPal and semicolon CSV exports into breakdown or statement lines for bank
 * documents. Kaufland order rows are summed per order number, with reversal rows kept under a
 * separate key, and fee rows are summed per calendar month; PridejObjednavkyKaufland and
 * PridejPoplatkyKaufland then turn both dictionaries into RadekRozpisu rows. ImportujRadkyRozpisu
 * writes breakdown rows as child rows of one bank document line, chooses their exchange rates and
 * optionally pairs them with ledger items through NajdiPolozkuInPost. NactiVypisPayPalSoubor
 * checks the header, each row and the running balance, then emits gross and fee lines. Input
 * problems are collected as ChybaVstupu entries rather than thrown.
 */
using Torravio.Framework;
using Torravio.Shared;
using DevExpress.Xpo;
using Alvilia.Komunikace.Core;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Alvilia.Aplikace
{
    public static partial class BLBanka
    {
        /// <summary>
        /// Adds one Kaufland order row to the running totals in objednavky, keyed by order number,
        /// keeping the earliest date and the latest billing name.
        /// </summary>
        private static void NactiObjednavkuKaufland(
    IReadOnlyList<string> hodnoty,
    int cisloRadku,
    IReadOnlyDictionary<string, int> indexy,
    string textUctovani,
    DateTime datum,
    IDictionary<string, (decimal Castka, string Nazev, DateTime Datum)> objednavky,
    ICollection<ChybaVstupu> chyby)
        {
            // Hodnota looks the column position up in indexy, so every column named here must have
            // been mapped by the caller.
            string prodejniStains = Hodnota(hodnoty, indexy, "order_number");
            // A row with no order number or with "n/a" is skipped without recording an error.
            if (string.IsNullOrWhiteSpace(prodejniStains) || string.Equals(prodejniStains, "n/a", StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            // If a parse fails, an error is recorded and nothing is written, because the
            // dictionary update is the last step.
            if (!ParseDecimalSmartCore(Hodnota(hodnoty, indexy, "price_gross"), out decimal cenaBrutto))
            {
                chyby.Add(new ChybaVstupu("Neplatná hodnota price_gross.", cisloRadku));
                return;
            }

            if (!ParseDecimalSmartCore(Hodnota(hodnoty, indexy, "shipping_charges_gross"), out decimal poplatkyBrutto))
            {
                chyby.Add(new ChybaVstupu("Neplatná hodnota shipping_charges_gross.", cisloRadku));
                return;
            }

            // Reversal rows get their own key so they are not netted against the sale. For
            // example, order "A1" and its storno become "A1" and "A1_vratka", and
            // PridejObjednavkyKaufland turns the second into an expense.
            string klic = textUctovani.Trim('\"').StartsWith("Storno Freigabe Verkaufserlös", StringComparison.OrdinalIgnoreCase)
                ? prodejniStains + "_vratka"
                : prodejniStains;

            // Trim removes the lone space when one name part is empty. Each row overwrites the
            // stored name, so the last row of an order wins.
            string jmeno = $"{Hodnota(hodnoty, indexy, "billing.first_name")} {Hodnota(hodnoty, indexy, "billing.last_name")}".Trim();

            // When the key is new, objednavka is the default tuple (amount 0, default date), so
            // the row's own date is taken. Otherwise the earlier date wins: a stored 5th and an
            // incoming 3rd keep the 3rd.
            decimal castkaObjednavky = objednavky.TryGetValue(klic, out var objednavka) ? objednavka.Castka : 0;
            DateTime datumObjednavky = objednavka.Datum == default || datum < objednavka.Datum ? datum : objednavka.Datum;

            // Totals accumulate gross price plus gross shipping. Rows 100 + 5 and 20 + 0 give 125.
            objednavky[klic] = (castkaObjednavky + cenaBrutto + poplatkyBrutto, jmeno, datumObjednavky);
        }

        /// <summary>
        /// Adds one Kaufland fee row to the per-month fee totals in mesicniPoplatky.
        /// </summary>
        private static void NactiPoplatekKaufland(
            IReadOnlyList<string> hodnoty,
            int cisloRadku,
            IReadOnlyDictionary<string, int> indexy,
            string textUctovani,
            DateTime datum,
            IDictionary<string, decimal> mesicniPoplatky,
            ICollection<ChybaVstupu> chyby)
        {
            if (!ParseDecimalSmartCore(Hodnota(hodnoty, indexy, "fee_net"), out decimal poplatek))
            {
                chyby.Add(new ChybaVstupu("Neplatná hodnota fee_net.", cisloRadku));
                return;
            }

            // A zero net fee falls back to the absolute amount column. In this branch the storno
            // sign flip below is not applied.
            if (poplatek == 0)
            {
                if (!ParseDecimalSmartCore(Hodnota(hodnoty, indexy, "amount"), out decimal castka))
                {
                    chyby.Add(new ChybaVstupu("Neplatná hodnota amount.", cisloRadku));
                    return;
                }

                poplatek = Math.Abs(castka);
            }
            else if (textUctovani.Trim('\"').StartsWith("Storno Freigabe Verkaufserlös", StringComparison.OrdinalIgnoreCase))
            {
                // A storno with a non-zero fee is negated so it lowers the month total. A month
                // that ends negative becomes a receipt in PridejPoplatkyKaufland.
                poplatek = -poplatek;
            }

            // The key uses the invariant yyyy-MM form, which PridejPoplatkyKaufland parses back by
            // appending "-01".
            string mesic = datum.ToString("yyyy-MM", CultureInfo.InvariantCulture);
            mesicniPoplatky[mesic] = (mesicniPoplatky.TryGetValue(mesic, out decimal soucet) ? soucet : 0) + poplatek;
        }

        /// <summary>
        /// Emits one breakdown row per accumulated order. The order key goes into the note and the
        /// billing name into the text.
        /// </summary>
        private static void PridejObjednavkyKaufland(
            DataRozpisu data,
            IEnumerable<KeyValuePair<string, (decimal Castka, string Nazev, DateTime Datum)>> objednavky)
        {
            foreach (var objednavka in objednavky)
            {
                // The ordinal suffix test matches the key built in NactiObjednavkuKaufland.
                bool vratka = objednavka.Key.EndsWith("_vratka", StringComparison.Ordinal);

                // The amount is always stored unsigned and the direction is carried only by
                // Strana.
                data.Radky.Add(new RadekRozpisu
                {
                    Datum = objednavka.Value.Datum,
                    Strana = vratka ? StranaBankovniTransakceEnum.Výdej : StranaBankovniTransakceEnum.Příjem,
                    Castka = Math.Abs(objednavka.Value.Castka),
                    Poznamka = objednavka.Key,
                    Text = objednavka.Value.Nazev
                });
            }
        }

        /// <summary>
        /// Emits one breakdown row per month of summed fees, dated to the first day of that month.
        /// </summary>
        private static void PridejPoplatkyKaufland(
            DataRozpisu data,
            IEnumerable<KeyValuePair<string, decimal>> poplatky)
        {
            foreach (var poplatek in poplatky)
            {
                // A key that fails to parse gives DateTime.MinValue. A negative total such as
                // -12.50 becomes a receipt of 12.50, and a positive one an expense.
                data.Radky.Add(new RadekRozpisu
                {
                    Datum = DateTime.TryParseExact(
                        poplatek.Key + "-01",
                        "yyyy-MM-dd",
                        CultureInfo.InvariantCulture,
                        DateTimeStyles.None,
                        out DateTime datumPoplatku)
                            ? datumPoplatku
                            : DateTime.MinValue,
                    Strana = poplatek.Value < 0 ? StranaBankovniTransakceEnum.Příjem : StranaBankovniTransakceEnum.Výdej,
                    Castka = Math.Abs(poplatek.Value),
                    Poznamka = poplatek.Key
                });
            }
        }

        /// <summary>
        /// Reads a UTF-8, semicolon-separated file by fixed column positions: 0 date, 2 transaction
        /// ID, 3 note, 4 text, 5 variable symbol, 6 amount. Every row takes the same side from
        /// strana.
        /// </summary>
        private static NacteniImportu<DataRozpisu> NactiDataCsvRozpisu(string jmenoSouborCSV, StranaBankovniTransakceEnum strana)
        {
            NacteniImportu<DataRozpisu> vysledek = new(new DataRozpisu());

            // If the CSV reader reports the file invalid, its errors are copied and an empty
            // result is returned.
            NacteniImportu<CsvSoubor> csv = NactiCsvSoubor(jmenoSouborCSV, Encoding.UTF8, ';');
            if (!csv.JePlatne)
            {
                vysledek.Chyby.AddRange(csv.Chyby);
                return vysledek;
            }

            foreach (CsvVstupniRadek radek in csv.Data.Radky)
            {
                IReadOnlyList<string> hodnoty = radek.Hodnoty;

                // Column 6 is read below, so shorter rows are rejected.
                if (hodnoty.Count < 7)
                {
                    vysledek.Chyby.Add(new ChybaVstupu("Řádek musí obsahovat alespoň 7 sloupců.", radek.CisloRadku));
                    continue;
                }

                // Rows with an empty variable symbol are skipped silently. That value later
                // becomes VariabilniSymbol, which NajdiPolozkuInPost compares with HS_Obj.
                if (string.IsNullOrWhiteSpace(hodnoty[5]))
                {
                    continue;
                }

                // The date is parsed with the current culture, so the accepted format depends on
                // the machine's regional settings.
                if (!DateTime.TryParse(hodnoty[0], CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime datum))
                {
                    vysledek.Chyby.Add(new ChybaVstupu($"Neplatné datum '{hodnoty[0]}'.", radek.CisloRadku));
                    continue;
                }

                if (!ParseDecimalSmartCore(hodnoty[6], out decimal castka))
                {
                    vysledek.Chyby.Add(new ChybaVstupu($"Neplatná částka '{hodnoty[6]}'.", radek.CisloRadku));
                    continue;
                }

                vysledek.Data.Radky.Add(new RadekRozpisu
                {
                    Datum = datum,
                    Strana = strana,
                    Castka = castka,
                    IDBankovniTransakce = hodnoty[2].Trim(),
                    Text = hodnoty[4].Trim(),
                    Poznamka = hodnoty[3].Trim(),
                    VariabilniSymbol = hodnoty[5].Trim()
                });
            }

            // The empty-file error is added only when no other error exists.
            if (vysledek.JePlatne && vysledek.Data.Radky.Count == 0)
            {
                vysledek.Chyby.Add(new ChybaVstupu("Soubor neobsahuje žádné importovatelné položky."));
            }

            // Rows end up ordered by transaction ID (ordinal), not by file order. List.Sort is
            // unstable, so rows with equal IDs may swap places.
            vysledek.Data.Radky.Sort((leva, prava) => string.Compare(leva.IDBankovniTransakce, prava.IDBankovniTransakce, StringComparison.Ordinal));
            return vysledek;
        }

        /// <summary>
        /// Maps a column name to its position through indexy and returns that cell of the row.
        /// </summary>
        private static string Hodnota(IReadOnlyList<string> hodnoty, IReadOnlyDictionary<string, int> indexy, string nazev)
        {
            return hodnoty[indexy[nazev]];
        }

        /// <summary>
        /// Appends each error's text through PripojDoProtokolu. The caller's variable receives the
        /// final text through ref.
        /// </summary>
        private static void PridejChybyVstupuDoProtokolu(IEnumerable<ChybaVstupu> chyby, ref string protokol)
        {
            foreach (ChybaVstupu chyba in chyby)
            {
                protokol = PripojDoProtokolu(protokol, chyba.ToString());
            }
        }

        /// <summary>
        /// Creates one child bank row under rodic for each breakdown row and returns how many of
        /// them were paired with a ledger item. With zachovatDatum each child keeps its own date
        /// and gets a per-day exchange rate; otherwise it copies the parent's date and rate.
        /// </summary>
        private static int ImportujRadkyRozpisu(RadekBankovnihoDokladu rodic, IReadOnlyCollection<RadekRozpisu> radky, bool parovatPodleHsObj = false, bool zachovatDatum = false)
        {
            if (radky.Count == 0)
            {
                return 0;
            }

            DatovyProstor ax = rodic.DatovyProstor;
            // The earliest date limits which exchange-rate lists are loaded, since lists ending
            // before it cannot cover any row.
            DateTime nejstarsiDatum = radky.Min(x => x.Datum).Date;
            // Rate lists are needed only when rows keep their own dates in a foreign currency.
            KurzovniListek[] kurzy = zachovatDatum && !rodic.Doklad.Mena.JeNarodniMena
                ? ax.Query<KurzovniListek>().Where(x => x.DatumDo >= nejstarsiDatum).ToArray()
                : Array.Empty<KurzovniListek>();
            // Without pairing the candidate array is empty, so NajdiPolozkuInPost returns null for
            // every row.
            PolozkaSaldokonta[] kandidatiPolozek = parovatPodleHsObj ? NactiKandidatyInPost(rodic, radky) : Array.Empty<PolozkaSaldokonta>();
            // Numbering continues after the highest existing child of this parent. The cast to
            // int? makes Max return null when there are no children, giving 0. Children 1–3 mean
            // the new rows start at 4.
            int poradi = rodic.Doklad.Radky.Where(x => x.RozpisParent == rodic).Max(x => (int?)x.PoradiVRozpisu) ?? 0;
            int cisloRadku = 0;
            int sparovano = 0;
            foreach (RadekRozpisu data in radky)
            {
                cisloRadku++;
                SupervisorCore.ShowWaitWindow($"Zpracování {cisloRadku}/{radky.Count}");
                RadekBankovnihoDokladu novyRadek = new(ax);
                // The row joins the document before the loop moves on, so later rows in this loop
                // can reuse its rate through the same-day lookup below.
                rodic.Doklad.Radky.Add(novyRadek);
                novyRadek.RozpisParent = rodic;
                novyRadek.RadekVypisu = rodic.RadekVypisu;
                novyRadek.PoradiVRozpisu = ++poradi;
                novyRadek.Datum = zachovatDatum ? data.Datum : rodic.Datum;
                novyRadek.Strana = data.Strana;
                if (!zachovatDatum)
                {
                    novyRadek.KurzMeny = rodic.KurzMeny;
                }
                else if (rodic.Doklad.Mena.JeNarodniMena)
                {
                    novyRadek.KurzMeny = 1;
                }
                else
                {
                    // The rate comes from the first other row in the document on the same day,
                    // then from the rate list covering that day for the document currency, and
                    // otherwise 0.
                    float? kurzDne = rodic.Doklad.Radky.Where(x => x != novyRadek && x.Datum.Date == data.Datum.Date).Select(x => (float?)x.KurzMeny).FirstOrDefault();
                    KurzovniListek? kurzovniListek = kurzy.FirstOrDefault(x => x.DatumOd.Date <= data.Datum.Date && x.DatumDo.Date >= data.Datum.Date);
                    novyRadek.KurzMeny = kurzDne ?? kurzovniListek?.Meny.FirstOrDefault(x => x.Mena == rodic.Doklad.Mena)?.KurzMeny ?? 0;
                }
                novyRadek.Castka = data.Castka;
                novyRadek.Poznamka = data.Poznamka;
                novyRadek.Text = data.Text;
                novyRadek.IDBankovniTransakce = data.IDBankovniTransakce;
                novyRadek.JeUhradaSalda = data.JeUhradaSalda;
                // An empty symbol is stored as null; otherwise TruncateCore is called with a limit
                // of 90.
                novyRadek.VariabilniSymbol = string.IsNullOrWhiteSpace(data.VariabilniSymbol) ? null! : TruncateCore(data.VariabilniSymbol,90);
                // PolozkaSalda is set, and the count raised, only when exactly one candidate
                // matches.
                PolozkaSaldokonta polozka = NajdiPolozkuInPost(rodic, data, kandidatiPolozek);
                if (polozka != null!){
                    novyRadek.PolozkaSalda = polozka;
                    sparovano++;
                }
            }

            // Reached only when at least one row was added, because an empty input returns
            // earlier.
            rodic.MaRozpis = true;
            return sparovano;
        }

        /// <summary>
        /// Matches a candidate on HS_Obj (case-insensitive), on currency, and on an exact amount:
        /// MajiZaplatit for receipts, MameZaplatitBezOdeslano for expenses. It returns null for
        /// zero or several matches, so an ambiguous row is never paired.
        /// </summary>
        private static PolozkaSaldokonta NajdiPolozkuPodleHsObj(
            BankovniDoklad doklad,
            RadekBankovnihoVypisu data,
            IEnumerable<PolozkaSaldokonta> kandidati)
        {
            PolozkaSaldokonta[] shody = kandidati
                .Where(x => string.Equals(x.Doklad?.HS_Obj, data.HSObjProParovani, StringComparison.OrdinalIgnoreCase))
                .Where(x => x.Mena == doklad.Mena)
                .Where(x => data.Strana == StranaBankovniTransakceEnum.Příjem
                    ? x.MajiZaplatit == data.Castka
                    : x.MameZaplatitBezOdeslano == data.Castka)
                .ToArray();
            return shody.Length == 1 ? shody[0] : null!;
        }

        /// <summary>
        /// Uses the same rules as NajdiPolozkuPodleHsObj, with the breakdown row's variable symbol
        /// compared against HS_Obj.
        /// </summary>
        private static PolozkaSaldokonta NajdiPolozkuInPost(
            RadekBankovnihoDokladu rodic,
            RadekRozpisu data,
            IEnumerable<PolozkaSaldokonta> kandidati)
        {
            PolozkaSaldokonta[] shody = kandidati
                .Where(x => string.Equals(x.Doklad?.HS_Obj, data.VariabilniSymbol, StringComparison.OrdinalIgnoreCase))
                .Where(x => x.Mena == rodic.Doklad.Mena)
                .Where(x => data.Strana == StranaBankovniTransakceEnum.Příjem
                    ? x.MajiZaplatit == data.Castka
                    : x.MameZaplatitBezOdeslano == data.Castka)
                .ToArray();
            return shody.Length == 1 ? shody[0] : null!;
        }

        /// <summary>
        /// Builds statement lines in the currency kodMeny from a PayPal CSV export. With rozpis
        /// set, it also requires the file to be the complete breakdown of one payout.
        /// </summary>
        internal static NacteniImportu<DataBankovnihoVypisu> NactiVypisPayPalSoubor(string soubor, string kodMeny, bool rozpis)
        {
            var vysledek = new NacteniImportu<DataBankovnihoVypisu>(new DataBankovnihoVypisu { KodMeny = kodMeny });
            if (string.IsNullOrWhiteSpace(kodMeny))
            {
                vysledek.Chyby.Add(new ChybaVstupu("Pro PayPal musí mít bankovní doklad určenou měnu."));
                return vysledek;
            }
            // The encoding rejects invalid UTF-8 bytes. The file is comma-separated.
            var csv = NactiCsvSoubor(soubor, new UTF8Encoding(false, true), ',');
            // CSV errors are copied before the validity check, so they are reported in both cases.
            vysledek.Chyby.AddRange(csv.Chyby);
            if (!csv.JePlatne)
            {
                return vysledek;
            }
            var column = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            var header = csv.Data.Radky[0];
            for (int i = 0; i < header.Hodnoty.Count; i++)
            {
                // Names are normalised (no-break space to space, trimmed, leading byte-order mark
                // removed) so the first column matches "Datum". For duplicates the first position
                // is kept.
                string name = header.Hodnoty[i].Replace('\u00A0', ' ').Trim().TrimStart('\uFEFF');
                if (!column.TryAdd(name, i))
                {
                    vysledek.Chyby.Add(new ChybaVstupu($"Duplicitní sloupec '{name}'.", 1));
                }
            }
            // Every missing required column is reported before processing stops.
            foreach (string name in new[] {"Datum","Čas","Časové pásmo","Popis","Měna","Brutto","Poplatek","Netto","Zůstatek","ID transakce","E-mailová adresa odesílatele","Název","Název banky","Bankovní účet","Výše poštovného a balného","Daň z prodeje","ID faktury","Referenční ID transakce"})
            {
                if (!column.ContainsKey(name))
                {
                    vysledek.Chyby.Add(new ChybaVstupu($"Chybí sloupec PayPal '{name}'.", 1));
                }
            }
            if (!vysledek.JePlatne)
            {
                return vysledek;
            }
            var movements = new List<PayPalPohyb>();
            // Holds currency:ID pairs so the same transaction ID may appear once per currency.
            var ids = new HashSet<string>(StringComparer.Ordinal);
            foreach (var radek in csv.Data.Radky.Skip(1))
            {
                string value(string name) => radek.Hodnoty[column[name]];
                if (radek.Hodnoty.Count != header.Hodnoty.Count)
                {
                    vysledek.Chyby.Add(new ChybaVstupu("Počet hodnot neodpovídá hlavičce PayPal.", radek.CisloRadku));
                    continue;
                }
                // Month/day/year with a one- or two-digit 24-hour clock, parsed invariantly. The
                // time zone must be present, but the time itself is used as written.
                if (!DateTime.TryParseExact($"{value("Datum")} {value("Čas")}", new[]{"M/d/yyyy HH:mm:ss","M/d/yyyy H:mm:ss"}, CultureInfo.InvariantCulture,DateTimeStyles.None,out DateTime datum) || string.IsNullOrWhiteSpace(value("Časové pásmo")))
                {
                    vysledek.Chyby.Add(new ChybaVstupu("Neplatné datum, čas nebo chybějící časové pásmo PayPal (M/d/yyyy HH:mm:ss).", radek.CisloRadku));
                    continue;
                }
                if (!PayPalCastka(value("Brutto"),out decimal brutto) || !PayPalCastka(value("Poplatek"),out decimal poplatek) || !PayPalCastka(value("Netto"),out decimal netto) || !PayPalCastka(value("Zůstatek"),out decimal zustatek))
                {
                    vysledek.Chyby.Add(new ChybaVstupu("Neplatná částka nebo zůstatek PayPal.", radek.CisloRadku));
                    continue;
                }
                // For example, gross 100,00, fee -3,40 and net 96,60 pass.
                if (brutto + poplatek != netto)
                {
                    vysledek.Chyby.Add(new ChybaVstupu("Brutto + Poplatek neodpovídá Netto.", radek.CisloRadku));
                    continue;
                }
                string popis = value("Popis");
                // Descriptions are compared exactly. Payments mark the gross line as a ledger
                // settlement, and transfers are excluded from breakdown lines. Hold rows are
                // accepted, and their IDs get a suffix below.
                bool platba = popis == "Express Checkout Payment" || popis == "General Payment" || popis == "Payment Refund" || popis == "Payment Reversal";
                bool prevod = popis == "General Currency Conversion" || popis == "Bank Transfer" || popis == "Transfer to Bank" || popis == "Withdrawal";
                bool drzeni = popis == "General Hold" || popis == "General Hold Release" || popis == "Hold on Balance for Dispute Investigation" || popis == "Cancellation of Hold for Dispute Resolution" || popis == "Dispute Fee";
                if (!platba && !prevod && !drzeni)
                {
                    vysledek.Chyby.Add(new ChybaVstupu($"Nepodporovaný typ operace PayPal '{popis}'.", radek.CisloRadku));
                    continue;
                }
                string originalId = value("ID transakce");
                if (string.IsNullOrWhiteSpace(originalId))
                {
                    vysledek.Chyby.Add(new ChybaVstupu("Chybí ID transakce PayPal.", radek.CisloRadku));
                    continue;
                }
                string id = originalId;
                // The suffixes let a payment, its hold and its release share one PayPal ID without
                // being flagged as duplicates. For example: "X", "X/hold", "X/release".
                if (popis == "General Hold" || popis == "Hold on Balance for Dispute Investigation")
                {
                    id += "/hold";
                }
                if (popis == "General Hold Release" || popis == "Cancellation of Hold for Dispute Resolution")
                {
                    id += "/release";
                }
                string currency = value("Měna");
                // The duplicate test runs before the currency filter, so duplicates are reported
                // in every currency.
                if (string.IsNullOrWhiteSpace(id) || !Regex.IsMatch(currency, "^[A-Z]{3}$") || !ids.Add(currency + ":" + id))
                {
                    vysledek.Chyby.Add(new ChybaVstupu("Chybějící nebo duplicitní ID transakce ve stejné měně, případně neplatná měna.", radek.CisloRadku));
                    continue;
                }
                // Other currencies are dropped from a statement, but in a breakdown they are an
                // error.
                if (!string.Equals(currency, kodMeny, StringComparison.OrdinalIgnoreCase))
                {
                    if (rozpis)
                    {
                        vysledek.Chyby.Add(new ChybaVstupu($"Měna {currency} nesouhlasí s měnou rozpisu {kodMeny}. Rozpis musí být v jediné měně.", radek.CisloRadku));
                    }
                    continue;
                }
                // The conversion row is still added, so the balance check below includes it.
                if (rozpis && popis == "General Currency Conversion")
                {
                    vysledek.Chyby.Add(new ChybaVstupu("Měnovou konverzi nelze přiřadit k rozpisu jediné výplaty. Načtěte celý výpis virtuální banky.", radek.CisloRadku));
                }
                movements.Add(new PayPalPohyb { Datum = datum, Brutto = brutto, Poplatek = poplatek, Netto = netto, Zustatek = zustatek, ID = id, PuvodniID = originalId, Popis = popis, JePlatba = platba, JePrevod = prevod, Faktura = value("ID faktury"), Reference = value("Referenční ID transakce"), Jmeno = value("Název"), CisloRadku = radek.CisloRadku });
            }
            if (movements.Count == 0)
            {
                vysledek.Chyby.Add(new ChybaVstupu($"Soubor neobsahuje transakce v měně {kodMeny}."));
                return vysledek;
            }
            vysledek.Data.DatumOd = movements.Min(x => x.Datum).Date;
            vysledek.Data.DatumDo = movements.Max(x => x.Datum).Date;
            // File order is treated as chronological. A first row with balance 150 and net 50
            // gives an opening balance of 100.
            vysledek.Data.PocatecniZustatek = movements[0].Zustatek - movements[0].Netto;
            vysledek.Data.KonecnyZustatek = movements[^1].Zustatek;
            decimal ocekavany = vysledek.Data.PocatecniZustatek.Value;
            // The expected balance is never reset to the file's value, so one break is reported on
            // that row and on each later one.
            foreach (var m in movements)
            {
                ocekavany += m.Netto;
                if (ocekavany != m.Zustatek)
                {
                    vysledek.Chyby.Add(new ChybaVstupu("Zůstatek PayPal nenavazuje na předchozí pohyb v této měně.", m.CisloRadku));
                }
                // Transfers give no lines in a breakdown; the payout is checked separately below.
                if (rozpis && m.JePrevod)
                {
                    continue;
                }
                // The note joins the non-empty parts: name, invoice, original ID and reference.
                string note = string.Join("; ", new[] { m.Jmeno, m.Faktura, "ID transakce: " + m.PuvodniID, string.IsNullOrWhiteSpace(m.Reference) ? null : "Referenční ID: " + m.Reference }.Where(x => !string.IsNullOrWhiteSpace(x)));
                // Each movement yields a gross line under its ID and a fee line under ID + "/fee".
                // Zero amounts are dropped by AddPayPalRadek.
                AddPayPalRadek(vysledek.Data, m, m.Brutto, m.ID, m.Popis, note, null, m.JePlatba, rozpis);
                AddPayPalRadek(vysledek.Data, m, m.Poplatek, m.ID + "/fee", "PayPal – poplatek", note, null, false, rozpis);
            }
            if (rozpis)
            {
                // Conversions are excluded, so this counts only payouts.
                var withdrawals = movements.Where(x => x.JePrevod && x.Popis != "General Currency Conversion").ToArray();
                if (withdrawals.Length != 1)
                {
                    vysledek.Chyby.Add(new ChybaVstupu("Rozpis musí obsahovat právě jednu výplatu PayPal. Vyberte úplný export transakcí příslušné výplaty."));
                }
                else
                {
                    var odliv = withdrawals[0];
                    vysledek.Data.IDVyplatyPayPal = odliv.ID;
                    vysledek.Data.DatumVyplatyPayPal = odliv.Datum.Date;
                    if ((odliv.Netto >= 0 || odliv.Poplatek != 0 || odliv != movements[^1]) || vysledek.Data.PocatecniZustatek != 0 || vysledek.Data.KonecnyZustatek != 0 || -odliv.Netto != vysledek.Data.Radky.Sum(x => x.Castka))
                    {
                        vysledek.Chyby.Add(new ChybaVstupu("Nelze prokázat úplný rozpis této výplaty: musí uzavírat celý zůstatek z nuly do nuly, bez konverzí a vlastního poplatku výplaty. Načtěte celý výpis virtuální banky.", odliv.CisloRadku));
                    }
                }
            }
            if (vysledek.Data.Radky.Count == 0)
            {
                vysledek.Chyby.Add(new ChybaVstupu("Soubor neobsahuje žádné importovatelné položky PayPal."));
            }
            return vysledek;
        }

        private static bool PayPalCastka(string value, out decimal amount)
        {
            // Removes no-break, narrow no-break and plain spaces, then parses with the cs-CZ
            // decimal comma. "1 234,56" gives 1234.56, and thousand separators other than spaces
            // fail.
            return decimal.TryParse(value.Replace("\u00A0", "").Replace("\u202F", "").Replace(" ", ""), NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.GetCultureInfo("cs-CZ"), out amount);
        }

        /// <summary>
        /// Zero amounts add nothing. In a breakdown the signed amount is kept and every line is a
        /// receipt. Otherwise the absolute amount is used and the sign picks the side, so -3,40
        /// becomes an expense of 3,40.
        /// </summary>
        private static void AddPayPalRadek(DataBankovnihoVypisu data, PayPalPohyb movement, decimal amount, string id, string text, string note, string vs, bool payment, bool breakdown)
        {
            if (amount == 0)
            {
                return;
            }
            data.Radky.Add(new RadekBankovnihoVypisu { Datum = movement.Datum.Date, Castka = breakdown ? amount : Math.Abs(amount), Strana = breakdown || amount > 0 ? StranaBankovniTransakceEnum.Příjem : StranaBankovniTransakceEnum.Výdej, IDBankovniTransakce = id, Text = text, Poznamka = note, VariabilniSymbol = vs, JeUhradaSalda = payment, CisloRadku = movement.CisloRadku });
        }
    }
}
