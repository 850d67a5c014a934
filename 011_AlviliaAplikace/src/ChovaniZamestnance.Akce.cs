/*
 * Menu actions for the employee screen. Each handler takes the form behind the clicked menu item
 * and acts on the focused or selected employees: it prints tax declarations, opens a new issue
 * slip or base payroll document, shows labour-office averages, imports JMHZ identifiers from a CSV
 * file, or writes employee register data into an Excel workbook. The import matches CSV rows to
 * employees through NormRc and a computed kind of work, then saves all changes in one data space.
 * The export walks the workbook's rows, looks up headers through HeaderMap, and fills cells
 * through the SetIfNotEmpty overloads. The remaining helpers read typed values from sheet cells
 * and map integers or text onto enum properties.
 */
using DevExpress.Spreadsheet;
using Microsoft.Data.SqlClient;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public partial class ChovaniZamestnance : ChovaniDatVAplikaci
    {
        #region Actions

        /// <summary>
        /// Prints the tax declaration for every employee selected on the list form. The handler
        /// returns without doing anything when the sender's form is not a data form or nothing is
        /// selected.
        /// </summary>
        private async void Tiskprohlasenikdani_Clicked(object sender, EventArgs e)
        {
            AXForm axForm = (sender as AXMenuItem)?.Form;
            if (axForm is not FormData form)
                return;

            if (form?.SelectedDataObjects.Any() != true)
                return;

            // RunEx yields the declaration form. The employee keys are assigned to it after RunEx
            // returns and before the second Run call, and both calls pass the same "serializace"
            // parameter.
            ProhlaseniKDaniForm prohlaseniForm = await new ProhlaseniKDani().RunEx(new NamedParameter { Name = "serializace", Value = "tiskzknihy" }) as ProhlaseniKDaniForm;
            // Only keys that are ints survive OfType<int>, so selected objects with keys of any
            // other type are left out of the array.
            prohlaseniForm.ZamestnanciOids = form?.SelectedDataObjects.Select(x => x.Key)?.OfType<int>()?.ToArray();

            prohlaseniForm.Run(new NamedParameter { Name = "serializace", Value = "tiskzknihy" });
            prohlaseniForm.Show();
        }


        /// <summary>
        /// Opens a new issue slip for the focused employee, with the employee's person as its
        /// subject. It stops quietly at the first missing link: data form, employee, person, then
        /// issue slip detail form.
        /// </summary>
        private void VytvorVydejkuNaPomucky_Clicked(object sender, EventArgs e)
        {
            if ((sender as AXMenuItem)?.Form is not FormData dataForm)
                return;

            if (dataForm?.FocusedDataObject?.GetDataObject(dataForm.DataSpace) is not Zamestnanec zamestnanec)
                return;

            if (zamestnanec.Osoba is not Osoba osoba)
                return;

            if (ChovaniAplikace.DejFormDetailu(dataForm, typeof(Vydejka)) is not FormDokladVydejka vydejkaForm)
                return;


            // The slip's subject key is the person's Oid, not the employee's Oid.
            vydejkaForm.KlicSubjektu = osoba.Oid;

            // The series code comes from the settings. When it is blank or whitespace, "VYO" is
            // used instead.
            string kodRady = SupervisorKlasikCore.Nastaveni.KodRadyVydejekPomucky;
            if (string.IsNullOrWhiteSpace(kodRady))
                kodRady = "VYO";

            RadaDokladu rada = null;
            DataInfo datainfoVY = SupervisorKlasikCore.DejDataInfo(typeof(Vydejka), (DevExpress.Xpo.Session)vydejkaForm.DatovyProstor);
            // The series must belong to the issue slip document type, carry the chosen code, and
            // sit in an accounting year whose start date falls in the current calendar year. The
            // first match is taken.
            rada = (vydejkaForm.DatovyProstor).Query<RadaDokladu>()
                    .Where(x => x.TypDokladu != null && x.TypDokladu == datainfoVY && x.UcetniRok.DatumOd.Year == DateTime.Today.Year && x.Rada == kodRady)
                    .FirstOrDefault();

            // When no series matches, the form still opens for entry, with a null series.
            if (rada != null)
                vydejkaForm.Poridit(rada);
            else
                vydejkaForm.Poridit(null);

            vydejkaForm.Show();
        }


        /// <summary>
        /// Creates the base payroll document for the focused employee in the current payroll month.
        /// Every failure is gathered into errorMessage and shown once at the end as an error
        /// dialog.
        /// </summary>
        private void ZakladniMzdovyDoklad_Clicked(object sender, EventArgs e)
        {
            string errorMessage = "";

            FormData dataForm = (sender as AXMenuItem)?.Form as FormData;
            IAXDataDescription ax = dataForm?.FocusedDataObject;

            // The series code defaults to "M1" when the setting is blank.
            string kodRada = SupervisorKlasikCore.Nastaveni.KodRadyZakladniDoklad;
            if (string.IsNullOrWhiteSpace(kodRada))
                kodRada = "M1";

            bool jeHk = false;
            if (ax?.GetDataObject(dataForm.DataSpace) is Zamestnanec zamestnanec)
            {
                // The payroll month and year come from the first payroll closing record. If that
                // record is missing, the handler reports an internal error and opens nothing.
                UzaverkaMezd umz = zamestnanec.Session.Query<UzaverkaMezd>().FirstOrDefault();
                if (umz == null)
                {
                    errorMessage = ("Interní chyba při zjištění měsíce zpracování");
                }
                else
                {
                    int rok = umz.Rok;
                    int mesic = umz.Mesic;

                    // A closed month accepts no payroll documents, so the handler stops with a
                    // message that names the month and year.
                    if (umz.Uzavreno)
                    {
                        errorMessage = "Aktuální měsíc zpracování mezd " + mesic + "/" + rok + Environment.NewLine + "je uzavřen pro zápis mzdových dokladů";
                    }
                    else
                    {
                        // If the detail form cannot be obtained, nothing is shown and errorMessage
                        // stays empty, so no dialog appears either.
                        FormMzdovyDoklad fmd = ChovaniAplikace.DejFormDetailu(dataForm, typeof(MzdovyDoklad)) as FormMzdovyDoklad;
                        if (fmd != null)
                        {
                            RadaDokladu rada = null;
                            DataInfo datainfoMD = SupervisorKlasikCore.DejDataInfo(typeof(MzdovyDoklad), zamestnanec.Session);
                            // The accounting year is the one whose date range contains the last
                            // day of the payroll month. For month 2 of a leap year that day is the
                            // 29th, from DateTime.DaysInMonth.
                            int? rokOid = zamestnanec.Session.Query<UcetniRok>()
                                .Where(x => x.DatumOd <= new DateTime(rok, mesic, DateTime.DaysInMonth(rok, mesic)) && x.DatumDo >= new DateTime(rok, mesic, DateTime.DaysInMonth(rok, mesic)))
                                .FirstOrDefault()?.Oid;
                            // The series must match the payroll document type, that accounting
                            // year's Oid and the code. Without a match the handler reports the
                            // code and year.
                            rada = zamestnanec.Session.Query<RadaDokladu>()
                                .Where(x => x.TypDokladu != null && x.TypDokladu == datainfoMD && x.UcetniRok.Oid == rokOid && x.Rada == kodRada)
                                .FirstOrDefault();
                            if (rada != null)
                            {
                                fmd.Poridit(rada, 0);
                                MzdovyDoklad md = fmd.Doklad;
                                if (md != null)
                                {
                                    // The document is dated on the last day of the payroll month,
                                    // the same day used to pick the accounting year.
                                    md.Datum = new DateTime(rok, mesic, DateTime.DaysInMonth(rok, mesic));
                                    // An employee with a shift schedule template gets the base
                                    // wage computed from shifts. Otherwise the plain base wage is
                                    // loaded. Both loaders can write errorMessage through ref.
                                    if (zamestnanec.SablonaRozvrhuSmen == null)
                                        md.NactiZakladniMzdu(zamestnanec, ref errorMessage);
                                    else
                                        md.NactiZakladniMzduPodleSmen(zamestnanec, ref errorMessage);

                                    // Totals are recomputed after the wage lines load, so the
                                    // shown document reflects them.
                                    md.AktualizujSumarDM();
                                }
                                // Any text the loaders left in errorMessage closes the new
                                // document instead of showing it. That text is then shown in the
                                // error dialog below.
                                if (string.IsNullOrWhiteSpace(errorMessage))
                                    fmd.Show();
                                else
                                    fmd.Close(true);
                            }
                            else
                            {
                                errorMessage = "Nenalezena řada dokladů s kódem " + kodRada + " pro rok " + rok + Environment.NewLine;
                            }
                        }
                    }
                }
            }
            else
            {
                errorMessage = "Nevybrán zaměstnanec";
            }
            if (!string.IsNullOrWhiteSpace(errorMessage))
                SupervisorCore.ShowDialogMessage(errorMessage, "Chyba", icon: SupervisorCore.AXDialogIcons.Error);
        }

        /// <summary>
        /// Computes the averages for the labour office for the focused employee as of today. It
        /// shows gross and net values in a plain dialog and does nothing when no employee is
        /// focused.
        /// </summary>
        private void testPrumerPracak(object sender, EventArgs e)
        {
            FormData dataForm = (sender as AXMenuItem)?.Form as FormData;

            if (dataForm?.FocusedDataObject?.GetDataObject(dataForm.DataSpace) is Zamestnanec zamestnanec)
            {
                decimal vstupBruto = 0, vystupNetto = 0;

                BLMzdyZalnovio.DejPrumeryProPracovniUrad(zamestnanec, DateTime.Today, ref vstupBruto, ref vystupNetto);
                SupervisorCore.ShowDialogMessage("Hruby " + vstupBruto + " čistý " + vystupNetto, "");
            }
        }

        /// <summary>
        /// Imports OIČ and IZ values from a semicolon-separated CSV file into the matching
        /// employees. Rows that match no employee are listed in a warning after a successful save.
        /// </summary>
        private void ImportJMHZzCSV_Clicked(object sender, EventArgs e)
        {
            try
            {
                List<VybranyZamestnanec> zamestnanci = new List<VybranyZamestnanec>();
                using (OpenFileDialog ofd = new OpenFileDialog())
                {
                    string path = "";
                    StringBuilder sb = new StringBuilder();

                    if (ofd.ShowDialog() == DialogResult.OK)
                    {
                        // The wait window opens only after a file is chosen. The finally block
                        // hides it on every exit path, including the early returns.
                        SupervisorCore.ShowWaitWindow("Import dat do ERP.", null);
                        path = ofd.FileName;

                        using (DatovyProstor ds = new DatovyProstor())
                        {
                            // Candidates are employees with no end date or an end date in a year
                            // after 2025. The birth number, names, activity code, activity order
                            // and current identifiers are projected into lightweight records.
                            zamestnanci = ds.Query<Zamestnanec>().Where(z => z.DatumUkonceni == null || z.DatumUkonceni.Value.Year > 2025).
                                Select(z => new VybranyZamestnanec
                                {
                                    Oid = z.Oid,
                                    CisloZamestnance = z.OsobniCislo,
                                    RodneCislo = z.Osoba.RodneCislo,
                                    Prijmeni = z.Osoba.Prijmeni,
                                    Jmeno = z.Osoba.Jmeno,
                                    DatumDo = z.DatumUkonceni,
                                    VydelecnaCinnostKod = z.VydelecnaCinnost.Kod,
                                    PoradiCinnosti = z.PoradiCinnosti,
                                    OIC = z.Oic,
                                    IZ = z.IDPPV
                                }).ToList();

                            if (zamestnanci.Count == 0)
                            {
                                SupervisorCore.ShowDialogMessage("Nenalezen žádný zaměstnanec v databázi.", "Chyba", icon: SupervisorCore.AXDialogIcons.Warning);
                                return;
                            }

                            // Kod is not part of the query. It is filled afterwards for each
                            // record, and the row matching below needs it.
                            DoplnKodVydelecneCinnosti(zamestnanci);


                            List<string[]> rows = new List<string[]>();
                            // The reader starts as UTF-8 but follows a byte order mark if the file
                            // has one. The first line is a header and is skipped. A file with no
                            // lines at all stops with a warning.
                            using (StreamReader reader = new StreamReader(path, System.Text.Encoding.UTF8, detectEncodingFromByteOrderMarks: true))
                            {
                                if (reader.ReadLine() == null)
                                {
                                    SupervisorCore.ShowDialogMessage("CSV soubor je prázdný.", "Chyba", icon: SupervisorCore.AXDialogIcons.Warning);
                                    return;
                                }

                                while (!reader.EndOfStream)
                                {
                                    string line = reader.ReadLine();
                                    if (string.IsNullOrWhiteSpace(line))
                                        continue;

                                    // Fields are split on every semicolon, with no quote handling.
                                    // Lines with fewer than ten fields are dropped without any
                                    // message.
                                    string[] parts = line.Split(';');

                                    if (parts.Length >= 10)
                                        rows.Add(parts);
                                }
                            }

                            sb = new StringBuilder();

                            foreach (var parts in rows)
                            {
                                // Only fields 0, 1, 2, 5, 8 and 9 are used: birth number, surname,
                                // first name, kind-of-work code, IZ and OIČ.
                                string rawRc = parts[0];
                                string prijmeni = parts[1];
                                string jmeno = parts[2];
                                string kod = parts[5];
                                string iz = parts[8];
                                string oic = parts[9];


                                // Birth numbers are compared digits only, so "12/34" matches
                                // "1234". The kind-of-work code must also be equal, which tells
                                // apart several employments of one person. The first match wins.
                                VybranyZamestnanec zam = zamestnanci.FirstOrDefault(z => NormRc(z.RodneCislo) == NormRc(rawRc) && z.Kod == kod);
                                if (zam == null)
                                    sb.AppendLine(string.Format("{0} {1} s rodným číslem {2}", jmeno, prijmeni, rawRc));
                                else
                                {
                                    // The full employee is loaded into the same data space that is
                                    // saved below. That way all updates are stored in a single
                                    // Save call.
                                    Zamestnanec zamestnanec = ds.Session.GetObjectByKey<Zamestnanec>(zam.Oid);
                                    if (zamestnanec != null)
                                    {
                                        zamestnanec.Oic = oic;
                                        zamestnanec.IDPPV = iz;
                                    }
                                }
                            }

                            // The "not found" list is shown only when the save succeeds. If the
                            // save fails, the exception held by the data space, when there is one,
                            // is logged before the failure message.
                            if (ds.Save(true))
                            {
                                if (sb.ToString().Length > 0)
                                    SupervisorCore.ShowDialogMessage("Tito zaměstnanci nenalezeni v systému" + System.Environment.NewLine + sb.ToString(), "Chyba", icon: SupervisorCore.AXDialogIcons.Warning);
                                else
                                    SupervisorCore.ShowDialogMessage("Všem zaměstnancům se naimportovala data" + System.Environment.NewLine + sb.ToString(), "Úspěch", icon: SupervisorCore.AXDialogIcons.Success);
                            }
                            else
                            {
                                if (ds.Exception != null)
                                    SupervisorCore.LogException(ds.Exception, LogSeverityEnum.Error);

                                SupervisorCore.ShowDialogMessage("Import se nezdařil", "Chyba", icon: SupervisorCore.AXDialogIcons.Warning);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Keeps only the digit characters of s and treats null as empty. For example, "ab-12/3"
        /// becomes "123".
        /// </summary>
        public string NormRc(string s) => new string((s ?? "").Where(char.IsDigit).ToArray());

        /// <summary>
        /// Fills employee register data into a workbook the user picks and saves the result as a
        /// new .xlsx file next to it. The source file is left unchanged.
        /// </summary>
        private async void ExportJMHZdoExcelu_Clicked(object sender, EventArgs e)
        {
            try
            {
                List<VybranyZamestnanec> zamestnanci = new List<VybranyZamestnanec>();

                using (OpenFileDialog ofd = new OpenFileDialog())
                {
                    string path = "";

                    if (ofd.ShowDialog() == DialogResult.OK)
                    {
                        path = ofd.FileName;
                    }

                    // A cancelled dialog leaves path empty, so the handler ends before the wait
                    // window opens.
                    if (string.IsNullOrEmpty(path))
                        return;

                    SupervisorCore.ShowWaitWindow("Export dat do Excelu.");

                    using (DatovyProstor ds = new DatovyProstor())
                    using (Workbook wb = new Workbook())
                    {
                        wb.LoadDocument(path);

                        // The "Data" sheet is required. The tree sheet is optional: without it,
                        // stromHeaders is empty, GetText returns null for each of its rows, and
                        // the inner loop ends after 40 blank reads.
                        Worksheet wsData = FindWorksheetByName(wb, "Data");
                        Worksheet wsStrom = FindWorksheetByName(wb, "Podkl. data ke stromu");

                        if (wsData == null)
                        {
                            SupervisorCore.ShowDialogMessage("Chybí list Data.", "Chyba", icon: SupervisorCore.AXDialogIcons.Warning);
                            return;
                        }

                        Dictionary<string, int> dataHeaders = HeaderMap(wsData);
                        Dictionary<string, int> stromHeaders = wsStrom != null ? HeaderMap(wsStrom) : new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

                        int dataRowCount = 0;
                        int stromRowCount = 0;

                        // Rows are read from index 3, below the header row at index 0, up to
                        // 50000. The loop stops early after 40 consecutive rows without a personal
                        // number.
                        for (int r = 3; r < 50000; r++)
                        {
                            string osobniCislo = GetText(wsData, r, dataHeaders, "Pers.Číslo*");
                            if (string.IsNullOrWhiteSpace(osobniCislo))
                            {
                                dataRowCount++;
                                if (dataRowCount >= 40)
                                    break;
                                continue;
                            }
                            dataRowCount = 0;

                            // Employees are matched by comparing the text form of their personal
                            // number with the cell text. A cell reading "0012" therefore does not
                            // match number 12.
                            var z = ds.Query<Zamestnanec>().Where(x => x.OsobniCislo.ToString() == osobniCislo).FirstOrDefault();
                            if (z == null)
                            {
                                // An unknown personal number only gets a note in the "Pozn."
                                // column, if the sheet has that column.
                                UlozPopisVRadku(wsData, r, dataHeaders, "Pozn.");
                                continue;
                            }

                            DoplnEvidencniKartu(wsData, r, dataHeaders, z);


                            // Searches the tree sheet for the same personal number and writes the
                            // budget flag into the "Řád DMS" column of the first matching row.
                            for (int rs = 3; rs < 50000; rs++)
                            {
                                string osobniCisloS = GetText(wsStrom, rs, stromHeaders, "Osobní číslo");
                                if (string.IsNullOrWhiteSpace(osobniCisloS))
                                {
                                    stromRowCount++;
                                    if (stromRowCount >= 40)
                                        break;
                                    continue;
                                }
                                stromRowCount = 0;

                                if (osobniCisloS == osobniCislo)
                                {
                                    SetIfNotEmpty(wsStrom, rs, stromHeaders, "Řád DMS", z.JeZarazenDoRozpoctu);
                                    break;
                                }
                            }
                        }


                        // The output name gets the suffix "_Export_" plus a timestamp in the
                        // pattern yyyyMMdd_HHmmss, and the source extension is kept. The content
                        // is always written in the Xlsx format.
                        string exportPath = Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path) + $"_Export_{DateTime.Now:yyyyMMdd_HHmmss}" + Path.GetExtension(path));
                        wb.SaveDocument(exportPath, DocumentFormat.Xlsx);
                    }


                    SupervisorCore.ShowDialogMessage("Export dat do Excelu byl dokončen.", "Hotovo", icon: SupervisorCore.AXDialogIcons.Success);
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Maps each header text in the first row to its column index, ignoring case. Scanning
        /// covers at most 300 columns and stops after 20 consecutive blank headers. When two
        /// columns share a header, the later one wins.
        /// </summary>
        public Dictionary<string, int> HeaderMap(Worksheet ws)
        {
            Dictionary<string, int> h = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

            int emptyHeaderRuns = 0;

            for (int c = 0; c < 300; c++)
            {
                string v = ws.Cells[0, c].Value.TextValue?.Trim();

                if (string.IsNullOrWhiteSpace(v))
                {
                    emptyHeaderRuns++;
                    if (emptyHeaderRuns >= 20)
                        break;
                    continue;
                }

                emptyHeaderRuns = 0;

                h[v] = c;
            }

            return h;
        }

        /// <summary>
        /// Looks for a sheet by its exact name, ignoring case. Failing that, it compares names
        /// normalized by NormalizeForMatch. It returns null when neither pass finds a sheet.
        /// </summary>
        private Worksheet FindWorksheetByName(Workbook wb, string expectedName)
        {
            foreach (Worksheet ws in wb.Worksheets)
            {
                if (string.Equals(ws.Name, expectedName, StringComparison.OrdinalIgnoreCase))
                    return ws;
            }

            string normalizedExpectedName = NormalizeForMatch(expectedName);

            foreach (Worksheet ws in wb.Worksheets)
            {
                if (NormalizeForMatch(ws.Name) == normalizedExpectedName)
                    return ws;
            }

            return null;
        }

        /// <summary>
        /// Builds a comparison key from a name. FormD decomposition splits accented letters into
        /// base letter plus mark, the marks are dropped, only letters and digits are kept, and the
        /// result is uppercased. "Podkl. data ke stromu" becomes "PODKLDATAKESTROMU".
        /// </summary>
        private string NormalizeForMatch(string input)
        {
            if (string.IsNullOrWhiteSpace(input))
                return string.Empty;

            string normalized = input.Normalize(NormalizationForm.FormD);
            StringBuilder sb = new StringBuilder(normalized.Length);

            foreach (char c in normalized)
            {
                UnicodeCategory category = CharUnicodeInfo.GetUnicodeCategory(c);

                if (category == UnicodeCategory.NonSpacingMark)
                    continue;

                if (char.IsLetterOrDigit(c))
                    sb.Append(char.ToUpperInvariant(c));
            }

            return sb.ToString();
        }

        /// <summary>
        /// The SetIfNotEmpty overloads write a cell only when the header exists and the value is
        /// present. Existing workbook content is never cleared by a missing ERP value.
        /// </summary>
        public void SetIfNotEmpty(Worksheet ws, int row, Dictionary<string,int> h, string header, string value)
        {
            if (!h.TryGetValue(header, out int col)) return;
            if (string.IsNullOrWhiteSpace(value)) return;
            ws.Cells[row, col].Value = value.Trim();
        }

        public void SetIfNotEmpty(Worksheet ws, int row, Dictionary<string, int> h, string header, DateTime? value)
        {
            if (!h.TryGetValue(header, out int col)) return;
            if (value == null) return;
            ws.Cells[row, col].Value = value.Value;
        }

        public void SetIfNotEmpty(Worksheet ws, int row, Dictionary<string, int> h, string header, bool? value)
        {
            if (!h.TryGetValue(header, out int col)) return;
            if (value == null) return;

            // Booleans are written as "ANO" or "NE", the same tokens GetAnoNeBool reads back.
            ws.Cells[row, col].Value = value.Value ? "ANO" : "NE";
        }

        /// <summary>
        /// Marks a row of the export whose personal number has no employee in the ERP.
        /// </summary>
        public void UlozPopisVRadku(Worksheet ws, int row, Dictionary<string, int> h, string header)
        {
            SetIfNotEmpty(ws, row, h, header, "Zaměstnanec nenalezen v ERP");
        }

        /// <summary>
        /// Fills the employee's JMHZ record into the export row, under the headers the JMHZ import reads.
        /// </summary>
        public void DoplnEvidencniKartu(Worksheet ws, int row, Dictionary<string, int> h, Zamestnanec z)
        {
            SetIfNotEmpty(ws, row, h, "OIČ", z.Oic);
            SetIfNotEmpty(ws, row, h, "IP PPV (IZ)", z.IDPPV);
            // Osoba?. guards against an employee without a person. A null previous surname is then
            // skipped like any empty value.
            SetIfNotEmpty(ws, row, h, "Předchozí příjmení", z.Osoba?.DrivejsiPrijmeni);
            SetIfNotEmpty(ws, row, h, "Datum nástupu", z.DatumNastupu);
            SetIfNotEmpty(ws, row, h, "Datum ukončení", z.DatumUkonceni);
        }

        /// <summary>
        /// Returns the trimmed cell text, or null when the header is missing or the cell is blank.
        /// TextValue is tried first. When it is empty, the formatted DisplayText is used, so
        /// numeric cells such as personal numbers come back as the text they display.
        /// </summary>
        public string GetText(Worksheet ws, int row, Dictionary<string,int> h, string header)
        {
            if (!h.TryGetValue(header, out int col))
                return null;

            Cell cell = ws.Cells[row, col];

            string raw = cell.Value.TextValue?.Trim();
            if (string.IsNullOrWhiteSpace(raw))
                raw = cell.DisplayText?.Trim();

            if (!string.IsNullOrWhiteSpace(raw))
                return raw;

            return null;
        }

        /// <summary>
        /// Returns a real date cell as it is. Text is parsed with the current culture. Unparseable
        /// text, blank cells and missing headers all give null.
        /// </summary>
        public DateTime? GetDate(Worksheet ws, int row, Dictionary<string,int> h, string header)
        {
            if (!h.TryGetValue(header, out int col))
                return null;

            CellValue value = ws.Cells[row, col].Value;

            if (value.IsDateTime)
                return value.DateTimeValue;

            string textValue = value.TextValue?.Trim();
            if (string.IsNullOrWhiteSpace(textValue))
                return null;

            if (DateTime.TryParse(textValue, CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime result))
                return result;

            return null;
        }


        /// <summary>
        /// Numeric cells are rounded with Math.Round, whose default rounds halves to even, so 2.5
        /// gives 2. In text, the first run of digits is taken, so "12 - x" gives 12. Text without
        /// digits, or digits too large for int, gives null.
        /// </summary>
        public int? GetInt(Worksheet ws, int row, Dictionary<string,int> h, string header)
        {
            if (!h.TryGetValue(header, out int col))
                return null;

            CellValue value = ws.Cells[row, col].Value;

            if (value.IsNumeric)
                return (int)Math.Round(value.NumericValue);

            string textValue = value.TextValue?.Trim();
            if (string.IsNullOrWhiteSpace(textValue))
                return null;

            string digits = string.Empty;

            foreach (char c in textValue)
            {
                if (char.IsDigit(c))
                {
                    digits += c;
                }
                else if (digits.Length > 0)
                {
                    break;
                }
            }

            if (digits.Length == 0)
                return null;

            if (int.TryParse(digits, out int result))
                return result;

            return null;
        }

        /// <summary>
        /// Reads a yes/no cell in any letter case. ANO, TRUE, 1 and YES give true. NE, FALSE, 0 and
        /// NO give false. Any other text, or a blank cell, gives null.
        /// </summary>
        public bool? GetAnoNeBool(Worksheet ws, int row, Dictionary<string, int> h, string header)
        {
            string raw = GetText(ws, row, h, header);

            if (raw == null)
                return null;

            raw = raw.Trim().ToUpperInvariant();

            if (raw == "ANO")
                return true;

            if (raw == "NE")
                return false;

            if (raw == "TRUE")
                return true;

            if (raw == "FALSE")
                return false;

            if (raw == "1")
                return true;

            if (raw == "0")
                return false;

            if (raw == "YES")
                return true;

            if (raw == "NO")
                return false;

            return null;
        }

        /// <summary>
        /// Sets a public writable enum property, or a nullable enum property, by name from an
        /// integer. When the property is missing or not an enum, a warning naming the personal
        /// number is added, if a warning list is given.
        /// </summary>
        private void SetEnumPropertyFromInt(object target, string propertyName, int? value, List<string> warnings, string osobniCislo)
        {
            if (value == null || target == null)
                return;

            PropertyInfo pi = target.GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public);
            if (pi == null || !pi.CanWrite)
            {
                warnings?.Add($"Nelze mapovat {propertyName} pro osobní číslo {osobniCislo} - property neexistuje.");
                return;
            }

            Type target_type = Nullable.GetUnderlyingType(pi.PropertyType) ?? pi.PropertyType;

            if (!target_type.IsEnum)
            {
                warnings?.Add($"Nelze mapovat {propertyName} pro osobní číslo {osobniCislo} - property není enum.");
                return;
            }

            object enum_value = Enum.ToObject(target_type, value.Value);

            // Undefined values leave the property untouched. Zero is skipped silently and any
            // other undefined number adds a warning.
            if (!Enum.IsDefined(target_type, enum_value))
            {
                if (value.Value != 0)
                {
                    warnings?.Add($"Neplatná hodnota {value.Value} pro enum {propertyName} u osobního čísla {osobniCislo}.");
                }
                return;
            }

            pi.SetValue(target, enum_value);
        }

        /// <summary>
        /// Text version of the enum setter, using a case-insensitive name parse. A missing or
        /// non-enum property is skipped without a warning. Only text that cannot be parsed adds
        /// one.
        /// </summary>
        private void SetEnumPropertyFromText(object target, string propertyName, string value, List<string> warnings, string osobniCislo)
        {
            if (string.IsNullOrWhiteSpace(value) || target == null)
                return;

            PropertyInfo pi = target.GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public);
            if (pi == null || !pi.CanWrite)
                return;

            Type target_type = Nullable.GetUnderlyingType(pi.PropertyType) ?? pi.PropertyType;

            if (!target_type.IsEnum)
                return;

            object enum_value;
            try { enum_value = Enum.Parse(target_type, value.Trim(), true); } catch (ArgumentException) { enum_value = null; }
            if (enum_value == null)
            {
                warnings?.Add($"Neplatná textová hodnota '{value}' pro enum {propertyName} u osobního čísla {osobniCislo}.");
                return;
            }

            pi.SetValue(target, enum_value);
        }

        /// <summary>
        /// Reads an integer cell through GetInt and converts it to TEnum. It returns null for blank
        /// cells and undefined values. The warn callback is called without a null check, so it must
        /// be non-null whenever a nonzero undefined value can occur.
        /// </summary>
        public TEnum? GetEnumFromInt<TEnum>(Worksheet ws, int row, Dictionary<string, int> h, string header, Action<string> warn) where TEnum : struct, Enum
        {
            int? raw = GetInt(ws, row, h, header);
            if (raw == null)
                return null;

            var val = (TEnum)Enum.ToObject(typeof(TEnum), raw.Value);
            if (!Enum.IsDefined(typeof(TEnum), val))
            {
                if (raw.Value != 0)
                    warn($"Neplatná hodnota enumu {typeof(TEnum).Name} pro '{header}': {raw.Value}");
                return null;
            }
            return val;
        }

        /// <summary>
        /// Sets Kod on each record from its activity code and activity order through BLMzdy. The
        /// CSV import matches on this value.
        /// </summary>
        private void DoplnKodVydelecneCinnosti(List<VybranyZamestnanec> zamestnanci)
        {
            foreach (VybranyZamestnanec z in zamestnanci)
            {
                z.Kod = BLMzdy.UrciDruhPracovniCinnosti(z.VydelecnaCinnostKod, z.PoradiCinnosti);
            }
        }


        #endregion Actions
    }
}
