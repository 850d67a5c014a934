/*
 * Imports products from the first worksheet of a spreadsheet the user picks, creating or updating
 * Produkt, Typ2Produktu and CenaProduktu objects in one DatovyProstor that is saved once at the
 * end. The dejHodnota…ZBunky helpers turn a spreadsheet CellValue into a string, number, date or
 * bool, each with its own fallback for empty or unexpected cells. ExportMS4 writes the product
 * codes of material group "4" and their set compositions to two JSON files at fixed local paths,
 * and ImportMS4 reads those same files back, so the export must have run first. NactiRadkyCsv
 * lazily yields cleaned fields from a simple comma-separated file, and VytvorOsobu builds an Osoba
 * from a "surname given-names" string with optional contact data.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Text;
using System.Linq;
using DevExpress.Export.Xl;
using DevExpress.Spreadsheet;
using System.Windows.Forms;
using DevExpress.Xpo;
using Torravio.Framework;
using System.IO;

namespace Alvilia.Aplikace
{
    public partial class BLImporty
    {
        /// <summary>
        /// Asks for a file, checks two header cells, then walks the data rows. Every change goes
        /// into the single DatovyProstor, so the one Save after the loop commits either all rows or
        /// reports the error. The outcome is shown in a message dialog.
        /// </summary>
        [GodFunction]
        public static void ImportCinnostiVelrerelXLS()
        {

            // The path stays empty when the dialog is cancelled, and the return below then ends
            // the import before anything is opened.
            string cesta = "";
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    cesta = dialog.FileName;
                }
            }

            if (string.IsNullOrWhiteSpace(cesta)) return;


            string report = "";

            using (DatovyProstor ax = new DatovyProstor())
            {

                Workbook xlsOtevreny = new Workbook();
                xlsOtevreny.LoadDocument(cesta);

                // Only the first sheet is read; any other sheets in the workbook are ignored.
                Worksheet ws = xlsOtevreny.Worksheets[0];
                if (ws != null)
                {

                    // Indices are zero-based, so this checks sheet row 2, column A for the exact,
                    // case-sensitive text "kód", and then row 3, column B for "A". Both checks
                    // must pass.
                    CellValue val1 = ws.Cells[1, 0].Value;
                    bool prekrocenStrukturou = false;
                    if (val1.IsText && val1.TextValue == "kód") prekrocenStrukturou = true;

                    if (prekrocenStrukturou)
                    {
                        prekrocenStrukturou = false;
                        val1 = ws.Cells[2, 1].Value;


                        if (val1.IsText && val1.TextValue == "A") prekrocenStrukturou = true;
                    }


                    if (!prekrocenStrukturou)
                    {
                        // Returning here leaves the using block, so the data space is disposed
                        // without saving anything.
                        SupervisorCore.ShowDialogMessage("Chybná struktura souboru XLS", "Chyba", SupervisorCore.AXDialogButtons.Ok, SupervisorCore.AXDialogIcons.Error);
                        return;
                    }

                    // These collections act as in-memory lookups for the whole loop. New objects
                    // are added to them so that a later row with the same code updates the object
                    // created earlier instead of creating a duplicate.
                    XPCollection<Produkt> existujici = new XPCollection<Produkt>(ax, true);

                    // aplikace musí si v administraci stianout materiálovou skupinu a přiřadit ji do nastaveni, tady je pouze sem tam default
                    MaterialovaSkupina ms = new XPCollection<MaterialovaSkupina>(ax, true).FirstOrDefault(x => x.Kod == "7");

                    XPCollection<Jednotka> jednotky = new XPCollection<Jednotka>(ax, true);
                    // The default unit is the one whose code is "M" in any case, otherwise the
                    // first unit found. It stays null only when no units exist at all.
                    Jednotka jednotka = jednotky.FirstOrDefault(x => x.Kod.ToUpper() == "M");

                    XPCollection<Typ2Produktu> typy2 = new XPCollection<Typ2Produktu>(ax, true);

                    XPCollection<CenaProduktu> ceny = new XPCollection<CenaProduktu>(ax, true);

                    if (jednotka == null) jednotka = jednotky.FirstOrDefault();

                    // Data starts at zero-based row 3, right after the header rows checked above.
                    // The loop below always runs up to index 9999, and blank rows are skipped by
                    // the condition inside it.
                    int firstRowIdx = 3;

                    int bunka0 = 0;

                    int poziceCenaVEur = -1;

                    SupervisorCore.ShowWaitWindow("Importují se činnosti VELREREL", null);

                    string cenikKod = "S";
                    // Takes the price-list period with the latest PlatnyDo among those whose price
                    // list code is "S". When there is none, no prices are written for any row.
                    CenikNaObdobi cenikNaObdobi = ax.Query<CenikNaObdobi>().OrderByDescending(x => x.PlatnyDo).FirstOrDefault(x => x.Cenik.Kod == cenikKod);

                    // Column map: 0 product code, 1 foreign code, 2–5 name parts, 6 unit, 7 price,
                    // 8 e-shop flag, 9 import date.
                    int bunka1 = 1;
                    int bunka2 = 2;
                    int bunka3 = 3;
                    int bunka4 = 4;
                    int bunka5 = 5;

                    int bunkaMJ = 6;

                    int bunkaCena = 7;

                    int bunkaExportDoEShopu = 8;

                    int bunkaDatum = 9;

                    string polozka = "";
                    string nazev = "";
                    string zahranicniKod = "";
                    string popisDlouhy = "";
                    string n1 = "";
                    string n2 = "";
                    string n3 = "";
                    string kodMJ = "";
                    string lcKodTyp = "";
                    for (int i = firstRowIdx; i < 10000; i++)
                    {
                        // These are reset for each row so values from the previous row cannot
                        // carry over. nazev is rebuilt from scratch for every row.
                        polozka = "";
                        zahranicniKod = "";
                        popisDlouhy = "";
                        n1 = "";
                        n2 = "";
                        n3 = "";
                        kodMJ = "";
                        lcKodTyp = "";


                        MaterialovaSkupina lcms = null;
                        Jednotka lcjednotka = null;
                        DruhSazbyDPHEnum lcsazba = DruhSazbyDPHEnum.Základní_sazba;

                        Typ2Produktu lcTyp = null;

                        var hodnota = ws.Cells[i, bunka0].Value;
                        polozka = dejHodnotuStringZBunky(ws.Cells[i, bunka0].Value);
                        polozka = polozka.Trim();
                        zahranicniKod = dejHodnotuStringZBunky(ws.Cells[i, bunka1].Value);
                        popisDlouhy = dejHodnotuStringZBunky(ws.Cells[i, bunka2].Value);
                        n1 = dejHodnotuStringZBunky(ws.Cells[i, bunka3].Value);
                        n2 = dejHodnotuStringZBunky(ws.Cells[i, bunka4].Value);
                        n3 = dejHodnotuStringZBunky(ws.Cells[i, bunka5].Value);
                        // Empty parts still keep their separating spaces. For example, parts
                        // "Kabel", "3x", "" and "1,5" give "Kabel 3x  1,5".
                        nazev = $"{popisDlouhy} {n1} {n2} {n3}";


                        // A row is used only when its trimmed code is non-empty and column 1 is
                        // not blank. Any other row is skipped entirely.
                        if (!string.IsNullOrEmpty(polozka) && !string.IsNullOrWhiteSpace(zahranicniKod))
                        {



                            lcms = ms;




                            // The unit is taken only from a text cell, and its code must match
                            // exactly, case included, unlike the default lookup. If there is no
                            // match, the default unit is used.
                            hodnota = ws.Cells[i, bunkaMJ].Value;
                            if (hodnota.IsText) kodMJ = hodnota.TextValue;


                            if (!string.IsNullOrWhiteSpace(kodMJ))
                            {
                                lcjednotka = jednotky.FirstOrDefault(x => x.Kod == kodMJ);
                            }
                            if (lcjednotka == null) lcjednotka = jednotka;


                            if (poziceCenaVEur >= 0)
                            {
                                hodnota = ws.Cells[i, poziceCenaVEur].Value;

                                if (hodnota.IsText) popisDlouhy = hodnota.TextValue;

                            }

                            // The product type is matched by Nazev against the column-1 value. A
                            // missing type is created with both Nazev and Kod set to that value.
                            lcKodTyp = zahranicniKod;
                            if (!string.IsNullOrWhiteSpace(lcKodTyp))
                            {
                                lcTyp = typy2.FirstOrDefault(x => x.Nazev == lcKodTyp);

                                if (lcTyp == null)
                                {
                                    lcTyp = new Typ2Produktu(ax);
                                    lcTyp.Nazev = lcKodTyp;
                                    lcTyp.Kod = lcKodTyp;

                                    typy2.Add(lcTyp);

                                }

                            }

                            // Matching ignores case and surrounding spaces, so a stored " ab12 "
                            // matches a sheet value of "AB12". A new product keeps the trimmed
                            // code from the sheet.
                            Produkt p = existujici.FirstOrDefault(x => x.Kod.ToLower().Trim() == polozka.ToLower().Trim());

                            if (p == null)
                            {
                                p = new Produkt(ax);
                                p.Kod = polozka;

                                existujici.Add(p);
                            }

                            // Matched products have these fields overwritten on every import. That
                            // includes the material group, which is the group with code "7" or
                            // null when it is absent, and the base VAT rate.
                            p.Nazev = nazev;
                            p.MS = lcms;
                            p.Jednotka = lcjednotka;
                            p.DruhSazbyDPH = lcsazba;
                            p.Typ2 = lcTyp;

                            decimal lcPrdoecen = 0;

                            // A price is written only from a numeric cell with a value above zero.
                            // Text, zero or negative values leave any existing price untouched.
                            // The existing price is looked up by product and price-list Oid.
                            hodnota = ws.Cells[i, bunkaCena].Value;


                            if (cenikNaObdobi != null && hodnota.IsNumeric)
                            {
                                lcPrdoecen = Convert.ToDecimal(hodnota.NumericValue);

                                if (lcPrdoecen > 0)
                                {
                                    CenaProduktu cena = ceny.FirstOrDefault(x => x.Produkt == p && x.CenikNaObdobi.Oid == cenikNaObdobi.Oid);



                                    if (cena == null)
                                    {
                                        cena = new CenaProduktu(ax);

                                        cena.CenikNaObdobi = cenikNaObdobi;
                                        cena.Produkt = p;

                                        ceny.Add(cena);
                                    }

                                    cena.Cena = lcPrdoecen;

                                }

                            }

                            // Only the exact text "S" sets ExportovatDoEshopu to true. Anything
                            // else, including "s" or an empty cell, sets it to false, even for
                            // products where it was true before.
                            string lcaktivni = dejHodnotuStringZBunky(ws.Cells[i, bunkaExportDoEShopu].Value);


                            var bunk = ws.Cells[i, bunkaDatum].Value;

                            // The import date changes only when the cell has a real date type;
                            // otherwise the stored date is kept.
                            if (bunk.IsDateTime)
                            {
                                p.DatumPoslImportu = bunk.DateTimeValue;
                            }


                            if (!string.IsNullOrEmpty(lcaktivni) && lcaktivni == "S")
                            {
                                p.ExportovatDoEshopu = true;
                            }
                            else
                            {
                                p.ExportovatDoEshopu = false;
                            }


                        }
                    }

                    // This is the single commit for all rows. On failure the report carries the
                    // exception message from the data space.
                    if (ax.Save(true))
                    {
                        report += $"OK{Environment.NewLine}";

                    }
                    else
                    {
                        report += $"Chyba při uložení dat{Environment.NewLine}{ax.Exception.Message}";

                    }

                }
                else
                {
                    // Reached only when the workbook has no first worksheet.
                    report += $"Chyba při otevření souboru";

                }


                // Shown for both success and failure, with an empty caption.
                SupervisorCore.ShowDialogMessage(report, "");

            }


        }



        /// <summary>
        /// Text is returned untrimmed, and numbers are formatted with the current culture. Dates,
        /// booleans and errors give null, which becomes "" when prazdnyPokudNull is true, as does
        /// whitespace-only text. With false, null and whitespace text are passed back as they are.
        /// </summary>
        public static string dejHodnotuStringZBunky(CellValue bunka, bool prazdnyPokudNull = true)
        {

            string lcVyst = null;

            if (bunka.IsText)
            {


                lcVyst = bunka.TextValue;

            }
            else if (bunka.IsNumeric)
            {
                lcVyst = $"{bunka.NumericValue}";
            }

            if (prazdnyPokudNull && string.IsNullOrWhiteSpace(lcVyst))
            {
                lcVyst = "";
            }

            return lcVyst;
        }


        public static double dejHodnotuDoubleZBunky(CellValue bunka)
        {

            double lcVyst = 0;

            if (bunka.IsText)
            {


                lcVyst = Convert.ToDouble(bunka.TextValue);

            }
            else if (bunka.IsNumeric)
            {
                lcVyst = bunka.NumericValue;
            }

            return lcVyst;
        }


        /// <summary>
        /// DateTime.MinValue stands for "no date" when the cell is neither a date nor text
        /// parseable with the current culture.
        /// </summary>
        public static DateTime dejHodnotuDateZBunky(CellValue bunka)
        {

            DateTime lcVyst = DateTime.MinValue;

            if (bunka.IsDateTime)
            {
                return bunka.DateTimeValue;
            }

            if (bunka.IsText && DateTime.TryParse(bunka.TextValue, out DateTime lcDatum))
            {
                return lcDatum;
            }

            return lcVyst;
        }


        /// <summary>
        /// Same lookup order as dejHodnotuDateZBunky, but it returns null instead of MinValue for a
        /// null, empty or unparseable cell.
        /// </summary>
        public static DateTime? dejHodnotuDateNullZBunky(CellValue bunka)
        {
            if (bunka == null || bunka.IsEmpty)
                return null;

            if (bunka.IsDateTime)
                return bunka.DateTimeValue;

            if (bunka.IsText && DateTime.TryParse(bunka.TextValue, out var d1))
            {
                return d1;
            }

            return null;
        }

        /// <summary>
        /// As with the double variant, unparseable text throws here; numeric cells are converted
        /// from their double value.
        /// </summary>
        public static decimal dejHodnotuDecimalZBunky(CellValue bunka)
        {

            decimal lcVyst = 0;

            if (bunka.IsText)
            {


                lcVyst = Convert.ToDecimal(bunka.TextValue);

            }
            else if (bunka.IsNumeric)
            {
                lcVyst = Convert.ToDecimal(bunka.NumericValue);
            }

            return lcVyst;
        }


        /// <summary>
        /// Convert.ToInt32 rounds half to even, so 2.5 gives 2 and 3.5 gives 4. Text is tried as an
        /// integer first, then as a number in the current culture, then in the invariant culture.
        /// Anything that still fails gives 0.
        /// </summary>
        private static int dejHodnotuIntZBunky(CellValue value)
        {
            if (value.IsEmpty)
                return 0;

            if (value.IsNumeric)
                return Convert.ToInt32(value.NumericValue);

            if (value.IsText)
            {
                string s = value.TextValue.Trim();


                if (int.TryParse(s, out int iVal))
                    return iVal;


                if (double.TryParse(s, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CurrentCulture, out double dVal) ||
                    double.TryParse(s, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out dVal))
                {
                    return Convert.ToInt32(dVal);
                }
            }

            return 0;
        }

        /// <summary>
        /// Any number further than 0.0000001 from zero counts as true. Text is trimmed and
        /// lowercased, then matched against Czech and English yes/no words and 1/0. Unknown text
        /// gives false.
        /// </summary>
        private static bool dejHodnotuBoolZBunky(CellValue value)
        {
            if (value.IsEmpty)
                return false;


            if (value.IsBoolean)
                return value.BooleanValue;


            if (value.IsNumeric)
                return Math.Abs(value.NumericValue) > 0.0000001;


            if (value.IsText)
            {
                string s = value.TextValue.Trim().ToLowerInvariant();
                if (string.IsNullOrEmpty(s))
                    return false;

                switch (s)
                {
                    case "true":
                    case "ano":
                    case "yes":
                    case "1":
                    case "y":
                        return true;
                    case "false":
                    case "ne":
                    case "no":
                    case "0":
                    case "n":
                        return false;
                    default:

                        if (bool.TryParse(s, out bool parsed))
                            return parsed;
                        break;
                }
            }

            return false;
        }


        /// <summary>
        /// Writes two JSON files, overwriting them each time. The first lists the codes of all
        /// products in group "4". The second lists the filtered products of that group together
        /// with their set items.
        /// </summary>
        [GodFunction]
        public static void ExportMS4()
        {

            using (var session = SupervisorCore.GetSession())
            {
                string productsJson = Newtonsoft.Json.JsonConvert.SerializeObject(session.Query<Produkt>().Where(x => x.MS.Kod == "4").Select(x => x.Kod).ToList());

                File.WriteAllText(@"c:\torravio\products.json", productsJson);

                // A product is kept when it is approved, valid and either flagged for the e-shop
                // or has "nn" in its code. It is also kept when its code starts with "tut" and
                // every set item with a positive quantity has positive available stock, summed
                // over warehouse "TUT1". For example, component sums of 5 and 0 give a minimum of
                // 0, so that set is excluded.
                var poli = session.Query<Produkt>().Where(x => x.MS.Kod == "4")

                    .Where(x => (x.Schvaleno && x.JePlatny && (x.ExportovatDoEshopu || x.Kod.ToLower().Contains("nn"))) || (x.Kod.ToLower().StartsWith("tut") && x.PolozkyVSade.Where(y => y.Mnozstvi > 0).Min(z => z.Polozka.SkladoveZustatky.Where(a => a.Sklad.Kod == "TUT1").Sum(b => b.MnozstviKDispozici)) > 0));


                var result2 = poli
                   .Select(x => new ProduktInfo
                   {

                       Kod = x.Kod,
                       Sada = x.PolozkyVSade.Select(y => new SadaInfo
                       {
                           Kod = y.Polozka.Kod,
                           Pocet = y.Mnozstvi,

                       }).ToList()
                   })
                   .ToList();

                string jsonString2 = Newtonsoft.Json.JsonConvert.SerializeObject(result2);

                File.WriteAllText(@"c:\torravio\products2.json", jsonString2);

            }


        }



        /// <summary>
        /// Reads the two files written by ExportMS4, so they must already exist. Any exception,
        /// including a missing file, is logged and not rethrown.
        /// </summary>
        [GodFunction]
        public static void ImportMS4()
        {

            try
            {
                List<ProduktInfo> x;

                using (var session = SupervisorCore.GetSession())
                {

                    var rootik = Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(File.ReadAllText(@"c:\torravio\products.json"));

                    // Products are keyed by Kod; ToDictionary throws if two products share a code,
                    // and that lands in the catch below.
                    var rusko = session.Query<Produkt>().ToDictionary(x => x.Kod);


                    // 2. získej referenci na MS (pokud konvertuješ číslo z MS, musí existovat v XPM "MS")

                    var ms4 = session.Query<MaterialovaSkupina>().FirstOrDefault(x => x.Kod == "4");


                    // Each listed code found here is moved to group "4" and saved at once. Codes
                    // that are not found are skipped without notice.
                    foreach (string spam in rootik)
                    {
                        Produkt spam2;

                        if (rusko.TryGetValue(spam, out spam2))
                        {
                            spam2.MS = ms4;

                            spam2.Save();

                        }



                    }




                    // Set products missing from the dictionary are created in group "4", and
                    // missing components in group "1". Both are added to the dictionary, so later
                    // entries reuse them.
                    x = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ProduktInfo>>(File.ReadAllText(@"c:\torravio\products2.json"));


                    var ms5 = session.Query<MaterialovaSkupina>().FirstOrDefault(x => x.Kod == "1");

                    foreach (ProduktInfo item in x)
                    {
                        Produkt vedouci;

                        if (!rusko.TryGetValue(item.Kod, out vedouci))
                        {

                            vedouci = new Produkt(session) { Kod = item.Kod, MS = ms4, };
                            rusko.Add(vedouci.Kod, vedouci);


                        }

                        foreach (SadaInfo sub in item.Sada)
                        {
                            Produkt utou;
                            if (!rusko.TryGetValue(sub.Kod, out utou))
                            {

                                utou = new Produkt(session) { Kod = sub.Kod, MS = ms5 };
                                rusko.Add(utou.Kod, utou);


                            }

                            // Items are appended to the set; any existing set items are left as
                            // they are.
                            vedouci.PolozkyVSade.Add(new PolozkaSady(session) { Polozka = utou, Sada = vedouci, Mnozstvi = sub.Pocet });

                        }

                        vedouci.Save();
                    }

                }


            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex);
            }

        }

        /// <summary>
        /// A lazy iterator that yields nothing when the file is missing. The first two lines are
        /// always skipped, and blank lines are skipped but still counted. Lines are split on every
        /// comma with no quote handling. For example, "A,B,C,D" yields ("A","B","D") and "A,B,C"
        /// yields ("A","B",null).
        /// </summary>
        internal static IEnumerable<(string, string, string)> NactiRadkyCsv(string p)
        {

            if (!File.Exists(p))
                yield break;

            int rowIndex = 0;

            foreach (var line in File.ReadLines(p, Encoding.UTF8))
            {
                if (rowIndex++ >= 2 && !string.IsNullOrWhiteSpace(line))
                {


                    var parts = line.Split(',');

                    if (parts.Length >= 2)
                    {
                        yield return (
                            VycistiHodnotu(parts.ElementAtOrDefault(0)),
                            VycistiHodnotu(parts.ElementAtOrDefault(1)),
                            VycistiHodnotu(parts.ElementAtOrDefault(3)));
                    }
                }
            }

        }

        /// <summary>
        /// Removes every double quote anywhere in the value, not only at the ends, then trims. Null
        /// passes through as null.
        /// </summary>
        internal static string VycistiHodnotu(string s)
        {

            if (s == null)
            {
                return null;
            }
            s = s.Replace("\"", "");

            return s.Trim();
        }

        /// <summary>
        /// Calls CreateIfNull for SoukromaVazba and then for its Email. VytvorOsobu dereferences
        /// both right after this call when it writes the address.
        /// </summary>
        internal static void DoplnKontakt(Osoba o)
        {
            o.CreateIfNull(nameof(o.SoukromaVazba));

            o.SoukromaVazba?.CreateIfNull(nameof(o.SoukromaVazba.Email));


        }

        /// <summary>
        /// Splits on spaces and drops empty entries. The first token becomes Prijmeni and the rest,
        /// joined by single spaces, becomes Jmeno, so "X  Y Z" gives "X" and "Y Z". A single token
        /// returns null and creates nothing. The new object is only created in the given session
        /// here, not saved.
        /// </summary>
        internal static Osoba? VytvorOsobu(DevExpress.Xpo.Session session, string fullName, string? email, string? ciziOid)
        {
            var parts = fullName.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            if (parts.Length < 2)
                return null;

            var osoba = new Osoba(session)
            {
                Prijmeni = parts[0],
                Jmeno = string.Join(" ", parts.Skip(1))
            };

            DoplnKontakt(osoba);

            // Email and CiziOid are set only when non-blank, so blank inputs leave them at
            // whatever state DoplnKontakt and the constructor left.
            if (!string.IsNullOrWhiteSpace(email))
            {
                osoba.SoukromaVazba.Email.Email = email;
            }

            if (!string.IsNullOrWhiteSpace(ciziOid))
            {
                osoba.CiziOid = ciziOid;
            }

            return osoba;
        }
    }
}
