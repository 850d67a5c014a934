/*
 * Maintenance routines on the stock business class. Two protocol writers fill one spreadsheet row
 * per stock movement, and they must run in order: the first writes the opening balance, the
 * movement and the closing balance; the second later reads columns 3, 5 and 8 back, writes the
 * recalculated cost price into column 11 and recomputes the closing balance. Other routines fill
 * missing locations on rows of one inventory document, download URL-hosted file versions to disk
 * in repeated batches and switch them to local storage, and import product image URLs from an xlsx
 * sheet into product photo galleries. Private holder classes carry stock and bill-of-material
 * quantities.
 */
using Torravio.Framework;
using DevExpress.Spreadsheet;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Alvilia.Aplikace
{
    public partial class BLSklady
    {
        private class NapocetSkladoveKarty
        {
            public double ZustatekMnozstvi { get; set; }

            public double ObjednaneMnozstvi { get; set; }

            public double RezervaceMnozstvi { get; set; }

            public double AvizoMnozstvi { get; set; }

            public double NaCeste { get; set; }
        }

        private class ZasobaDTO
        {
            public int Produkt { get; set; }

            public double Zustatek { get; set; }

            /// <summary>
            /// Derived on every read rather than stored, for example Zustatek 10 and Korekce 3 give
            /// 7.
            /// </summary>
            public double Mnozstvi => Zustatek - Korekce;

            public double Korekce { get; set; }

            public double Dostupnost { get; set; }

        }

        private class KusovnikPolozkaDTO
        {
            public int KomponentaProduktOid { get; set; }

            public int KusovnikOid { get; set; }

            public double PotrebneMnozstvi { get; set; }

            public int VnorenyKusovnikOid { get; set; }

        }
        /// <summary>
        /// Writes a full protocol row in this order: the balance before the movement (quantity,
        /// unit price, value) in columns 3–5, the movement in columns 6–10, and the balance after
        /// it in columns 12–14. The after balance multiplies the movement by the integer value of
        /// Strana. For example, 10 units worth 1000 plus a receipt of 5 worth 500 gives 15 and 1500
        /// with a unit price of 100, when Strana converts to 1 for a receipt.
        /// </summary>
        private static void doplnprotokol(Worksheet ws, int radekXLS, PohybProduktu pohyb, bool uzavrenoProPrepocet, double zustMn, decimal zustKc)
        {            
            // Doplnìní údajù do protokolu o vzniku pohybù
            ws[radekXLS, 0].SetValue(pohyb.Doklad.ThisString);
            ws[radekXLS, 1].SetValue(pohyb.Doklad.Datum);
            ws[radekXLS, 2].SetValue(pohyb.DP?.Kod);
            ws[radekXLS, 3].SetValue(zustMn);
            // A zero quantity writes 0 instead of dividing by zero. Otherwise 4 units worth 10
            // give 2.5, rounded to four places.
            ws[radekXLS, 4].SetValue(zustMn == 0 ? 0 : AXMath.Round(zustKc / Convert.ToDecimal(zustMn),4));
            ws[radekXLS, 5].SetValue(zustKc);

            ws[radekXLS, 6].SetValue(pohyb.Strana == DruhPrijemVydejEnum.Příjem ? "+" : "-");
            ws[radekXLS, 7].SetValue(pohyb.Mnozstvi);
            ws[radekXLS, 7].NumberFormat = "##.000";
            ws[radekXLS, 8].SetValue(pohyb.CenaNaklad);
            ws[radekXLS, 8].NumberFormat = "##.000";
            ws[radekXLS, 9].SetValue(pohyb.CastkaNaklad);
            ws[radekXLS, 9].NumberFormat = "##.00";
            // Column 11 stays empty here; the second overload fills it with the recalculated cost
            // price.
            ws[radekXLS, 10].SetValue(uzavrenoProPrepocet ? "A" : "N");           
            double novyZustatek = zustMn + pohyb.Mnozstvi * (int)pohyb.Strana;
            decimal novyZustatekKc = zustKc + pohyb.CastkaNaklad * (int)pohyb.Strana;
            ws[radekXLS,12].SetValue(novyZustatek);
            // A negative closing quantity is only highlighted in red, not rejected.
            if (novyZustatek < 0) ws[radekXLS,12].Font.Color = System.Drawing.Color.Red;
            ws[radekXLS,13].SetValue(novyZustatek == 0 ? 0 : AXMath.Round(novyZustatekKc / Convert.ToDecimal(novyZustatek),4));
            ws[radekXLS,14].SetValue(novyZustatekKc);
            // Columns 15 and 16 are written only when they apply, so rows without a fixed price or
            // series leave them blank.
            if (pohyb.PevnaCenaNaklad) ws[radekXLS, 15].SetValue("A"); // Pevna cena
            if (pohyb.Serie != null) ws[radekXLS, 16].SetValue(pohyb.Serie.Cislo); // Serie                    
        }

        /// <summary>
        /// Updates a row already written by the other overload. It marks the sign cell blue when
        /// the movement's current cost price differs, at four decimals, from the one recorded in
        /// column 8. It then stores the new price and rebuilds the closing balance from the opening
        /// balance in columns 3 and 5. Non-numeric cells count as 0.
        /// </summary>
        private static void doplnprotokol(Worksheet ws, int radekXLS, PohybProduktu pohyb)
        {            
            decimal rdstkc = Convert.ToDecimal(ws[radekXLS, 8].Value.IsNumeric ? ws[radekXLS, 8].Value.NumericValue : 0);
            if (AXMath.Round(pohyb.CenaNaklad, 4) != AXMath.Round(rdstkc, 4))
            {
                ws[radekXLS, 6].Font.Color = System.Drawing.Color.Blue;                    
            }
            
            ws[radekXLS, 11].SetValue(pohyb.CenaNaklad);
            ws[radekXLS, 11].NumberFormat = "##.000";

            // For example, column 3 holding 10 and an issue of 4 with Strana converting to -1
            // gives 6.
            double rdstmn = Convert.ToDouble(ws[radekXLS, 3].Value.IsNumeric ? ws[radekXLS, 3].Value.NumericValue : 0) + (pohyb.Mnozstvi * (int)pohyb.Strana);
            decimal rdstkc_n = Convert.ToDecimal(ws[radekXLS, 5].Value.IsNumeric ? ws[radekXLS, 5].Value.NumericValue : 0) + (pohyb.CastkaNaklad * (int)pohyb.Strana);
            ws[radekXLS, 12].SetValue(rdstmn);
            if (rdstmn < 0) ws[radekXLS, 12].Font.Color = System.Drawing.Color.Red;
            // Same zero-quantity guard as the first overload, so an emptied stock shows a unit
            // price of 0.
            ws[radekXLS, 13].SetValue(rdstmn == 0 ? 0 : AXMath.Round(rdstkc_n / Convert.ToDecimal(rdstmn),4));
            ws[radekXLS, 14].SetValue(rdstkc_n);
        }

        /// <summary>
        /// Lookup tables keyed by integer ids. Each property starts as null! and must be assigned
        /// before any lookup.
        /// </summary>
        private class KusovnikVypocetContext
        {
            public Dictionary<int, ZasobaDTO> Zasoba { get; set; } = null!;

            public Dictionary<int, int> ProduktPodleKusovniku { get; set; } = null!;

            public Dictionary<int, KusovnikPolozkaDTO[]> PolozkyPodleKusovniku { get; set; } = null!;

            public Dictionary<int, string> KodyProduktu { get; set; } = null!;
        }

        /// <summary>
        /// Assigns a location to every row of a fixed inventory document that has none, using stock
        /// movements dated on or before a fixed cut-off day. Each row is saved on its own as soon
        /// as its location is set.
        /// </summary>
        [GodFunction]
        public static void DoplnSerieInventuraFilip()
        {
            var cisloDokladu = 250008;
            var keDni = new DateTime(2025, 1, 4);

            using var session = SupervisorCore.GetSession();
            var radkyInventury = session.Query<RadekInventuryZasob>()
                .Where(x => x.Inventura.Cislo == cisloDokladu && x.Lokace == null)
                .ToList();

            // Update RadekInventuryZasob s Lokace null - najdi lokace podle deterministického algoritmu
            foreach (var radek in radkyInventury)
            {
                // Groups the product's movements in that warehouse by location and nets them, with
                // receipts positive and other movements negative. The location of the first group
                // the query returns is used.
                var nejvetsiLokace = session.Query<PohybProduktu>()
                    .Where(x => x.Sklad == radek.Sklad && x.Produkt == radek.Produkt && x.Doklad != null && x.Doklad.Datum.Date <= keDni)
                    .GroupBy(x => new { x.Lokace})
                    .Select(g => new
                    {
                        g.Key.Lokace,
                        Mnozstvi = g.Sum(x => ((int)x.Strana) == (int)DruhPrijemVydejEnum.Příjem ? x.Mnozstvi : -x.Mnozstvi)
                    })
                    .FirstOrDefault();

                // Rows with no dated movements fall back to the manufacturer's default location.
                // Without one they stay without a location.
                if (nejvetsiLokace != null)
                {
                    radek.Lokace = nejvetsiLokace.Lokace;
                    radek.Save();
                }
                else
                {
                    var vyrobce = radek.Produkt.Vyrobce;
                    if (vyrobce?.VychoziLokace != null)
                    {
                        radek.Lokace = vyrobce.VychoziLokace;
                        radek.Save();
                    }
                }
            }
        }

        /// <summary>
        /// Runs the batch download with 100 records per pass into a fixed local directory.
        /// </summary>
        [GodFunction]
        public static Task StahniExterniObrazky()
        {
            return StahniExterniObrazky(100, @"C:\zrus\Obrazky");
        }

        /// <summary>
        /// Takes up to top file versions whose file is stored by URL and downloads each into a
        /// subfolder named by its GUID. For each download it writes the file, then in one
        /// transaction clears the URL, records the local path and the user's MAC address, switches
        /// storage to the user's disk and makes a thumbnail for images. A failure on one record is
        /// rolled back and logged, and the loop moves on.
        /// </summary>
        private static async Task StahniExterniObrazky(int top, string directoryNameVia)
        {
            using var session = SupervisorCore.GetSession();

            try
            {
                if (!System.IO.Directory.Exists(directoryNameVia))
                {
                    System.IO.Directory.CreateDirectory(directoryNameVia);
                }

                var query = session.Query<VerzeSouboru>()
                    .Where(x => x.Url != null && x.Soubor.Umisteni == Soubor.UmisteniSouboruEnum.URL)
                    .Take(top)
                    .ToArray();

                using var httpClient = new System.Net.Http.HttpClient();
                httpClient.Timeout = TimeSpan.FromMinutes(5);
                int stazeno = 0;

                foreach (var soubor in query)
                {
                    try
                    {
                        var guidPath = System.IO.Path.Combine(directoryNameVia, soubor.GUID.GUID.ToString());
                        if (!System.IO.Directory.Exists(guidPath))
                        {
                            System.IO.Directory.CreateDirectory(guidPath);
                        }

                        // Pauses 100 ms before every record, including those skipped below.
                        await Task.Delay(100);

                        // A folder that already has files counts as downloaded. The record is left
                        // unchanged and no request is sent.
                        if (System.IO.Directory.GetFiles(guidPath).Any())
                        {
                            continue;
                        }

                        var response = await httpClient.GetAsync(soubor.Url);
                        // A non-success status throws into the per-record catch, so the record
                        // keeps its URL.
                        response.EnsureSuccessStatusCode();

                        // Use original URL filename instead of GUID-generated filename
                        string? fileName = null;
                        // A quoted server-supplied name is unquoted and reduced to its last path
                        // segment. The names "." and ".." are rejected below.
                        if (response.Content.Headers.ContentDisposition?.FileName != null)
                        {
                            fileName = System.IO.Path.GetFileName(response.Content.Headers.ContentDisposition.FileName.Trim('"'));
                        }
                        if (string.IsNullOrWhiteSpace(fileName) || fileName == "." || fileName == "..")
                        {
                            // Extract filename from URL
                            var uri = new Uri(soubor.Url);
                            fileName = System.IO.Path.GetFileName(uri.LocalPath);

                            // If still empty, derive extension from Content-Type
                            if (string.IsNullOrWhiteSpace(fileName))
                            {
                                // For example, a URL ending in "/" answered with image/png is
                                // saved as "file.png". Unknown types get ".dat".
                                string extension = response.Content.Headers.ContentType?.MediaType switch
                                {
                                    "image/jpeg" => ".jpg",
                                    "image/png" => ".png",
                                    "image/gif" => ".gif",
                                    "application/pdf" => ".pdf",
                                    _ => ".dat"
                                };
                                fileName = "file" + extension;
                            }
                        }

                        var byteArray = await response.Content.ReadAsByteArrayAsync();
                        var filePath = System.IO.Path.Combine(guidPath, fileName);
                        // The trailing separator makes the prefix check exact, so a path in a
                        // sibling folder such as "abc2" cannot pass as inside "abc".
                        var cilovaSlozka = System.IO.Path.GetFullPath(guidPath).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
                        if (!System.IO.Path.GetFullPath(filePath).StartsWith(cilovaSlozka, StringComparison.OrdinalIgnoreCase))
                        {
                            throw new System.IO.InvalidDataException("Název souboru míří mimo cílovou složku.");
                        }
                        await System.IO.File.WriteAllBytesAsync(filePath, byteArray);

                        // The database changes start only after the file is written, so a failed
                        // write leaves no transaction to roll back.
                        session.BeginTransaction();
                        soubor.Url = null;
                        soubor.LokalniNahravanySoubor = filePath;
                        soubor.MacUzivateleNahravani = SupervisorCore.UserMacAdress;
                        soubor.Soubor.Umisteni = Soubor.UmisteniSouboruEnum.DiskuUzivatele;
                        soubor.Soubor.Save();

                        // Generate thumbnail if this is an image
                        if (DokumentyHelper.PriponyObrazku.Contains(soubor.Soubor.Pripona))
                        {
                            soubor.Soubor.Nahled = DokumentyHelper.DejNahled(byteArray);
                        }

                        soubor.Save();
                        session.CommitTransaction();
                        stazeno++;
                    }
                    catch (Exception ex)
                    {
                        // A file written before the failure stays on disk, so later passes skip
                        // this record's folder.
                        if (session.InTransaction) session.RollbackTransaction();
                        SupervisorCore.LogException(ex);
                    }
                }

                // A full batch suggests more rows may remain, so the method calls itself again.
                // Each pass depends on the completed records having left the query. Records that
                // are skipped or keep failing stay external, so a full batch in which none was
                // completed ends the run.
                if (query.Length == top && stazeno > 0)
                {
                    await StahniExterniObrazky(top, directoryNameVia);
                }
            }
            catch (Exception ex)
            {
                // Errors outside the per-record loop, such as directory creation or the query
                // itself, end the whole run after being logged.
                SupervisorCore.LogException(ex);
            }
        }

        /// <summary>
        /// Import obrázkù a položklek ze souboru xlsx který z nejakeho duvodu nejsou v exportu a importu ì.
        /// Soubor nejdrive export a naformatovat sloupec code a image do textu, a timto nahradit linky prazdnym retezcem
        /// </summary>
        [GodFunction]
        public static async Task ImportObrazkuBrinelia()
        {
            // Reads the first sheet, locates the code and image columns from the header row, and
            // collects the data rows. For every product with a matching code, each image URL is
            // then reused from the product's gallery or uploaded into it and set as the product
            // picture. All changes are saved once at the end.
            string cestaSouboru = @"C:\brinelia\products.76.xlsx";
            var workbook = new Workbook();
            workbook.LoadDocument(cestaSouboru);
            Worksheet worksheet = workbook.Worksheets[0];

            CellRange dataRange = worksheet.GetUsedRange();
            // Both values are zero-based indexes, which is why the loops below use <=.
            int pocetRadku = dataRange.BottomRowIndex;
            int pocetSloupcu = dataRange.RightColumnIndex;

            int sloupecCode = -1;

            // Arrays to store indices for 15 image columns
            int[] sloupceImage = new int[15];

            for (int i = 0; i < sloupceImage.Length; i++)
            {
                sloupceImage[i] = -1;
            }

            for (int j = 0; j <= pocetSloupcu; j++)
            {
                string hodnota = worksheet.Cells[0, j].Value.TextValue?.Trim();
                if (string.IsNullOrEmpty(hodnota)) continue;

                if (string.Equals(hodnota, "code", StringComparison.OrdinalIgnoreCase))
                {
                    sloupecCode = j;
                }
                else if (hodnota.StartsWith("image", StringComparison.OrdinalIgnoreCase))
                {
                    // "image" maps to slot 0 and "image2" to "image15" map to slots 1 to 14, so
                    // "Image3" fills slot 2. "image1", "image16" and non-numeric suffixes are
                    // ignored.
                    if (int.TryParse(hodnota.Substring("image".Length), out int imageNumber))
                    {
                        if (imageNumber >= 2 && imageNumber <= 15)
                        {
                            sloupceImage[imageNumber - 1] = j;
                        }
                    }
                    else if (hodnota.Substring("image".Length) =="")
                    {
                        sloupceImage[0] = j;
                    }
                }
            }

            // Fails before any database work when the header has no code column.
            if (sloupecCode == -1)
            {
                throw new System.IO.InvalidDataException("V souboru nebyl nalezen sloupec 'kod' v prvním řádku.");
            }

            // Store rows as structured temporary lists
            var rows = new List<ExcelRowData>();
            for (int i = 1; i <= pocetRadku; i++)
            {
                CellValue kodValue = worksheet.Cells[i, sloupecCode].Value;
                // Rows with an empty code are dropped. Image slots whose column was not found stay
                // null.
                if (kodValue.IsEmpty) continue;

                var rowData = new ExcelRowData
                {
                    Kod = kodValue.TextValue
                };

                for (int j = 0; j < sloupceImage.Length; j++)
                {
                    int index = sloupceImage[j];
                    if (index >= 0)
                    {
                        CellValue imageValue = worksheet.Cells[i, index].Value;
                        rowData.Images[j] = imageValue.IsEmpty ? null : imageValue.TextValue;
                    }
                }

                rows.Add(rowData);
            }

            using var prostor = new DatovyProstor();
            foreach (var row in rows)
            {
                // Only the first product with exactly this code is used. Codes with no product are
                // skipped silently.
                var produkt = prostor.Query<Produkt>().FirstOrDefault(x => x.Kod == row.Kod);
                if (produkt != null)
                {
                    foreach (var imageurl in row.Images)
                    {
                        if (imageurl != null)
                        {
                            var slozka = produkt.DejFotogalerii();
                            if (slozka != null)
                            {
                                // An existing gallery file is matched by the URL of its current
                                // version. Otherwise the URL is uploaded as a new file into the
                                // gallery.
                                var soubor = slozka.Soubory.FirstOrDefault(x => x.Soubor.UrlAktualniVerze == imageurl)?.Soubor;
                                if (soubor == null)
                                {
                                    soubor = await DokumentyHelperCore.Implementace.NahrejSouborDoSlozky(imageurl, slozka);
                                }
                                else if (soubor.UrlAktualniVerze != imageurl)
                                {
                                    await DokumentyHelperCore.Implementace.PrehrejSoubor(soubor, imageurl);
                                }
                                // Every processed image overwrites the product picture, so the
                                // last filled slot wins; with image and image3 filled, the picture
                                // is image3's file.
                                produkt.GUID.Obrazek = soubor;
                            }
                        }
                    }
                }
            }

            // A failed save is logged and not rethrown, so callers see the import as completed.
            if (!prostor.Save(true))
            {
                SupervisorCore.LogException(prostor.Exception);
            }
        }

        /// <summary>
        /// One sheet row. Images has 15 slots, one per slot of the header column index array.
        /// </summary>
        private class ExcelRowData
        {
            public string Kod { get; set; }
            public string[] Images { get; set; } = new string[15];
        }
    }

}
