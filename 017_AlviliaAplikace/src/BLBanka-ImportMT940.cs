/*
 * Imports MT940 (STA) bank statement files into bank document rows. NactiStaSoubor first merges
 * :86: continuation lines with SpojPokracovaciRadkySta. It then passes each tagged line to a small
 * parser that fills one DataBankovnihoVypisu and records format problems as ChybaVstupu entries
 * with line numbers, and finally applies variant-specific date and symbol adjustments.
 * ImportujDataBankovnihoVypisu takes such parsed data and checks it against a BankovniDoklad:
 * IBAN, currency and, on request, PayPal repeated-import conflicts. It then copies the statement
 * header and creates one RadekBankovnihoDokladu per selected transaction, with an exchange rate
 * and an optionally matched ledger item.
 */
using System;

using System.Linq;

using System.Collections.Generic;

using System.Text;

using System.IO;

using DevExpress.Xpo;

using Torravio.Framework;




namespace Alvilia.Aplikace
{

    public static partial class BLBanka
    {
        /// <summary>
        /// Applies parsed statement data to an existing bank document and returns whether the
        /// import succeeded. Every rejection appends a message to protokol and returns false before
        /// any field of doklad is changed. The PayPal branch can also return true without changing
        /// anything, when the same statement is already loaded.
        /// </summary>
        internal static bool ImportujDataBankovnihoVypisu(BankovniDoklad doklad, DataBankovnihoVypisu data, string jmenoSouboru,
            ref string protokol, bool povolitPrazdnyVypis = false, bool kontrolovatIdPayPal = false)
        {
            // IBAN is compared only when both the input and the document's account carry one.
            // Spaces are removed on both sides and case is ignored, so "cz12 3456" matches
            // "CZ123456".
            if (!string.IsNullOrWhiteSpace(data.IBAN))
            {
                if (!string.IsNullOrWhiteSpace(doklad.BankovniUcet?.IBAN) &&
                    !string.Equals(doklad.BankovniUcet?.IBAN?.Replace(" ", string.Empty),
                        data.IBAN.Replace(" ", string.Empty), StringComparison.OrdinalIgnoreCase))
                {
                    protokol = PripojDoProtokolu(protokol, "IBAN ve vstupu '" + data.IBAN + "' nesouhlasí s účtem bankovního dokladu.");
                    return false;
                }
            }

            // An input without a currency code skips this check; otherwise the code must equal the
            // document currency's ISO code, ignoring case.
            if (!string.IsNullOrWhiteSpace(data.KodMeny) &&
                !string.Equals(data.KodMeny, doklad.Mena?.ISOKod, StringComparison.OrdinalIgnoreCase))
            {
                protokol = PripojDoProtokolu(protokol, $"Měna ve vstupu '{data.KodMeny}' nesouhlasí s měnou bankovního dokladu '{doklad.Mena?.ISOKod}'.");
                return false;
            }

            // Rows with no statement account number are always kept. Rows that name one are kept
            // only when both the account number (exact, case-sensitive) and the currency
            // (case-insensitive) match the document, so an input covering several accounts
            // contributes just this account's rows.
            var transakceProDoklad = data.Radky
                .Where(x => string.IsNullOrWhiteSpace(x.CisloUctuVypisu) ||
                    (string.Equals(x.CisloUctuVypisu, doklad.BankovniUcet?.Cislo, StringComparison.Ordinal) &&
                     string.Equals(x.KodMenyVypisu, doklad.Mena?.ISOKod, StringComparison.OrdinalIgnoreCase)))
                .ToList();
            // An empty selection is rejected unless povolitPrazdnyVypis is set; in that case the
            // header is still updated and no rows are added.
            if (transakceProDoklad.Count == 0 && !povolitPrazdnyVypis)
            {
                protokol = PripojDoProtokolu(protokol, "Ve vstupu není žádná transakce pro účet a měnu vybraného bankovního dokladu.");
                return false;
            }

            var ds = doklad.DatovyProstor;
            // The PayPal checks run in order against rows already stored for the same transaction
            // IDs. A stored row whose data differ fails first, then an ID already on a different
            // document fails, and only then is an already filled document compared as a whole.
            if (kontrolovatIdPayPal)
            {
                #region Deterministická ochrana proti opakovanému importu stejného PayPal výpisu.
                var idTransakci = transakceProDoklad
                    .Select(x => x.IDBankovniTransakce)
                    .ToArray();
                var existujiciRadky = NactiExistujiciRadkyPayPal(doklad, idTransakci);
                var nesouhlasnyRadek = transakceProDoklad.FirstOrDefault(x =>
                    existujiciRadky.Any(y =>
                        y.IDBankovniTransakce == x.IDBankovniTransakce &&
                        !ShodujeSeRadekPayPal(y, x.IDBankovniTransakce, x.Castka, x.Strana, x.Datum, x.Text, x.Poznamka)));
                if (nesouhlasnyRadek != null)
                {
                    protokol = PripojDoProtokolu(protokol, new ChybaVstupu(
                        "Existující transakce PayPal " + nesouhlasnyRadek.IDBankovniTransakce +
                        " má jinou částku, stranu, datum nebo údaje.", nesouhlasnyRadek.CisloRadku).ToString());
                    return false;
                }

                // ReferenceEquals compares object identity, so a stored row counts as belonging to
                // this document only when its Doklad is the very instance passed in.
                var duplikaceNaJinemDokladu = transakceProDoklad.FirstOrDefault(x =>
                    existujiciRadky.Any(y => y.IDBankovniTransakce == x.IDBankovniTransakce && !ReferenceEquals(y.Doklad, doklad)));
                if (duplikaceNaJinemDokladu != null)
                {
                    protokol = PripojDoProtokolu(protokol, new ChybaVstupu(
                        "Transakce PayPal " + duplikaceNaJinemDokladu.IDBankovniTransakce +
                        " je již na jiném výpisu tohoto účtu a měny.", duplikaceNaJinemDokladu.CisloRadku)
                        .ToString());
                    return false;
                }

                // A document that already has rows is never extended. Either it holds exactly this
                // statement, which is reported as already loaded and treated as success, or the
                // import is refused.
                if (doklad.Radky.Count > 0)
                {
                    // Identical requires the stored rows, the document rows and the incoming
                    // transactions to have the same count, with every incoming transaction
                    // matching some stored row. For example, three incoming, three stored and
                    // three on the document, all matching, passes.
                    var totozneRadky = existujiciRadky.Length == transakceProDoklad.Count &&
                        doklad.Radky.Count == transakceProDoklad.Count &&
                        transakceProDoklad.All(x => existujiciRadky.Any(y =>
                            ShodujeSeRadekPayPal(y, x.IDBankovniTransakce, x.Castka, x.Strana, x.Datum, x.Text, x.Poznamka)));
                    // The period and both balances must also agree. A balance missing from the
                    // input compares unequal to the document's value, so such a statement is never
                    // reported as already loaded.
                    var totozneObdobi = doklad.Datum.Date == data.DatumOd && doklad.DatumDo?.Date == data.DatumDo &&
                        doklad.PocatecniZustatek == data.PocatecniZustatek &&
                        doklad.Konecnyzustatek == data.KonecnyZustatek;
                    bool stejnyNacteny = totozneRadky && totozneObdobi;
                    protokol = PripojDoProtokolu(protokol, stejnyNacteny
                        ? "Výpis PayPal je již načten."
                        : "Doklad již obsahuje jiný nebo překrývající se výpis. Použijte prázdný doklad pro samostatný úplný výpis.");
                    return stejnyNacteny;
                }
                #endregion
            }

            // The header is written before the rate lists are queried, because that query and the
            // row dates below read the new doklad.Datum.
            doklad.Datum = data.DatumOd;
            doklad.DatumDo = data.DatumDo;
            doklad.VypisCislo = data.CisloVypisu;
            // Balances missing from the input leave the document's current values untouched.
            if (data.PocatecniZustatek.HasValue)
            {
                doklad.PocatecniZustatek = data.PocatecniZustatek.Value;
            }
            if (data.KonecnyZustatek.HasValue)
            {
                doklad.Konecnyzustatek = data.KonecnyZustatek.Value;
            }

            // For the national currency no rate lists are loaded and every row gets rate 1.
            // Otherwise only lists ending on or after the statement start are fetched, once, and
            // then searched per row in memory.
            var kurzoveListky = doklad.Mena.JeNarodniMena
                ? new List<KurzovniListek>()
                : ds.Query<KurzovniListek>().Where(x => x.DatumDo >= doklad.Datum).ToList();

            // Candidates are loaded once for all input rows, including rows filtered out above, so
            // the per-row lookup needs no further query.
            var polozkyPodleHsObj = NactiKandidatyPodleHsObj(ds,
                data.Radky.Select(x => x.HSObjProParovani));

            // Ledger candidates for the normalized variable symbols of the selected rows are
            // preloaded here, and the returned object is disposed once all rows are added.
            using (var instanceDelkyVS = RadekBankovnihoDokladuValidace.PrednactiKandidatySaldaProImport(
                ds,
                transakceProDoklad.Select(x => NormalizujVariabilniSymbol(x.VariabilniSymbol))))
            {
                // Change notifications on the row collection are held back while rows are added;
                // the finally block resumes them even when adding a row throws.
                doklad.Radky.SuspendChangedEvents();
                try
                {
                    foreach (var transakce in transakceProDoklad)
                    {
                        // A one-day statement puts every row on that day. Otherwise a transaction
                        // dated before the statement start is moved to the start and later dates
                        // are kept; for example, a start on the 5th and a transaction on the 3rd
                        // give the 5th.
                        var datum = doklad.Datum == doklad.DatumDo ? doklad.Datum : transakce.Datum < doklad.Datum ? doklad.Datum : transakce.Datum;
                        float kurz = doklad.Mena.JeNarodniMena ? 1 : 0;
                        if (!doklad.Mena.JeNarodniMena)
                        {
                            // The rate comes from the first list whose validity covers the row
                            // date and that has an entry for the document currency; when none is
                            // found the rate stays 0.
                            kurz = kurzoveListky.FirstOrDefault(x => x.DatumOd.Date <= datum && x.DatumDo.Date >= datum)?.Meny.FirstOrDefault(x => x.Mena?.Oid == doklad.Mena.Oid)?.KurzMeny ?? 0;
                        }

                        var radek = new RadekBankovnihoDokladu(ds);
                        doklad.Radky.Add(radek);
                        radek.Datum = datum;
                        radek.KurzMeny = kurz;
                        radek.Strana = transakce.Strana;
                        // Without a value in the input, the row keeps its default JeUhradaSalda.
                        if (transakce.JeUhradaSalda.HasValue)
                        {
                            radek.JeUhradaSalda = transakce.JeUhradaSalda.Value;
                        }
                        radek.CisloBU = transakce.CisloBU;
                        radek.Castka = transakce.Castka;
                        radek.SpecifickySymbol = transakce.SpecifickySymbol;
                        radek.KonstantniSymbol = transakce.KonstantniSymbol;
                        // Uses the same normalization as the preload keys above.
                        radek.VariabilniSymbol = NormalizujVariabilniSymbol(transakce.VariabilniSymbol);
                        radek.Text = transakce.Text;
                        radek.Poznamka = transakce.Poznamka;
                        radek.IDBankovniTransakce = transakce.IDBankovniTransakce;
                        radek.IBAN = transakce.IBAN;
                        radek.BIC = transakce.BIC;

                        // A ledger item is looked up only for rows carrying a matching key, and a
                        // failed lookup leaves PolozkaSalda unset.
                        if (!string.IsNullOrWhiteSpace(transakce.HSObjProParovani))
                        {
                            var polozka = NajdiPolozkuPodleHsObj(doklad, transakce, polozkyPodleHsObj);
                            if (polozka != null)
                            {
                                radek.PolozkaSalda = polozka;
                            }
                        }
                    }
                }
                finally
                {
                    doklad.Radky.ResumeChangedEvents();
                }
            }

            // The file name is recorded only on the successful path.
            doklad.SouborSNactenymVypisem = jmenoSouboru;
            return true;
        }

        /// <summary>
        /// Returns null for blank input; otherwise it trims the text. When the
        /// BankaDeleteFirstZeroFromVS setting is on and the text parses as a long, it is
        /// reformatted without leading zeros, e.g. " 000123 " becomes "123"; text that does not
        /// parse keeps its zeros. The result is cut by TruncateCore with limit 90.
        /// </summary>
        private static string NormalizujVariabilniSymbol(string variabilniSymbol)
        {
            if (string.IsNullOrWhiteSpace(variabilniSymbol))
            {
                return null;
            }

            string vystup = variabilniSymbol.Trim();
            if (SupervisorKlasikCore.Nastaveni.BankaDeleteFirstZeroFromVS &&
                long.TryParse(vystup, out long cisloVs))
            {
                vystup = cisloVs.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }

            return TruncateCore(vystup, 90);
        }

        /// <summary>
        /// Parses an STA file into a single DataBankovnihoVypisu. Format problems are gathered in
        /// vysledek.Chyby with line numbers while parsing continues, so the caller must inspect the
        /// errors. The Unicredit variant is read as UTF-8, all others with code page 852.
        /// </summary>
        internal static NacteniImportu<DataBankovnihoVypisu> NactiStaSoubor(string jmenoSouboru, VariantaSta varianta)
        {
            var vysledek = new NacteniImportu<DataBankovnihoVypisu>(new DataBankovnihoVypisu());
            var kodovani = varianta == VariantaSta.Unicredit ? System.Text.Encoding.UTF8 : System.Text.Encoding.GetEncoding(852);
            var radky = SpojPokracovaciRadkySta(File.ReadAllLines(jmenoSouboru, kodovani));
            // The transaction that following detail lines attach to. It is reset by :20:, :62F:
            // and :64:, so details after those records are reported instead of being attached.
            RadekBankovnihoVypisu aktualniRadek = null;
            // These flags record whether a valid statement number and valid balances were seen.
            // They decide whether later occurrences replace the stored values, and they drive the
            // missing-field errors after the loop.
            bool jeCisloVypisu = false, jePocatecniZustatek = false, jeKonecnyZustatek = false;

            for (int indexRadku = 0; indexRadku < radky.Count; indexRadku++)
            {
                var radek = radky[indexRadku];
                // Line numbers are 1-based and count merged lines, so after continuation lines are
                // joined they can differ from the physical lines of the file.
                int cisloRadku = indexRadku + 1;
                // Blank lines and the block terminators "-" or "-}" are skipped before the tag
                // length check.
                if (string.IsNullOrWhiteSpace(radek) || JeKonecBlokuSta(radek)) continue;
                if (radek.Length < 4)
                {
                    vysledek.Chyby.Add(new ChybaVstupu("Řádek je kratší než čtyřznaková značka MT940.", cisloRadku));
                }
                else if (radek.StartsWith(":25:", StringComparison.Ordinal))
                {
                    NactiUcetSta(radek, varianta, vysledek.Data, cisloRadku, vysledek.Chyby);
                }
                else if (radek.StartsWith(":28C:", StringComparison.Ordinal))
                {
                    if (ZkusNacistCisloVypisuSta(radek, varianta, cisloRadku, vysledek.Chyby, out int cisloVypisu))
                    {
                        // With several :28C: records the lowest statement number wins; for
                        // example, 12 then 11 keeps 11.
                        if (!jeCisloVypisu || cisloVypisu < vysledek.Data.CisloVypisu) vysledek.Data.CisloVypisu = cisloVypisu;
                        jeCisloVypisu = true;
                    }
                }
                else if (radek.StartsWith(":60F:", StringComparison.Ordinal))
                {
                    if (ZkusNacistZustatekSta(radek, "počáteční zůstatek", cisloRadku, vysledek.Chyby,
                        out DateTime datumOd, out decimal pocatecniZustatek, out string kodMenyOd))
                    {
                        NastavKodMenySta(vysledek.Data, kodMenyOd, cisloRadku, vysledek.Chyby);
                        // The earliest opening balance wins, so a file with several statements
                        // starts its period on the earliest date and carries that record's opening
                        // balance.
                        if (!jePocatecniZustatek || datumOd < vysledek.Data.DatumOd)
                        {
                            vysledek.Data.DatumOd = datumOd;
                            vysledek.Data.PocatecniZustatek = pocatecniZustatek;
                        }
                        jePocatecniZustatek = true;
                    }
                }
                else if (radek.StartsWith(":62F:", StringComparison.Ordinal))
                {
                    if (ZkusNacistZustatekSta(radek, "konečný zůstatek", cisloRadku, vysledek.Chyby,
                        out DateTime datumDo, out decimal konecnyZustatek, out string kodMenyDo))
                    {
                        NastavKodMenySta(vysledek.Data, kodMenyDo, cisloRadku, vysledek.Chyby);
                        // Each valid :62F: overwrites the closing date and balance, so the last
                        // one in the file is kept regardless of its date.
                        vysledek.Data.DatumDo = datumDo;
                        vysledek.Data.KonecnyZustatek = konecnyZustatek;
                        jeKonecnyZustatek = true;
                    }
                    // The current transaction is reset even when the closing record is invalid.
                    aktualniRadek = null;
                }
                else if (radek.StartsWith(":61:", StringComparison.Ordinal))
                {
                    aktualniRadek = NactiTransakciSta(radek, varianta, cisloRadku, vysledek.Chyby);
                    // Informational ING PL entries are parsed so that their detail lines have an
                    // owner, but they are not added to the rows.
                    if (aktualniRadek != null && !JeInformacniZaznamIngPlSta(aktualniRadek, varianta))
                    {
                        vysledek.Data.Radky.Add(aktualniRadek);
                    }
                }
                else if (radek.StartsWith(":20:", StringComparison.Ordinal) || radek.StartsWith(":64:", StringComparison.Ordinal))
                {
                    aktualniRadek = null;
                }
                else if (radek.StartsWith(":86:", StringComparison.Ordinal) || radek[0] == '~' || char.IsDigit(radek[0]))
                {
                    if (aktualniRadek == null)
                    {
                        // A :86: without a current transaction is tolerated once any valid closing
                        // balance has been read, because that record resets aktualniRadek; in
                        // every other case it is reported.
                        if (!(radek.StartsWith(":86:", StringComparison.Ordinal) && jeKonecnyZustatek))
                        {
                            vysledek.Chyby.Add(new ChybaVstupu("Detail transakce nemá předcházející platný záznam :61:.", cisloRadku));
                        }
                        continue;
                    }
                    NactiDetailTransakceSta(radek, varianta, aktualniRadek);
                }
            }

            // The missing-field checks run after the loop, so each absent record is reported once
            // for the whole file.
            if (string.IsNullOrWhiteSpace(vysledek.Data.CisloUctu))
            {
                vysledek.Chyby.Add(new ChybaVstupu("Soubor neobsahuje platné číslo účtu v záznamu :25:."));
            }
            if (!jeCisloVypisu)
            {
                vysledek.Chyby.Add(new ChybaVstupu("Soubor neobsahuje platné číslo výpisu v záznamu :28C:."));
            }
            if (!jePocatecniZustatek)
            {
                vysledek.Chyby.Add(new ChybaVstupu("Soubor neobsahuje platný počáteční zůstatek :60F:."));
            }
            if (!jeKonecnyZustatek)
            {
                vysledek.Chyby.Add(new ChybaVstupu("Soubor neobsahuje platný konečný zůstatek :62F:."));
            }
            // GetNumberFromString with argument 10 is applied to every non-blank variable symbol
            // after parsing.
            foreach (var radek in vysledek.Data.Radky)
            {
                if (!string.IsNullOrWhiteSpace(radek.VariabilniSymbol))
                {
                    radek.VariabilniSymbol = GetNumberFromString(radek.VariabilniSymbol, 10);
                }
            }

            // For ING PL the start date moves one day forward when it lies before the end date; a
            // single-day statement keeps its date.
            if (varianta == VariantaSta.IngPl && jePocatecniZustatek && jeKonecnyZustatek && vysledek.Data.DatumOd < vysledek.Data.DatumDo)
            {
                vysledek.Data.DatumOd = vysledek.Data.DatumOd.AddDays(1);
            }

            // For Unicredit the period comes from the transaction dates instead of the balance
            // records; for example, rows on the 2nd and 9th give the 2nd to the 9th. A file
            // without rows keeps the balance dates.
            if (varianta == VariantaSta.Unicredit && vysledek.Data.Radky.Count > 0)
            {
                vysledek.Data.DatumOd = vysledek.Data.Radky.Min(x => x.Datum);
                vysledek.Data.DatumDo = vysledek.Data.Radky.Max(x => x.Datum);
            }

            return vysledek;
        }

        /// <summary>Skládá historicky oddělené řádky detailu :86: do jedné logické transakce.</summary>
        private static IReadOnlyList<string> SpojPokracovaciRadkySta(string[] radky)
        {
            var vysledek = new List<string>();
            for (int i = 0; i < radky.Length; i++)
            {
                if (!radky[i].StartsWith(":86:", StringComparison.Ordinal))
                {
                    vysledek.Add(radky[i]);
                    continue;
                }

                var builder = new System.Text.StringBuilder(radky[i]);
                // A :86: line absorbs the following lines until one starts with ':' or '{', is a
                // block end, or is a lone "$". Absorbed lines are appended without a separator, so
                // ":86:AB" followed by "CD" becomes ":86:ABCD".
                while (i + 1 < radky.Length && !radky[i + 1].StartsWith(":", StringComparison.Ordinal) && !JeKonecBlokuSta(radky[i + 1]) &&
                    !string.Equals(radky[i + 1].Trim(), "$", StringComparison.Ordinal) && !radky[i + 1].StartsWith("{", StringComparison.Ordinal))
                {
                    // The pre-increment both reads the next line and advances the outer loop past
                    // it, so that line is not emitted again.
                    builder.Append(radky[++i]);
                }
                vysledek.Add(builder.ToString());
            }

            return vysledek;
        }

        /// <summary>
        /// Recognizes the block end lines "-" and "-}", ignoring surrounding whitespace.
        /// </summary>
        private static bool JeKonecBlokuSta(string radek)
        {
            string text = radek.Trim();
            return string.Equals(text, "-", StringComparison.Ordinal) || string.Equals(text, "-}", StringComparison.Ordinal);
        }

        /// <summary>
        /// Reads the account from :25: in one of three ways. ING PL strips slashes and drops the
        /// first two characters; a "bank/account" form splits at the first slash; anything else
        /// must look like an IBAN.
        /// </summary>
        private static void NactiUcetSta(string radek, VariantaSta varianta, DataBankovnihoVypisu data, int cisloRadku, ICollection<ChybaVstupu> chyby)
        {
            // Substring(4) drops the ":25:" tag; the caller has already ensured at least four
            // characters.
            string text = radek.Substring(4).Trim();
            if (string.IsNullOrWhiteSpace(text))
            {
                chyby.Add(new ChybaVstupu("Záznam :25: neobsahuje číslo účtu.", cisloRadku));
                return;
            }

            if (varianta == VariantaSta.IngPl)
            {
                // For ING PL the account is the text minus its first two characters even when it
                // is not a valid PL IBAN. IBAN is set only for "PL" followed by digits, at least
                // 15 characters in all.
                text = text.Trim('/');
                if (text.Length >= 15 && text.StartsWith("PL", StringComparison.OrdinalIgnoreCase) && text.Skip(2).All(char.IsDigit))
                {
                    data.IBAN = text;
                }
                NastavCisloUctuSta(data, text.Length > 2 ? text.Substring(2) : text, cisloRadku, chyby);
                return;
            }

            int lomitko = text.IndexOf('/');
            // The slash form needs text after the slash; a trailing slash falls through to the
            // IBAN check.
            if (lomitko >= 0 && lomitko < text.Length - 1)
            {
                data.KodBanky = text.Substring(0, lomitko).Trim();
                NastavCisloUctuSta(data, text.Substring(lomitko + 1).Trim(), cisloRadku, chyby);
                return;
            }

            string identifikator = text;
            // A trailing three-letter suffix is removed, provided something remains before it.
            if (identifikator.Length > 3 && identifikator.Substring(identifikator.Length - 3).All(char.IsLetter))
            {
                identifikator = identifikator.Substring(0, identifikator.Length - 3);
            }

            // IBAN-like means two letters followed only by digits, 15 characters or more.
            if (identifikator.Length >= 15 && identifikator.Take(2).All(char.IsLetter) && identifikator.Skip(2).All(char.IsDigit))
            {
                data.IBAN = identifikator;
                // The remainder skips the country code and the two check digits.
                string zbytek = identifikator.Substring(4);
                if (identifikator.StartsWith("CZ", StringComparison.OrdinalIgnoreCase) && zbytek.Length >= 4)
                {
                    data.KodBanky = zbytek.Substring(0, 4);
                }
                // A 24-character CZ identifier leaves a 20-character remainder: its first four
                // characters became the bank code above and its last ten become the account
                // number. Shorter CZ identifiers and all others use everything after the country
                // code.
                string cisloUctu = identifikator.StartsWith("CZ", StringComparison.OrdinalIgnoreCase) && zbytek.Length >= 20
                    ? zbytek.Substring(zbytek.Length - 10)
                    : identifikator.Substring(2);
                NastavCisloUctuSta(data, cisloUctu, cisloRadku, chyby);
            }
            else
            {
                chyby.Add(new ChybaVstupu("Neplatné číslo účtu v záznamu :25: '" + text + "'.", cisloRadku));
            }
        }

        /// <summary>
        /// The first account number is stored. A later one that ShodujeSeCisloUctuGpc does not
        /// treat as the same is reported and the stored value kept, while a matching one replaces
        /// it.
        /// </summary>
        private static void NastavCisloUctuSta(DataBankovnihoVypisu data, string cisloUctu, int cisloRadku, ICollection<ChybaVstupu> chyby)
        {
            if (!string.IsNullOrWhiteSpace(data.CisloUctu) && !ShodujeSeCisloUctuGpc(data.CisloUctu, cisloUctu))
            {
                chyby.Add(new ChybaVstupu($"Soubor obsahuje více různých čísel účtu: '{data.CisloUctu}' a '{cisloUctu}'.", cisloRadku));
            }
            else
            {
                data.CisloUctu = cisloUctu;
            }
        }

        /// <summary>
        /// Takes the statement number before any '/' suffix and accepts 1 to 5 digits, so
        /// ":28C:00123/001" gives 123 and "123456" is rejected.
        /// </summary>
        private static bool ZkusNacistCisloVypisuSta(string radek, VariantaSta varianta, int cisloRadku, ICollection<ChybaVstupu> chyby, out int cisloVypisu)
        {
            string text = radek.Substring(5).Trim();
            cisloVypisu = 0;
            int lomitko = text.IndexOf('/');
            if (lomitko >= 0)
            {
                text = text.Substring(0, lomitko);
            }

            // NumberStyles.None together with the digit check excludes signs, spaces and
            // separators, and five digits always fit an int.
            if (text.Length >= 1 && text.Length <= 5 && text.All(char.IsDigit) &&
                int.TryParse(text, System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out cisloVypisu))
            {
                return true;
            }

            chyby.Add(new ChybaVstupu("Neplatné číslo výpisu '" + text + "' v záznamu :28C:.", cisloRadku));
            return false;
        }

        /// <summary>
        /// Parses :60F: or :62F: by fixed positions: index 5 holds the C/D mark, 6 to 11 the date,
        /// 12 to 14 the currency and the rest the amount. All four parts are checked and each bad
        /// part is reported before returning, so one bad record can yield several errors.
        /// </summary>
        private static bool ZkusNacistZustatekSta(string radek, string nazev, int cisloRadku, ICollection<ChybaVstupu> chyby,
            out DateTime datum, out decimal zustatek, out string kodMeny)
        {
            datum = default;
            zustatek = 0;
            kodMeny = null;
            // Sixteen characters is the minimum that reaches the first amount character.
            if (radek.Length < 16)
            {
                chyby.Add(new ChybaVstupu("Záznam " + nazev + " je příliš krátký.", cisloRadku));
                return false;
            }

            string textDatum = radek.Substring(6, 6);
            kodMeny = radek.Substring(12, 3);
            string textCastka = radek.Substring(15).Trim();
            bool datumOk = ZkusNacistDatumSeStoletimSta(textDatum, out datum);
            bool castkaOk = ParseDecimalSmartCore(textCastka, out zustatek);
            bool menaOk = kodMeny.Length == 3 && kodMeny.All(char.IsLetter);
            bool znaceniOk = radek[5] == 'C' || radek[5] == 'D';
            if (!datumOk) chyby.Add(new ChybaVstupu($"Neplatné datum '{textDatum}' v záznamu {nazev}.", cisloRadku));
            if (!castkaOk) chyby.Add(new ChybaVstupu($"Neplatná částka '{textCastka}' v záznamu {nazev}.", cisloRadku));
            if (!menaOk) chyby.Add(new ChybaVstupu($"Neplatný kód měny '{kodMeny}' v záznamu {nazev}.", cisloRadku));
            if (!znaceniOk) chyby.Add(new ChybaVstupu($"Neplatný příznak zůstatku '{radek[5]}', očekáváno C nebo D.", cisloRadku));
            // A D mark negates the balance, so a debit of 100 becomes -100.
            if (radek[5] == 'D')
            {
                zustatek = -zustatek;
            }
            return datumOk && castkaOk && menaOk && znaceniOk;
        }

        /// <summary>
        /// The first currency seen is kept in upper case, and a different later code is reported
        /// and ignored. The comparison ignores case, so "czk" after "CZK" passes.
        /// </summary>
        private static void NastavKodMenySta(DataBankovnihoVypisu data, string kodMeny, int cisloRadku, ICollection<ChybaVstupu> chyby)
        {
            if (!string.IsNullOrWhiteSpace(data.KodMeny) && !string.Equals(data.KodMeny, kodMeny, StringComparison.OrdinalIgnoreCase))
            {
                chyby.Add(new ChybaVstupu($"Soubor obsahuje více různých měn: '{data.KodMeny}' a '{kodMeny}'.", cisloRadku));
            }
            else
            {
                data.KodMeny = kodMeny.ToUpperInvariant();
            }
        }

        /// <summary>
        /// Parses a :61: line into a transaction: value date, optional four-digit entry date, mark,
        /// optional one-letter code, amount, four-character transaction code and references. A
        /// structural failure reports one error and returns null, which leaves the following detail
        /// lines without an owner.
        /// </summary>
        private static RadekBankovnihoVypisu NactiTransakciSta(string radek, VariantaSta varianta, int cisloRadku, ICollection<ChybaVstupu> chyby)
        {
            string text61 = radek.Substring(4);
            if (text61.Length < 12)
            {
                chyby.Add(new ChybaVstupu("Záznam :61: je příliš krátký.", cisloRadku));
                return null;
            }

            string textDatum = text61.Substring(0, 6);
            if (!ZkusNacistDatumSeStoletimSta(textDatum, out DateTime datum))
            {
                chyby.Add(new ChybaVstupu("Neplatné datum transakce '" + textDatum + "'.", cisloRadku));
                return null;
            }

            int index = 6;
            // Four digits right after the value date are treated as the entry date and skipped.
            if (text61.Length >= index + 4 && text61.Substring(index, 4).All(char.IsDigit))
            {
                index += 4;
            }

            string textStrana;
            // Two-letter reversal marks are tested before the single letters, since 'R' alone is
            // neither C nor D and would be rejected.
            if (text61.Length >= index + 2 && (text61.Substring(index, 2) == "RC" || text61.Substring(index, 2) == "RD"))
            {
                textStrana = text61.Substring(index, 2);
                index += 2;
            }
            else if (index < text61.Length && (text61[index] == 'C' || text61[index] == 'D'))
            {
                textStrana = text61[index].ToString();
                index++;
            }
            else
            {
                chyby.Add(new ChybaVstupu("Záznam :61: neobsahuje platný příznak C, D, RC nebo RD.", cisloRadku));
                return null;
            }

            // A single letter other than N or S is skipped as a one-character code; N and S are
            // left in place.
            if (index < text61.Length && char.IsLetter(text61[index]) && text61[index] != 'N' && text61[index] != 'S')
            {
                index++;
            }

            int castkaZacatek = index;
            // The amount is the longest run of digits, commas and dots, and it must be followed by
            // a transaction code accepted by JePlatnyKodTransakceSta.
            while (index < text61.Length && (char.IsDigit(text61[index]) || text61[index] == ',' || text61[index] == '.'))
            {
                index++;
            }
            if (index == castkaZacatek || !JePlatnyKodTransakceSta(text61, index))
            {
                chyby.Add(new ChybaVstupu("Záznam :61: neobsahuje částku následovanou čtyřznakovým kódem transakce.", cisloRadku));
                return null;
            }
            string textCastka = text61.Substring(castkaZacatek, index - castkaZacatek);
            if (!ParseDecimalSmartCore(textCastka, out decimal castka))
            {
                chyby.Add(new ChybaVstupu("Neplatná částka transakce '" + textCastka + "'.", cisloRadku));
                return null;
            }

            string kodTransakce = text61.Substring(index, 4);
            index += 4;
            // Consider a body of ten date digits, "C", "100,00", "NTRF" and "REF1//BANK2/X",
            // provided JePlatnyKodTransakceSta accepts NTRF. It gives amount text "100,00", code
            // NTRF, customer reference REF1 and bank reference BANK2, the text between "//" and
            // the next '/'.
            string referenceZakaznika = index < text61.Length ? text61.Substring(index).Trim() : string.Empty;
            int bankReferenceZacatek = referenceZakaznika.IndexOf("//", StringComparison.Ordinal);
            string referenceProSymbol = (bankReferenceZacatek >= 0
                ? referenceZakaznika.Substring(0, bankReferenceZacatek)
                : referenceZakaznika).Trim();
            string reference = bankReferenceZacatek >= 0
                ? referenceZakaznika.Substring(bankReferenceZacatek + 2).Split('/')[0].Trim()
                : null;

            // A zero amount is reported but the row is still returned; ING PL S940 entries with
            // NONREF are exempt.
            if (castka == decimal.Zero && !(varianta == VariantaSta.IngPl && kodTransakce == "S940" && referenceProSymbol == "NONREF"))
            {
                chyby.Add(new ChybaVstupu("Částka transakce :61: nesmí být nulová.", cisloRadku));
            }

            // The transaction ID is the customer reference for ING PL. Other variants use the bank
            // reference when present and fall back to the customer reference.
            string symbolReferenceDetailu = varianta == VariantaSta.IngPl
                ? referenceProSymbol
                : (!string.IsNullOrWhiteSpace(reference) ? reference : referenceProSymbol);
            // C and RD (a reversed debit) count as income; D and RC count as expense.
            bool jeDomacyPrichozi = textStrana == "C" || textStrana == "RD";
            return new RadekBankovnihoVypisu
            {
                Datum = datum,
                Strana = jeDomacyPrichozi ? StranaBankovniTransakceEnum.Příjem : StranaBankovniTransakceEnum.Výdej,
                Castka = castka,
                IDBankovniTransakce = symbolReferenceDetailu,
                KodTransakce = varianta == VariantaSta.IngCz && !string.IsNullOrWhiteSpace(reference)
                    ? DejBezpecnyUsekSta(reference, 0, 2)
                    : kodTransakce
            };
        }

    }
}
