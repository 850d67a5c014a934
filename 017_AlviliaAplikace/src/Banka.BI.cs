/*
 * Reads breakdown statements from payment gateways, carriers and marketplaces and turns them into
 * breakdown lines for a parent bank-document line. Each reader parses an XML statement, a
 * spreadsheet's first sheet or a semicolon CSV into a NacteniImportu<DataRozpisu>, which collects
 * parsed RadekRozpisu rows and ChybaVstupu input errors side by side. The matching Dvoufazove
 * wrappers first append a heading and the source file to the protocol string. If the read result
 * is not valid, they copy its errors into the protocol and return false. Otherwise they pass the
 * rows to ImportujRadkyRozpisu under the parent line and return true.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using DevExpress.Spreadsheet;

namespace Alvilia.Aplikace
{
    public static partial class BLBanka
    {
        /// <summary>
        /// Builds breakdown rows from an XML statement, in this order: ordinary movements, the
        /// total payment fee, storno movements, then the storno fee. Row numbers in errors run on
        /// across both movement loops, so each movement gets its own number. Fee errors carry no
        /// row number.
        /// </summary>
        private static NacteniImportu<DataRozpisu> NactiDataGoPay(string jmenoSouborXML)
        {
            // The result starts with an empty DataRozpisu, so callers get a usable object even
            // when loading fails at once.
            var vysledek = new NacteniImportu<DataRozpisu>(new DataRozpisu());
            XElement xmlVypis;

            // Only I/O, access and XML-format failures become input errors. Any other exception
            // still propagates to the caller.
            try
            {
                xmlVypis = XElement.Load(jmenoSouborXML);
            }
            catch (Exception ex) when (
                ex is IOException ||
                ex is UnauthorizedAccessException ||
                ex is System.Xml.XmlException)
            {
                vysledek.Chyby.Add(new ChybaVstupu(
                    "XML soubor se nepodařilo načíst: " + ex.Message,
                    null));
                return vysledek;
            }

            int cisloRadku = 0;
            // Elements are matched by local name at any depth, so a namespace on the statement
            // elements does not hide them.
            foreach (var pohyb in xmlVypis.Descendants().Where(x => x.Name.LocalName == "movement"))
            {
                cisloRadku++;
                NactiPohybGoPay(pohyb, cisloRadku, false, vysledek);
            }

            // Fee totals are read from attributes of the root element, not from child elements.
            NactiPoplatekGoPay(xmlVypis, "amountFee", "Poplatek za platby", vysledek);

            foreach (var pohyb in xmlVypis.Descendants().Where(x => x.Name.LocalName == "stornoMovement"))
            {
                cisloRadku++;
                NactiPohybGoPay(pohyb, cisloRadku, true, vysledek);
            }

            NactiPoplatekGoPay(xmlVypis, "amountStornoFee", "Poplatek za storno", vysledek);
            // The final check runs only after all four steps, so it sees every row and error at
            // once.
            ZkontrolujImportovatelneRadky(vysledek);
            return vysledek;
        }

        /// <summary>
        /// Adds one expense line for a fee total held in an attribute of the statement root. A
        /// missing or blank attribute adds nothing and is not an error. An unparsable value adds an
        /// error without a row number. A zero amount is dropped. Poznamka and Text both get the
        /// fixed description, for example "Poplatek za platby".
        /// </summary>
        private static void NactiPoplatekGoPay(
            XElement xml,
            string nazevAtributu,
            string popis,
            NacteniImportu<DataRozpisu> vysledek)
        {
            string hodnota = xml.Attribute(nazevAtributu)?.Value;
            if (string.IsNullOrWhiteSpace(hodnota))
            {
                return;
            }

            if (!ParseDecimalSmartCore(hodnota, out decimal castka))
            {
                vysledek.Chyby.Add(new ChybaVstupu(
                    $"Atribut {nazevAtributu} obsahuje neplatnou částku '{hodnota}'.",
                    null));
                return;
            }

            if (castka != 0)
            {
                vysledek.Data.Radky.Add(new RadekRozpisu
                {
                    Strana = StranaBankovniTransakceEnum.Výdej,
                    Castka = castka,
                    Poznamka = popis,
                    Text = popis
                });
            }
        }

        /// <summary>
        /// Turns one movement element into an income line marked as a balance payment. Storno
        /// movements go through here too and are also recorded as income, with the parsed amount
        /// keeping its own sign.
        /// </summary>
        private static void NactiPohybGoPay(
            XElement pohyb,
            int cisloRadku,
            bool storno,
            NacteniImportu<DataRozpisu> vysledek)
        {
            string typ = pohyb.Attribute("type")?.Value;
            // Storno items of type stornoFee are skipped here. The storno fee reaches the result
            // only through the amountStornoFee total.
            if (storno && typ == "stornoFee")
            {
                return;
            }

            string castkaText = pohyb.Attribute("amount")?.Value;
            string datumText = pohyb.Attribute("datePerformed")?.Value;
            string variabilniSymbol = pohyb.Attribute("orderId")?.Value;
            string nazevProtistrany = pohyb.Attribute("counterpartyName")?.Value;

            // All three checks run before any early return, so a bad movement reports every
            // problem it has and not just the first one.
            if (!ParseDecimalSmartCore(castkaText, out decimal castka))
            {
                vysledek.Chyby.Add(new ChybaVstupu($"Neplatná částka '{castkaText}'.", cisloRadku));
            }

            if (!ZkusNacistDatumGoPay(datumText, out DateTime datum))
            {
                vysledek.Chyby.Add(new ChybaVstupu($"Neplatné datum '{datumText}'.", cisloRadku));
            }

            if (string.IsNullOrWhiteSpace(variabilniSymbol))
            {
                vysledek.Chyby.Add(new ChybaVstupu("Chybí orderId.", cisloRadku));
            }

            // A movement is dropped if any error carries its number. This is safe because each
            // movement gets its own number from the caller.
            if (vysledek.Chyby.Any(x => x.CisloRadku == cisloRadku))
            {
                return;
            }

            // Valid movements with a zero amount are dropped silently, with no error.
            if (castka == 0)
            {
                return;
            }

            // The orderId serves both as variable symbol and as the line text. The counterparty
            // name goes to the note and may be null.
            vysledek.Data.Radky.Add(new RadekRozpisu
            {
                Datum = datum,
                Strana = StranaBankovniTransakceEnum.Příjem,
                Castka = castka,
                VariabilniSymbol = variabilniSymbol,
                Poznamka = nazevProtistrany,
                Text = variabilniSymbol,
                JeUhradaSalda = true
            });
        }

        /// <summary>
        /// Tries the exact formats in GoPayDatumFormaty with invariant culture first. If none
        /// match, it tries a general parse in the current culture, then in invariant culture. The
        /// first success wins, so with an exact-format match the local culture never affects the
        /// result. A null or blank value fails all three attempts and returns false.
        /// </summary>
        private static bool ZkusNacistDatumGoPay(string hodnota, out DateTime datum)
        {
            return DateTime.TryParseExact(
                       hodnota,
                       GoPayDatumFormaty,
                       CultureInfo.InvariantCulture,
                       DateTimeStyles.AllowWhiteSpaces,
                       out datum) ||
                   DateTime.TryParse(
                       hodnota,
                       CultureInfo.CurrentCulture,
                       DateTimeStyles.AllowWhiteSpaces,
                       out datum) ||
                   DateTime.TryParse(
                       hodnota,
                       CultureInfo.InvariantCulture,
                       DateTimeStyles.AllowWhiteSpaces,
                       out datum);
        }

        /// <summary>
        /// An invalid result stops the import completely, so no partial set of lines is ever
        /// attached to the parent.
        /// </summary>
        private static bool NactiRozpisGoPayDvoufazoveCore(RadekBankovnihoDokladu rodic, string soubor, ref string protokol)
        {
            protokol = PripojDoProtokolu(
                protokol,
                "Načtení rozpisu GOPAY" + Environment.NewLine +
                $"Zdrojový soubor: {soubor}" + Environment.NewLine);

            var nacteni = NactiDataGoPay(soubor);
            if (!nacteni.JePlatne)
            {
                PridejChybyVstupuDoProtokolu(nacteni.Chyby, ref protokol);
                return false;
            }

            ImportujRadkyRozpisu(rodic, nacteni.Data.Radky, false, false);
            return true;
        }

        /// <summary>
        /// Reads the first worksheet and maps fixed zero-based columns: reference in column 10,
        /// note in 6, amount in 4 and date in 12. Every line takes its side from the strana
        /// argument, which the wrapper takes from the parent line.
        /// </summary>
        private static NacteniImportu<DataRozpisu> NactiDataDpd(string jmenoSouborXLS, StranaBankovniTransakceEnum strana)
        {
            var vysledek = new NacteniImportu<DataRozpisu>(new DataRozpisu());

            // A load failure other than running out of memory becomes an input error without a row
            // number.
            Workbook wb = new Workbook();
            try
            {
                wb.LoadDocument(jmenoSouborXLS);
            }
            catch (Exception ex) when (ex is not OutOfMemoryException)
            {
                vysledek.Chyby.Add(new ChybaVstupu(
                    "Tabulkový soubor se nepodařilo načíst: " + ex.Message,
                    null));
                return vysledek;
            }

            Worksheet sheet = wb.Worksheets.Count > 0
                ? wb.Worksheets[0]
                : null;
            if (sheet == null)
            {
                vysledek.Chyby.Add(new ChybaVstupu("Soubor neobsahuje žádný list.", null));
                return vysledek;
            }

            // Row 0 is treated as the header, so data starts at index 1. Errors report r + 1 to
            // match 1-based sheet row numbers.
            var pocetRadku = sheet.GetUsedRange().RowCount;
            for (int r = 1; r < pocetRadku; r++)
            {
                string refCisla = NactiBunkuJakoTextCore(sheet, r, 10);
                string poznamka = NactiBunkuJakoTextCore(sheet, r, 6);
                string castkaText = NactiBunkuJakoTextCore(sheet, r, 4);
                string datumText = NactiBunkuJakoTextCore(sheet, r, 12);
                // A row whose four used cells are all blank is skipped silently.
                if (string.IsNullOrWhiteSpace(refCisla) && string.IsNullOrWhiteSpace(poznamka) &&
                    string.IsNullOrWhiteSpace(castkaText) && string.IsNullOrWhiteSpace(datumText))
                {
                    continue;
                }

                // The date is read from the cell itself, not from its text, and DateTime.MinValue
                // counts as no date. Only the cell's text goes into the error message.
                if (!NactiDatumZBunkyCore(sheet, r, 12, out DateTime datum) || datum == DateTime.MinValue)
                {
                    vysledek.Chyby.Add(new ChybaVstupu($"Neplatné datum '{datumText}'.", r + 1));
                    continue;
                }

                if (!ParseDecimalSmartCore(castkaText, out decimal castka))
                {
                    vysledek.Chyby.Add(new ChybaVstupu($"Neplatná částka '{castkaText}'.", r + 1));
                    continue;
                }

                // Keeps only the part before the first '[' and trims it. For example, "4711 [x]"
                // gives "4711". Only a non-empty reference marks the line as a balance payment.
                var datovyRefCisla = refCisla.Split('[')[0].Trim();
                vysledek.Data.Radky.Add(new RadekRozpisu
                {
                    Datum = datum,
                    Strana = strana,
                    Castka = castka,
                    VariabilniSymbol = datovyRefCisla,
                    Text = poznamka,
                    JeUhradaSalda = !string.IsNullOrWhiteSpace(datovyRefCisla)
                });
            }

            ZkontrolujImportovatelneRadky(vysledek);
            return vysledek;
        }

        private static bool NactiRozpisDpdDvoufazoveCore(RadekBankovnihoDokladu rodic, string soubor, ref string protokol)
        {
            protokol = PripojDoProtokolu(
                protokol,
                "Načtení rozpisu DPD" + Environment.NewLine +
                $"Zdrojový soubor: {soubor}" + Environment.NewLine);

            var nacteni = NactiDataDpd(soubor, rodic.Strana);
            if (!nacteni.JePlatne)
            {
                PridejChybyVstupuDoProtokolu(nacteni.Chyby, ref protokol);
                return false;
            }

            ImportujRadkyRozpisu(rodic, nacteni.Data.Radky, false, false);
            return true;
        }

        /// <summary>
        /// Opens the workbook and hands back its first sheet. On failure it returns false, leaves
        /// list null and adds one error without a row number to the given collection. Like the
        /// spreadsheet reader above, it reports every exception except OutOfMemoryException.
        /// </summary>
        private static bool ZkusNacistPrvniList(
            string soubor,
            ICollection<ChybaVstupu> chyby,
            out Worksheet list)
        {
            list = null;
            var wb = new Workbook();
            try
            {
                wb.LoadDocument(soubor);
                if (wb.Worksheets.Count == 0)
                {
                    chyby.Add(new ChybaVstupu("Soubor neobsahuje žádný list.", null));
                    return false;
                }

                list = wb.Worksheets[0];
                return true;
            }
            catch (Exception ex) when (ex is not OutOfMemoryException)
            {
                chyby.Add(new ChybaVstupu(
                    "Tabulkový soubor se nepodařilo načíst: " + ex.Message,
                    null));
                return false;
            }
        }

        /// <summary>
        /// Reads a clearing statement whose columns are found by header name. It sums the ZP rows,
        /// writes that sum to the protocol and compares it with the expected amount, which the
        /// wrapper takes from the parent line. It then maps each record to a line by the prefix of
        /// its document code.
        /// </summary>
        private static NacteniImportu<DataRozpisu> NactiDataEmag(
            string soubor,
            decimal? ocekavanaCastka,
            ref string protokol)
        {
            var vysledek = new NacteniImportu<DataRozpisu>(new DataRozpisu());
            if (!ZkusNacistPrvniList(soubor, vysledek.Chyby, out Worksheet list))
            {
                return vysledek;
            }

            string chyba = string.Empty;
            // A null index map means a required column could not be found. The reason is returned
            // through chyba.
            var indexy = NajdiIndexySloupcu(list, ref chyba);
            if (indexy == null)
            {
                vysledek.Chyby.Add(new ChybaVstupu(chyba.Trim(), null));
                return vysledek;
            }

            decimal soucetZp = NactiSoucetZp(list, indexy, vysledek.Chyby);
            protokol = PripojDoProtokolu(
                protokol,
                $"Součet částek ZP: {soucetZp:F2}");
            // A mismatch is recorded as an error but reading goes on, so row errors are still
            // collected. The result stays invalid, and no lines are imported. A null expected
            // amount skips the comparison.
            if (ocekavanaCastka.HasValue && soucetZp != ocekavanaCastka.Value)
            {
                vysledek.Chyby.Add(new ChybaVstupu(
                    $"Částka rozpisu {soucetZp:F2} se nerovná částce na řádku {ocekavanaCastka.Value:F2}.",
                    null));
            }

            var radky = NactiRadky(list, indexy, out string globalniChyba);
            if (!string.IsNullOrWhiteSpace(globalniChyba))
            {
                vysledek.Chyby.Add(new ChybaVstupu(globalniChyba.Trim(), null));
            }

            // Counting starts from 1 and goes up before each record, so the first record is
            // reported as row 2, the first row under the header.
            int cisloRadku = 1;
            foreach (EmagClearingStatementRadek zaznam in radky)
            {
                cisloRadku++;

                // Records without a SAP document id or with a zero amount are skipped without an
                // error. The date and document-code checks therefore only apply to records that
                // would produce a line.
                if (string.IsNullOrWhiteSpace(zaznam.SapDocId))
                {
                    continue;
                }

                if (zaznam.DocumentAmount == decimal.Zero)
                {
                    continue;
                }

                if (zaznam.DocumentDate == DateTime.MinValue)
                {
                    vysledek.Chyby.Add(new ChybaVstupu(
                        "Neplatné datum dokladu.",
                        cisloRadku));
                    continue;
                }

                if (string.IsNullOrWhiteSpace(zaznam.DocumentCode))
                {
                    vysledek.Chyby.Add(new ChybaVstupu(
                        "Chybí typ dokladu.",
                        cisloRadku));
                    continue;
                }

                StranaBankovniTransakceEnum strana;
                // Codes starting KD, P6, LF, KM, KH or DH become income, and codes starting DM or
                // ZC become expense, ignoring case. Any other code is an error for that row. The
                // ZP rows summed above also land in that error branch here, whenever they carry a
                // SAP id and a non-zero amount.
                if (zaznam.DocumentCode.StartsWith("KD", StringComparison.OrdinalIgnoreCase) ||
                    zaznam.DocumentCode.StartsWith("P6", StringComparison.OrdinalIgnoreCase) ||
                    zaznam.DocumentCode.StartsWith("LF", StringComparison.OrdinalIgnoreCase) ||
                    zaznam.DocumentCode.StartsWith("KM", StringComparison.OrdinalIgnoreCase) ||
                    zaznam.DocumentCode.StartsWith("KH", StringComparison.OrdinalIgnoreCase) ||
                    zaznam.DocumentCode.StartsWith("DH", StringComparison.OrdinalIgnoreCase))
                {
                    strana = StranaBankovniTransakceEnum.Příjem;
                }
                else if (zaznam.DocumentCode.StartsWith("DM", StringComparison.OrdinalIgnoreCase) ||
                         zaznam.DocumentCode.StartsWith("ZC", StringComparison.OrdinalIgnoreCase))
                {
                    strana = StranaBankovniTransakceEnum.Výdej;
                }
                else
                {
                    vysledek.Chyby.Add(new ChybaVstupu(
                        $"Neznámý typ dokladu '{zaznam.DocumentCode}'.",
                        cisloRadku));
                    continue;
                }

                // Only DM lines keep their signed amount. All others take the absolute value, so a
                // KD record of -150 becomes income of 150, while a DM record of -150 stays -150.
                vysledek.Data.Radky.Add(new RadekRozpisu
                {
                    Datum = zaznam.DocumentDate,
                    Strana = strana,
                    Castka = zaznam.DocumentCode.StartsWith("DM", StringComparison.OrdinalIgnoreCase)
                        ? zaznam.DocumentAmount
                        : Math.Abs(zaznam.DocumentAmount),
                    Poznamka = zaznam.ReferenceId,
                    Text = zaznam.DocumentType,
                    IDBankovniTransakce = zaznam.SapDocId,
                    VariabilniSymbol = GetNumberFromStringCore(zaznam.ReferenceId, 10),
                    JeUhradaSalda = true
                });
            }

            ZkontrolujImportovatelneRadky(vysledek);
            return vysledek;
        }

        /// <summary>
        /// Sums the amount column over every used row below the top used row, which is taken as the
        /// header. Only rows whose code text is exactly "ZP" are counted, case-sensitively. For
        /// example, ZP rows of 100.50 and -20 give 80.50. An unparsable amount adds an error with
        /// its 1-based row number and is left out of the sum. The map must hold the DocumentCode
        /// and DocumentAmount keys, or the dictionary lookup throws.
        /// </summary>
        private static decimal NactiSoucetZp(
            Worksheet list,
            IReadOnlyDictionary<string, int> indexy,
            ICollection<ChybaVstupu> chyby)
        {
            decimal soucet = 0;
            var used = list.GetUsedRange();
            for (int r = used.TopRowIndex + 1; r <= used.BottomRowIndex; r++)
            {
                if (NactiBunkuJakoTextCore(list, r, indexy["DocumentCode"]) != "ZP")
                {
                    continue;
                }

                var text = NactiBunkuJakoTextCore(list, r, indexy["DocumentAmount"]);
                if (!ParseDecimalSmartCore(text, out decimal castka))
                {
                    chyby.Add(new ChybaVstupu($"Neplatná částka ZP '{text}'.", r + 1));
                    continue;
                }

                soucet += castka;
            }

            return soucet;
        }

        /// <summary>
        /// Reads the first part of the Hungarian clearing statement. Each record with a non-zero
        /// fraction value becomes one balance-payment line dated by its payout date. Errors name
        /// the order id instead of a row number.
        /// </summary>
        private static NacteniImportu<DataRozpisu> NactiDataEmagHu1(string soubor)
        {
            var vysledek = new NacteniImportu<DataRozpisu>(new DataRozpisu());
            if (!ZkusNacistPrvniList(soubor, vysledek.Chyby, out Worksheet list))
            {
                return vysledek;
            }

            string chyba = string.Empty;
            var indexy = NajdiIndexySloupcu_EMAG_HU_part1(list, ref chyba);
            if (indexy == null)
            {
                vysledek.Chyby.Add(new ChybaVstupu(chyba.Trim(), null));
                return vysledek;
            }

            var radky = NactiRadky_EMAG_HU_part1(list, indexy, out string globalniChyba);
            if (!string.IsNullOrWhiteSpace(globalniChyba))
            {
                vysledek.Chyby.Add(new ChybaVstupu(globalniChyba.Trim(), null));
            }

            foreach (EmagClearingStatementRadek_HU_part1 zaznam in radky)
            {
                if (zaznam.FractionValue == decimal.Zero)
                {
                    continue;
                }

                // Both the payout date and the order date must be present (not MinValue), even
                // though only the payout date is stored on the line.
                if (zaznam.PayoutDate == DateTime.MinValue ||
                    zaznam.OrderDate == DateTime.MinValue)
                {
                    vysledek.Chyby.Add(new ChybaVstupu(
                        $"Objednávka '{zaznam.OrderId}' obsahuje neplatné datum.",
                        null));
                    continue;
                }

                if (string.IsNullOrWhiteSpace(zaznam.FractionType))
                {
                    vysledek.Chyby.Add(new ChybaVstupu(
                        $"Objednávka '{zaznam.OrderId}' nemá typ položky.",
                        null));
                    continue;
                }

                // A fraction type starting with "CO Cashing" (ignoring case) is income, and
                // anything else is expense. The amount is always made positive, so "CO Cashing" at
                // -500 becomes income of 500.
                vysledek.Data.Radky.Add(new RadekRozpisu
                {
                    Datum = zaznam.PayoutDate,
                    Strana = zaznam.FractionType.StartsWith("CO Cashing", StringComparison.OrdinalIgnoreCase)
                        ? StranaBankovniTransakceEnum.Příjem
                        : StranaBankovniTransakceEnum.Výdej,
                    Castka = Math.Abs(zaznam.FractionValue),
                    Poznamka = zaznam.OrderId,
                    Text = zaznam.ClientName,
                    JeUhradaSalda = true
                });
            }

            ZkontrolujImportovatelneRadky(vysledek);
            return vysledek;
        }

        /// <summary>
        /// Reads the second part of the Hungarian statement. These lines get no date, and the
        /// amount is the absolute value without VAT.
        /// </summary>
        private static NacteniImportu<DataRozpisu> NactiDataEmagHu2(string soubor)
        {
            var vysledek = new NacteniImportu<DataRozpisu>(new DataRozpisu());
            if (!ZkusNacistPrvniList(soubor, vysledek.Chyby, out Worksheet list))
            {
                return vysledek;
            }

            string chyba = string.Empty;
            var indexy = NajdiIndexySloupcu_HU_part2(list, ref chyba);
            if (indexy == null)
            {
                vysledek.Chyby.Add(new ChybaVstupu(chyba.Trim(), null));
                return vysledek;
            }

            var radky = NactiRadky_EMAG_HU_part2(list, indexy, out string globalniChyba);
            if (!string.IsNullOrWhiteSpace(globalniChyba))
            {
                vysledek.Chyby.Add(new ChybaVstupu(globalniChyba.Trim(), null));
            }

            foreach (EmagClearingStatementRadek_HU_part2 zaznam in radky)
            {
                if (zaznam.DocumentValueWithoutVAT == decimal.Zero)
                {
                    continue;
                }

                // Only the exact, case-sensitive document types "FC" and "FIT" become expense.
                // Every other type, including an empty one, becomes income.
                vysledek.Data.Radky.Add(new RadekRozpisu
                {
                    Strana = (zaznam.DocumentType == "FC" || zaznam.DocumentType == "FIT")
                        ? StranaBankovniTransakceEnum.Výdej
                        : StranaBankovniTransakceEnum.Příjem,
                    Castka = Math.Abs(zaznam.DocumentValueWithoutVAT),
                    Text = zaznam.DocumentSeriesNumber,
                    Poznamka = zaznam.Document,
                    JeUhradaSalda = true
                });
            }

            ZkontrolujImportovatelneRadky(vysledek);
            return vysledek;
        }

        /// <summary>
        /// Passes the parent line's amount as the expected total, so the ZP sum must equal it for
        /// the import to go ahead.
        /// </summary>
        private static bool NactiRozpisEmagDvoufazoveCore(RadekBankovnihoDokladu rodic, string soubor, ref string protokol)
        {
            protokol = PripojDoProtokolu(
                protokol,
                "Načtení rozpisu EMAG" + Environment.NewLine +
                $"Zdrojový soubor: {soubor}" + Environment.NewLine);

            var nacteni = NactiDataEmag(soubor, rodic.Castka, ref protokol);
            return DokonciNacteniRozpisu(rodic, nacteni, ref protokol);
        }

        private static bool NactiRozpisEmagHu1DvoufazoveCore(RadekBankovnihoDokladu rodic, string soubor, ref string protokol)
        {
            protokol = PripojDoProtokolu(
                protokol,
                "Načtení rozpisu EMAG_HU" + Environment.NewLine +
                $"Zdrojový soubor: {soubor}" + Environment.NewLine);

            var nacteni = NactiDataEmagHu1(soubor);
            return DokonciNacteniRozpisu(rodic, nacteni, ref protokol);
        }

        private static bool NactiRozpisEmagHu2DvoufazoveCore(RadekBankovnihoDokladu rodic, string soubor, ref string protokol)
        {
            protokol = PripojDoProtokolu(
                protokol,
                "Načtení rozpisu DHL_HU" + Environment.NewLine +
                $"Zdrojový soubor: {soubor}" + Environment.NewLine);

            var nacteni = NactiDataEmagHu2(soubor);
            return DokonciNacteniRozpisu(rodic, nacteni, ref protokol);
        }

        /// <summary>
        /// The shared final step for the spreadsheet readers. Errors go to the protocol and return
        /// false, and valid rows are imported under the parent with both flags false.
        /// </summary>
        private static bool DokonciNacteniRozpisu(
            RadekBankovnihoDokladu rodic,
            NacteniImportu<DataRozpisu> nacteni,
            ref string protokol)
        {
            if (!nacteni.JePlatne)
            {
                PridejChybyVstupuDoProtokolu(nacteni.Chyby, ref protokol);
                return false;
            }

            ImportujRadkyRozpisu(rodic, nacteni.Data.Radky, false, false);
            return true;
        }

        /// <summary>
        /// A common wrapper for the readers that take a file name and the parent's side. The name
        /// argument only affects the protocol heading.
        /// </summary>
        private static bool NactiRozpisCsvDvoufazoveCore(
            RadekBankovnihoDokladu rodic,
            string jmenoSouboru,
            string nazev,
            Func<string, StranaBankovniTransakceEnum, NacteniImportu<DataRozpisu>> nacti,
            ref string protokol)
        {
            protokol = PripojDoProtokolu(
                protokol,
                $"Načtení rozpisu {nazev}" + Environment.NewLine +
                $"Zdrojový soubor: {jmenoSouboru}" + Environment.NewLine);

            var nacteni = nacti(jmenoSouboru, rodic.Strana);
            if (!nacteni.JePlatne)
            {
                PridejChybyVstupuDoProtokolu(nacteni.Chyby, ref protokol);
                return false;
            }

            ImportujRadkyRozpisu(rodic, nacteni.Data.Radky, false, false);
            return true;
        }

        private static bool NactiRozpisPayUDvoufazoveCore(RadekBankovnihoDokladu rodic, string soubor, ref string protokol)
        {
            return NactiRozpisCsvDvoufazoveCore(
                rodic,
                soubor,
                "PayU",
                NactiDataPayU,
                ref protokol);
        }

        private static bool NactiRozpisComGateDvoufazoveCore(RadekBankovnihoDokladu rodic, string soubor, ref string protokol)
        {
            return NactiRozpisCsvDvoufazoveCore(
                rodic,
                soubor,
                "ComGate",
                NactiDataComGate,
                ref protokol);
        }

        private static bool NactiRozpisGlsDvoufazoveCore(RadekBankovnihoDokladu rodic, string soubor, ref string protokol)
        {
            return NactiRozpisCsvDvoufazoveCore(
                rodic,
                soubor,
                "GLS",
                NactiDataGls,
                ref protokol);
        }

        private static bool NactiRozpisInPostDvoufazoveCore(RadekBankovnihoDokladu rodic, string soubor, ref string protokol)
        {
            protokol = PripojDoProtokolu(
                protokol,
                "Načtení rozpisu InPost" + Environment.NewLine +
                $"Zdrojový soubor: {soubor}" + Environment.NewLine);

            NacteniImportu<DataRozpisu> nacteni = NactiDataInPost(soubor, rodic.Strana);
            if (!nacteni.JePlatne)
            {
                PridejChybyVstupuDoProtokolu(nacteni.Chyby, ref protokol);
                return false;
            }

            // Unlike the other wrappers, this one turns on pairing by the HS/Obj value. It also
            // logs both the number of lines read and the pairing count returned by
            // ImportujRadkyRozpisu.
            int sparovano = ImportujRadkyRozpisu(
                rodic, nacteni.Data.Radky, parovatPodleHsObj: true, zachovatDatum: false);
            protokol = PripojDoProtokolu(
                protokol,
                $"Načteno položek: {nacteni.Data.Radky.Count}, spárováno podle HS/Obj = akcja: {sparovano}.");
            return true;
        }

        private static bool NactiRozpisKbSmartPayDvoufazoveCore(RadekBankovnihoDokladu rodic, string soubor, ref string protokol)
        {
            return NactiRozpisCsvDvoufazoveCore(
                rodic,
                soubor,
                "KBSmartPay",
                NactiDataKbSmartPay,
                ref protokol);
        }

        /// <summary>
        /// Reads a UTF-8 CSV separated by semicolons whose first row is the header. Order amounts
        /// and monthly fees are first gathered into two dictionaries keyed by text, and only then
        /// turned into breakdown lines. Any error in the header or in any row stops the file before
        /// any line is built.
        /// </summary>
        private static NacteniImportu<DataRozpisu> NactiDataKaufland(string jmenoSouborCSV)
        {
            var vysledek = new NacteniImportu<DataRozpisu>(new DataRozpisu());

            var csv = NactiCsvSoubor(jmenoSouborCSV, Encoding.UTF8, ';');
            if (!csv.JePlatne)
            {
                vysledek.Chyby.AddRange(csv.Chyby);
                return vysledek;
            }

            // Fewer than two rows means there is only a header, or nothing at all.
            if (csv.Data.Radky.Count < 2)
            {
                vysledek.Chyby.Add(new ChybaVstupu(
                    "Soubor neobsahuje žádná data.",
                    null));
                return vysledek;
            }

            var hlavicka = csv.Data.Radky[0].Hodnoty;
            var indexy = NactiIndexyKaufland(
                hlavicka,
                vysledek.Chyby);
            // The header check adds its errors straight into the result, so validity is tested
            // here again before any row is processed.
            if (!vysledek.JePlatne)
            {
                return vysledek;
            }

            var objednavkySNytenymiDetaily = new Dictionary<string, (decimal Castka, string Jmeno, DateTime Datum)>();
            var mesicniPoplatky = new Dictionary<string, decimal>();

            foreach (var radek in csv.Data.Radky.Skip(1))
            {
                NactiRadekKaufland(
                    radek.Hodnoty,
                    radek.CisloRadku,
                    hlavicka.Count,
                    indexy,
                    objednavkySNytenymiDetaily,
                    mesicniPoplatky,
                    vysledek.Chyby);
            }

            // Row errors are collected for the whole file before this check, so the protocol lists
            // every bad row and not just the first.
            if (!vysledek.JePlatne)
            {
                return vysledek;
            }

            PridejObjednavkyKaufland(vysledek.Data, objednavkySNytenymiDetaily);
            PridejPoplatkyKaufland(vysledek.Data, mesicniPoplatky);

            // A file that parses cleanly but yields no lines is still reported as an error.
            if (vysledek.Data.Radky.Count == 0)
            {
                vysledek.Chyby.Add(new ChybaVstupu(
                    "Soubor neobsahuje žádné importovatelné položky.",
                    null));
            }

            return vysledek;
        }

        /// <summary>
        /// Finds each required column by exact, case-sensitive header name. If a name appears
        /// twice, the first occurrence wins. A missing column adds an error and the search goes on,
        /// so all missing names are reported at once. The returned map then lacks those keys, so
        /// callers must check the errors before using it.
        /// </summary>
        private static Dictionary<string, int> NactiIndexyKaufland(
            IReadOnlyList<string> hlavicka,
            ICollection<ChybaVstupu> chyby)
        {
            string[] povinne =
            {
                "order_number",
                "order_date",
                "booking_date",
                "price_gross",
                "shipping_charges_gross",
                "fee_net",
                "amount",
                "booking_text",
                "billing.first_name",
                "billing.last_name"
            };

            var indexy = new Dictionary<string, int>(StringComparer.Ordinal);
            foreach (string nazev in povinne)
            {
                int index = -1;
                for (int i = 0; i < hlavicka.Count; i++)
                {
                    if (string.Equals(hlavicka[i], nazev, StringComparison.Ordinal))
                    {
                        index = i;
                        break;
                    }
                }

                if (index < 0)
                {
                    chyby.Add(new ChybaVstupu(
                        $"V hlavičce chybí sloupec '{nazev}'.",
                        null));
                    continue;
                }

                indexy[nazev] = index;
            }

            return indexy;
        }

        /// <summary>
        /// Validates one data row and passes it to both the order handler and the fee handler,
        /// which fill the two dictionaries. The column count comes from the header, so any row
        /// shorter than the header is rejected with its row number.
        /// </summary>
        private static void NactiRadekKaufland(
            IReadOnlyList<string> hodnoty,
            int cisloRadku,
            int pocetSloupcu,
            IReadOnlyDictionary<string, int> indexy,
            IDictionary<string, (decimal Castka, string Jmeno, DateTime Datum)> objednavky,
            IDictionary<string, decimal> mesicniPoplatky,
            ICollection<ChybaVstupu> chyby)
        {
            if (hodnoty.Count < pocetSloupcu)
            {
                chyby.Add(new ChybaVstupu(
                    $"Řádek obsahuje {hodnoty.Count} sloupců, hlavička očekává {pocetSloupcu}.",
                    cisloRadku));
                return;
            }

            string bookingText = Hodnota(hodnoty, indexy, "booking_text");
            string datumText = Hodnota(hodnoty, indexy, "order_date");

            // An order date of "n/a" (ignoring case) falls back to the booking date.
            if (string.Equals(datumText, "n/a", StringComparison.OrdinalIgnoreCase))
            {
                datumText = Hodnota(hodnoty, indexy, "booking_date");
            }

            // Surrounding double quotes are trimmed before parsing. The current culture is tried
            // first and invariant culture second.
            if (!DateTime.TryParse(datumText.Trim('"'), CultureInfo.CurrentCulture,
                    DateTimeStyles.None, out DateTime datum) &&
                !DateTime.TryParse(datumText.Trim('"'), CultureInfo.InvariantCulture,
                    DateTimeStyles.None, out datum))
            {
                chyby.Add(new ChybaVstupu(
                    $"Nelze určit datum z hodnoty '{datumText}'.",
                    cisloRadku));
                return;
            }

            // Payout rows are skipped only after the date check, so a payout row with an
            // unreadable date is still reported as an error.
            if (string.Equals(bookingText, "Payout", StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            NactiObjednavkuKaufland(
                hodnoty,
                cisloRadku,
                indexy,
                bookingText,
                datum,
                objednavky,
                chyby);

            NactiPoplatekKaufland(
                hodnoty,
                cisloRadku,
                indexy,
                bookingText,
                datum,
                mesicniPoplatky,
                chyby);
        }
    }
}
