/*
 * Turns bank statement and card settlement files into import results and writes one parsed
 * statement into a bank document. The XML readers find values by local element name, so namespaces
 * do not affect matching. The CSV readers go through NactiCsvSoubor, which decodes the bytes,
 * checks quotes, parses records and trims every value; the format-specific code then maps columns
 * by index. Problems are collected as ChybaVstupu entries in the result's Chyby list instead of
 * being thrown, and a bad row is skipped with its record number while later rows still load.
 * ImportujDataVypisuSba consumes the transactions gathered by NactiTransakciVypisuSba.
 */
using System;
using System.Linq;
using Torravio.Framework;

namespace Alvilia.Aplikace {
    public static partial class BLBanka {
        /// <summary>
        /// Reads one statement entry and appends a TransakceVypisuSba, or adds an error and returns
        /// without a row when the date or amount cannot be read. The credit/debit indicator decides
        /// both the side and the counterparty: "CRDT" uses the debtor account, and any other or
        /// missing value uses the creditor account. The name and IBAN are read from under that
        /// account element, and the message from the transaction details. A missing name, message
        /// or IBAN becomes an empty string, while ID stays null when NtryRef is absent.
        /// </summary>
        private static void NactiTransakciVypisuSba(System.Xml.Linq.XElement xml, int cisloRadku, NacteniImportu<DataVypisuSba> vysledek) {
            System.DateTime datum;
            // The first "Dt" element anywhere under the entry in document order is used, whichever
            // nested date it belongs to.
            if (!ZkusNacistDatum(xml.Descendants().FirstOrDefault(x => x.Name.LocalName == "Dt")?.Value, "Dt", cisloRadku, vysledek.Chyby, out datum)) {
                return;
            }

            decimal castka;
            if (!ZkusNacistDecimal(DejElementPodleLocalName(xml, "Amt")?.Value, "Amt", cisloRadku, vysledek.Chyby, out castka)) {
                return;
            }

            string crDb = DejElementPodleLocalName(xml, "CdtDbtInd")?.Value;
            System.Xml.Linq.XElement detail = xml.Descendants().FirstOrDefault(x => x.Name.LocalName == "TxDtls");
            NactiSymbolySba(detail, out string variabilniSymbol, out string specifickySymbol);
            System.Xml.Linq.XElement strana = string.Equals(crDb, "CRDT", System.StringComparison.Ordinal)
                ? detail?.Descendants().FirstOrDefault(x => x.Name.LocalName == "DbtrAcct")
                : detail?.Descendants().FirstOrDefault(x => x.Name.LocalName == "CdtrAcct");
            string nazev = strana?.Descendants().FirstOrDefault(x => x.Name.LocalName == "Nm")?.Value ?? string.Empty;
            string zprava = detail?.Descendants().FirstOrDefault(x => x.Name.LocalName == "Ustrd")?.Value ?? string.Empty;
            vysledek.Data.Transakce.Add(new TransakceVypisuSba {
                ID = DejElementPodleLocalName(xml, "NtryRef")?.Value,
                Datum = datum,
                Castka = castka,
                Strana = string.Equals(crDb, "CRDT", System.StringComparison.Ordinal)
                    ? StranaBankovniTransakceEnum.Příjem
                    : StranaBankovniTransakceEnum.Výdej,
                VariabilniSymbol = variabilniSymbol,
                SpecifickySymbol = specifickySymbol,
                IBAN = strana?.Descendants().FirstOrDefault(x => x.Name.LocalName == "IBAN")?.Value ?? string.Empty,
                Text = string.Empty,
                Poznamka = SestavPoznamkuFio(nazev, zprava, string.Empty),
            });
        }

        /// <summary>
        /// Splits the EndToEndId under the details' Refs element on "/": the second part gives the
        /// variable symbol and the third the specific symbol. Both stay empty when the details,
        /// Refs or EndToEndId are missing or blank. A part of two characters or fewer yields an
        /// empty symbol, and longer parts go through SubstringEx(2). For "X/Y" the split gives two
        /// parts, so only the variable symbol comes from Y and the specific symbol stays empty.
        /// </summary>
        private static void NactiSymbolySba(System.Xml.Linq.XElement detail, out string variabilniSymbol, out string specifickySymbol) {
            variabilniSymbol = string.Empty;
            specifickySymbol = string.Empty;
            string konstantniSymbol = detail?.Elements()
                .FirstOrDefault(x => x.Name.LocalName == "Refs")?
                .Elements()
                .FirstOrDefault(x => x.Name.LocalName == "EndToEndId")?.Value;
            if (string.IsNullOrWhiteSpace(konstantniSymbol)) {
                return;
            }

            string[] dilciSymboly = konstantniSymbol.Split("/");
            if (dilciSymboly.Length >= 2) {
                variabilniSymbol = dilciSymboly[1].Length <= 2 ? string.Empty : dilciSymboly[1].SubstringEx(2);
            }
            if (dilciSymboly.Length >= 3) {
                specifickySymbol = dilciSymboly[2].Length <= 2 ? string.Empty : dilciSymboly[2].SubstringEx(2);
            }
        }

        /// <summary>
        /// Copies the statement header onto the document, then appends one RadekBankovnihoDokladu
        /// per parsed transaction and adds counts to protokol. Dates are overwritten only when the
        /// statement supplies them; the number and both balances always are. Each new row first
        /// gets the first JeUhradaSalda payment type for its side, which is null when none exists.
        /// </summary>
        private static void ImportujDataVypisuSba(BankovniDoklad doklad, DataVypisuSba data, ref string protokol) {
            var dp = doklad.DatovyProstor;

            doklad.VypisCislo = data.CisloVypisu;
            if (data.DatumOd.HasValue) {
                doklad.Datum = data.DatumOd.Value;
            }
            if (data.DatumDo.HasValue) {
                doklad.DatumDo = data.DatumDo.Value;
            }
            doklad.PocatecniZustatek = data.PocatecniZustatek;
            doklad.Konecnyzustatek = data.KonecnyZustatek;

            // Both lookups run once before the loop, so every row of the same side shares the same
            // DruhPohybuBanky instance.
            var DPUhradaSaldaPrijem = dp.Query<DruhPohybuBanky>().FirstOrDefault(x => x.Strana == StranaBankovniTransakceEnum.Příjem && x.JeUhradaSalda);
            var DPUhradaSaldaVydej = dp.Query<DruhPohybuBanky>().FirstOrDefault(x => x.Strana == StranaBankovniTransakceEnum.Výdej && x.JeUhradaSalda);

            // New rows continue numbering after the highest existing RadekVypisu. With no rows the
            // nullable Max gives null, which becomes 0, so numbering starts at 1.
            int radekVypisu = doklad.Radky.Max(x => (int?)x.RadekVypisu).GetValueOrDefault();
            int vs = 0;
            int vsOpera = 0;
            int vsNovy = 0;

            foreach (var transakceVypisu in data.Transakce) {
                var rad = new RadekBankovnihoDokladu(dp);
                doklad.Radky.Add(rad);

                rad.IDBankovniTransakce = transakceVypisu.ID;

                // A transaction dated before the document date is moved up to it. The document
                // date is the DatumOd set above, or the existing value when DatumOd is null.
                rad.Datum = (transakceVypisu.Datum < doklad.Datum) ? doklad.Datum : transakceVypisu.Datum;
                rad.Strana = transakceVypisu.Strana;
                rad.IBAN = transakceVypisu.IBAN;
                rad.DP = (transakceVypisu.Strana == StranaBankovniTransakceEnum.Příjem) ? DPUhradaSaldaPrijem : DPUhradaSaldaVydej;
                rad.Castka = transakceVypisu.Castka;
                // A blank specific symbol or a literal "0" is stored as null; anything else is
                // trimmed.
                rad.SpecifickySymbol = (string.IsNullOrWhiteSpace(transakceVypisu.SpecifickySymbol) || transakceVypisu.SpecifickySymbol == "0")
                    ? null
                    : transakceVypisu.SpecifickySymbol.Trim();
                rad.Text = transakceVypisu.Text;
                rad.Poznamka = transakceVypisu.Poznamka;
                rad.RadekVypisu = ++radekVypisu;

                // The variable symbol is written only when it parses as a long; otherwise
                // VariabilniSymbol keeps whatever the constructor set. With
                // BankaDeleteFirstZeroFromVS the text is rebuilt from the parsed number, so
                // "00123" becomes "123". Without it, the trimmed text keeps its zeros. Either
                // value goes through TruncateCore with 90.
                if (long.TryParse(transakceVypisu.VariabilniSymbol, out long vsciselna)) {
                    if (SupervisorKlasikCore.Nastaveni.BankaDeleteFirstZeroFromVS) {
                        rad.VariabilniSymbol = TruncateCore(vsciselna.ToString(), 90);
                    }
                    else {
                        rad.VariabilniSymbol = TruncateCore(transakceVypisu.VariabilniSymbol.Trim(), 90);
                    }
                }

                // Each row lands in one of three counters. Rows with a PolozkaSalda count as
                // found. Rows without one lose their payment type and count as new, split by
                // whether a variable symbol exists; only those without a symbol are also marked as
                // not settling a balance.
                if (rad.PolozkaSalda != null) {
                    vsOpera++;
                }
                else {
                    rad.DP = null;
                    if (string.IsNullOrWhiteSpace(transakceVypisu.VariabilniSymbol)) {
                        vs++;
                        rad.JeUhradaSalda = false;
                    }
                    else {
                        vsNovy++;
                    }
                }
            }
            // The first two counts in the summary are written as literal zeros; the other three
            // come from the loop.
            protokol = PripojDoProtokolu(protokol, $"Existující na dokladu 0{Environment.NewLine}Přesunuté z operativy 0{Environment.NewLine}Nové bez VS {vs}{Environment.NewLine}Nové VS nalezen {vsOpera}{Environment.NewLine}Nové VS nenalezen {vsNovy}{Environment.NewLine}");
        }

        /// <summary>
        /// Loads a card settlement XML file into a DataRozpisu result. I/O, access or malformed-XML
        /// failures end the read with one error. A missing firm identifier or bank account adds an
        /// error, but transactions are still read. Every transaction element anywhere in the
        /// document is passed on in order with a 1-based number, and fees accumulate across all of
        /// them.
        /// </summary>
        private static NacteniImportu<DataRozpisu> NactiDataCsobCards(string jmenoSouborXML) {
            NacteniImportu<DataRozpisu> vysledek = new(new DataRozpisu());
            System.Xml.Linq.XDocument document;
            try {
                document = System.Xml.Linq.XDocument.Load(jmenoSouborXML);
            }
            catch (System.IO.IOException ex) {
                vysledek.Chyby.Add(new ChybaVstupu($"Soubor se nepodařilo načíst: {ex.Message}"));
                return vysledek;
            }
            catch (System.UnauthorizedAccessException ex) {
                vysledek.Chyby.Add(new ChybaVstupu($"Soubor nelze otevřít: {ex.Message}"));
                return vysledek;
            }
            catch (System.Xml.XmlException ex) {
                vysledek.Chyby.Add(new ChybaVstupu($"Soubor neobsahuje platné XML: {ex.Message}"));
                return vysledek;
            }
            var hlavicka = document.Descendants().FirstOrDefault(x => x.Name.LocalName == "merchant_header");
            string ico = DejXmlHodnotu(hlavicka, "firm_identificator");
            string ucet = DejXmlHodnotu(hlavicka, "bank_account");
            vysledek.Data.CisloUctu = ucet;
            if (string.IsNullOrWhiteSpace(ico) || string.IsNullOrWhiteSpace(ucet)) {
                vysledek.Chyby.Add(new ChybaVstupu("Ve zdrojovém souboru chybí IČO nebo číslo bankovního účtu."));
            }

            var transakce = document.Descendants().Where(x => x.Name.LocalName == "transaction");
            decimal soucetPoplatku = 0;
            int cisloRadku = 0;
            foreach (var radek in transakce) {
                cisloRadku++;
                NactiTransakciCsobCards(radek, cisloRadku, vysledek, ref soucetPoplatku);
            }

            // cisloRadku counts every transaction element found, including rejected ones, so this
            // error appears only when the file has none.
            if (cisloRadku == 0) {
                vysledek.Chyby.Add(new ChybaVstupu("Soubor neobsahuje žádné transakce."));
            }
            // The fee total becomes one expense row that does not settle a balance; a zero or
            // negative total adds no row.
            if (soucetPoplatku > 0) {
                vysledek.Data.Radky.Add(new RadekRozpisu {
                    Strana = StranaBankovniTransakceEnum.Výdej,
                    Castka = soucetPoplatku,
                    Text = "Platební poplatky",
                    JeUhradaSalda = false,
                });
            }
            return vysledek;
        }

        /// <summary>
        /// The amount and date are required and checked first; if either fails, an error with the
        /// row number is added and the fee is skipped too. The fee is optional, but a fee that
        /// fails to parse also drops the whole transaction. The fee is added before the zero-amount
        /// check, so a transaction with amount 0 still contributes its fee but produces no row.
        /// </summary>
        private static void NactiTransakciCsobCards(System.Xml.Linq.XElement transakce, int cisloRadku, NacteniImportu<DataRozpisu> vysledek, ref decimal soucetPoplatku) {
            string castkaText = DejXmlHodnotu(transakce, "brutto_account_currency");
            if (!ParseDecimalSmartCore(castkaText, out decimal castka)) {
                vysledek.Chyby.Add(new ChybaVstupu($"Neplatná částka '{castkaText}'.", cisloRadku));
                return;
            }

            string datumText = DejXmlHodnotu(transakce, "date");
            // The date must be exactly eight digits in year, month, day order, parsed with the
            // invariant culture.
            if (!System.DateTime.TryParseExact(datumText, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var datum)) {
                vysledek.Chyby.Add(new ChybaVstupu($"Neplatné datum '{datumText}'.", cisloRadku));
                return;
            }
            string poplatekText = DejXmlHodnotu(transakce, "fee");
            if (!string.IsNullOrWhiteSpace(poplatekText)) {
                if (!ParseDecimalSmartCore(poplatekText, out decimal poplatek)) {
                    vysledek.Chyby.Add(new ChybaVstupu($"Neplatný poplatek '{poplatekText}'.", cisloRadku));
                    return;
                }
                soucetPoplatku += poplatek;
            }

            if (castka == 0) {
                return;
            }

            string vs = DejXmlHodnotu(transakce, "variable_symbol");
            string tid = DejXmlHodnotu(transakce, "terminal_id");
            string karta = DejXmlHodnotu(transakce, "card_number");
            string crdb = DejXmlHodnotu(transakce, "brutto_CRDB");
            // Only the exact text "CR" gives income; any other value, empty or missing, gives
            // expense. A non-blank variable symbol marks the row as settling a balance. The text
            // formats the date with the current culture's short date pattern.
            vysledek.Data.Radky.Add(new RadekRozpisu {
                Datum = datum,
                Strana = string.Equals(crdb, "CR", System.StringComparison.Ordinal)
                    ? StranaBankovniTransakceEnum.Příjem
                    : StranaBankovniTransakceEnum.Výdej,
                Castka = castka,
                VariabilniSymbol = vs,
                Poznamka = DejXmlHodnotu(transakce, "auth_code"),
                Text = $"{datum:d} - {tid} : {karta}",
                JeUhradaSalda = !string.IsNullOrWhiteSpace(vs),
            });
        }

        /// <summary>
        /// Returns the value of the first direct child with the given local name, or null when the
        /// element is null or has no such child. Unlike the Descendants searches above, deeper
        /// elements are not found.
        /// </summary>
        private static string DejXmlHodnotu(System.Xml.Linq.XElement element, string lokalniNazev) {
            return element?.Elements().FirstOrDefault(x => x.Name.LocalName == lokalniNazev)?.Value;
        }

        /// <summary>
        /// Decodes the whole file into text. An explicit UTF-8 encoding whose decoder throws is
        /// used directly, with a leading BOM character removed, so invalid bytes raise
        /// DecoderFallbackException to the caller. A null encoding triggers detection, and any
        /// other encoding goes straight to the StreamReader.
        /// </summary>
        private static string NactiTextCsvSouboru(string jmenoSouboru, System.Text.Encoding kodovani) {
            byte[] data = System.IO.File.ReadAllBytes(jmenoSouboru);
            if (kodovani is System.Text.UTF8Encoding && kodovani.DecoderFallback is System.Text.DecoderExceptionFallback) {
                return kodovani.GetString(data).TrimStart('\uFEFF');
            }

            // During detection, files starting with a UTF-8, UTF-16 or big-endian UTF-32 byte
            // order mark are left to the StreamReader. Without a mark, the bytes are test-decoded
            // as strict UTF-8; if that throws, code page 1250 is used instead.
            if (kodovani == null) {
                kodovani = new System.Text.UTF8Encoding(encoderShouldEmitUTF8Identifier: false, throwOnInvalidBytes: true);
                bool maUtf8Bom = data.Length >= 3
                    && data[0] == 0xEF
                    && data[1] == 0xBB
                    && data[2] == 0xBF;
                bool maUnicodeBom = (data.Length >= 2 && data[0] == 0xFF && data[1] == 0xFE)
                    || (data.Length >= 2 && data[0] == 0xFE && data[1] == 0xFF)
                    || (data.Length >= 4 && data[0] == 0 && data[1] == 0 && data[2] == 0xFE && data[3] == 0xFF);

                if (!maUtf8Bom && !maUnicodeBom) {
                    try {
                        kodovani.GetCharCount(data);
                    }
                    catch (System.Text.DecoderFallbackException) {
                        // On .NET Core, code page encodings need CodePagesEncodingProvider
                        // registered before GetEncoding(1250) can return them.
                        System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
                        kodovani = System.Text.Encoding.GetEncoding(1250);
                    }
                }
            }

            using System.IO.MemoryStream ms = new(data, writable: false);
            using System.IO.StreamReader sr = new(ms, kodovani, detectEncodingFromByteOrderMarks: true);
            // With detectEncodingFromByteOrderMarks, a byte order mark in the data overrides
            // kodovani, and the mark is not part of the returned text.
            return sr.ReadToEnd();
        }
        /// <summary>
        /// Reads a CSV file into trimmed rows. A load failure returns a result with one error,
        /// whose empty CsvSoubor keeps the given delimiter or ';'. Without a delimiter,
        /// CsvParser.AutoDetect picks one from the content. Any parser exception except
        /// OutOfMemoryException becomes an error, and rows added before it are kept.
        /// </summary>
        private static NacteniImportu<CsvSoubor> NactiCsvSoubor(string jmenoSouboru, System.Text.Encoding kodovani, char? oddelovac = null) {
            string obsah;
            try {
                obsah = NactiTextCsvSouboru(jmenoSouboru, kodovani);
            }
            catch (System.IO.IOException ex) {
                return new NacteniImportu<CsvSoubor>(new CsvSoubor(oddelovac ?? ';')) {
                    Chyby = { new ChybaVstupu($"Soubor se nepodařilo načíst: {ex.Message}") },
                };
            }
            catch (System.Text.DecoderFallbackException) {
                return new NacteniImportu<CsvSoubor>(new CsvSoubor(oddelovac ?? ';')) {
                    Chyby = { new ChybaVstupu("Soubor obsahuje neplatné znaky pro požadované kódování. Exportujte jej znovu v UTF-8.") },
                };
            }
            catch (System.UnauthorizedAccessException ex) {
                return new NacteniImportu<CsvSoubor>(new CsvSoubor(oddelovac ?? ';')) {
                    Chyby = { new ChybaVstupu($"Soubor nelze otevřít: {ex.Message}") },
                };
            }

            Torravio.Framework.CsvParser parser = oddelovac.HasValue
                ? new Torravio.Framework.CsvParser(oddelovac.Value)
                : Torravio.Framework.CsvParser.AutoDetect(obsah);

            NacteniImportu<CsvSoubor> vysledek = new(new CsvSoubor(parser.Delimiter));
            // The quote check runs on the raw text before parsing, so an unclosed quote gets its
            // own message and no rows are read.
            if (!MaCsvUkonceneUvozovky(obsah, parser.Quote)) {
                vysledek.Chyby.Add(new ChybaVstupu("CSV soubor obsahuje neukončenou uvozovkovanou hodnotu."));
                return vysledek;
            }
            try {
                int cisloRadku = 0;
                foreach (var hodnoty in parser.Parse(obsah)) {
                    cisloRadku++;
                    // Record numbers count parsed records from 1, header included; null values
                    // become empty strings.
                    vysledek.Data.Radky.Add(new CsvVstupniRadek(cisloRadku, hodnoty.Select(x => x?.Trim() ?? string.Empty).ToArray()));
                }
            }
            catch (System.Exception ex) when (ex is not System.OutOfMemoryException) {
                vysledek.Chyby.Add(new ChybaVstupu($"CSV soubor se nepodařilo rozparsovat: {ex.Message}"));
            }
            // The no-data error is added only while the result still counts as valid through
            // JePlatne.
            if (vysledek.JePlatne && vysledek.Data.Radky.Count == 0) {
                vysledek.Chyby.Add(new ChybaVstupu("Soubor neobsahuje žádná data."));
            }
            return vysledek;
        }

        /// <summary>
        /// Toggles an inside flag at each quote character. Inside a quoted value, a doubled quote
        /// is an escape and both characters are skipped. Returns true when the text ends outside
        /// quotes. With '"', the text "a""b" enters at index 0, skips the pair at 2 and 3, leaves
        /// at 5 and returns true; a lone opening quote returns false.
        /// </summary>
        private static bool MaCsvUkonceneUvozovky(string obsah, char uvozovka) {
            bool uvnitr = false;
            for (int i = 0; i < obsah.Length; i++) {
                if (obsah[i] != uvozovka) {
                    continue;
                }
                if (uvnitr && i + 1 < obsah.Length && obsah[i + 1] == uvozovka) {
                    i++;
                    continue;
                }
                uvnitr = !uvnitr;
            }
            return !uvnitr;
        }

        /// <summary>
        /// Reads a semicolon-separated UTF-8 statement. In the header record, value 0 is the end
        /// date, 1 the start date, 2 the account number, 5 the closing balance and 6 the opening
        /// balance. Each later record needs 8 values: 1 date, 2 description, 3 text, 4 counterparty
        /// account, 5 signed amount and 7 transaction ID.
        /// </summary>
        private static NacteniImportu<DataBankovnihoVypisu> NactiDataVypisuSantander(string jmenoSouborCSV) {
            NacteniImportu<DataBankovnihoVypisu> vysledek = new(new DataBankovnihoVypisu());
            NacteniImportu<CsvSoubor> csv = NactiCsvSoubor(jmenoSouborCSV, System.Text.Encoding.UTF8, ';');
            if (!csv.JePlatne) {
                vysledek.Chyby.AddRange(csv.Chyby);
                return vysledek;
            }

            var header = csv.Data.Radky[0];
            if (header.Hodnoty.Count < 7) {
                vysledek.Chyby.Add(new ChybaVstupu("Hlavička musí obsahovat alespoň 7 sloupců.", header.CisloRadku));
                return vysledek;
            }
            DateTime pocatekVypisu = default(System.DateTime);
            DateTime konecVypisu = default(System.DateTime);
            decimal pocatecniZustatek = default(decimal);
            decimal konecZustatek = default(decimal);
            // Invalid header values add an error but reading continues. Because of
            // short-circuiting, a bad start date leaves the end date unparsed at its default, and
            // a bad opening balance does the same for the closing balance.
            if (!ZkusNacistDatumSantander(header.Hodnoty[1], out pocatekVypisu) || !ZkusNacistDatumSantander(header.Hodnoty[0], out konecVypisu)) {
                vysledek.Chyby.Add(new ChybaVstupu("Hlavička obsahuje neplatné období výpisu.", header.CisloRadku));
            }
            if (!ParseDecimalSmartCore(header.Hodnoty[6], out pocatecniZustatek) || !ParseDecimalSmartCore(header.Hodnoty[5], out konecZustatek)) {
                vysledek.Chyby.Add(new ChybaVstupu("Hlavička obsahuje neplatný zůstatek.", header.CisloRadku));
            }
            // Spaces and apostrophes are removed from the account number, and "PL" is prefixed to
            // form the IBAN.
            vysledek.Data.IBAN = "PL" + header.Hodnoty[2].Replace(" ", string.Empty).Replace("'", string.Empty);
            vysledek.Data.DatumOd = pocatekVypisu;
            vysledek.Data.DatumDo = konecVypisu;
            vysledek.Data.PocatecniZustatek = pocatecniZustatek;
            vysledek.Data.KonecnyZustatek = konecZustatek;
            foreach (var radek in csv.Data.Radky.Skip(1)) {
                if (radek.Hodnoty.Count < 8) {
                    vysledek.Chyby.Add(new ChybaVstupu("Řádek musí obsahovat alespoň 8 sloupců.", radek.CisloRadku));
                    continue;
                }
                if (!ZkusNacistDatumSantander(radek.Hodnoty[1], out System.DateTime datum) || !ParseDecimalSmartCore(radek.Hodnoty[5], out decimal castka)) {
                    vysledek.Chyby.Add(new ChybaVstupu("Neplatné datum nebo částka.", radek.CisloRadku));
                    continue;
                }
                // Zero amounts are skipped without an error. The sign of any other amount picks
                // the side and the stored amount is its absolute value, so -100 becomes a 100
                // expense.
                if (castka == 0) {
                    continue;
                }
                string crDb = radek.Hodnoty[2];
                string poznamka = crDb.Replace("'", string.Empty);
                // ZiskatVSCore runs on the description with apostrophes removed. When it returns
                // null the whole description is used instead, and either value goes through
                // GetNumberFromStringCore with 10.
                string variabilniSymbol = ZiskatVSCore(poznamka);
                variabilniSymbol = GetNumberFromStringCore(variabilniSymbol ?? poznamka, 10);

                // A blank counterparty account gives a null IBAN; otherwise "PL" is prefixed
                // without the cleanup applied to the header account.
                vysledek.Data.Radky.Add(new RadekBankovnihoVypisu {
                    Datum = datum,
                    Strana = castka > 0 ? StranaBankovniTransakceEnum.Příjem : StranaBankovniTransakceEnum.Výdej,
                    Castka = System.Math.Abs(castka),
                    IDBankovniTransakce = radek.Hodnoty[7],
                    IBAN = string.IsNullOrWhiteSpace(radek.Hodnoty[4]) ? null : "PL" + radek.Hodnoty[4],
                    Text = radek.Hodnoty[3],
                    Poznamka = poznamka,
                    VariabilniSymbol = variabilniSymbol,
                });
            }
            // Covers files whose records were all zero amounts, since those add no error of their
            // own.
            if (vysledek.JePlatne && vysledek.Data.Radky.Count == 0) {
                vysledek.Chyby.Add(new ChybaVstupu("Soubor neobsahuje žádné importovatelné transakce."));
            }
            return vysledek;
        }

        /// <summary>
        /// Accepts exactly day.month.year, day-month-year or year-month-day in the invariant
        /// culture; anything else, including a time part, fails.
        /// </summary>
        private static bool ZkusNacistDatumSantander(string hodnota, out System.DateTime datum) {
            return System.DateTime.TryParseExact(
                hodnota,
                ["dd.MM.yyyy", "dd-MM-yyyy", "yyyy-MM-dd"],
                System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None,
                out datum);
        }

        /// <summary>
        /// Reads a statement whose period comes from the file name and whose rows come from a CSV
        /// file. The name without its extension is split on '_', and parts 3 and 4 must be dates in
        /// yyyy-MM-dd; otherwise the CSV is never opened.
        /// </summary>
        private static NacteniImportu<DataBankovnihoVypisu> NactiDataVypisuCitfin(string jmenoSouborCSV) {
            NacteniImportu<DataBankovnihoVypisu> vysledek = new(new DataBankovnihoVypisu());
            var jmena = System.IO.Path.GetFileNameWithoutExtension(jmenoSouborCSV).Split('_');
            if (jmena.Length < 5
                || !System.DateTime.TryParseExact(jmena[3], "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var datum1)
                || !System.DateTime.TryParseExact(jmena[4], "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var datum2)) {
                vysledek.Chyby.Add(new ChybaVstupu("Název souboru neobsahuje platné období ve tvaru ..._yyyy-MM-dd_yyyy-MM-dd."));
                return vysledek;
            }
            // When the first date is earlier, the period starts the day after it; an equal or
            // later first date is used as is. For a name ending _X_Y with Y three days after X,
            // the period runs from X plus one day to Y.
            vysledek.Data.DatumOd = datum1 < datum2 ? datum1.AddDays(1) : datum1;
            vysledek.Data.DatumDo = datum2;

            // No encoding is passed, so the text is decoded by detection: byte order mark, then
            // strict UTF-8, then code page 1250.
            NacteniImportu<CsvSoubor> csv = NactiCsvSoubor(jmenoSouborCSV, null, ';');
            if (!csv.JePlatne) {
                vysledek.Chyby.AddRange(csv.Chyby);
                return vysledek;
            }
            // No record is skipped as a header. Each record needs 21 values: 1 account, 2
            // currency, 3 counterparty, 4 text, 5 amount, 11 date, 12 transaction ID, 16
            // transaction code, and 17 to 20 note parts, with 17 also used as the variable symbol.
            foreach (var radek in csv.Data.Radky) {
                if (radek.Hodnoty.Count < 21) {
                    vysledek.Chyby.Add(new ChybaVstupu("Řádek musí obsahovat alespoň 21 sloupců.", radek.CisloRadku));
                    continue;
                }
                // The date column is parsed with the Czech culture, so the result does not depend on
                // the machine settings.
                if (!ParseDecimalSmartCore(radek.Hodnoty[5], out decimal castka) || !System.DateTime.TryParse(radek.Hodnoty[11], System.Globalization.CultureInfo.GetCultureInfo("cs-CZ"), System.Globalization.DateTimeStyles.None, out System.DateTime datum)) {
                    vysledek.Chyby.Add(new ChybaVstupu("Neplatné datum nebo částka.", radek.CisloRadku));
                    continue;
                }
                // The code must be non-blank because its first character decides the side: '2'
                // gives income, anything else expense. The amount's sign is dropped, and zero
                // amounts are kept.
                if (string.IsNullOrWhiteSpace(radek.Hodnoty[16])) {
                    vysledek.Chyby.Add(new ChybaVstupu("Chybí kód transakce.", radek.CisloRadku));
                    continue;
                }

                // A counterparty containing '/' is stored as an account number, one without '/' as
                // an IBAN, and a lone "/" as neither. The note joins values 17 to 20 with spaces
                // and trims only the ends, so blank middle values leave repeated spaces.
                string crDb = radek.Hodnoty[3];
                vysledek.Data.Radky.Add(new RadekBankovnihoVypisu {
                    CisloUctuVypisu = radek.Hodnoty[1],
                    KodMenyVypisu = radek.Hodnoty[2],
                    Datum = datum,
                    Strana = radek.Hodnoty[16][0] == '2' ? StranaBankovniTransakceEnum.Příjem : StranaBankovniTransakceEnum.Výdej,
                    Castka = System.Math.Abs(castka),
                    CisloBU = crDb.Contains('/') && crDb != "/" ? crDb : null,
                    IBAN = !crDb.Contains('/') && crDb != "/" ? crDb : null,
                    Text = radek.Hodnoty[4],
                    IDBankovniTransakce = radek.Hodnoty[12],
                    Poznamka = string.Join(" ", radek.Hodnoty.Skip(17).Take(4)).Trim(),
                    VariabilniSymbol = radek.Hodnoty[17],
                });
            }

            // Rows are ordered by transaction ID using ordinal comparison, so "10" sorts before
            // "9". List.Sort is not stable, so rows with equal IDs may not keep their file order.
            vysledek.Data.Radky.Sort(delegate (RadekBankovnihoVypisu leva, RadekBankovnihoVypisu prava) {
                return string.Compare(leva.IDBankovniTransakce, prava.IDBankovniTransakce, System.StringComparison.Ordinal);
            });
            if (vysledek.JePlatne && vysledek.Data.Radky.Count == 0) {
                vysledek.Chyby.Add(new ChybaVstupu("Soubor neobsahuje žádné importovatelné transakce."));
            }
            return vysledek;
        }
    }
}
