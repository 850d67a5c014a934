/*
 * Reads payment exports from payment gateways, carriers, marketplaces and a building-management
 * system, and imports them into a bank document as statement rows. Most readers fill a common
 * DataRozpisu breakdown. NactiVypisPlatebCore picks the reader from the account's ABO type, writes
 * a header to the protocol, and stops with the collected ChybaVstupu errors when the load is
 * invalid. Otherwise PrevedRozpisNaBankovniVypis turns the breakdown into DataBankovnihoVypisu,
 * which ImportujDataBankovnihoVypisu imports. Readers record a per-row error and move on, so one
 * run reports every bad row, and each ends with ZkontrolujImportovatelneRadky. The Santander and
 * CITFIN paths load statement data directly and skip the breakdown step.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    public static partial class BLBanka
    {
        /// <summary>
        /// Parses a semicolon-separated ComGate CSV. The first line is skipped as a header, and
        /// lines whose column 7 is "suma" are passed over silently as total lines. Each remaining
        /// valid line becomes a row on the given side. Per-line fees are collected into one extra
        /// expense row.
        /// </summary>
        private static NacteniImportu<DataRozpisu> NactiDataComGate(string jmenoSouborCSV, StranaBankovniTransakceEnum strana)
        {
            var vysledek = new NacteniImportu<DataRozpisu>(new DataRozpisu());
            var nacteniCsv = NactiCsvSoubor(jmenoSouborCSV, null, ';');
            // When the CSV itself cannot be read, its errors are copied and the breakdown is
            // returned empty, so no partial rows are imported.
            if (!nacteniCsv.JePlatne)
            {
                vysledek.Chyby.AddRange(nacteniCsv.Chyby);
                return vysledek;
            }

            decimal poplatekSuma = 0.0M;
            foreach (var radek in nacteniCsv.Data.Radky.Skip(1))
            {
                // The length check comes before any indexing, because the branches below read
                // columns up to 16 and would otherwise throw on a short line.
                if (radek.Hodnoty.Count < 17)
                {
                    vysledek.Chyby.Add(new ChybaVstupu("Řádek musí obsahovat alespoň 17 sloupců.", radek.CisloRadku));
                }
                else if (radek.Hodnoty[7] != "suma")
                {
                    // Uses the current culture, so which date texts are accepted depends on the
                    // regional settings of the machine running the import.
                    if (!DateTime.TryParse(radek.Hodnoty[3], System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out DateTime datum))
                    {
                        vysledek.Chyby.Add(new ChybaVstupu($"Neplatné datum '{radek.Hodnoty[3]}'.", radek.CisloRadku));
                    }
                    else if (!ParseDecimalSmartCore(radek.Hodnoty[14], out decimal castka) || !ParseDecimalSmartCore(radek.Hodnoty[16], out decimal poplatek))
                    {
                        // The || short-circuits, so the fee is only parsed once the amount has
                        // parsed. Either failure gives this single combined error.
                        vysledek.Chyby.Add(new ChybaVstupu("Neplatná částka nebo poplatek.", radek.CisloRadku));
                    }
                    else
                    {
                        string text = radek.Hodnoty[6];
                        string poznamka = radek.Hodnoty[9];
                        // For "Měsíční bonus" lines, column 8 replaces both the text and the note.
                        // The default columns 6 and 9 are ignored for them.
                        if (radek.Hodnoty[7] == "Měsíční bonus")
                        {
                            text = poznamka = radek.Hodnoty[8];
                        }

                        // Only fees from lines that produced a row are added, so a rejected line
                        // adds neither its amount nor its fee.
                        poplatekSuma += poplatek;
                        // A line counts as a settlement payment exactly when its variable-symbol
                        // column (12) is not blank.
                        vysledek.Data.Radky.Add(new RadekRozpisu()
                        {
                            Datum = datum,
                            Strana = strana,
                            Castka = castka,
                            IDBankovniTransakce = radek.Hodnoty[5],
                            VariabilniSymbol = radek.Hodnoty[12],
                            Poznamka = poznamka,
                            Text = text,
                            JeUhradaSalda = !string.IsNullOrWhiteSpace(radek.Hodnoty[12])
                        });
                    }
                }
            }

            // The fee row has no date, so it keeps DateTime.MinValue; PrevedRozpisNaBankovniVypis
            // later gives it the statement start date. Example: fees 1.50 and 2.25 give one Výdej
            // row of 3.75. A total of zero or below adds no row.
            if (poplatekSuma > 0.0M)
            {
                vysledek.Data.Radky.Add(new RadekRozpisu()
                {
                    Strana = StranaBankovniTransakceEnum.Výdej,
                    Castka = poplatekSuma,
                    Text = "Platební poplatky"
                });
            }

            // Runs last, so a file with no importable lines and no line errors is still reported
            // as empty.
            ZkontrolujImportovatelneRadky(vysledek);
            return vysledek;
        }

        /// <summary>
        /// Parses a semicolon-separated GLS CSV whose first two lines are skipped as headers. Each
        /// valid line becomes one row on the given side. Rows need at least eight columns, and date
        /// (column 2) and amount (column 3) share one error message.
        /// </summary>
        private static NacteniImportu<DataRozpisu> NactiDataGls(string jmenoSouborCSV, StranaBankovniTransakceEnum strana)
        {
            var vysledek = new NacteniImportu<DataRozpisu>(new DataRozpisu());
            var nacteniCsv = NactiCsvSoubor(jmenoSouborCSV, null, ';');
            if (!nacteniCsv.JePlatne)
            {
                vysledek.Chyby.AddRange(nacteniCsv.Chyby);
                return vysledek;
            }

            foreach (var radek in nacteniCsv.Data.Radky.Skip(2))
            {
                if (radek.Hodnoty.Count < 8)
                {
                    vysledek.Chyby.Add(new ChybaVstupu("Řádek musí obsahovat alespoň 8 sloupců.", radek.CisloRadku));
                }
                else if (!DateTime.TryParse(radek.Hodnoty[2], System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out DateTime datum) || !ParseDecimalSmartCore(radek.Hodnoty[3], out decimal castka))
                {
                    vysledek.Chyby.Add(new ChybaVstupu("Neplatné datum nebo částka.", radek.CisloRadku));
                }
                else
                {
                    string vs = radek.Hodnoty[5];
                    // Takes the part before the first '(' (trimmed) when present, otherwise only
                    // the digits. Examples: "12345 (ABC)" gives "12345", "VS-987" gives "987". The
                    // raw column goes to IDBankovniTransakce and the extracted value to
                    // VariabilniSymbol and to the settlement flag.
                    string idTransakce = vs.Contains('(')
                        ? vs.Split('(')[0].Trim()
                        : new string(vs.Where(Char.IsDigit).ToArray());

                    // The amount is negated here. This method does not set ZachovatZnamenkoCastky,
                    // so PrevedRozpisNaBankovniVypis stores the absolute value unless that
                    // property is set elsewhere.
                    vysledek.Data.Radky.Add(new RadekRozpisu()
                    {
                        Datum = datum,
                        Strana = strana,
                        Castka = -castka,
                        IDBankovniTransakce = vs,
                        VariabilniSymbol = idTransakce,
                        Poznamka = radek.Hodnoty[7],
                        Text = radek.Hodnoty[0],
                        JeUhradaSalda = !string.IsNullOrWhiteSpace(idTransakce)
                    });
                }
            }

            ZkontrolujImportovatelneRadky(vysledek);
            return vysledek;
        }

        /// <summary>
        /// Parses a UTF-8 InPost CSV whose columns are found by header name rather than position.
        /// "data", "kwota" and "akcja" are required; "nrlistu", "list_zewn" and "odbiorca" are
        /// optional. Each valid line becomes a settlement row matched to an order by its akcja
        /// value.
        /// </summary>
        private static NacteniImportu<DataRozpisu> NactiDataInPost(string jmenoSouborCSV, StranaBankovniTransakceEnum strana)
        {
            var vysledek = new NacteniImportu<DataRozpisu>(new DataRozpisu());
            var nacteniCsv = NactiCsvSoubor(jmenoSouborCSV, System.Text.Encoding.UTF8, ';');
            if (!nacteniCsv.JePlatne)
            {
                vysledek.Chyby.AddRange(nacteniCsv.Chyby);
                return vysledek;
            }

            // At least a header line plus one more line are needed. A header-only file stops here
            // with a general error rather than reaching the empty-result check.
            if (nacteniCsv.Data.Radky.Count < 2)
            {
                vysledek.Chyby.Add(new ChybaVstupu("Soubor neobsahuje žádná data."));
                return vysledek;
            }

            // NactiIndexyInPost writes missing-column errors straight into vysledek.Chyby, which
            // is why validity is checked right after it. The indexer reads below would throw on a
            // missing key.
            var indexy = NactiIndexyInPost(nacteniCsv.Data.Radky[0].Hodnoty, vysledek.Chyby);
            if (vysledek.JePlatne == false)
            {
                return vysledek;
            }

            // Rows must reach the furthest required column. Example: data at 0, akcja at 2, kwota
            // at 4 give 5. Optional columns are bounds-checked on their own by
            // DejVolitelnouHodnotu.
            int pocetSloupcu = new[] { indexy["data"], indexy["kwota"], indexy["akcja"] }.Max() + 1;
            foreach (var radek in nacteniCsv.Data.Radky.Skip(1))
            {
                // Lines with only blank cells, such as a trailing empty line, are skipped without
                // an error.
                if (radek.Hodnoty.All(String.IsNullOrWhiteSpace))
                {
                    continue;
                }

                if (radek.Hodnoty.Count < pocetSloupcu)
                {
                    vysledek.Chyby.Add(new ChybaVstupu("Řádek neobsahuje všechny povinné sloupce InPost.", radek.CisloRadku));
                    continue;
                }

                string hodnotaDatum = Hodnota(radek.Hodnoty, indexy, "data");
                string hodnotaKwota = Hodnota(radek.Hodnoty, indexy, "kwota");
                string variabilniSymbol = Hodnota(radek.Hodnoty, indexy, "akcja");

                // Unlike the ComGate and GLS readers, this uses fixed day.month.year formats with
                // or without a time and the invariant culture. It does not depend on machine
                // settings.
                if (!DateTime.TryParseExact(hodnotaDatum, new[] { "dd.MM.yyyy HH:mm:ss", "dd.MM.yyyy" }, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime datum))
                {
                    vysledek.Chyby.Add(new ChybaVstupu($"Neplatné datum '{hodnotaDatum}'.", radek.CisloRadku));
                }
                else if (!ParseDecimalSmartCore(hodnotaKwota, out decimal castka) || castka <= 0.0M)
                {
                    // Zero and negative amounts are rejected, not just unparsable ones.
                    vysledek.Chyby.Add(new ChybaVstupu($"Neplatná kladná částka '{hodnotaKwota}'.", radek.CisloRadku));
                }
                else if (String.IsNullOrWhiteSpace(variabilniSymbol))
                {
                    vysledek.Chyby.Add(new ChybaVstupu("Sloupec 'akcja' nesmí být prázdný.", radek.CisloRadku));
                }
                else
                {
                    string idBankovniTransakce = DejVolitelnouHodnotu(radek.Hodnoty, indexy, "nrlistu");
                    string sdelovacieVypisy = DejVolitelnouHodnotu(radek.Hodnoty, indexy, "list_zewn");
                    string poznamka = DejVolitelnouHodnotu(radek.Hodnoty, indexy, "odbiorca");
                    // When the list_zewn column is absent or blank, the text is built as "InPost
                    // COD " followed by the akcja value.
                    string text = String.IsNullOrWhiteSpace(sdelovacieVypisy)
                        ? $"InPost COD {variabilniSymbol}"
                        : sdelovacieVypisy;

                    // Every InPost row is marked as a settlement payment. The akcja value serves
                    // both as the variable symbol and as HSObjProParovani.
                    vysledek.Data.Radky.Add(new RadekRozpisu()
                    {
                        Datum = datum,
                        Strana = strana,
                        Castka = castka,
                        IDBankovniTransakce = idBankovniTransakce,
                        VariabilniSymbol = variabilniSymbol,
                        Poznamka = poznamka,
                        Text = text,
                        JeUhradaSalda = true,
                        HSObjProParovani = variabilniSymbol
                    });
                }
            }

            ZkontrolujImportovatelneRadky(vysledek);
            return vysledek;
        }

        /// <summary>
        /// Maps trimmed header names to column positions, ignoring case. Blank names are skipped
        /// and the first occurrence of a duplicate wins. Example: " Data ;KWOTA;akcja;data" maps
        /// data to 0, kwota to 1 and akcja to 2; the later "data" at 3 is ignored.
        /// </summary>
        private static Dictionary<string, int> NactiIndexyInPost(IReadOnlyList<string> hlavicka, ICollection<ChybaVstupu> chyby)
        {
            var indexy = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < hlavicka.Count; i++)
            {
                string nazev = hlavicka[i]?.Trim();
                if (!String.IsNullOrWhiteSpace(nazev) && !indexy.ContainsKey(nazev))
                {
                    indexy.Add(nazev, i);
                }
            }

            // Each missing required column gets its own error, but the map is still returned. The
            // caller must check for errors before reading these keys.
            foreach (var nazev in new[] { "data", "kwota", "akcja" })
            {
                if (!indexy.ContainsKey(nazev))
                {
                    chyby.Add(new ChybaVstupu($"V hlavičce chybí sloupec '{nazev}'."));
                }
            }

            return indexy;
        }

        /// <summary>
        /// Returns an empty string when the column is not in the header or the row is shorter than
        /// its position, so optional columns never cause an error.
        /// </summary>
        private static string DejVolitelnouHodnotu(IReadOnlyList<string> hodnoty, IReadOnlyDictionary<string, int> indexy, string nazev)
        {
            return indexy.TryGetValue(nazev, out int index) && index < hodnoty.Count ? hodnoty[index] : String.Empty;
        }

        /// <summary>
        /// Parses a UTF-8 KB SmartPay CSV with one header line and at least 29 columns per line.
        /// Only lines whose column 5 is "Trx" are imported; other record types are skipped without
        /// an error. Fees are collected into one expense row, as in NactiDataComGate.
        /// </summary>
        private static NacteniImportu<DataRozpisu> NactiDataKbSmartPay(string jmenoSouborCSV, StranaBankovniTransakceEnum strana)
        {
            var vysledek = new NacteniImportu<DataRozpisu>(new DataRozpisu());
            var nacteniCsv = NactiCsvSoubor(jmenoSouborCSV, System.Text.Encoding.UTF8, ';');
            if (!nacteniCsv.JePlatne)
            {
                vysledek.Chyby.AddRange(nacteniCsv.Chyby);
                return vysledek;
            }

            decimal poplatekSuma = 0.0M;
            foreach (var radek in nacteniCsv.Data.Radky.Skip(1))
            {
                if (radek.Hodnoty.Count < 29)
                {
                    vysledek.Chyby.Add(new ChybaVstupu("Řádek musí obsahovat alespoň 29 sloupců.", radek.CisloRadku));
                }
                else if (radek.Hodnoty[5] == "Trx")
                {
                    // The date in column 7 must be exactly eight digits in year-month-day order.
                    // All three parses share one error, and the || stops at the first failure.
                    if (!DateTime.TryParseExact(radek.Hodnoty[7], "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime datum) ||
                        !ParseDecimalSmartCore(radek.Hodnoty[17], out decimal castka) ||
                        !ParseDecimalSmartCore(radek.Hodnoty[18], out decimal poplatek))
                    {
                        vysledek.Chyby.Add(new ChybaVstupu("Neplatné datum, částka nebo poplatek.", radek.CisloRadku));
                    }
                    else
                    {
                        poplatekSuma += poplatek;
                        // The variable symbol comes from column 28, the last one the length check
                        // guarantees. It also decides the settlement flag.
                        vysledek.Data.Radky.Add(new RadekRozpisu()
                        {
                            Datum = datum,
                            Strana = strana,
                            Castka = castka,
                            IDBankovniTransakce = radek.Hodnoty[14],
                            VariabilniSymbol = radek.Hodnoty[28],
                            Poznamka = radek.Hodnoty[2],
                            Text = radek.Hodnoty[4],
                            JeUhradaSalda = !String.IsNullOrWhiteSpace(radek.Hodnoty[28])
                        });
                    }
                }
            }

            if (poplatekSuma > 0.0M)
            {
                vysledek.Data.Radky.Add(new RadekRozpisu()
                {
                    Strana = StranaBankovniTransakceEnum.Výdej,
                    Castka = poplatekSuma,
                    Text = "Platební poplatky"
                });
            }

            ZkontrolujImportovatelneRadky(vysledek);
            return vysledek;
        }

        /// <summary>
        /// Adds an error only when the load has no errors yet and no rows. A file where every line
        /// failed therefore reports the line errors, not this message.
        /// </summary>
        private static void ZkontrolujImportovatelneRadky(NacteniImportu<DataRozpisu> vysledek)
        {
            if (vysledek.JePlatne && vysledek.Data.Radky.Count == 0)
            {
                vysledek.Chyby.Add(new ChybaVstupu("Soubor neobsahuje žádné importovatelné položky."));
            }
        }

        /// <summary>
        /// Picks the reader from the bank account's ABO type, then logs, validates and imports.
        /// PayPal returns straight from its own routine, without the header and checks below. Every
        /// other supported type sets a source name for the protocol and a loaded breakdown; most
        /// readers get Příjem as the side of their rows.
        /// </summary>
        private static bool NactiVypisPlatebCore(BankovniDoklad doklad, string jmenoSouboru, ref string protokol)
        {
            var typABO = doklad.BankovniUcet.TypABO;
            if (typABO == TypABOEnum.PAYPAL_CSV)
            {
                return NactiVypisPayPalCore(doklad, jmenoSouboru, ref protokol);
            }

            NacteniImportu<DataRozpisu> nacteniRozpisu;
            string nazevZdroje;
            bool vyzadujCisloUctu = false;

            switch (typABO)
            {
                case TypABOEnum.PAYU:
                    nazevZdroje = "PayU / PayPro";
                    nacteniRozpisu = NactiDataPayU(jmenoSouboru, StranaBankovniTransakceEnum.Příjem);
                    break;
                case TypABOEnum.SCHENKER_CSV:
                    nazevZdroje = "Schenker";
                    nacteniRozpisu = NactiDataSchenker(jmenoSouboru, StranaBankovniTransakceEnum.Příjem);
                    break;
                case TypABOEnum.BUILDING_MANAGER:
                    nazevZdroje = "Building manager";
                    nacteniRozpisu = NactiDataBuildingManager(jmenoSouboru, false);
                    break;
                case TypABOEnum.BUILDING_MANAGER_ZALOHY:
                    nazevZdroje = "Building manager - zálohy";
                    nacteniRozpisu = NactiDataBuildingManager(jmenoSouboru, true);
                    break;
                case TypABOEnum.GOPAY_XML:
                    nazevZdroje = "GoPay";
                    nacteniRozpisu = NactiDataGoPay(jmenoSouboru);
                    break;
                case TypABOEnum.COMGATE_CSV:
                    nazevZdroje = "ComGate";
                    nacteniRozpisu = NactiDataComGate(jmenoSouboru, StranaBankovniTransakceEnum.Příjem);
                    break;
                case TypABOEnum.GLOBAL_PAYMENT_FLAT:
                    nazevZdroje = "Global Payments";
                    nacteniRozpisu = NactiDataGlobalPayment(jmenoSouboru, doklad);
                    break;
                case TypABOEnum.KB_SMARTPAY_CSV:
                    nazevZdroje = "KB SmartPay";
                    nacteniRozpisu = NactiDataKbSmartPay(jmenoSouboru, StranaBankovniTransakceEnum.Příjem);
                    break;
                case TypABOEnum.CSOB_KARTY_XML:
                    nazevZdroje = "ČSOB platební karty";
                    nacteniRozpisu = NactiDataCsobCards(jmenoSouboru);
                    // Only ČSOB card statements turn on the account-number check further down.
                    vyzadujCisloUctu = true;
                    break;
                case TypABOEnum.GLS_PL_CSV:
                    nazevZdroje = "GLS Polsko";
                    nacteniRozpisu = NactiDataGls(jmenoSouboru, StranaBankovniTransakceEnum.Příjem);
                    break;
                case TypABOEnum.INPOST_CSV:
                    nazevZdroje = "InPost";
                    nacteniRozpisu = NactiDataInPost(jmenoSouboru, StranaBankovniTransakceEnum.Příjem);
                    break;
                case TypABOEnum.ZAPOCET_POKLADNA_CSV:
                    nazevZdroje = "Zápočet pokladny";
                    nacteniRozpisu = NactiDataCsvRozpisu(jmenoSouboru, StranaBankovniTransakceEnum.Příjem);
                    break;
                case TypABOEnum.DPD_PL_XLS:
                    nazevZdroje = "DPD Polsko";
                    nacteniRozpisu = NactiDataDpd(jmenoSouboru, StranaBankovniTransakceEnum.Příjem);
                    break;
                case TypABOEnum.EMAG_XLS:
                    nazevZdroje = "eMAG";
                    // The protocol is passed by ref. Anything this reader appends comes before the
                    // header line written after the switch.
                    nacteniRozpisu = NactiDataEmag(jmenoSouboru, default, ref protokol);
                    break;
                case TypABOEnum.KAUFLAND_CSV:
                    nazevZdroje = "Kaufland";
                    nacteniRozpisu = NactiDataKaufland(jmenoSouboru);
                    break;
                case TypABOEnum.EMAG_HU_XLS_1:
                    nazevZdroje = "eMAG HU - část 1";
                    nacteniRozpisu = NactiDataEmagHu1(jmenoSouboru);
                    break;
                case TypABOEnum.EMAG_HU_XLS_2:
                    nazevZdroje = "eMAG HU - část 2";
                    nacteniRozpisu = NactiDataEmagHu2(jmenoSouboru);
                    break;
                // An ABO type not listed here is logged and rejected before any file is read.
                default:
                    protokol = PripojDoProtokolu(protokol, $"ABO typ {typABO} není importem výpisu plateb.");
                    return false;
            }

            // The header is written after loading but before any errors, so the protocol shows the
            // source and file above the error list.
            protokol = PripojDoProtokolu(protokol, $"Načtení bankovního výpisu {nazevZdroje}{Environment.NewLine}Zdrojový soubor: {jmenoSouboru}{Environment.NewLine}");
            if (!nacteniRozpisu.JePlatne)
            {
                PridejChybyVstupuDoProtokolu(nacteniRozpisu.Chyby, ref protokol);
                return false;
            }

            // The check runs only when required and the file gave a non-blank account number; a
            // blank number in the file passes. The comparison is ordinal against the account
            // number's text. An account without a number never matches, so the statement is
            // rejected.
            if (vyzadujCisloUctu && !String.IsNullOrWhiteSpace(nacteniRozpisu.Data.CisloUctu) &&
                !String.Equals(nacteniRozpisu.Data.CisloUctu, doklad.BankovniUcet.Cislo?.ToString(), StringComparison.Ordinal))
            {
                protokol = PripojDoProtokolu(protokol, $"Výpis patří k účtu {nacteniRozpisu.Data.CisloUctu}, očekáván je účet {doklad.BankovniUcet.Cislo}.");
                return false;
            }

            // Import happens only after the breakdown is valid and, where required, the account
            // matches.
            DataBankovnihoVypisu data = PrevedRozpisNaBankovniVypis(doklad, nacteniRozpisu.Data);
            return ImportujDataBankovnihoVypisu(doklad, data, jmenoSouboru, ref protokol, false, false);
        }

        /// <summary>
        /// Takes the statement number, date and end date from the bank document and delegates to
        /// the overload below.
        /// </summary>
        private static DataBankovnihoVypisu PrevedRozpisNaBankovniVypis(BankovniDoklad doklad, DataRozpisu rozpis)
        {
            return PrevedRozpisNaBankovniVypis(doklad.VypisCislo, doklad.Datum, doklad.DatumDo, rozpis);
        }

        /// <summary>
        /// Works out the statement period from the row dates, ignoring undated rows (MinValue).
        /// DatumOd is the earliest date, or the document date if no row has one. DatumDo prefers
        /// the breakdown's own DatumDo, then the latest row date, then the document end date, then
        /// DatumOd. Example: rows on day 3 and day 10 plus an undated fee row give 3 to 10, and the
        /// fee row is dated day 3.
        /// </summary>
        private static DataBankovnihoVypisu PrevedRozpisNaBankovniVypis(int cisloVypisu, DateTime datumDokladu, DateTime? datumDoDokladu, DataRozpisu rozpis)
        {
            DateTime[] datumy = rozpis.Radky.Select(x => x.Datum).Where(x => x != DateTime.MinValue).ToArray();
            DateTime datumOd = datumy.Length > 0 ? datumy.Min() : datumDokladu;
            DateTime datumDo = rozpis.DatumDo ?? (datumy.Length > 0 ? datumy.Max() : datumDoDokladu ?? datumOd);

            var data = new DataBankovnihoVypisu()
            {
                CisloUctu = rozpis.CisloUctu,
                CisloVypisu = cisloVypisu,
                DatumOd = datumOd,
                DatumDo = datumDo
            };

            foreach (var radek in rozpis.Radky)
            {
                // Amounts become absolute unless the row asks to keep its sign, so the direction
                // is normally carried by Strana alone.
                data.Radky.Add(new RadekBankovnihoVypisu()
                {
                    Datum = radek.Datum == DateTime.MinValue ? datumOd : radek.Datum,
                    Strana = radek.Strana,
                    Castka = radek.ZachovatZnamenkoCastky ? radek.Castka : Math.Abs(radek.Castka),
                    VariabilniSymbol = radek.VariabilniSymbol,
                    IDBankovniTransakce = radek.IDBankovniTransakce,
                    Poznamka = radek.Poznamka,
                    Text = radek.Text,
                    HSObjProParovani = radek.HSObjProParovani
                });
            }

            return data;
        }

        /// <summary>
        /// Loads a Building manager CSV through a DevExpress workbook with code page 1250 forced
        /// and auto-detection off. The accounting date is read from one fixed cell. Every later row
        /// with house, flat, column 2 and amount values becomes a rent receipt identified by a
        /// built prescription number. With jsouZalohy set, the month part of that number is shifted
        /// by 50.
        /// </summary>
        private static NacteniImportu<DataRozpisu> NactiDataBuildingManager(string jmenoSouboru, bool jsouZalohy)
        {
            var vysledek = new NacteniImportu<DataRozpisu>(new DataRozpisu());
            var workbook = new DevExpress.Spreadsheet.Workbook();
            workbook.Options.Import.Csv.AutoDetectEncoding = false;
            workbook.Options.Import.Csv.Encoding = System.Text.Encoding.GetEncoding(1250);

            try
            {
                workbook.LoadDocument(jmenoSouboru, DevExpress.Spreadsheet.DocumentFormat.Csv);
            }
            catch (Exception ex) when (ex is not OutOfMemoryException)
            {
                vysledek.Chyby.Add(new ChybaVstupu($"CSV soubor se nepodařilo načíst: {ex.Message}"));
                return vysledek;
            }

            var sheet = workbook.Worksheets.Count > 0 ? workbook.Worksheets[0] : null;
            if (sheet is null)
            {
                vysledek.Chyby.Add(new ChybaVstupu("Soubor neobsahuje žádný list."));
                return vysledek;
            }

            // A single accounting date from this cell applies to every row. When it does not
            // parse, the whole file is rejected before any row is read.
            string textDatumUctovani = NactiBunkuJakoTextCore(sheet, 1, 5);
            if (!DateTime.TryParse(textDatumUctovani, System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out DateTime datumUctovani))
            {
                vysledek.Chyby.Add(new ChybaVstupu($"Neplatné účetní datum '{textDatumUctovani}'."));
                return vysledek;
            }

            int posledniRadek = sheet.GetUsedRange().BottomRowIndex;
            // Rows run from index 1 to the last used row, so row 0 is not read as data. Errors
            // report radek + 1 as the row number.
            for (int radek = 1; radek <= posledniRadek; radek++)
            {
                string text = NactiBunkuJakoTextCore(sheet, radek, 0);
                string castka = NactiBunkuJakoTextCore(sheet, radek, 1);
                string variabilniSymbol = NactiBunkuJakoTextCore(sheet, radek, 2);
                string textCisloDomu = NactiBunkuJakoTextCore(sheet, radek, 8);
                string textCisloBytu = NactiBunkuJakoTextCore(sheet, radek, 9);

                // A row is skipped as empty only when text, column 2, house and flat are all
                // blank. The column 1 value is not part of this test.
                if (String.IsNullOrWhiteSpace(text) && String.IsNullOrWhiteSpace(variabilniSymbol) && String.IsNullOrWhiteSpace(textCisloDomu) && String.IsNullOrWhiteSpace(textCisloBytu))
                {
                    continue;
                }

                // The column 2 value parsed here becomes the row's amount. The column 1 value only
                // appears in the note, formatted as currency in the current culture.
                if (!Int32.TryParse(textCisloDomu, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.CurrentCulture, out int cisloDomu) ||
                    !Int32.TryParse(textCisloBytu, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.CurrentCulture, out int cisloBytu) ||
                    !ParseDecimalSmartCore(variabilniSymbol, out decimal variabilniSymbolValue) ||
                    !ParseDecimalSmartCore(castka, out decimal castkaValue))
                {
                    vysledek.Chyby.Add(new ChybaVstupu("Neplatné číslo domu, bytu, předpis nebo částka.", radek + 1));
                    continue;
                }

                // Rows with a house or flat of zero or less, or a zero column 2 value, are dropped
                // without an error.
                if (cisloDomu <= 0 || cisloBytu <= 0 || variabilniSymbolValue == 0.0M)
                {
                    continue;
                }

                // Example: house 12, flat 3, a year ending in 25 and month 4 give "0012032504".
                // With jsouZalohy set, the month becomes 54 and the number "0012032554".
                int mesic = datumUctovani.Month + (jsouZalohy ? 50 : 0);
                string cisloPredpisu = $"{cisloDomu:0000}{cisloBytu:00}{datumUctovani.Year.ToString().Substring(2, 2)}{mesic:00}";
                string textPohledavky = $"Nájemné byt {cisloDomu}/{cisloBytu} za {textCisloBytu}";

                vysledek.Data.Radky.Add(new RadekRozpisu()
                {
                    Datum = datumUctovani,
                    Strana = StranaBankovniTransakceEnum.Příjem,
                    Castka = variabilniSymbolValue,
                    VariabilniSymbol = cisloPredpisu,
                    Poznamka = $"{text} {castkaValue:C}",
                    Text = textPohledavky,
                    JeUhradaSalda = true
                });
            }

            ZkontrolujImportovatelneRadky(vysledek);
            return vysledek;
        }

        /// <summary>
        /// Parses a Global Payments flat ASCII file line by line, using the first two characters as
        /// the record type. "61" records set the currency for the records after them. Only "21",
        /// "24" and "25" records in the document's currency become rows. Their fees, of either
        /// sign, are totalled into one expense row.
        /// </summary>
        private static NacteniImportu<DataRozpisu> NactiDataGlobalPayment(string jmenoSouboru, BankovniDoklad doklad)
        {
            var vysledek = new NacteniImportu<DataRozpisu>(new DataRozpisu());
            string[] radky;
            try
            {
                // Only I/O and access errors are turned into an input error. Other exceptions are
                // not caught here.
                radky = System.IO.File.ReadAllLines(jmenoSouboru, System.Text.Encoding.ASCII);
            }
            catch (Exception ex) when (ex is System.IO.IOException || ex is UnauthorizedAccessException)
            {
                vysledek.Chyby.Add(new ChybaVstupu($"Soubor se nepodařilo načíst: {ex.Message}"));
                return vysledek;
            }

            string sourMena = string.Empty;
            decimal poplatekSuma = 0.0M;

            for (int i = 0; i < radky.Length; i++)
            {
                string radek = radky[i];
                if (String.IsNullOrWhiteSpace(radek))
                {
                    continue;
                }

                if (radek.Length < 2)
                {
                    vysledek.Chyby.Add(new ChybaVstupu("Řádek je příliš krátký.", i + 1));
                    continue;
                }

                // Lines are at least two characters long here, so the substring cannot throw.
                string typRadku = radek.Substring(0, 2);
                if (typRadku == "61")
                {
                    if (radek.Length < 6)
                    {
                        vysledek.Chyby.Add(new ChybaVstupu("Řádek měny je příliš krátký.", i + 1));
                        continue;
                    }

                    // Takes the three characters after position 3 as the currency code. It stays
                    // in effect for every following record until the next "61" line.
                    sourMena = radek.Substring(3, 3);
                    continue;
                }

                if (typRadku != "21" && typRadku != "24" &&
                    typRadku != "25")
                {
                    continue;
                }

                // Records whose currency differs from the document's are skipped silently. Before
                // any "61" line the code is blank, and everything is accepted.
                if (!OdpovidaMenaGlobalPayment(sourMena, doklad.Mena))
                {
                    continue;
                }

                // Fields are the pieces between double-quote characters. Type "25" has one more
                // piece before the amounts, so it needs nine pieces and its amount and fee indexes
                // sit one higher.
                string[] hodnoty = radek.Split('"');
                int minimalniPocetSloupcu = typRadku == "25" ? 9 : 8;
                if (hodnoty.Length < minimalniPocetSloupcu)
                {
                    vysledek.Chyby.Add(new ChybaVstupu("Řádek neobsahuje očekávaný počet polí.", i + 1));
                    continue;
                }

                int indexTextuTransakce = typRadku == "25" ? 7 : 6;
                int indexTextuPlatby = typRadku == "25" ? 8 : 7;

                if (!DateTime.TryParse(hodnoty[3], System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out DateTime datum) ||
                    !ParseDecimalSmartCore(hodnoty[indexTextuTransakce], out decimal castka) ||
                    !ParseDecimalSmartCore(hodnoty[indexTextuPlatby], out decimal poplatek))
                {
                    vysledek.Chyby.Add(new ChybaVstupu("Neplatné datum, částka nebo poplatek.", i + 1));
                    continue;
                }

                string idBankovniTransakce = typRadku == "25" ? hodnoty[6] : hodnoty[4];
                string text = typRadku == "25" ? hodnoty[4] : hodnoty[5];
                // Leading zeros are removed, so "000123" becomes "123". For types "21" and "24"
                // the symbol comes from piece 10 only when the line has that many pieces;
                // otherwise it stays empty and the row is not a settlement.
                string variabilniSymbol = typRadku == "25" ? hodnoty[5].TrimStart('0') :
                    hodnoty.Length > 10 ? hodnoty[10].TrimStart('0') : String.Empty;
                // The sign of the amount picks the side, and the amount is stored as its absolute
                // value. Example: -250 becomes a Výdej of 250.
                var strana = castka < 0.0M ? StranaBankovniTransakceEnum.Výdej : StranaBankovniTransakceEnum.Příjem;

                vysledek.Data.Radky.Add(new RadekRozpisu()
                {
                    Datum = datum,
                    Strana = strana,
                    Castka = Math.Abs(castka),
                    VariabilniSymbol = variabilniSymbol,
                    IDBankovniTransakce = idBankovniTransakce,
                    Text = text,
                    JeUhradaSalda = !String.IsNullOrWhiteSpace(variabilniSymbol)
                });
                poplatekSuma += poplatek;
            }

            // Unlike the ComGate and SmartPay readers, a negative fee total also produces a row;
            // its absolute value is stored as an expense.
            if (poplatekSuma != 0.0M)
            {
                vysledek.Data.Radky.Add(new RadekRozpisu()
                {
                    Strana = StranaBankovniTransakceEnum.Výdej,
                    Castka = Math.Abs(poplatekSuma),
                    Text = "Platební poplatky",
                    JeUhradaSalda = false
                });
            }

            ZkontrolujImportovatelneRadky(vysledek);
            return vysledek;
        }

        /// <summary>
        /// A currency code matches when it is blank, equals the currency's ISO code ignoring case,
        /// or equals its Kod, with "CZK" first mapped to "Kč". With a null currency, only a blank
        /// code matches.
        /// </summary>
        private static bool OdpovidaMenaGlobalPayment(string kodMeny, Mena mena)
        {
            return String.IsNullOrWhiteSpace(kodMeny) ||
                String.Equals(kodMeny, mena?.ISOKod, StringComparison.OrdinalIgnoreCase) ||
                String.Equals(kodMeny == "CZK" ? "Kč" : kodMeny, mena?.Kod, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Writes the header before loading, then either logs the load errors or imports the
        /// Santander statement data as loaded, with no breakdown conversion.
        /// </summary>
        private static bool NactiVypisSantanderPLDvoufazoveCore(BankovniDoklad doklad, string jmenoSouboru, ref string protokol)
        {
            protokol = PripojDoProtokolu(protokol, $"Načtení bankovního výpisu Santander{Environment.NewLine}Zdrojový soubor: {jmenoSouboru}{Environment.NewLine}");
            NacteniImportu<DataBankovnihoVypisu> nacteni = NactiDataVypisuSantander(jmenoSouboru);
            if (!nacteni.JePlatne)
            {
                PridejChybyVstupuDoProtokolu(nacteni.Chyby, ref protokol);
                return false;
            }

            return ImportujDataBankovnihoVypisu(doklad, nacteni.Data, jmenoSouboru, ref protokol, false, false);
        }

        /// <summary>
        /// Same sequence as the Santander path, for CITFIN statements: header first, then errors to
        /// the protocol or a direct import of the loaded statement data.
        /// </summary>
        private static bool NactiVypisCitfinDvoufazoveCore(BankovniDoklad doklad, string jmenoSouboru, ref string protokol)
        {
            protokol = PripojDoProtokolu(protokol, $"Načtení bankovního výpisu CITFIN{Environment.NewLine}Zdrojový soubor: {jmenoSouboru}{Environment.NewLine}");
            NacteniImportu<DataBankovnihoVypisu> nacteni = NactiDataVypisuCitfin(jmenoSouboru);
            if (!nacteni.JePlatne)
            {
                PridejChybyVstupuDoProtokolu(nacteni.Chyby, ref protokol);
                return false;
            }

            return ImportujDataBankovnihoVypisu(doklad, nacteni.Data, jmenoSouboru, ref protokol, false, false);
        }
    }
}
