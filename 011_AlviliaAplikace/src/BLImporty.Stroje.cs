/*
 * Reads machine records from the first sheet of a spreadsheet file and creates them as persistent
 * objects. NactiDataZeSouboruStroje maps header names in row 0 to column indices, then turns each
 * non-empty data row into an ImportovaneStroje, appending problems to the caller's protocol string
 * instead of throwing. ImportujStroje takes that list and skips machines that already exist. For
 * each remaining machine it finds or creates the supplier firm and the cost centre, creates the
 * Stroj, and saves in batches. ImportStrojuXLS_ref chains the two steps behind wait windows and
 * joins both protocols into one text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Torravio.Framework;
using DevExpress.Spreadsheet;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public partial class BLImporty
    {
        /// <summary>
        /// Returns an empty list when the first sheet is missing or the KOD or NAZEV header is
        /// absent. The reason goes into protokolNacteni, so the caller can still go on to the
        /// import step.
        /// </summary>
        public static List<ImportovaneStroje> NactiDataZeSouboruStroje(string jmenoXLSSouboru, ref string protokolNacteni)
        {
            Workbook wb = new Workbook();
            wb.LoadDocument(jmenoXLSSouboru);
            Worksheet sheet = wb.Worksheets[0];

            if (sheet == null)
            {
                protokolNacteni += "Chyba při otevření souboru.\n";
                return new List<ImportovaneStroje>();
            }

            List<ImportovaneStroje> seznamNactenychStroju = new List<ImportovaneStroje>();
            int sloupecKod = -1;
            int sloupecNazev = -1;
            int sloupecPopis = -1;
            int sloupecVyrCislo = -1;
            int sloupecRegZnacka = -1;
            int sloupecFirma = -1;
            int sloupecICO = -1;
            int sloupecDatumKoupe = -1;
            int sloupecZarukaDo = -1;
            int sloupecPristiServis = -1;
            int sloupecDatumVyroby = -1;
            int sloupecCena = -1;
            int sloupecStredisko = -1;
            int sloupecText1 = -1;
            int sloupecText2 = -1;

            // Only the first 250 columns of row 0 are scanned. Matching ignores case through
            // ToUpper but is otherwise exact, so a header with a trailing space or "STREDISKO"
            // without the háček is not recognised. If a header appears twice, the later column
            // wins.
            for (int i = 0; i < 250; i++)
            {
                CellValue cellValue = sheet.Cells[0, i].Value;
                if (!cellValue.IsText)
                    continue;

                switch (cellValue.TextValue.ToUpper())
                {
                    case "KOD": sloupecKod = i; break;
                    case "NAZEV": sloupecNazev = i; break;
                    case "POPIS": sloupecPopis = i; break;
                    case "VYRCISLO": sloupecVyrCislo = i; break;
                    case "REGZNACKA": sloupecRegZnacka = i; break;
                    case "FIRMA": sloupecFirma = i; break;
                    case "ICO": sloupecICO = i; break;
                    case "PORIZENO": sloupecDatumKoupe = i; break;
                    case "VYROBENO": sloupecDatumVyroby = i; break;
                    case "ZARUKADO": sloupecZarukaDo = i; break;
                    case "PRISTISERVIS": sloupecPristiServis = i; break;
                    case "CENA": sloupecCena = i; break;
                    case "STŘEDISKO": sloupecStredisko = i; break;
                    case "TEXT1": sloupecText1 = i; break;
                    case "TEXT2": sloupecText2 = i; break;
                }
            }

            // A value of -1 means the header was not found. Code and name are required because
            // they decide which rows are skipped here and which count as duplicates during the
            // import.
            if (sloupecKod < 0 || sloupecNazev < 0)
            {
                protokolNacteni += "Nenalezen sloupec s kódem nebo názvem stroje.\n";
                return new List<ImportovaneStroje>();
            }

            // Rows 1 to 99999 are always visited. Reading does not stop at the first empty row, so
            // gaps in the sheet are skipped and anything below row 100000 is ignored.
            int pocetRadku = 100000;

            for (int r = 1; r < pocetRadku; r++)
            {
                string kodStr = dejHodnotuStringZBunky(sheet.Cells[r, sloupecKod].Value, true).Trim();
                string nazevStr = dejHodnotuStringZBunky(sheet.Cells[r, sloupecNazev].Value, true).Trim();

                // A row is kept when either the trimmed code or the trimmed name is non-empty. For
                // example, an empty code with the name "Bagr" still yields a record whose Kod is
                // "".
                if (string.IsNullOrEmpty(kodStr) && string.IsNullOrEmpty(nazevStr))
                    continue;

                // Only Kod is stored trimmed; Nazev and the other text fields are read again
                // without Trim. A missing optional column gives "" for text, null for dates and
                // zero for the price.
                ImportovaneStroje importVS = new ImportovaneStroje()
                {
                    Kod = kodStr,
                    Nazev = sloupecNazev >= 0 ? dejHodnotuStringZBunky(sheet.Cells[r, sloupecNazev].Value, true) : "",
                    Popis = sloupecPopis >= 0 ? dejHodnotuStringZBunky(sheet.Cells[r, sloupecPopis].Value, true) : "",
                    RegZnacka = sloupecRegZnacka >= 0 ? dejHodnotuStringZBunky(sheet.Cells[r, sloupecRegZnacka].Value, true) : "",
                    VyrobniCislo = sloupecVyrCislo >= 0 ? dejHodnotuStringZBunky(sheet.Cells[r, sloupecVyrCislo].Value, true) : "",
                    Text1 = sloupecText1 >= 0 ? dejHodnotuStringZBunky(sheet.Cells[r, sloupecText1].Value, true) : "",
                    Text2 = sloupecText2 >= 0 ? dejHodnotuStringZBunky(sheet.Cells[r, sloupecText2].Value, true) : "",
                    FirmaNazev = sloupecFirma >= 0 ? dejHodnotuStringZBunky(sheet.Cells[r, sloupecFirma].Value, true) : "",
                    FirmaICO = sloupecICO >= 0 ? dejHodnotuStringZBunky(sheet.Cells[r, sloupecICO].Value, true) : "",
                    DatumKoupe = sloupecDatumKoupe >= 0 ? dejHodnotuDateNullZBunky(sheet.Cells[r, sloupecDatumKoupe].Value) : null,
                    DatumVyroby = sloupecDatumVyroby >= 0 ? dejHodnotuDateNullZBunky(sheet.Cells[r, sloupecDatumVyroby].Value) : null,
                    ZarukaDo = sloupecZarukaDo >= 0 ? dejHodnotuDateNullZBunky(sheet.Cells[r, sloupecZarukaDo].Value) : null,
                    DatumPristiServisniProhlidky = sloupecPristiServis >= 0 ? dejHodnotuDateNullZBunky(sheet.Cells[r, sloupecPristiServis].Value) : null,
                    PorizovaciCena = sloupecCena >= 0 ? dejHodnotuDecimalZBunky(sheet.Cells[r, sloupecCena].Value) : decimal.Zero,
                    Stredisko = sloupecStredisko >= 0 ? dejHodnotuStringZBunky(sheet.Cells[r, sloupecStredisko].Value, true) : ""
                };
                
                seznamNactenychStroju.Add(importVS);
            }

            return seznamNactenychStroju;
        }


        /// <summary>
        /// New machines, firms and cost centres are added to the loaded collections. Later rows of
        /// the same list therefore see them, so a second row with code "S1" is reported as already
        /// existing. The returned text holds one line per skipped row plus the save results.
        /// </summary>
        public async static Task<string> ImportujStroje(DatovyProstor datovyProstor, List<ImportovaneStroje> seznamStroju)
        {
            XPCollection<Stroj> kolekceStroj = new(datovyProstor, true);
            XPCollection<Firma> kolekceFirmy = new(datovyProstor, true);
            XPCollection<Stredisko> kolekceStrediska = new(datovyProstor, true);
            string protokolZalozeni = "";
            int citacRadkuKZapisu = 0;
            int citacImportovanychStroju = 0;

            foreach (ImportovaneStroje stroj in seznamStroju)
            {
                bool existujeSKodem = false;
                if (!string.IsNullOrWhiteSpace(stroj.Kod))
                {
                    // The code comparison ignores case, so "s1" matches an existing "S1". A blank
                    // code never blocks a row at this step.
                    existujeSKodem = kolekceStroj.Any(s => s.Kod.Equals(stroj.Kod, StringComparison.OrdinalIgnoreCase));
                }

                if (existujeSKodem)
                {
                    protokolZalozeni += $"Importovaný stroj s kódem {stroj.Kod} již v systému existuje a nebude přidán.\n";
                    continue;
                }

                // A matching name only blocks rows without a code. A row with a new code and an
                // already used name is imported.
                var existujeSNazvem = kolekceStroj.Any(s => s.Nazev.Equals(stroj.Nazev, StringComparison.OrdinalIgnoreCase));
                if (existujeSNazvem && string.IsNullOrWhiteSpace(stroj.Kod))
                {
                    protokolZalozeni += $"Importovaný stroj bez kódu s názvem \"{stroj.Nazev}\" již v systému existuje a nebude přidán.\n";
                    continue;
                }

                Subjekt dodavatel = null;
                Stredisko strediskoStroje = null;
                // Spaces are removed from the ICO, and the firm is looked up by ICO first with the
                // name as a fallback. When there is no ICO, the lookup uses the name first. For
                // example, "123 45" is looked up as "12345" against the trimmed Ico of each firm,
                // and the name is tried only if that finds nothing.
                if (!string.IsNullOrWhiteSpace(stroj.FirmaICO) || !string.IsNullOrWhiteSpace(stroj.FirmaNazev))
                {
                    string ico = stroj.FirmaICO?.Replace(" ", "");
                    string nazev = stroj.FirmaNazev?.Trim();
                    Firma firma = string.IsNullOrEmpty(ico) ? kolekceFirmy.Where(x => x.Nazev?.Trim() == nazev).FirstOrDefault() : kolekceFirmy.Where(x => x.Ico?.Trim() == ico).FirstOrDefault();
                    if (firma == null)
                    {
                        firma = string.IsNullOrEmpty(nazev) ? kolekceFirmy.Where(x => x.Ico?.Trim() == ico).FirstOrDefault() : kolekceFirmy.Where(x => x.Nazev?.Trim() == nazev).FirstOrDefault();
                    }
                    if (firma == null)
                    {
                        // A new firm keeps the ICO and name from the row. When an ICO is present,
                        // BLAdresarCore.ZkusNacistZAresuPodleIca is awaited before the firm is
                        // added, so later rows with the same ICO reuse this firm.
                        firma = new(datovyProstor)
                        {
                            Ico = ico,
                            Nazev = nazev
                        };

                        if (!string.IsNullOrWhiteSpace(firma.Ico))
                        {
                            await BLAdresarCore.ZkusNacistZAresuPodleIca(firma, false);
                        }
                        kolekceFirmy.Add(firma);
                    }
                    dodavatel = firma;
                }

                // CiziStroj is true exactly when a supplier firm was resolved for the row.
                bool cizyStroj = false;
                if (dodavatel != null)
                {
                    cizyStroj = true;
                }

                if (!string.IsNullOrWhiteSpace(stroj.Stredisko))
                {
                    string kodStrediskaSTrimem = stroj.Stredisko?.Trim();
                    // The cost-centre code is compared after trimming, case-sensitively. A cost
                    // centre that is not found is created with only its code set.
                    var stredisko = kolekceStrediska.Where(x => x.Kod.Trim() == kodStrediskaSTrimem).FirstOrDefault();
                    if (stredisko == null)
                    {
                        stredisko = new(datovyProstor)
                        {
                            Kod = kodStrediskaSTrimem
                        };
                        kolekceStrediska.Add(stredisko);
                    }
                    strediskoStroje = stredisko;
                }

                Stroj stroje = new(datovyProstor)
                {
                    Kod = stroj.Kod,
                    Nazev = stroj.Nazev,
                    Popis = stroj.Popis,
                    RegZnacka = stroj.RegZnacka,
                    VyrobniCislo = stroj.VyrobniCislo,

                    Text1 = stroj.Text1,
                    Text2 = stroj.Text2,

                    Subjekt = dodavatel,
                    CiziStroj = cizyStroj,

                    DatumKoupe = stroj.DatumKoupe,
                    DatumVyroby = stroj.DatumVyroby,
                    ZarukaDo = stroj.ZarukaDo,
                    DatumPristiServisniProhlidky = stroj.DatumPristiServisniProhlidky,
                    PorizovaciCena = stroj.PorizovaciCena,
                    Stredisko = strediskoStroje
                };
                kolekceStroj.Add(stroje);
                citacRadkuKZapisu++;
                citacImportovanychStroju++;

                // Every 200 newly created machines are saved; skipped rows do not count toward the
                // batch. A failed batch save is logged, the counter is reset and the loop
                // continues.
                if (citacRadkuKZapisu >= 200)
                {
                    if (!datovyProstor.Save(true))
                    {
                        protokolZalozeni += "Chyba při uložení dat: " + datovyProstor.Exception.Message + "\n";
                    }
                    citacRadkuKZapisu = 0;
                }
                strediskoStroje = null;
            }

            // The final save commits the last partial batch. The message compares created machines
            // with all list entries; for example, 20 skipped rows out of 200 yield "Naimportováno
            // 180 z 200".
            if (datovyProstor.Save(true))
            {
                protokolZalozeni += $"Import úspěšně dokončen.{Environment.NewLine} Naimportováno {citacImportovanychStroju} z {seznamStroju.Count()}{Environment.NewLine}";
            }
            else
            {
                protokolZalozeni += "Chyba při uložení dat: " + datovyProstor.Exception.Message + "\n";
            }

            return protokolZalozeni;
        }



        /// <summary>
        /// Reading messages come first in the result, followed by the import protocol. The import
        /// runs even when reading returned an empty list, in which case it only saves and reports 0
        /// of 0.
        /// </summary>
        public async static Task<String> ImportStrojuXLS_ref(DatovyProstor datovyProstor, string JmenoXLSSouboru)
        {
            string protokolZalozeni = "";
            SupervisorCore.ShowWaitWindow("Načítám vstupní data", null);
            List<ImportovaneStroje> seznamNactenychArtiklu = NactiDataZeSouboruStroje(JmenoXLSSouboru, ref protokolZalozeni);
            SupervisorCore.HideWaitForm();

            SupervisorCore.ShowWaitWindow("Importuji stroje", null);
            string docasnyProtokol = protokolZalozeni;

            protokolZalozeni = docasnyProtokol + await ImportujStroje(datovyProstor, seznamNactenychArtiklu);
            SupervisorCore.HideWaitForm();
            return protokolZalozeni;
        }

    }
}
