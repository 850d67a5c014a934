/*
 * Imports two kinds of master data from an Excel workbook into an XPO data space: cost centres
 * (Stredisko) from a sheet named "Střediska", and product cards with their price-list prices from
 * the first sheet. Both imports read the header row (row 0) to map column titles to column
 * indexes. They then walk the data rows and upsert objects by their code, so a code already in the
 * data space is updated and an unknown one is created. All changes are saved with one Save call at
 * the end. Results and errors are appended to a text protocol that the dialog entry points show to
 * the user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.Spreadsheet;
using System.Windows.Forms;
using DevExpress.Xpo.DB;
using Alvilia.Aplikace;
namespace Alvilia.Aplikace
{
    public partial class BLImporty
    {

        /// <summary>
        /// Caller owns datovyProstor and reads protokol afterwards. Every outcome appends exactly
        /// one message to protokol: missing sheet, missing KOD column, save success, or save
        /// failure with the exception text.
        /// </summary>
        public static void NactiStrediskaXLS(DatovyProstor datovyProstor, string JmenoXLSSouboru, ref string protokol)
        {
            // The workbook is loaded fully into memory, and the sheet is then chosen by its exact,
            // case-sensitive name; a file without a sheet titled "Střediska" only gets the
            // "nenalezen list" message.
            Workbook workbook = new Workbook();
            workbook.LoadDocument(JmenoXLSSouboru);
            Worksheet worksheet = workbook.Worksheets[0];
            worksheet = workbook.Worksheets.Where(x => x.Name == "Střediska").FirstOrDefault();
            if (worksheet != null)
            {
                // All existing cost centres are loaded once; lookups below search this in-memory
                // collection, and new centres are added to it so a code repeated later in the
                // sheet finds the centre created earlier instead of creating a second one.
                var polozky = new XPCollection<Stredisko>(datovyProstor, true);
                int nCisloRadkuZaHlavickou = 1;
                if (nCisloRadkuZaHlavickou < 0)
                {
                    nCisloRadkuZaHlavickou = 0;
                }
                int nCisloSloupceKOD = -1;
                int nCisloSloupceNAZEV1 = -1;
                // нацисте индексы столбцов
                for (int i = 0; i < 50; i++)
                {
                    // Only the first 50 columns of the header row are checked, and only text cells
                    // count. Titles are upper-cased before matching, so "Kod" or "kod" also map to
                    // KOD; if a title appears twice, the right-most column wins.
                    CellValue hlavicka = worksheet.Cells[0, i].Value;
                    if (hlavicka.IsText)
                    {
                        string hlavickaUpper = hlavicka.TextValue.ToUpper();
                        if (!string.IsNullOrWhiteSpace(hlavickaUpper))
                        {
                            switch (hlavickaUpper)
                            {
                                case "KOD":
                                    nCisloSloupceKOD = i;
                                    break;
                                case "NAZEV":
                                    nCisloSloupceNAZEV1 = i;
                                    break;
                                default: break;

                            }
                        }
                    }
                }


                // Without a code column no row can be matched, so the method stops before touching
                // the data; the NAZEV column is optional.
                if (nCisloSloupceKOD < 0)
                {
                    protokol += $"Nenalezen sloupec Kod";
                    return;
                }
                string Kod = "";
                string Nazev1 = "";
                // Data starts at row 1, directly under the header, and every row up to 99999 is
                // read; blank rows are skipped rather than ending the loop, so gaps in the sheet
                // are tolerated.
                for (int i = nCisloRadkuZaHlavickou, m = 100000; i < m; i++)
                {
                    Kod = "";
                    Nazev1 = "";
                    // Both fields are cleared first so a value from the previous row never carries
                    // over when this row's cell is empty.
                    Kod = dejHodnotuStringZBunky(worksheet.Cells[i, nCisloSloupceKOD].Value, true);

                    // Rows whose code cell gives an empty string are ignored entirely.
                    if (!string.IsNullOrEmpty(Kod))
                    {
                        if (nCisloSloupceNAZEV1 >= 0)
                        {
                            Nazev1 = dejHodnotuStringZBunky(worksheet.Cells[i, nCisloSloupceNAZEV1].Value, true);
                        }

                        // Stored codes are trimmed before comparison, so a centre saved as "10 "
                        // matches a sheet code "10"; the comparison is case-sensitive.
                        Stredisko stredisko = polozky.Where(x => x.Kod?.Trim() == Kod).FirstOrDefault();
                        if (stredisko == null)
                        {
                            stredisko = new Stredisko(datovyProstor);
                            polozky.Add(stredisko);
                            stredisko.Kod = Kod;
                        }
                        // The name is overwritten on every matched row, even for existing centres;
                        // when there is no NAZEV column, Nazev1 stays "" and the name becomes an
                        // empty string.
                        stredisko.Nazev = Nazev1.Trim();
                    }
                }
                // A single save commits every created and updated centre; on failure the message
                // is taken from datovyProstor.Exception.
                if (datovyProstor.Save(true))
                {
                    protokol += $"OK";
                }
                else
                {
                    protokol += $"Chyba při uložení firem{Environment.NewLine}{datovyProstor.Exception.Message}";
                }
            }
            else
            {
                protokol += $"V  dokumentu nenalezen list Střediska";
            }
        }

        /// <summary>
        /// Interactive entry point: asks the user for a file, runs the cost-centre import in its
        /// own data space and shows the resulting protocol. Cancelling the dialog leaves the file
        /// name empty, and the method returns without opening a data space.
        /// </summary>
        [GodFunction]
        public static void NactiStrediska()
        {
            string JmenoXLSSouboru = "";
            // The dialog is disposed as soon as the file name is read, before any import work
            // starts.
            using (OpenFileDialog openDialog = new OpenFileDialog())
            {
                if (openDialog.ShowDialog() == DialogResult.OK)
                {
                    JmenoXLSSouboru = openDialog.FileName;
                }
            }
            if (string.IsNullOrWhiteSpace(JmenoXLSSouboru))
            {
                return;
            }

            string protokol = "";
            // The data space lives only for this import; the message is shown while it is still
            // open, and it is disposed afterwards.
            using (DatovyProstor datovyProstor = new DatovyProstor())
            {
                BLImporty.NactiStrediskaXLS(datovyProstor, JmenoXLSSouboru, ref protokol);


                SupervisorCore.ShowDialogMessage(protokol);
            }
        }

        /// <summary>
        /// Imports product cards from the first sheet of a user-chosen workbook. Header titles map
        /// fixed columns, and any title of the form CENA_&lt;code&gt; maps a price column to a
        /// price-list period. Each row with a code and a text name upserts a Produkt, resolves its
        /// lookups (material group, unit, VAT kind, account, supplier, country, combined
        /// nomenclature, product type) and upserts one CenaProduktu per positive price. Everything
        /// is saved once at the end, and the protocol is shown in every path.
        /// </summary>
        [GodFunction]
        public static void ImportKataloguVelrerelXLS()
        {
            string JmenoXLSSouboru = "";
            using (OpenFileDialog openDialog = new OpenFileDialog())
            {
                if (openDialog.ShowDialog() == DialogResult.OK)
                {
                    JmenoXLSSouboru = openDialog.FileName;
                }
            }
            if (string.IsNullOrWhiteSpace(JmenoXLSSouboru))
            {
                return;
            }

            string protokol = "";
            using (DatovyProstor datovyProstor = new DatovyProstor())
            {
                
                // Unlike the cost-centre import, the sheet is taken by position, not by name.
                Workbook workbook = new Workbook();
                workbook.LoadDocument(JmenoXLSSouboru);
                Worksheet worksheet = workbook.Worksheets[0];
                if (worksheet != null)
                {
                    // All lookup tables are loaded once into in-memory collections, so each row
                    // resolves its references without extra queries; only the CENA_ header lookup
                    // below queries the data space directly.
                    var polozky = new XPCollection<Produkt>(datovyProstor, true);
                    var materialovaSkupina = new XPCollection<MaterialovaSkupina>(datovyProstor, true);
                    // Material group with code "7" is the fallback for rows whose MS column is
                    // missing, empty or unknown.
                    var materialovaSkupina7 = materialovaSkupina.Where(x => x.Kod ==  "7").FirstOrDefault();
                    var jednotka = new XPCollection<Jednotka>(datovyProstor, true);
                    // Unit lookup here is case-insensitive; if no unit has code "M", the first
                    // unit in the collection becomes the fallback. With no units at all the
                    // fallback is null.
                    var jednotkakusMetr = jednotka.Where(x => x.Kod.ToUpper() == "M").FirstOrDefault();
                    var ucet = new XPCollection<Ucet>(datovyProstor, true);
                    var firma = new XPCollection<Firma>(datovyProstor, true);
                    var zeme = new XPCollection<Zeme>(datovyProstor, true);
                    var kombinovanaNomenklatura = new XPCollection<KombinovanaNomenklatura>(datovyProstor, true);
                    var typProduktu = new XPCollection<TypProduktu>(datovyProstor, true);
                    // Maps a sheet column index to the price-list period whose prices that column
                    // holds; filled during the header scan and walked for every imported row.
                    Dictionary<int, CenikNaObdobi> cenikyVsloupcich = new Dictionary<int, CenikNaObdobi>();
                    var cenyProduktu = new XPCollection<CenaProduktu>(datovyProstor, true);
                    if (jednotkakusMetr == null)
                    {
                        jednotkakusMetr = jednotka.FirstOrDefault();
                    }


                    int nCisloRadkuZaHlavickou = 1;
                    if (nCisloRadkuZaHlavickou < 0)
                    {
                        nCisloRadkuZaHlavickou = 0;
                    }
                    int sloupecKod = -1;
                    int sloupecNazev = -1;
                    int sloupecMs = -1;
                    int sloupecJednotka = -1;
                    int sloupecEan = -1;
                    int sloupecTyp = -1;
                    int sloupecKombNom = -1;
                    int sloupecDphSazba = -1;
                    int sloupecTrzbovyUcet = -1;
                    int sloupecZemePuvodu = -1;
                    int sloupecVaha = -1;
                    int sloupecSpalneTeplo = -1;
                    int sloupecIcoDodavatele = -1;
                    int sloupecNazev2 = -1;
                    int sloupecKodDodavatele = -1;
                    // Header scan covers the first 250 columns of row 0; titles are upper-cased,
                    // so matching is case-insensitive and, for duplicate titles, the right-most
                    // column wins.
                    Torravio.Framework.SupervisorCore.ShowWaitWindow("Importují se karty produktů");
                    // нацисте индексы столбцов
                    for (int i = 0; i < 250; i++)
                    {
                        CellValue hlavicka = worksheet.Cells[0, i].Value;
                        if (hlavicka.IsText)
                        {
                            string hlavickaUpper = hlavicka.TextValue.ToUpper();
                            if (!string.IsNullOrWhiteSpace(hlavickaUpper))
                            {
                                // Price columns are recognised by prefix. Example: header "Cena_A1
                                // " becomes "CENA_A1 ", the part after the first five characters
                                // is trimmed to "A1", and that code is looked up.
                                if (hlavickaUpper.StartsWith("CENA_"))
                                {
                                    string cenikKod = "";
                                    // A bare "CENA_" header has no code after the prefix and is
                                    // ignored.
                                    if (hlavickaUpper.Length > 5)
                                    {
                                        cenikKod = hlavickaUpper.Substring(5).Trim();
                                        // Because the header was upper-cased, the lookup compares
                                        // the upper-cased suffix with Cenik.Kod. The first
                                        // CenikNaObdobi the query returns for that price list is
                                        // used, and a header with no match is silently skipped.
                                        var ceník = datovyProstor.Query<CenikNaObdobi>().FirstOrDefault(x => x.Cenik.Kod == cenikKod);
                                        if (ceník != null)
                                        {
                                            if (!cenikyVsloupcich.ContainsKey(i))
                                            {
                                                cenikyVsloupcich.Add(i, ceník);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    switch (hlavickaUpper)
                                    {
                                        // ZUSTATEKCENA is recognised but deliberately mapped to
                                        // nothing.
                                        case "ZUSTATEKCENA":
                                            break;
                                        case "KOD":
                                            sloupecKod = i;
                                            break;
                                        case "NAZEV":
                                            sloupecNazev = i;
                                            break;
                                        case "NAZEV2":
                                            sloupecNazev2 = i;
                                            break;
                                        case "MS":
                                            sloupecMs = i;
                                            break;
                                        // JEDNOTKA and MJ are alternative titles for the same unit
                                        // column; if both exist, the later one in the row wins.
                                        case "JEDNOTKA":
                                            sloupecJednotka = i;
                                            break;
                                        case "MJ":
                                            sloupecJednotka = i;
                                            break;
                                        case "EAN":
                                            sloupecEan = i;
                                            break;
                                        case "TYP":
                                            sloupecTyp = i;
                                            break;
                                        case "KN":
                                            sloupecKombNom = i;
                                            break;
                                        case "SAZBADPH":
                                            sloupecDphSazba = i;
                                            break;
                                        case "TRZBOVYUCET":
                                            sloupecTrzbovyUcet = i;
                                            break;
                                        case "ZEMEPUVODU":
                                            sloupecZemePuvodu = i;
                                            break;
                                        case "VAHAKG":
                                            sloupecVaha = i;
                                            break;
                                        case "SPALNETEPLO":
                                            sloupecSpalneTeplo = i;
                                            break;

                                        case "ICODODAVATELE":
                                            sloupecIcoDodavatele = i;
                                            break;
                                        case "KODDODAVATELE":
                                            sloupecKodDodavatele = i;
                                            break;
                                        default: break;

                                    }
                                }
                            }
                        }
                    }


                    // Without a code column nothing is imported or saved, but the protocol is
                    // still shown at the end.
                    if (sloupecKod < 0)
                    {
                        protokol += $"Nenalezen sloupec s kódem položky";
                    }
                    else
                    {
                        string polozka = "";
                        string nazev = "";
                        string nazev2 = "";
                        string kodMS = "";
                        string kodMJ = "";
                        string lcDphSazba = "";
                        double sazbaDPHCislo = 0;
                        string lcEan = "";
                        string lcTrzbovyUcet = "";
                        string lcZemePuvodu = "";
                        double lcVahaKg = 0;
                        double lcSpalneTeplo = 0;
                        string lcIcoDodavatele = "";
                        string lcKodDodavatele = "";
                        string lcKodKN = "";
                        string lcKodTyp = "";
                        // lc je to lokalni kod visual fox
                        for (int i = nCisloRadkuZaHlavickou, m = 10000; i < m; i++)
                        {
                            // All per-row values are reset here so that lookups and numbers from
                            // the previous row never leak into a row with empty cells.
                            polozka = "";
                            nazev = "";
                            nazev2 = "";
                            kodMS = "";
                            kodMJ = "";
                            lcDphSazba = "";
                            sazbaDPHCislo = 0;
                            lcEan = "";
                            lcTrzbovyUcet = "";
                            lcZemePuvodu = "";
                            lcVahaKg = 0;
                            lcSpalneTeplo = 0;
                            lcIcoDodavatele = "";
                            lcKodDodavatele = "";
                            lcKodKN = "";
                            lcKodTyp = "";
                            MaterialovaSkupina lcMaterialovaSkupina = null;
                            Jednotka lcJednotka = null;
                            DruhSazbyDPHEnum lcDruhSazbyDPH = DruhSazbyDPHEnum.Základní_sazba;
                            Ucet lcTrzbovyUcetObj = null;
                            Firma lcDodavatel = null;
                            Zeme lcZeme = null;
                            KombinovanaNomenklatura lcKN = null;
                            TypProduktu lcTypProduktu = null;
                            // Rows are read from row 1 up to row 9999; blank rows are skipped, not
                            // treated as the end of data.
                            var cell = worksheet.Cells[i, sloupecKod].Value;
                            polozka = dejHodnotuStringZBunky(worksheet.Cells[i, sloupecKod].Value, true);
                            polozka = polozka.Trim();

                            if (sloupecNazev >= 0)
                            {
                                cell = worksheet.Cells[i, sloupecNazev].Value;
                                if (cell.IsText)
                                {
                                    nazev = cell.TextValue;
                                }
                            }




                            // A row is imported only when it has a non-empty code and a name held
                            // as text; a numeric or blank name cell skips the whole row.
                            if (!string.IsNullOrEmpty(polozka) && !string.IsNullOrWhiteSpace(nazev))
                            {
                                // MS may be text or a number. A numeric 7 becomes "7" via
                                // ToString, so numeric group codes still match text codes.
                                if (sloupecMs >= 0)
                                {
                                    cell = worksheet.Cells[i, sloupecMs].Value;
                                    if (cell.IsText)
                                    {
                                        kodMS = cell.TextValue;
                                    }
                                    else if (cell.IsNumeric)
                                    {
                                        kodMS = cell.NumericValue.ToString();
                                    }
                                    if (!string.IsNullOrWhiteSpace(kodMS))
                                    {
                                        lcMaterialovaSkupina = materialovaSkupina.Where(x => x.Kod == kodMS).FirstOrDefault();
                                    }
                                }
                                // The fallback applies both when the column is absent and when the
                                // code is not found, so every product gets group "7" if that group
                                // exists.
                                if (lcMaterialovaSkupina == null)
                                {
                                    lcMaterialovaSkupina = materialovaSkupina7;
                                }


                                // The unit is read only from text cells and matched
                                // case-sensitively, unlike the case-insensitive "M" fallback
                                // lookup above.
                                if (sloupecJednotka >= 0)
                                {
                                    cell = worksheet.Cells[i, sloupecJednotka].Value;
                                    if (cell.IsText)
                                    {
                                        kodMJ = cell.TextValue;
                                    }
                                    if (!string.IsNullOrWhiteSpace(kodMJ))
                                    {
                                        lcJednotka = jednotka.Where(x => x.Kod == kodMJ).FirstOrDefault();
                                    }
                                }
                                if (lcJednotka == null)
                                {
                                    lcJednotka = jednotkakusMetr;
                                }

                                // VAT kind starts as the standard rate and is changed only by a
                                // recognised cell value.
                                if (sloupecDphSazba >= 0)
                                {
                                    cell = worksheet.Cells[i, sloupecDphSazba].Value;
                                    if (cell.IsText)
                                    {
                                        lcDphSazba = cell.TextValue;
                                        // Text codes are case-sensitive single letters; any other
                                        // text, including lower-case "s", keeps the standard rate.
                                        switch (lcDphSazba)
                                        {
                                            case "S":
                                                lcDruhSazbyDPH = DruhSazbyDPHEnum.Snížená_sazba;
                                                break;
                                            case "D":
                                                lcDruhSazbyDPH = DruhSazbyDPHEnum.Druhá_snížená_Sazba;
                                                break;
                                            case "O":
                                                lcDruhSazbyDPH = DruhSazbyDPHEnum.Osvobozeno;
                                                break;
                                            case "B":
                                                lcDruhSazbyDPH = DruhSazbyDPHEnum.Není_předmětem_DPH;
                                                break;
                                            default: break;
                                        }
                                    }
                                    else if (cell.IsNumeric)
                                    {
                                        sazbaDPHCislo = cell.NumericValue;
                                        // Numeric rates are bucketed by percentage. 0 means not
                                        // subject to VAT, above 0 up to 10 the second reduced
                                        // rate, above 10 up to 15 the reduced rate. For example 10
                                        // → second reduced, 12 → reduced, 21 or a negative value →
                                        // standard.
                                        if (sazbaDPHCislo == 0)
                                        {
                                            lcDruhSazbyDPH = DruhSazbyDPHEnum.Není_předmětem_DPH;
                                        }
                                        else if (sazbaDPHCislo > 0 && sazbaDPHCislo <= 10)
                                        {
                                            lcDruhSazbyDPH = DruhSazbyDPHEnum.Druhá_snížená_Sazba;
                                        }
                                        else if (sazbaDPHCislo > 10 && sazbaDPHCislo <= 15)
                                        {
                                            lcDruhSazbyDPH = DruhSazbyDPHEnum.Snížená_sazba;
                                        }

                                    }
                                }


                                // The revenue account code may be numeric; it is converted to text
                                // and matched exactly against Ucet.Kod. An unknown code leaves the
                                // product's current account untouched further down.
                                if (sloupecTrzbovyUcet >= 0)
                                {
                                    cell = worksheet.Cells[i, sloupecTrzbovyUcet].Value;
                                    if (cell.IsText)
                                    {
                                        lcTrzbovyUcet = cell.TextValue;
                                    }
                                    else if (cell.IsNumeric)
                                    {
                                        lcTrzbovyUcet = cell.NumericValue.ToString();
                                    }
                                    if (!string.IsNullOrWhiteSpace(lcTrzbovyUcet))
                                    {
                                        lcTrzbovyUcetObj = ucet.Where(x => x.Kod == lcTrzbovyUcet).FirstOrDefault();
                                    }
                                }


                                if (sloupecNazev2 >= 0)
                                {
                                    cell = worksheet.Cells[i, sloupecNazev2].Value;
                                    if (cell.IsText)
                                    {
                                        nazev2 = cell.TextValue;
                                    }
                                }
                                if (sloupecEan >= 0)
                                {
                                    cell = worksheet.Cells[i, sloupecEan].Value;
                                    if (cell.IsText)
                                    {
                                        lcEan = cell.TextValue;
                                    }
                                    else if (cell.IsNumeric)
                                    {
                                        // Format "0" writes a numeric EAN as a whole number with
                                        // no decimal part or group separators.
                                        lcEan = cell.NumericValue.ToString("0");
                                    }
                                }
                                // Unknown product types are created on the fly with just their
                                // code, and added to the collection so later rows with the same
                                // code reuse them.
                                if (sloupecTyp >= 0)
                                {
                                    lcKodTyp = dejHodnotuStringZBunky(worksheet.Cells[i, sloupecTyp].Value, true);
                                    if (!string.IsNullOrWhiteSpace(lcKodTyp))
                                    {
                                        lcTypProduktu = typProduktu.Where(x => x.Kod == lcKodTyp).FirstOrDefault();
                                        if (lcTypProduktu == null)
                                        {
                                            lcTypProduktu = new TypProduktu(datovyProstor);
                                            lcTypProduktu.Kod = lcKodTyp;
                                            typProduktu.Add(lcTypProduktu);
                                        }
                                    }
                                }

                                // Combined nomenclature is only looked up, never created; an
                                // unknown code leaves the product's current value unchanged.
                                if (sloupecKombNom >= 0)
                                {
                                    lcKodKN = dejHodnotuStringZBunky(worksheet.Cells[i, sloupecKombNom].Value, true);
                                    if (!string.IsNullOrWhiteSpace(lcKodKN))
                                    {
                                        lcKN = kombinovanaNomenklatura.Where(x => x.Kod == lcKodKN).FirstOrDefault();
                                    }
                                }

                                // Weight and calorific value are taken only from numeric cells;
                                // text in these columns counts as 0.
                                if (sloupecVaha >= 0)
                                {
                                    cell = worksheet.Cells[i, sloupecVaha].Value;
                                    if (cell.IsNumeric)
                                    {
                                        lcVahaKg = cell.NumericValue;
                                    }
                                }

                                if (sloupecSpalneTeplo >= 0)
                                {
                                    cell = worksheet.Cells[i, sloupecSpalneTeplo].Value;
                                    if (cell.IsNumeric)
                                    {
                                        lcSpalneTeplo = cell.NumericValue;
                                    }
                                }


                                // Supplier is matched by exact IČO text; a numeric IČO cell is not
                                // read.
                                if (sloupecIcoDodavatele >= 0)
                                {
                                    cell = worksheet.Cells[i, sloupecIcoDodavatele].Value;
                                    if (cell.IsText)
                                    {
                                        lcIcoDodavatele = cell.TextValue;
                                    }

                                    if (!string.IsNullOrWhiteSpace(lcIcoDodavatele))
                                    {
                                        lcDodavatel = firma.Where(x => x.Ico == lcIcoDodavatele).FirstOrDefault();
                                    }
                                }

                                if (sloupecKodDodavatele >= 0)
                                {
                                    cell = worksheet.Cells[i, sloupecKodDodavatele].Value;
                                    if (cell.IsText)
                                    {
                                        lcKodDodavatele = cell.TextValue;
                                    }
                                }

                                if (sloupecZemePuvodu >= 0)
                                {
                                    cell = worksheet.Cells[i, sloupecZemePuvodu].Value;
                                    if (cell.IsText)
                                    {
                                        lcZemePuvodu = cell.TextValue;
                                    }
                                    if (!string.IsNullOrWhiteSpace(lcZemePuvodu))
                                    {
                                        lcZeme = zeme.Where(x => x.Kod == lcZemePuvodu).FirstOrDefault();
                                    }
                                }


                                // Product codes are compared trimmed and case-insensitively, so
                                // "AB-1" in the sheet updates an existing "ab-1 " product.
                                var produkt = polozky.Where(x => x.Kod.ToLower().Trim() == polozka.ToLower().Trim()).FirstOrDefault();
                                // Names are written only for new products; existing products keep
                                // their Nazev and Nazev2. The fields below are overwritten on
                                // every row.
                                if (produkt == null)
                                {
                                    produkt = new Produkt(datovyProstor);
                                    produkt.Kod = polozka;
                                    polozky.Add(produkt);
                                    produkt.Nazev = nazev;
                                    produkt.Nazev2 = nazev2;
                                }
                                // Material group, unit, VAT kind, EAN, type, supplier code and
                                // country are always assigned, so an empty or unknown cell clears
                                // or resets them on existing products.
                                produkt.MS = lcMaterialovaSkupina;
                                produkt.Jednotka = lcJednotka;
                                produkt.DruhSazbyDPH = lcDruhSazbyDPH;
                                produkt.EAN = lcEan;
                                produkt.Typ = lcTypProduktu;
                                // An explicit positive weight wins. Otherwise it is derived from
                                // the unit: G → 0.001, KG → 1, T → 1000 (e.g. unit "kg" with no
                                // weight gives 1). Any other unit leaves VahaKg unchanged.
                                if (lcVahaKg > 0)
                                {
                                    produkt.VahaKg = lcVahaKg;
                                }
                                else if (lcJednotka != null)
                                {
                                    if (lcJednotka.Kod?.ToUpper() == "G")
                                    {
                                        lcVahaKg = 0.001;
                                    }
                                    else if (lcJednotka.Kod?.ToUpper() == "KG")
                                    {
                                        lcVahaKg = 1;
                                    }
                                    else if (lcJednotka.Kod?.ToUpper() == "T")
                                    {
                                        lcVahaKg = 1000;
                                    }
                                    if (lcVahaKg > 0)
                                    {
                                        produkt.VahaKg = lcVahaKg;
                                    }
                                }
                                // A positive calorific value also sets the excise-tax kind to gas;
                                // zero or missing values leave both fields as they are.
                                if (lcSpalneTeplo > 0)
                                {
                                    produkt.SpalneTeplo = lcSpalneTeplo;
                                    produkt.DruhSpotrebniDane = SpotrebniDanEnum.Plyn;
                                }

                                // Account, supplier and nomenclature are assigned only when found,
                                // so unknown codes never clear existing values.
                                if (lcTrzbovyUcetObj != null)
                                {
                                    produkt.UcetTrzby = lcTrzbovyUcetObj;
                                }
                                if (lcDodavatel != null)
                                {
                                    produkt.Dodavatel = lcDodavatel;
                                }
                                produkt.KodDodavatele = lcKodDodavatele;
                                produkt.ZemePuvodu = lcZeme;
                                if (lcKN != null)
                                {
                                    produkt.KombinovanaNomenklatura = lcKN;
                                }
                                // начинаем ценики
                                foreach (var prvek in cenikyVsloupcich)
                                {
                                    // Each mapped price column is read for this row; only positive
                                    // numeric cells change prices, so empty, zero or text cells
                                    // keep any existing price.
                                    int sloupceCeniku = prvek.Key;
                                    decimal lcCena = 0;
                                    cell = worksheet.Cells[i, sloupceCeniku].Value;
                                    if (cell.IsNumeric)
                                    {
                                        lcCena = Convert.ToDecimal(cell.NumericValue);
                                        if (lcCena > 0)
                                        {
                                            // Prices are matched by product and period Oid in the
                                            // in-memory collection; new prices are added to it, so
                                            // a product repeated later in the sheet updates the
                                            // same price record.
                                            var cenaProduktu = cenyProduktu.Where(x => x.Produkt == produkt && x.CenikNaObdobi.Oid == prvek.Value.Oid).FirstOrDefault();
                                            if (cenaProduktu == null)
                                            {
                                                cenaProduktu = new CenaProduktu(datovyProstor);
                                                cenaProduktu.CenikNaObdobi = prvek.Value;
                                                cenaProduktu.Produkt = produkt;
                                                cenyProduktu.Add(cenaProduktu);
                                            }
                                            cenaProduktu.Cena = lcCena;
                                        }
                                    }
                                }

                            }
                        }
                        // One save commits all products, created types and prices together; on
                        // failure the data-space exception message is appended.
                        if (datovyProstor.Save(true))
                        {
                            protokol += $"OK{Environment.NewLine}";
                        }
                        else
                        {
                            protokol += $"Chyba při uložení dat{Environment.NewLine}{datovyProstor.Exception.Message}";
                        }
                    }
                }
                else
                {
                    // Reached only when no first worksheet is available.
                    protokol += $"Chyba při otevření souboru";
                }


                // The protocol is shown in every path, including a missing code column, while the
                // data space is still open.
                SupervisorCore.ShowDialogMessage(protokol);
            }
        }

    }
}
