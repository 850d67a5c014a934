/*
 * Holds a code list of place names used with education codes. The import collects the distinct
 * trimmed, non-empty Misto values of all KodVZD_Skola records, sorts them and stores one
 * KodVZD_Obec per place in a single commit. Three static helpers read a DevExpress worksheet.
 * BuildColumnMap maps header names to column indexes, Get reads a trimmed cell by header name
 * through that map, and ParseStatut turns a status text into statutObceEnum.
 */
using Torravio.Framework;
using DevExpress.Spreadsheet;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;


namespace Alvilia.Aplikace
{
    [DataInfo("Kód vzdělání - obec")]
    [Ciselnik]
    public class KodVZD_Obec : DatovyObjekt
    {
        public KodVZD_Obec(Session session) : base(session) { }
        string misto;
        /// <summary>
        /// Unique index on the place name, so each place appears once; the import relies on
        /// Distinct to avoid duplicates.
        /// </summary>
        [Size(100), Indexed(Unique = true)]
        public string Misto { get => misto; set => SetPropertyValue(nameof(Misto), ref misto, value); }

        public override string DejKratkyPopis()
        {
            return Misto;
        }

        [GodFunction]
        public static void ImportObciProKodVZD()
        {
            var dsImport = new DatovyProstor<KodVZD_Obec>();

            using (var ds = new DatovyProstor(new Session(dsImport.Session.DataLayer)))
            {
                // Trim runs before Distinct, so names that differ only by outer spaces become one
                // place. Places are created in alphabetical order.
                var mesta = new XPQuery<KodVZD_Skola>(ds)
                    .Where(s => !string.IsNullOrEmpty(s.Misto))
                    .Select(s => s.Misto.Trim())
                    .Distinct()
                    .OrderBy(m => m)
                    .ToList();

                foreach (var m in mesta)
                {
                    var misto = new KodVZD_Obec(ds);
                    misto.Misto = m;
                }
                ds.CommitChanges();
            }
        }

        static Dictionary<string, int> BuildColumnMap(Worksheet sheet, int headerRow)
        {
            // Header lookup ignores case. If two headers share a name, the column further right
            // wins because it is written last.
            var map = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            for (int c = sheet.GetUsedRange().LeftColumnIndex; c <= sheet.GetUsedRange().RightColumnIndex; c++)
            {
                var name = sheet.Cells[headerRow, c].Value.TextValue?.Trim();
                if (!string.IsNullOrEmpty(name))
                    map[name] = c;
            }
            return map;
        }

        static string Get(Worksheet sheet, int row, Dictionary<string, int> colMap, string colName)
        {
            // An unknown column name or an empty cell both give an empty string, so callers cannot
            // tell the two apart.
            if (!colMap.TryGetValue(colName, out int col)) return string.Empty;
            var cell = sheet.Cells[row, col];
            return cell.Value.IsEmpty ? string.Empty : cell.Value.TextValue.Trim();
        }

        static statutObceEnum ParseStatut(string s)
        {
            // Blank text defaults to Obec.
            if (string.IsNullOrWhiteSpace(s)) return statutObceEnum.Obec;
            s = s.ToLowerInvariant();
            // The "statutár" test must come before "město", because a statutory city's text also
            // contains "město" and would otherwise be classed as a plain town.
            if (s.Contains("statutár")) return statutObceEnum.Statutární_Město;
            if (s.Contains("městys")) return statutObceEnum.Městys;
            if (s.Contains("město")) return statutObceEnum.Město;
            return statutObceEnum.Obec;
        }
    }
}
