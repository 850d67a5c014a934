/*
 * Reads figures from named areas of a worksheet and rebuilds two statement files held in document
 * storage. The three lookup methods scan one named range each for the row whose second column
 * equals a given row number, and return its amounts through out parameters, with an empty string
 * meaning success. AktualizujUcetniVykazy runs one sequence twice in a single data session, first
 * for Rozvaha.xlsx and then for Vykaz zisku a ztraty.xlsx. Each pass downloads the stored
 * workbook, renames its record, fetches a fresh template over HTTP, copies header cells and the
 * ucty range into it, and saves it as a new file. Each pass writes its step results to its own
 * text log, and both logs are shown together at the end.
 */
using System;
using System.IO;
using System.Net.Http;
using DevExpress.Spreadsheet;
using System.Threading.Tasks;
using System.Linq;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Only static members; nothing is kept between calls.
    /// </summary>
    public class BLUcetniVykazy
    {
        /// <summary>
        /// Column positions counted from zero in declaration order: Brutto 0, Korekce 1, NettoLetos
        /// 2, NettoLoni 3. Only NettoLetos is used, as column index 2 of the ucty range. The
        /// DPPOAktiva lookup reads its own fixed columns 2 to 5 instead.
        /// </summary>
        public enum SloupecAktivRozvahyEnum
        {
            Brutto,
            Korekce,
            NettoLetos,
            NettoLoni
        }
        /// <summary>
        /// Looks up the row whose column 1 equals radekDPPO in the range "DPPOAktiva" and fills the
        /// four out values from columns 2 to 5. Returns an empty string on success, otherwise a
        /// message; the out values are 0 when no row matches.
        /// </summary>
        public static string DejHodnotuAktivaDPPO(Worksheet ws, int radekDPPO, out decimal brutto, out decimal korekce, out decimal netto, out decimal loni)
        {
            // Zeroing first leaves the out values assigned on every return path, the catch
            // included.
            brutto = korekce = netto = loni = 0;
            string vysledek = "";
            string nazevDefinovaneOblasti = "DPPOAktiva";

            try {
                // If this lookup gives null, the area message is returned; if it throws, the catch
                // logs the exception and returns the same message.
                CellRange definovanaOblast = ws[nazevDefinovaneOblasti];
                if (definovanaOblast != null) {
                    bool nalezenRadek = false;
                    for (int r = 0; r < definovanaOblast.RowCount; r++) {
                        // Column 1 holds the row number. The match is exact equality of a double
                        // with the int, so a cell holding 12 matches radekDPPO 12 and a cell
                        // holding 12.5 matches nothing. The first matching row wins and the loop
                        // stops.
                        double radekHledany = BLImporty.dejHodnotuDoubleZBunky(definovanaOblast[r, 1].Value);
                        if ( radekHledany == radekDPPO) {
                            // Each amount goes from double to decimal. A value that
                            // Convert.ToDecimal can't represent throws and lands in the catch, and
                            // any out value set before the throw keeps its amount.
                            brutto = Convert.ToDecimal(BLImporty.dejHodnotuDoubleZBunky(definovanaOblast[r, 2].Value));
                            korekce = Convert.ToDecimal(BLImporty.dejHodnotuDoubleZBunky(definovanaOblast[r, 3].Value));
                            netto = Convert.ToDecimal(BLImporty.dejHodnotuDoubleZBunky(definovanaOblast[r, 4].Value));
                            loni = Convert.ToDecimal(BLImporty.dejHodnotuDoubleZBunky(definovanaOblast[r, 5].Value));
                            nalezenRadek = true;
                            break;
                        }
                    }
                    // An area that exists but has no matching row, including an empty one, gives
                    // this message, and the out values stay 0.
                    if (!nalezenRadek) {
                        vysledek = "Nenalezen řádek";
                    }
                } else {
                    vysledek = "Nenalezena oblast DPPOAktiva";
                }

            } catch (Exception ex) {
                // Every exception ends here, not only a missing area, and each one is reported
                // with the area message.
                SupervisorCore.LogException(ex);
                vysledek = "Nenalezena oblast DPPOAktiva";
            }
            return vysledek;
        }

        /// <summary>
        /// Same scan as DejHodnotuAktivaDPPO, but over the DPPOPasiva area. It reads column 2 into
        /// letos and column 4 into loni, skipping column 3. It returns an empty string when a row
        /// matched and one of the two messages otherwise.
        /// </summary>
        public static string DejHodnotuPasivaDPPO(Worksheet ws, int radekDPPO, out decimal letos, out decimal loni)
        {
            letos = loni = 0;
            string vysledek = "";
            string nazevDefinovaneOblasti = "DPPOPasiva";

            try {
                CellRange definovanaOblast = ws[nazevDefinovaneOblasti];
                if (definovanaOblast != null) {
                    bool nalezenRadek = false;
                    for (int r = 0; r < definovanaOblast.RowCount; r++) {
                        if (BLImporty.dejHodnotuDoubleZBunky(definovanaOblast[r, 1].Value) == radekDPPO) {
                            letos = Convert.ToDecimal(BLImporty.dejHodnotuDoubleZBunky(definovanaOblast[r, 2].Value));
                            loni = Convert.ToDecimal(BLImporty.dejHodnotuDoubleZBunky(definovanaOblast[r, 4].Value));
                            nalezenRadek = true;
                            break;
                        }
                    }
                    if (!nalezenRadek) {
                        vysledek = "Nenalezen řádek";
                    }
                } else {
                    vysledek = "Nenalezena oblast DPPOPasiva";
                }

            } catch (Exception ex) {
                SupervisorCore.LogException(ex);
                vysledek = "Nenalezena oblast DPPOPasiva";
            }
            return vysledek;
        }
        /// <summary>
        /// Same scan over the area named DPPO, reading the adjacent columns 2 and 3 into letos and
        /// loni. It returns an empty string when a row matched and otherwise "Nenalezen řádek" or
        /// the area message.
        /// </summary>
        public static string DejHodnotuVysledovky(Worksheet ws, int radekDPPO, out decimal letos, out decimal loni)
        {
            letos = loni = 0;
            string vysledek = "";
            string nazevDefinovaneOblasti = "DPPO";

            try {
                CellRange definovanaOblast = ws[nazevDefinovaneOblasti];
                if (definovanaOblast != null) {
                    bool nalezenRadek = false;
                    for (int r = 0; r < definovanaOblast.RowCount; r++) {
                        if (BLImporty.dejHodnotuDoubleZBunky(definovanaOblast[r, 1].Value) == radekDPPO) {
                            letos = Convert.ToDecimal(BLImporty.dejHodnotuDoubleZBunky(definovanaOblast[r, 2].Value));
                            loni = Convert.ToDecimal(BLImporty.dejHodnotuDoubleZBunky(definovanaOblast[r, 3].Value));
                            nalezenRadek = true;
                            break;
                        }
                    }
                    if (!nalezenRadek) {
                        vysledek = "Nenalezen řádek";
                    }
                } else {
                    vysledek = "Nenalezena oblast DPPO";
                }

            } catch (Exception ex) {
                SupervisorCore.LogException(ex);
                vysledek = "Nenalezena oblast DPPO";
            }
            return vysledek;


        }

        /// <summary>
        /// The statement's bytes from the storage; a failed download is logged and gives no bytes.
        /// </summary>
        private static async Task<byte[]> StahniVykaz(HttpClient client, string url)
        {
            try {
                return await client.GetByteArrayAsync(url);
            } catch (Exception ex) {
                SupervisorCore.LogException(ex);
                return new byte[0];
            }
        }

        /// <summary>
        /// Runs only when the document storage type is Azure; otherwise it shows a message and
        /// changes nothing. Each file's half sets naplnit on every branch, so a failure with the
        /// first file doesn't stop the second. A failing step adds a CHYBA line and skips the rest
        /// of that file's steps, and nothing already saved is undone.
        /// </summary>
        [GodFunction]
        public static async Task AktualizujUcetniVykazy()
        {
            if(SupervisorKlasikCore.Nastaveni.TypPristupuKDokumentum != TypUlozisteEnum.Azure) {
                SupervisorCore.ShowDialogMessage("Lze pouze pro výkazy na úložiští AZURE");
                return;
            }
            // Gates the fill: true only when the stored workbook loaded and its rename was saved.
            bool naplnit = false;
            string protokol;
            string protokol2;
            Worksheet wsVysledovka;
            Worksheet wsRozvaha;
            string souborname="Rozvaha.xlsx";
            // One session serves both files: the lookups, the renames and the new records all go
            // through it. It is disposed after both halves end.
            using (DatovyProstor session = new DatovyProstor()) {
                var wbert = new Workbook();
                // Only a record with this full name and a current-version URL qualifies. If
                // several do, the first one the query returns is used.
                var soubor = session.Query<Soubor>().FirstOrDefault(x => x.CelyNazev == souborname && x.UrlAktualniVerze != null);
                if (soubor != null) {
                    if (soubor?.AktualniVerze != null) {
                        var stream = await soubor?.AktualniVerze.Stahnout();
                        // Rewinds so that LoadDocument reads from the first byte, whatever
                        // position Stahnout left.
                        stream.Position = 0;
                        bool resultert = wbert.LoadDocument(stream, DocumentFormat.OpenXml);
                        naplnit = resultert;
                        // The old record keeps its content under a new name. That name is its
                        // Nazev plus an underscore and the current local time in the culture's
                        // short date and time pattern. The new record created below takes the
                        // plain name.
                        soubor.Nazev = soubor.Nazev + string.Format("_{0:g}", DateTime.Now);
                        // The rename must save before the fill runs. On failure the session
                        // exception, if any, is logged and its message goes into the log line.
                        if (!session.Save()) {
                            if (session.Exception != null) SupervisorCore.LogException(session.Exception);
                            protokol = String.Format("CHYBA - nezadřilo se přejmenování rozvahy na {0}: {1}", soubor.Nazev, session.Exception?.Message) + Environment.NewLine;
                            naplnit = false;
                        } else {
                            protokol = String.Format("OK - rozvaha přejmenována na {0}", soubor.Nazev) + Environment.NewLine;
                        }
                    } else {
                        protokol = String.Format("CHYBA - nenalezen ERP soubor: {0}", souborname) + Environment.NewLine;
                        naplnit = false;
                    }
                } else {
                    protokol = String.Format("CHYBA - nenalezen ERP soubor: {0}", souborname) + Environment.NewLine;
                    naplnit = false;
                }
                if (naplnit) {
                    // The first sheet of the stored workbook is the source of every copied value.
                    wsRozvaha = wbert.Worksheets[0];
                    using (HttpClient client = new HttpClient()) {
                        // The fresh template comes from a fixed storage address followed by the
                        // same file name.
                        var url = "https://storage.example/ucetnivykazy/" + souborname;
                        byte[] wbbytes = await StahniVykaz(client, url);
                        // StahniVykaz gives an empty array on failure, so a length of 0 or 1
                        // counts as a failed download.
                        if (wbbytes.Length > 1) {
                            var wb = new Workbook();
                            using (var mem = new MemoryStream(wbbytes)) {
                                mem.Position = 0;
                                if (wb.LoadDocument(mem, DocumentFormat.OpenXml)) {
                                    var ws = wb.Worksheets[0];
                                    // Header cells: F6 goes to F6, but H3 to H5 land one column to
                                    // the right, in I3 to I5. Only the TextValue of each source
                                    // cell is copied.
                                    ws["F6"].Value = wsRozvaha["F6"].Value.TextValue;
                                    ws["I3"].Value = wsRozvaha["H3"].Value.TextValue;
                                    ws["I4"].Value = wsRozvaha["H4"].Value.TextValue;
                                    ws["I5"].Value = wsRozvaha["H5"].Value.TextValue;
                                    string nazevDefinovaneOblasti = "ucty";
                                    CellRange definovanaOblast = wsRozvaha[nazevDefinovaneOblasti];
                                    CellRange definovanaOblastNova = ws[nazevDefinovaneOblasti];
                                    // Both workbooks must define ucty. If either lacks it, the
                                    // range copy is skipped, but the template is still saved as
                                    // the new file.
                                    if (definovanaOblast != null && definovanaOblastNova != null) {
                                        // Rows pair up by position: row r of the source range
                                        // writes row r of the target range, for as many rows as
                                        // the source range has.
                                        for (int r = 0; r < definovanaOblast.RowCount; r++) {
                                            var hodnota = definovanaOblast[r, 0].Value;
                                            string txt = "";
                                            // The first column is written as text. Text stays as
                                            // it is, a number becomes its ToString form in the
                                            // current culture (311 gives "311"), and any other
                                            // kind of value becomes an empty string.
                                            if (hodnota.IsText)
                                                txt = hodnota.TextValue;
                                            else if (hodnota.IsNumeric)
                                                txt = hodnota.NumericValue.ToString();
                                            definovanaOblastNova[r, 0].Value = txt;

                                            // (int)NettoLetos is 2, so this reads the range's
                                            // third column.
                                            hodnota = definovanaOblast[r, ((int)SloupecAktivRozvahyEnum.NettoLetos)].Value;
                                            txt = "";
                                            if (hodnota.IsText)
                                                txt = hodnota.TextValue;
                                            else if (hodnota.IsNumeric)
                                                txt = hodnota.NumericValue.ToString();
                                            // Unlike the first column, a numeric value is written
                                            // back as the original cell value and stays a number.
                                            // Text is written as text, and anything else as an
                                            // empty string.
                                            definovanaOblastNova[r, ((int)SloupecAktivRozvahyEnum.NettoLetos)].Value = hodnota.IsNumeric ? hodnota : txt;

                                        }
                                    }
                                    // The filled template is serialized to memory and then
                                    // recorded as a new file, with a new version object as its
                                    // current version.
                                    MemoryStream streamnew = new MemoryStream();
                                    wb.SaveDocument(streamnew, DocumentFormat.OpenXml);
                                    var soubornew = new Soubor(session);
                                    // The name is the part before the first dot and the extension
                                    // the part after the last dot. "Rozvaha.xlsx" gives "Rozvaha"
                                    // and "xlsx".
                                    soubornew.Nazev = souborname.Split('.').First();
                                    soubornew.Pripona = souborname.Split('.').Last();
                                    soubornew.AktualniVerze = new VerzeSouboru(session) { Soubor = soubornew };
                                    // The new record must save before the upload. If the save
                                    // fails, nothing is uploaded and the error goes to the log.
                                    if (session.Save()) {
                                        // SaveDocument leaves the stream at its end, so it is
                                        // rewound for the upload to read the whole file.
                                        streamnew.Position = 0;
                                        // Wait blocks until PrehrejSoubor has finished, so the OK
                                        // line is added only after the upload call returns.
                                        Task.Run(() => DokumentyHelper.PrehrejSoubor(soubornew.AktualniVerze, streamnew)).Wait();
                                        protokol += String.Format("OK - uložen nový soubor: {0}", souborname) + Environment.NewLine;
                                    } else {
                                        if (session.Exception != null) SupervisorCore.LogException(session.Exception);
                                        protokol += String.Format("CHYBA - nezdařilo se uložení nového souboru: {0}: {1}", souborname, session.Exception?.Message) + Environment.NewLine;
                                        naplnit = false;
                                    }
                                } else {
                                    protokol += String.Format("CHYBA - nezdařilo se otevření staženého souboru: {0}", souborname) + Environment.NewLine;
                                    naplnit = false;
                                }
                            }
                        } else {
                            naplnit = false;
                            protokol += String.Format("CHYBA - nezdařilo se stažení nového souboru z url: {0}", url) + Environment.NewLine;
                        }

                    }

                }

                // The second half reuses the same variables and session. naplnit is reassigned on
                // every branch below, so this half runs whatever happened above.
                souborname = "Vykaz zisku a ztraty.xlsx";
                wbert = new Workbook();
                soubor = session.Query<Soubor>().FirstOrDefault(x => x.CelyNazev == souborname && x.UrlAktualniVerze != null);
                if (soubor != null) {
                    if (soubor?.AktualniVerze != null) {
                        var stream = await soubor?.AktualniVerze.Stahnout();
                        stream.Position = 0;
                        bool resultert = wbert.LoadDocument(stream, DocumentFormat.OpenXml);
                        naplnit = resultert;
                        soubor.Nazev = soubor.Nazev + string.Format("_{0:g}", DateTime.Now);
                        if (!session.Save()) {
                            if (session.Exception != null) SupervisorCore.LogException(session.Exception);
                            protokol2 = String.Format("Nezadřilo se přejmenování výsledovky na {0}: {1}", soubor.Nazev, session.Exception?.Message) + Environment.NewLine;
                            naplnit = false;
                        } else {
                            protokol2 = String.Format("OK - výsledovka přejmenována na {0}", soubor.Nazev) + Environment.NewLine;
                        }
                    } else {
                        protokol2 = String.Format("CHYBA - Nenalezen ERP soubor: {0}", souborname) + Environment.NewLine;
                        naplnit = false;
                    }
                } else {
                    protokol2 = String.Format("CHYBA - Nenalezen ERP soubor: {0}", souborname) + Environment.NewLine;
                    naplnit = false;
                }
                if (naplnit) {
                    wsVysledovka = wbert.Worksheets[0];
                    using (HttpClient client = new HttpClient()) {
                        var url = "https://storage.example/ucetnivykazy/" + souborname;
                        byte[] wbbytes = await StahniVykaz(client, url);
                        if (wbbytes.Length > 1) {
                            var wb = new Workbook();
                            using (var mem = new MemoryStream(wbbytes)) {
                                mem.Position = 0;
                                if (wb.LoadDocument(mem, DocumentFormat.OpenXml)) {
                                    var ws = wb.Worksheets[0];
                                    // Cells is indexed from zero, row first: [5,4] is E6 and [2,5]
                                    // to [4,5] are F3 to F5. Each is copied to the same address.
                                    ws.Cells[5, 4].Value = wsVysledovka.Cells[5, 4].Value.TextValue;
                                    ws.Cells[2, 5].Value = wsVysledovka.Cells[2, 5].Value.TextValue;
                                    ws.Cells[3, 5].Value = wsVysledovka.Cells[3, 5].Value.TextValue;
                                    ws.Cells[4, 5].Value = wsVysledovka.Cells[4, 5].Value.TextValue;
                                    string nazevDefinovaneOblasti = "ucty";
                                    CellRange definovanaOblast = wsVysledovka[nazevDefinovaneOblasti];
                                    CellRange definovanaOblastNova = ws[nazevDefinovaneOblasti];
                                    if (definovanaOblast != null && definovanaOblastNova != null) {
                                        // Only the first column of ucty is copied here; no amounts
                                        // are carried over for this file.
                                        for (int r = 0; r < definovanaOblast.RowCount; r++) {
                                            var hodnota = definovanaOblast[r, 0].Value;
                                            string txt = "";
                                            if (hodnota.IsText)
                                                txt = hodnota.TextValue;
                                            else if (hodnota.IsNumeric)
                                                txt = hodnota.NumericValue.ToString();
                                            definovanaOblastNova[r, 0].Value = txt;
                                        }

                                    }
                                    MemoryStream streamnew = new MemoryStream();
                                    wb.SaveDocument(streamnew, DocumentFormat.OpenXml);
                                    var soubornew = new Soubor(session);
                                    soubornew.Nazev = souborname.Split('.').First();
                                    soubornew.Pripona = souborname.Split('.').Last();
                                    soubornew.AktualniVerze = new VerzeSouboru(session) { Soubor = soubornew };
                                    if (session.Save()) {
                                        streamnew.Position = 0;
                                        Task.Run(() => DokumentyHelper.PrehrejSoubor(soubornew.AktualniVerze, streamnew)).Wait();
                                        protokol2 += String.Format("OK - uložen nový soubor: {0}", souborname) + Environment.NewLine;
                                    } else {
                                        if (session.Exception != null) SupervisorCore.LogException(session.Exception);
                                        protokol2 += String.Format("CHYBA - nezdařilo se uložení nového souboru: {0}: {1}", souborname, session.Exception?.Message) + Environment.NewLine;
                                        naplnit = false;
                                    }
                                } else {
                                    protokol2 += String.Format("CHYBA - nezdařilo se otevření staženého souboru: {0}", souborname) + Environment.NewLine;
                                    naplnit = false;
                                }
                            }
                        } else {
                            naplnit = false;
                            protokol2 += String.Format("CHYBA - nezdařilo se stažení nového souboru z url: {0}", url) + Environment.NewLine;

                        }

                    }

                }

            }
            // Both logs are shown in one dialog. protokol2 is assigned on every path of the second
            // half, so it is set here.
            SupervisorCore.ShowDialogMessage(protokol + protokol2);

        }

    }

}
