/*
 * Imports schools and their fields of study from the first worksheet of a spreadsheet into
 * KodVZD_Skola records, updating a record when one already exists and creating one otherwise. The
 * header row is turned into a map from column name to column index, and each data row is read cell
 * by cell by header name through Get. BuildKey turns each row's RedIzo and field code into a
 * normalized key, which is looked up in a dictionary preloaded from the database through the same
 * session that writes the changes. Every change is committed once, after the last row.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.Spreadsheet;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Code-list record for one school and field-of-study pair; the import treats RedIzo plus
    /// KodOboruKkov as its identity.
    /// </summary>
    [DataInfo("Kód vzdělání - škola + obor")]
    [Ciselnik]
    public class KodVZD_Skola : DatovyObjekt
    {
        private string redIzo;
        private string izo;
        private string plnyNazevSkoly;
        private string zkracenyNazevSkoly;
        private string druhTyp;
        private string kodUzemi;
        private string orp;
        private string kodRuian;
        private string kodOboruKkov;
        private string nazevOboru;
        private string _Misto;

        public KodVZD_Skola(Session session) : base(session)
        {
        }

        /// <summary>
        /// One half of the import key built by BuildKey; the import sets it only when it creates a
        /// record and never rewrites it afterwards.
        /// </summary>
        [Size(20)]
        [Indexed]
        public string RedIzo
        {
            get => redIzo;
            set => SetPropertyValue(nameof(RedIzo), ref redIzo, value);
        }

        [Size(20)]
        public string Izo
        {
            get => izo;
            set => SetPropertyValue(nameof(Izo), ref izo, value);
        }

        [Size(255)]
        public string PlnyNazevSkoly
        {
            get => plnyNazevSkoly;
            set => SetPropertyValue(nameof(PlnyNazevSkoly), ref plnyNazevSkoly, value);
        }

        [Size(255)]
        public string ZkracenyNazevSkoly
        {
            get => zkracenyNazevSkoly;
            set => SetPropertyValue(nameof(ZkracenyNazevSkoly), ref zkracenyNazevSkoly, value);
        }

        [Size(100)]
        public string DruhTyp
        {
            get => druhTyp;
            set => SetPropertyValue(nameof(DruhTyp), ref druhTyp, value);
        }

        [Size(50)]
        [Indexed]
        public string KodUzemi
        {
            get => kodUzemi;
            set => SetPropertyValue(nameof(KodUzemi), ref kodUzemi, value);
        }

        [Size(100)]
        public string Orp
        {
            get => orp;
            set => SetPropertyValue(nameof(Orp), ref orp, value);
        }

        [Size(50)]
        public string KodRuian
        {
            get => kodRuian;
            set => SetPropertyValue(nameof(KodRuian), ref kodRuian, value);
        }

        /// <summary>
        /// The other half of the import key, filled from the spreadsheet column "Obor".
        /// </summary>
        [Size(50)]
        [Indexed]
        public string KodOboruKkov
        {
            get => kodOboruKkov;
            set => SetPropertyValue(nameof(KodOboruKkov), ref kodOboruKkov, value);
        }

        [Size(255)]
        public string NazevOboru
        {
            get => nazevOboru;
            set => SetPropertyValue(nameof(NazevOboru), ref nazevOboru, value);
        }

        [Size(100)]
        public string Misto
        {
            get => _Misto;
            set => SetPropertyValue(nameof(Misto), ref _Misto, value);
        }

        /// <summary>
        /// Falls back to an empty string when no short name is stored.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return ZkracenyNazevSkoly ?? "";
        }

        public override string ToString()
        {
            return PlnyNazevSkoly ?? "";
        }

        /// <summary>
        /// Reads from a fixed file path and throws FileNotFoundException before touching the
        /// database when the file is absent.
        /// </summary>
        [GodFunction]
        public static void KodVZDImportSkoly()
        {
            // Only this object's Session.DataLayer is used, to open the separate session that all
            // reads and writes below go through.
            var dataSpace = new DatovyProstor<KodVZD_Skola>(null, true);
            var verejnyNPO_Uz = @"C:\Users\Uzivatel\Desktop\Torravio\JMHZ + Mzdy 2026\Kód vzdělání\SkolyAObory.xlsx";

            if (!File.Exists(verejnyNPO_Uz))
            {
                throw new FileNotFoundException("Soubor se školami nebyl nalezen.", verejnyNPO_Uz);
            }

            var workbook = new DevExpress.Spreadsheet.Workbook();
            workbook.LoadDocument(verejnyNPO_Uz);

            // První List
            Worksheet worksheet = workbook.Worksheets[0];
            CellRange used = worksheet.GetUsedRange();

            // A header row plus at least one data row is required, so a sheet with only a header
            // fails here.
            if (used.RowCount < 2)
            {
                throw new InvalidOperationException("XLS soubor neobsahuje datové řádky.");
            }

            // The header is the top row of the used range, which is not necessarily row 0 when the
            // sheet starts lower down.
            int headerRow = used.TopRowIndex;
            int firstDataRow = headerRow + 1;
            Dictionary<string, int> colMap = BuildColumnMap(worksheet, headerRow);

            using (var tr = new DatovyProstor(new Session(dataSpace.Session.DataLayer)))
            {
                // Loads every stored record into memory, keyed case-insensitively by BuildKey; two
                // stored records that produce the same key make ToDictionary throw.
                Dictionary<string, KodVZD_Skola> existing = new XPCollection<KodVZD_Skola>(tr).ToList()
                    .ToDictionary(
                        s => BuildKey(s.RedIzo, s.KodOboruKkov),
                        s => s,
                        StringComparer.OrdinalIgnoreCase);

                // BottomRowIndex is inclusive, so the last used row is imported too.
                for (int row = firstDataRow; row <= used.BottomRowIndex; row++)
                {
                    string redIzo = Get(worksheet, row, colMap, "RED_IZO");
                    // Rows without RED_IZO cannot form a key and are skipped silently.
                    if (string.IsNullOrWhiteSpace(redIzo))
                    {
                        continue;
                    }

                    string uzemi = Get(worksheet, row, colMap, "Území");
                    string orp = Get(worksheet, row, colMap, "ORP");
                    string plnyNazev = Get(worksheet, row, colMap, "Plný název");
                    string zkracenyNazev = Get(worksheet, row, colMap, "Zkrácený název");
                    string izo = Get(worksheet, row, colMap, "IZO");
                    string druhTyp = Get(worksheet, row, colMap, "Druh/typ");
                    string kodRuian = Get(worksheet, row, colMap, "Škola - Kód RÚIAN");
                    string kodOboru = Get(worksheet, row, colMap, "Obor");
                    string nazevOboru = Get(worksheet, row, colMap, "Název oboru");
                    string nazev = Get(worksheet, row, colMap, "Název");
                    string misto = Get(worksheet, row, colMap, "Místo");
                    string key = BuildKey(redIzo, kodOboru);

                    KodVZD_Skola item = null;
                    // On a match the record is fetched again by its Oid through tr; if that
                    // returns null the row is handled as new.
                    if (existing.TryGetValue(key, out var exist))
                        item = tr.GetObjectByKey<KodVZD_Skola>(exist.Oid);

                    bool isNew = item == null;
                    if (isNew)
                    {
                        // Only the key fields are set here, so for existing records the
                        // spreadsheet's key values are never written back.
                        item = new KodVZD_Skola(tr)
                        {
                            RedIzo = redIzo,
                            KodOboruKkov = kodOboru,
                        };

                        existing[key] = item; // důležité: dedupe i v rámci jednoho běhu
                    }


                    // Every other field is overwritten on each run; a missing column or empty cell
                    // writes an empty string over the stored value.
                    item.Izo = izo;
                    item.PlnyNazevSkoly = plnyNazev;
                    item.ZkracenyNazevSkoly = zkracenyNazev;
                    item.DruhTyp = druhTyp;
                    item.KodUzemi = uzemi;
                    item.Orp = orp;
                    item.KodRuian = kodRuian;
                    item.NazevOboru = nazevOboru;
                    item.Misto = misto;

                }

                // Nothing from this run is committed if an exception is thrown before this point.
                tr.CommitChanges();
            }
        }

        /// <summary>
        /// Null parts count as empty and both parts are trimmed and upper-cased, so ("abc ", " x1")
        /// and ("ABC", "X1") both give "ABC|X1".
        /// </summary>
        private static string BuildKey(string redIzo, string kodOboru)
        {
            return (redIzo ?? "").Trim().ToUpper() + "|" + (kodOboru ?? "").Trim().ToUpper();
        }

        /// <summary>
        /// Header texts are trimmed and matched without regard to case; empty headers are skipped
        /// and the first column wins on a repeated name, so "IZO" in column 3 and "izo " in column
        /// 7 map to 3.
        /// </summary>
        private static Dictionary<string, int> BuildColumnMap(Worksheet sheet, int headerRow)
        {
            var result = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            CellRange used = sheet.GetUsedRange();
            for (int col = used.LeftColumnIndex; col <= used.RightColumnIndex; col++)
            {
                var text = ((CellRange)sheet.Cells[headerRow, col]).Value.TextValue?.Trim();
                if (!string.IsNullOrEmpty(text) && !result.ContainsKey(text))
                {
                    result[text] = col;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns an empty string when the column is not mapped or the cell is empty; otherwise
        /// the cell's trimmed display text, so numbers come back formatted as the sheet shows them.
        /// </summary>
        private static string Get(Worksheet sheet, int row, Dictionary<string, int> colMap, string colName)
        {
            if (!colMap.TryGetValue(colName, out int col))
            {
                return string.Empty;
            }

            Cell cell = sheet.Cells[row, col];
            if (((CellRange)cell).Value.IsEmpty)
            {
                return string.Empty;
            }

            return cell.DisplayText.Trim() ?? string.Empty;
        }
    }
}
