/*
 * Holds the KKOV education codes as a code list, and provides a one-off import that fills it from
 * a JSON file. The import reads the whole file into KkovRoot and its nested item and name classes
 * through System.Text.Json. It creates one KodVZD_KKOV per item with a non-blank code in a new
 * session on the shared data layer, and commits them all at the end.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;


namespace Alvilia.Aplikace
{
    [DataInfo("Kód vzdělání - KKOV")]
    [Ciselnik]
    public class KodVZD_KKOV : DatovyObjekt
    {
        public KodVZD_KKOV(Session session) : base(session) { }
        string kodKkov;
        /// <summary>
        /// Unique index: each code can be stored only once, so importing a code already in the
        /// table fails at commit.
        /// </summary>
        [Size(50), Indexed(Unique = true)]
        public string KodKkov { get => kodKkov; set => SetPropertyValue(nameof(KodKkov), ref kodKkov, value); }
        string nazev;
        [Size(255)]
        public string Nazev { get => nazev; set => SetPropertyValue(nameof(Nazev), ref nazev, value); }

        public override string DejKratkyPopis()
        {
            return KodKkov + " " + Nazev;
        }

        [GodFunction]
        public static void KodVZDImportKKOV()
        {
            var dataSpaceImport = new DatovyProstor<KodVZD_KKOV>();

            string filePath = @"C:\Users\Galvotro\Desktop\Torravio\JMHZ + Mzdy 2026\Kód vzdělání\vzdelani-kkov.json";

            // A missing file stops the import before anything is created.
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException("Soubor KKOV nebyl nalezen.", filePath);
            }

            var json = File.ReadAllText(filePath);
            var root = JsonSerializer.Deserialize<KkovRoot>(json);

            // Both a null document and a missing "polozky" array count as an empty file and throw.
            if (root?.Polozky == null)
            {
                throw new System.InvalidOperationException("Soubor KKOV neobsahuje žádné položky.");
            }

            // A separate session on the same data layer collects all new records, and they are
            // written by the single commit after the loop.
            using (var ds = new DatovyProstor(new Session(dataSpaceImport.Session.DataLayer)))
            {
                foreach (var item in root.Polozky)
                {
                    if (string.IsNullOrWhiteSpace(item.Kod))
                    {
                        continue;
                    }

                    // A missing name object or Czech text gives an empty name rather than null.
                    var nazev = item.Nazev?.Cs ?? string.Empty;

                    KodVZD_KKOV kkov = new KodVZD_KKOV(ds);
                    kkov.KodKkov = item.Kod;
                    kkov.Nazev = nazev;
                }

                ds.CommitChanges();
            }
        }

        /// <summary>
        /// The JsonPropertyName attributes map the lowercase JSON keys onto these properties. An
        /// item's name is nested one level down under "cs".
        /// </summary>
        public class KkovRoot
        {
            [JsonPropertyName("polozky")]
            public List<KkovItem> Polozky { get; set; }
        }

        public class KkovItem
        {
            [JsonPropertyName("id")]
            public string? Id { get; set; }

            [JsonPropertyName("kod")]
            public string? Kod { get; set; }

            [JsonPropertyName("nazev")]
            public KkovNazev? Nazev { get; set; }
        }

        public class KkovNazev
        {
            [JsonPropertyName("cs")]
            public string? Cs { get; set; }
        }

    }
}
