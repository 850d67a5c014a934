/*
 * Loads three code lists into XPO entities from files fetched over HTTP: CZISCO from an XLSX
 * workbook, CZICSE from a code-page-1250 text file and JMHZ_Obec municipalities from a CSV. Each
 * GodFunction entry point opens a session from SupervisorCore and hands it to the matching ...Api
 * method, which does the work on that session. The CZISCO and CZICSE imports run only while their
 * table is empty. The municipality import first calls OpravJMHZObceApi, which moves employees off
 * the codes listed in MapaSpatnychObci to their mapped targets and deletes the listed records, and
 * then inserts or updates municipalities from the CSV.
 */
using Torravio.Framework;
using DevExpress.Spreadsheet;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Alvilia.Aplikace
{
    public static class ImportyProJmhz
    {
        [GodFunction]
        public static async Task ImportCiselnikuCzisco()
        {
            // The using declaration keeps the session alive until the awaited import completes and
            // disposes it afterwards.
            using var session = SupervisorCore.GetSession();
            await ImportCiselnikuCziscoApi(session);
        }

        public static async Task ImportCiselnikuCziscoApi(Session session)
        {
            // Any existing CZISCO row ends the import at once, so the list is loaded only into an
            // empty table; a null query result counts as empty.
            if ((session.Query<CZISCO>()?.Any() ?? false))
                return;

            var xlsxUrl =
             "https://files.example/mzdy/" +
             "klasifikace_zamestnani_systematicka_cast_2025_01_01.xlsx";

            var kodyCzisco = new HashSet<string>(StringComparer.Ordinal);

            using var http = new HttpClient { Timeout = TimeSpan.FromMinutes(10) };
            // ResponseHeadersRead returns as soon as the headers arrive, so the body is read as a
            // stream. EnsureSuccessStatusCode throws on a non-success status before any parsing
            // starts.
            using var resp = await http.GetAsync(xlsxUrl, HttpCompletionOption.ResponseHeadersRead);
            resp.EnsureSuccessStatusCode();

            using var httpStream = await resp.Content.ReadAsStreamAsync();

            var wb = new DevExpress.Spreadsheet.Workbook();

            wb.LoadDocument(httpStream, DocumentFormat.Xlsx);

            var ws = wb.Worksheets[0];

            if (ws != null)
            {
                {
                    var used = ws.GetUsedRange();
                    int lastRow = used.RowCount;

                    // Cell indices are zero-based, so reading starts at the third sheet row and r
                    // stays below the used range's RowCount; column 0 holds the code and column 1
                    // the name.
                    for (int r = 2; r < lastRow; r++)
                    {
                        var kod = ws.Cells[r, 0].Value?.ToString().Trim();
                        var naz = ws.Cells[r, 1].Value?.ToString().Trim();

                        // Skips blank codes, codes shorter than four characters and repeats,
                        // because HashSet.Add returns false for a code already seen. For example
                        // "211" is skipped for its length, and a second "2111" is skipped as a
                        // duplicate.
                        if (string.IsNullOrWhiteSpace(kod) || kod.Length < 4 || !kodyCzisco.Add(kod))
                            continue;

                        var entita = new CZISCO(session)
                        {
                            Kod = kod,
                            Nazev = naz
                        };

                        entita.Save();
                    }
                }
            }
        }

        [GodFunction]
        public static async Task ImportCiselnikuCzicse()
        {
            using var session = SupervisorCore.GetSession();
            await ImportCiselnikuCzicseApi(session);
        }

        public static async Task ImportCiselnikuCzicseApi(Session session)
        {
            // Same guard as the CZISCO import: any existing CZICSE row means nothing is
            // downloaded.
            if ((session.Query<CZICSE>()?.Any() ?? false))
                return;

            var urlTxt =
                "https://files.example/mzdy/" +
                "CZ-ICSE.txt";

            using var http = new HttpClient { Timeout = TimeSpan.FromMinutes(5) };
            using var resp = await http.GetAsync(urlTxt, HttpCompletionOption.ResponseHeadersRead);
            resp.EnsureSuccessStatusCode();

            using var stream = await resp.Content.ReadAsStreamAsync();

            // On .NET Core and later, Encoding.GetEncoding can return code page 1250 only after
            // CodePagesEncodingProvider has been registered.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            var enc = Encoding.GetEncoding(1250);

            // With BOM detection on, a byte order mark at the start of the file overrides the 1250
            // decoding.
            using var reader = new StreamReader(stream, enc, detectEncodingFromByteOrderMarks: true);
            var kodyCzicse = new HashSet<string>(StringComparer.Ordinal);

            foreach (var (kod, nazev) in ReadCzicse(reader))
            {
                if (string.IsNullOrWhiteSpace(kod))
                    continue;

                var normKod = kod.Trim();

                if (!kodyCzicse.Add(normKod))
                    continue;

                var entita = new CZICSE(session)
                {
                    Kod = normKod,
                    Nazev = nazev?.Trim()
                };

                entita.Save();
            }
        }

        /// <summary>
        /// Lazily yields one pair per non-blank line, split at the first whitespace character into
        /// the code and the trimmed rest as the name. For example "1234  Some name" gives ("1234",
        /// "Some name"), and a line with no whitespace gives its whole text as the code with an
        /// empty name.
        /// </summary>
        private static IEnumerable<(string Kod, string Nazev)> ReadCzicse(TextReader reader)
        {
            string line;

            while ((line = reader.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0)
                    continue;

                int i = 0;
                while (i < line.Length && !char.IsWhiteSpace(line[i]))
                    i++;

                var kod = line.Substring(0, i).Trim();
                var naz = i < line.Length ? line.Substring(i).Trim() : "";

                if (!string.IsNullOrWhiteSpace(kod))
                    yield return (kod, naz);
            }
        }

        [GodFunction]
        public static async Task ImportCiselnikuObci()
        {
            using var session = SupervisorCore.GetSession();
            await ImportCiselnikuObciApi(session);
        }

        public static async Task ImportCiselnikuObciApi(Session session)
        {
            // OpravJMHZObceApi runs first, so the listed municipality records are already deleted
            // and their employees moved before the CSV is applied.
            OpravJMHZObceApi(session);

            // Kešujeme existující entity podle kódu
            var obce = session.Query<JMHZ_Obec>()
                              .Where(o => o.Kod != null)
                              .ToList()                      // query materializuje, aby se daly GroupBy apod. bez pádů
                              .GroupBy(o => o.Kod)
                              .ToDictionary(g => g.Key, g => g.First(), StringComparer.Ordinal);

            // CSV download
            var urlCsv =
                "https://files.example/mzdy/" +
                "VAZ0101_0051_CS_bez_mestskych_casti_plus_8_z_CIS.csv";

            using var http = new HttpClient { Timeout = TimeSpan.FromMinutes(5) };
            using var resp = await http.GetAsync(urlCsv, HttpCompletionOption.ResponseHeadersRead);
            resp.EnsureSuccessStatusCode();

            using var stream = await resp.Content.ReadAsStreamAsync();
            using var sr = new StreamReader(stream, Encoding.UTF8, detectEncodingFromByteOrderMarks: true);

            // hlavička (odřízne BOM v první části automaticky u UTF8+detectEncoding)
            var header = await sr.ReadLineAsync();
            // An empty or missing first line aborts the import with an exception.
            if (string.IsNullOrWhiteSpace(header))
                throw new InvalidOperationException("CSV nemá hlavičku.");

            var cols = ParseCsvLine(header);

            // BOM do prvního sloupce může zůstat — srovnejme:
            if (cols.Length > 0) cols[0] = cols[0].Trim('\uFEFF');

            // Column positions are looked up in the header by exact, case-sensitive name. text1
            // supplies the district name, chodnota2 the municipality code and text2 the
            // municipality name.
            int idxOkresNazev = Array.IndexOf(cols, "text1");
            int idxZujKod = Array.IndexOf(cols, "chodnota2");
            int idxZujNazev = Array.IndexOf(cols, "text2");

            if (idxOkresNazev < 0 || idxZujKod < 0 || idxZujNazev < 0)
                throw new InvalidOperationException("CSV nemá očekávané sloupce 'text1', 'chodnota2', 'text2'.");

            string line;
            while ((line = await sr.ReadLineAsync()) != null)
            {
                if (string.IsNullOrWhiteSpace(line))
                    continue;

                var parts = ParseCsvLine(line);
                if (!parts.Any())
                    continue;

                var zujKod = parts[idxZujKod].Trim();
                var zujNazev = parts[idxZujNazev].Trim();
                var okresNazev = parts[idxOkresNazev].Trim();

                if (string.IsNullOrWhiteSpace(zujKod))
                    continue;

                // For an existing municipality, each field is compared and overwritten only when
                // it differs, and zmenena records whether a save is needed.
                if (obce.TryGetValue(zujKod, out var existujici))
                {
                    // UPDATE
                    bool zmenena = false;

                    if (existujici.Nazev != zujNazev)
                    {
                        existujici.Nazev = zujNazev;
                        zmenena = true;
                    }

                    if (existujici.Okres != okresNazev)
                    {
                        existujici.Okres = okresNazev;
                        zmenena = true;
                    }

                    // ThisString joins the name and the district with " - ", so name "Alpha" in
                    // district "Beta" gives "Alpha - Beta". It is rebuilt here so that it follows
                    // any change to either part.
                    var novyThisString = zujNazev + " - " + okresNazev;
                    if (existujici.ThisString != novyThisString)
                    {
                        existujici.ThisString = novyThisString;
                        zmenena = true;
                    }

                    if (zmenena)
                        existujici.Save();
                }
                else
                {
                    // INSERT
                    var novy = new JMHZ_Obec(session)
                    {
                        Kod = zujKod,
                        Nazev = zujNazev,
                        Okres = okresNazev,
                        ThisString = zujNazev + " - " + okresNazev
                    };
                    novy.Save();

                    // Adding the new record to the map sends a later line with the same code in
                    // this file down the update path instead of inserting a second record.
                    obce[zujKod] = novy; // přidej do mapy, ať evit duplicitního insertu v rámci jednoho běhu
                }
            }

            return;
        }

        /// <summary>
        /// Splits one CSV line on commas outside double quotes. A doubled quote inside a quoted
        /// field becomes one literal quote, and the enclosing quotes are dropped. For example
        /// a,"b,c","d""e" gives a, b,c and d"e.
        /// </summary>
        private static string[] ParseCsvLine(string line)
        {
            var fields = new List<string>(32);
            var sb = new StringBuilder();
            bool inQuotes = false;

            for (int i = 0; i < line.Length; i++)
            {
                var c = line[i];

                if (c == '"')
                {
                    if (inQuotes && i + 1 < line.Length && line[i + 1] == '"')
                    {
                        sb.Append('"');
                        i++;
                    }
                    else
                    {
                        inQuotes = !inQuotes;
                    }
                }
                else if (c == ',' && !inQuotes)
                {
                    fields.Add(sb.ToString());
                    sb.Clear();
                }
                else
                {
                    sb.Append(c);
                }
            }

            // The text after the last comma is added after the loop, so an empty line yields one
            // empty field and a trailing comma yields an empty last field.
            fields.Add(sb.ToString());
            return fields.ToArray();
        }

        /// <summary>
        /// Built once, when the class is first used. Each key is a municipality code to be
        /// replaced, and its value is the code that replaces it.
        /// </summary>
        private static readonly Dictionary<string, string> MapaSpatnychObci = VytvorMapuSpatnychObci();

        public static void OpravJMHZObceApi(Session session)
        {
            var spatneKody = MapaSpatnychObci.Keys.ToList();
            var spravneKody = MapaSpatnychObci.Values.Distinct().ToList();

            var zamestnanci = session.Query<Zamestnanec>()
                .Where(z => z.ObecPrace != null &&
                            z.ObecPrace.Kod != null &&
                            spatneKody.Contains(z.ObecPrace.Kod))
                .ToList();

            if (zamestnanci.Any())
            {
                var spravneObce = session.Query<JMHZ_Obec>()
                    .Where(o => o.Kod != null && spravneKody.Contains(o.Kod))
                    .ToList()
                    .ToDictionary(o => o.Kod, o => o, StringComparer.Ordinal);

                foreach (var z in zamestnanci)
                {
                    var aktualniKod = z.ObecPrace?.Kod?.Trim();

                    if (string.IsNullOrWhiteSpace(aktualniKod))
                        continue;

                    if (!MapaSpatnychObci.TryGetValue(aktualniKod, out var cilovyKod))
                        continue;

                    // A missing target stops the whole method with an exception before the delete
                    // step below runs, so in that case no listed municipality is deleted.
                    if (!spravneObce.TryGetValue(cilovyKod, out var cilovaObec))
                    {
                        throw new InvalidOperationException(
                            $"V databázi chybí cílová obec s kódem {cilovyKod}.");
                    }

                    // Saves only the employees not already pointing at the target record, compared
                    // by Oid.
                    if (z.ObecPrace == null || z.ObecPrace.Oid != cilovaObec.Oid)
                    {
                        z.ObecPrace = cilovaObec;
                        z.Save();
                    }
                }
            }

            // Every municipality with a listed code is deleted, whether or not any employee
            // referred to it; the employees found above were moved to their targets first.
            var smazat = session.Query<JMHZ_Obec>()
                .Where(o => o.Kod != null && spatneKody.Contains(o.Kod))
                .ToList();

            foreach (var o in smazat)
                o.Delete();
        }

        /// <summary>
        /// Maps each listed code to spravnyKod. A code passed again in a later call is overwritten,
        /// so the last mapping wins. For example Namapuj(mapa, "X", "a", "b") maps a to X and b to
        /// X.
        /// </summary>
        internal static void Namapuj(Dictionary<string, string> mapa, string spravnyKod, params string[] spatneKody)
        {
            foreach (var s in spatneKody)
                mapa[s] = spravnyKod;
        }

        private static Dictionary<string, string> VytvorMapuSpatnychObci()
        {
            var mapa = new Dictionary<string, string>(StringComparer.Ordinal);

            Namapuj(mapa, "554782", "500054", "500089", "500097", "500119", "500143", "500178", "500186", "500208", "500216", "500224", "538060", "538078", "538124", "538175", "538205", "538213", "538302", "538353", "538361", "538388", "538400", "538531", "538736", "538931", "538949", "539007", "539449", "539465", "539589", "539601", "539635", "539678", "539694", "539724", "539791", "539864", "539899", "547034", "547042", "547051", "547107", "547115", "547140", "547158", "547174", "547271", "547298", "547301", "547310", "547328", "547344", "547361", "547379", "547387", "547395", "547409", "547417");
            Namapuj(mapa, "582786", "550973", "550990", "551007", "551031", "551058", "551066", "551074", "551082", "551091", "551112", "551147", "551171", "551198", "551210", "551228", "551236", "551244", "551252", "551279", "551287", "551295", "551309", "551317", "551325", "551368", "551376", "551406", "551422", "551431");
            Namapuj(mapa, "554821", "545911", "546046", "546135", "546224", "554219", "554227", "554235", "554243", "554286", "554308", "554324", "554332", "554367", "554375", "554430", "554537", "554561", "554570", "554588", "554669", "554685", "554715", "554723");
            Namapuj(mapa, "554791", "545970", "545988", "546003", "546208", "554731", "554758", "554766", "554774", "557978", "559199");
            Namapuj(mapa, "555134", "555096", "555100", "555118", "555126", "557064", "557072", "574716", "575020");
            Namapuj(mapa, "505927", "555321", "555339", "555355", "555371", "555401", "555410", "555436", "555461", "556700");
            Namapuj(mapa, "563889", "556891", "556904");
            Namapuj(mapa, "554804", "501298", "502081", "502316", "567892");

            return mapa;
        }
    }
}
