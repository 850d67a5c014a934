/*
 * Updates product data from the first worksheet of a spreadsheet the user picks, loaded with
 * DevExpress Workbook, and saves it through one DatovyProstor per run. Each import asks for a
 * file, checks a header cell where it has one, asks the user to confirm, walks the rows from a
 * fixed start up to the used-range row count, changes loaded entities, then calls Save once and
 * reports the result in a dialog. Three imports find products by code through
 * UniqueCaseInsensitiveIndex and set supplier data, product type or default location. ImportKodu
 * creates or updates the links between products and e-shops. The dejHodnotu…ZBunky helpers turn a
 * cell value into a string, number, flag or date with fixed fallbacks; the imports read cells
 * through the string and boolean ones.
 */
using DevExpress.Spreadsheet;
using Torravio.Framework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{

    /// <summary>
    /// Holds no state: each import keeps its data space, workbook, dictionaries and index in
    /// locals, so runs share nothing, and the changes of a run are persisted by the single cnn.Save
    /// call at its end.
    /// </summary>
    public static class BLImportProduktu
    {

        [GodFunction]
        public static void Import_kod_dodavatele()
        {
            // Decides from the value whether it may overwrite a field: a double only when
            // non-zero, a string only when not blank, anything else when not null. For example 0.0
            // gives false, " " gives false and "A1" gives true.
            bool prepisovatHodnotuSloupce(string sloupec, object value)
            {
                if (value is double d)
                {
                    return d != 0;
                }
                if (value is string stringValue)
                {
                    return !string.IsNullOrWhiteSpace(stringValue);
                }
                return value != null;
            }


            string FullFilename = "";
            // The whole import runs inside this using block, so the dialog object lives until the
            // import ends. Cancelling leaves FullFilename empty and nothing else happens.
            using (var dlg = new System.Windows.Forms.OpenFileDialog())
            {
                dlg.Title = "Soubor s produkty";
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    FullFilename = dlg.FileName;
                }
                if (!string.IsNullOrWhiteSpace(FullFilename))
                {
                    var Message = "";
                    using (var cnn = new DatovyProstor())
                    {
                        // LoadDocument throws on an unreadable file. Nothing here catches it, so
                        // the exception leaves the method after the using blocks dispose the data
                        // space and the dialog.
                        var workbook = new Workbook();
                        workbook.LoadDocument(FullFilename);
                        Worksheet sheet = workbook.Worksheets[0];
                        if (sheet != null)
                        {

                            string MessageStruktura = $"Nesprávný struktura XLS souboru";
                            // Cells[1, 0] is the second row, column A (zero-based). It must be a
                            // text cell equal to "sku" in any case, so "SKU" passes and a numeric
                            // cell fails.
                            var r = sheet.Cells[1, 0].Value;
                            bool isStructureOK = false;
                            if (r.IsText)
                            {
                                if (r.TextValue?.ToLower() == "sku")
                                {
                                    isStructureOK = true;
                                    MessageStruktura = "";
                                }
                            }
                            Firma fDodavatel = null;
                            // B1 is read through the string helper, so a numeric ICO comes back
                            // via ToString, e.g. 12345678 gives "12345678", and a blank cell gives
                            // "".
                            var iconodod = dejHodnotuStringZBunky(sheet.Cells[0, 1].Value);
                            if (string.IsNullOrEmpty(iconodod))
                            {

                                // With no supplier the user chooses: OK keeps the header result
                                // and goes on with fDodavatel null, so only supplier codes are
                                // written; Cancel turns the run into an error.
                                if (SupervisorCore.ShowDialogMessage(string.Format($"Nezadáno ičo/Název dodavatele. Pokračovat?", Environment.NewLine), "Chyba", SupervisorCore.AXDialogButtons.OkCancel, SupervisorCore.AXDialogIcons.Stop) == SupervisorCore.AXDialogResultEnum.Cancel)
                                {
                                    isStructureOK = false;
                                    MessageStruktura = $"Nezadáno ičo dodavatele";
                                }

                            }
                            // The lookup runs only after the header passed. It tries Ico first and
                            // then Nazev, using the same B1 text for both, and FirstOrDefault
                            // takes the first match.
                            if (isStructureOK && !string.IsNullOrEmpty(iconodod))
                            {

                                isStructureOK = false;
                                fDodavatel = cnn.Query<Firma>().FirstOrDefault(x => x.Ico == iconodod);
                                if (fDodavatel != null)
                                {
                                    isStructureOK = true;
                                    MessageStruktura = "";
                                }
                                else
                                {
                                    // This reads B1 again, so NazDod equals iconodod and is never
                                    // empty here.
                                    var NazDod = dejHodnotuStringZBunky(sheet.Cells[0, 1].Value);
                                    if (!string.IsNullOrEmpty(NazDod))
                                    {
                                        fDodavatel = cnn.Query<Firma>().FirstOrDefault(x => x.Nazev == NazDod);
                                        if (fDodavatel != null)
                                        {
                                            isStructureOK = true;
                                            MessageStruktura = "";
                                        }
                                        else
                                        {
                                            MessageStruktura = $"Nenalezen dodavatel ičo/Název {iconodod}";
                                            isStructureOK = false;
                                        }
                                    }
                                }
                            }
                            // Every failed check stops here, before any entity changes. A wrong
                            // header keeps the generic structure message, because the supplier
                            // lookup is then skipped.
                            if (!isStructureOK)
                            {
                                SupervisorCore.ShowDialogMessage(MessageStruktura, "Chyba", SupervisorCore.AXDialogButtons.Ok, SupervisorCore.AXDialogIcons.Stop);
                                return;
                            }
                            // RowCount serves as the exclusive end row index. Data rows are 2 to
                            // RowCount−1, so the count shown is RowCount−2; for example 12 gives
                            // rows 2–11 and "10 produktů".
                            var sLastData = sheet.GetUsedRange().RowCount;
                            // The doubled braces in the interpolated string leave a literal {1}
                            // and {2}, which string.Format then fills: {1} with the row count, {2}
                            // with a new line plus "dodavatele" and the supplier name. When
                            // fDodavatel is null, the null argument formats as nothing.
                            if (SupervisorCore.ShowDialogMessage(string.Format($"Naimportovat do katalogu {{1}} produktů{{2}}?", Environment.NewLine, (sLastData - 2), fDodavatel == null ? null : Environment.NewLine + "dodavatele " + fDodavatel.Nazev), "Potvrzení", SupervisorCore.AXDialogButtons.YesNo, SupervisorCore.AXDialogIcons.Ask) == SupervisorCore.AXDialogResultEnum.No)
                            {
                                return;
                            }
                            SupervisorCore.ShowWaitWindow("Importuje se katalog");
                            // Row 2 is the first data row, after the supplier row and the "sku"
                            // header row.
                            int iStart = 2;
                            int iColumn = 0;
                            // Column index 5 is column F, which holds the supplier's own code for
                            // the product.
                            int iColdodkod = 5;
                            string sProd = "";
                            string dodkod = "";
                            // Every existing cell of column A, header rows included, goes to the
                            // index as a distinct code list, with Kod as the key selector. Rows
                            // then resolve products through index.Find.
                            var allUNames = sheet.Columns[iColumn].ExistingCells.Select(x => dejHodnotuStringZBunky(x.Value)).Distinct().ToArray();
                            var index = new UniqueCaseInsensitiveIndex<Produkt>(cnn, x => x.Kod, allUNames);

                            for (int i = iStart; i < sLastData; i++)
                            {
                                // Every tenth row refreshes the wait text, e.g. i = 10 shows
                                // "Produkty 10/12".
                                if (i % 10 == 0) SupervisorCore.ShowWaitWindow($"Produkty {i}/{sLastData}");

                                sProd = dejHodnotuStringZBunky(sheet.Cells[i, iColumn].Value);
                                // Trim cannot hit null, because the helper's default turns null
                                // and blank cells into "".
                                sProd = sProd.Trim();

                                dodkod = dejHodnotuStringZBunky(sheet.Cells[i, iColdodkod].Value);

                                if (!string.IsNullOrEmpty(sProd))
                                {
                                    var p = index.Find(sProd);

                                    if (p != null)
                                    {
                                        // Blank cells were already turned into "", so a blank
                                        // supplier code keeps the product's current KodDodavatele.
                                        if (!string.IsNullOrEmpty(dodkod))
                                            if (prepisovatHodnotuSloupce("KodDodavatele", dodkod))
                                                p.KodDodavatele = dodkod;
                                        // Every matched row gets the supplier, even when its
                                        // supplier code cell is blank.
                                        if (fDodavatel != null)
                                            p.Dodavatel = fDodavatel;
                                    }
                                }
                            }
                            SupervisorCore.ShowWaitWindow("Ukládají se změny");
                            // One Save covers all rows. When it returns false, the dialog shows
                            // cnn.Exception.Message.
                            if (cnn.Save())
                            {
                                Message += string.Format($"Import produktů OK{Environment.NewLine}");
                            }
                            else
                            {
                                Message += string.Format($"Chyba při uložení produktů{Environment.NewLine}{cnn.Exception.Message}");
                            }
                        }
                        else
                        {
                            Message += string.Format($"Chyba při otevření souboru produktů", FullFilename);
                        }

                        SupervisorCore.ShowDialogMessage(Message, "");
                    }
                }
            }
        }

        /// <summary>
        /// Text cells come back as they are, untrimmed. Numeric cells use double.ToString under the
        /// current culture, e.g. 1.5 gives "1,5" where the decimal separator is a comma. Other
        /// cells give null. With prazdnyPokudNull true (the default), null and whitespace-only
        /// results become "", so callers never get null.
        /// </summary>
        public static string dejHodnotuStringZBunky(CellValue bunka, bool prazdnyPokudNull = true)
        {
            string retVal = null;
            if (bunka.IsText)
            {
                retVal = bunka.TextValue;
            }
            else if (bunka.IsNumeric)
            {
                retVal = bunka.NumericValue.ToString();
            }
            if (prazdnyPokudNull && String.IsNullOrWhiteSpace(retVal))
                retVal = "";
            return retVal;
        }

        /// <summary>
        /// Text has commas turned into dots and is parsed with the invariant culture, so "1,5"
        /// gives 1.5 and "abc" throws FormatException. Numeric cells are used directly; blank text
        /// and other cells give 0.
        /// </summary>
        public static double dejHodnotuDoubleZBunky(CellValue bunka)
        {
            double retVal = 0;
            if (bunka.IsText && !string.IsNullOrWhiteSpace(bunka.TextValue))
            {
                retVal = Convert.ToDouble(bunka.TextValue.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
            }
            else if (bunka.IsNumeric)
            {
                retVal = bunka.NumericValue;
            }

            return retVal;
        }
        /// <summary>
        /// Text is parsed by Convert.ToInt32 under the current culture: "12" gives 12, while "1.5"
        /// throws FormatException. Numbers round to the nearest integer, with ties to even, so 2.5
        /// gives 2 and 3.5 gives 4. A value outside the int range throws OverflowException. Blank
        /// cells give 0.
        /// </summary>
        public static int dejHodnotuIntegerZBunky(CellValue bunka)
        {
            int retVal = 0;
            if (bunka.IsText && !string.IsNullOrWhiteSpace(bunka.TextValue))
            {
                retVal = Convert.ToInt32(bunka.TextValue);
            }
            else if (bunka.IsNumeric)
            {
                retVal = Convert.ToInt32(bunka.NumericValue);
            }
            return retVal;
        }
        /// <summary>
        /// Boolean cells return their value. Lower-cased text is matched against the yes words
        /// first and then the no words. Any other text, numbers and blanks give null, which callers
        /// using GetValueOrDefault read as false.
        /// </summary>
        public static bool? dejHodnotuBooleanZBunky(CellValue bunka)
        {
            if (bunka.IsBoolean)
            {
                return bunka.BooleanValue;
            }
            if (bunka.IsText && bunka.TextValue?.ToLower().IsAnyOf("ano", "pravda", "true") == true)
            {
                return true;
            }
            if (bunka.IsText && bunka.TextValue?.ToLower().IsAnyOf("ne", "nie", "pravda", "nepravda", "false") == true)
            {
                return false;
            }
            return null;
        }

        /// <summary>
        /// Text is parsed by Convert.ToDecimal under the current culture and throws on unparseable
        /// text. Numeric cells go through Convert.ToDecimal(double). Blank text and other cells
        /// give 0.
        /// </summary>
        public static decimal dejHodnotuDecimalZBunky(CellValue bunka)
        {
            decimal retVal = 0;
            if (bunka.IsText && !string.IsNullOrWhiteSpace(bunka.TextValue))
            {
                retVal = Convert.ToDecimal(bunka.TextValue);
            }
            else if (bunka.IsNumeric)
            {
                retVal = Convert.ToDecimal(bunka.NumericValue);
            }
            return retVal;
        }
        /// <summary>
        /// Date cells are used directly; text is parsed by Convert.ToDateTime under the current
        /// culture and throws when it can't be read. Any other cell, such as a plain number, gives
        /// DateTime.MinValue by default, or null when minPokudNull is false.
        /// </summary>
        public static DateTime? dejHodnotuDatetimeZBunky(CellValue bunka, bool minPokudNull = true)
        {
            DateTime? retVal = null;
            if (bunka.IsDateTime)
                retVal = bunka.DateTimeValue;
            if (bunka.IsText)
                retVal = Convert.ToDateTime(bunka.TextValue);
            if (retVal != null)
                return retVal;
            if (minPokudNull)
                return DateTime.MinValue;
            return null;
        }

        /// <summary>
        /// Creates or updates the links between products and e-shops. Row 1 is skipped as a header
        /// with no check. Columns A–E hold the product code, the e-shop code, the product's ID in
        /// that e-shop, the Exportovat flag and the Nezobrazovat flag. Here the dialog is disposed
        /// before the import starts.
        /// </summary>
        public static void ImportKodu()
        {
            string FullFilename = "";
            using (var dlg = new System.Windows.Forms.OpenFileDialog())
            {
                dlg.Title = "Soubor s produkty";
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    FullFilename = dlg.FileName;
                }
            }
            if (!string.IsNullOrWhiteSpace(FullFilename))
            {
                var Message = "";
                using (var cnn = new DatovyProstor())
                {
                    var workbook = new Workbook();
                    workbook.LoadDocument(FullFilename);
                    Worksheet sheet = workbook.Worksheets[0];
                    if (sheet != null)
                    {
                        var LastData = sheet.GetUsedRange().RowCount;
                        SupervisorCore.ShowWaitWindow("Importuje se katalog ...");
                        string kodProduktu;
                        string kodEshop;
                        var row0 = 1;
                        var icol = 0;
                        var icolKEsh = 1;
                        var Id_ESh = 2;
                        var iExport = 3;
                        var Initexp = 4;
                        string Idesh;
                        // ToDictionary throws ArgumentException on a duplicate Kod, so such data
                        // stops the import before any row is read. Keys match only on exact,
                        // case-sensitive text.
                        var dicEshop = cnn.Query<Eshop>().ToDictionary(x => x.Kod);
                        var dicProdukt = cnn.Query<Produkt>().ToDictionary(x => x.Kod);
                        // Existing links are loaded once and searched row by row. New valid links
                        // are appended, so a product/e-shop pair repeated in the sheet updates the
                        // same link, and the last row's flags win.
                        var dicKodProuktueshop = cnn.Query<KodProduktuEshop>().ToList();

                        for (int i = row0; i < LastData; i++)
                        {
                            if (i % 10 == 0) SupervisorCore.ShowWaitWindow($"Produkty {i}/{LastData}");

                            kodProduktu = dejHodnotuStringZBunky(sheet.Cells[i, icol].Value);
                            kodEshop = dejHodnotuStringZBunky(sheet.Cells[i, icolKEsh].Value);
                            Idesh = dejHodnotuStringZBunky(sheet.Cells[i, Id_ESh].Value);

                            var kodProdukuEshop = dejHodnotuBooleanZBunky(sheet.Cells[i, iExport].Value);
                            var initExp = dejHodnotuBooleanZBunky(sheet.Cells[i, Initexp].Value);

                            // The null-conditional accesses mean a link without a product or
                            // e-shop never matches, because its null code differs from the
                            // helper's "" or a real code.
                            var kpe = dicKodProuktueshop.FirstOrDefault(x => x.Produkt?.Kod == kodProduktu && x.Eshop?.Kod == kodEshop);
                            if (kpe == null)
                            {
                                // A new link is built inside cnn and kept only if the e-shop and
                                // the product were both found and the ID cell is not empty.
                                kpe = new KodProduktuEshop(cnn);
                                kpe.Eshop = dicEshop.TryGetValue(kodEshop, out var eshopp) ? eshopp : null; ;
                                kpe.Produkt = dicProdukt.TryGetValue(kodProduktu, out var produkt) ? produkt : null;
                                kpe.IDEshop = Idesh;
                                if (kpe.Eshop != null && kpe.Produkt != null && !string.IsNullOrEmpty(kpe.IDEshop))
                                {
                                    dicKodProuktueshop.Add(kpe);
                                }
                                else
                                {
                                    // An incomplete new link is deleted and logged at Info
                                    // severity with the raw codes, e.g. an unknown e-shop code "X"
                                    // logs an empty Eshop followed by "(X)".
                                    kpe.Delete();
                                    SupervisorCore.LogEvent("Import KodProduktuEshop", $"Nesprávný klíč Eshop: {kpe.Eshop}({kodEshop})  Produkt: {kpe.Produkt}({kodProduktu})  IDEshop: {kpe.IDEshop}", LogSeverityEnum.Info);
                                }
                            }
                            // Both flags come from this row. A blank or unrecognised cell gives
                            // null and so false, which clears the flag on an existing link. The
                            // IDEshop of an existing link is left unchanged.
                            kpe.Exportovat = kodProdukuEshop.GetValueOrDefault();
                            kpe.Nezobrazovat = initExp.GetValueOrDefault();

                        }

                        SupervisorCore.ShowWaitWindow("Ukládají se změny");
                        if (cnn.Save())
                        {
                            Message += string.Format($"Import produktů OK{Environment.NewLine}");
                        }
                        else
                        {
                            Message += string.Format($"Chyba při uložení produktů{Environment.NewLine}{cnn.Exception.Message}");
                        }
                    }
                    else
                    {
                        Message += string.Format($"Chyba při otevření souboru produktů", FullFilename);
                    }
                    SupervisorCore.ShowDialogMessage(Message, "");

                }
            }
        }


        /// <summary>
        /// Sets the product type on existing products. A1 must read "produkt", and data starts on
        /// row 2, with the product code in column A and the type code (a TypProduktu Kod) in column
        /// B.
        /// </summary>
        public static void Import_typ_produktu()
        {
            // Same rule as in the supplier import; here it only receives non-empty strings, so it
            // passes them.
            bool prepisovatHodnotuSloupce(string sloupec, object value)
            {
                if (value is double d)
                {
                    return d != 0;
                }
                if (value is string stringValue)
                {
                    return !string.IsNullOrWhiteSpace(stringValue);
                }
                return value != null;
            }

            string FullFilename = "";
            using (var dlg = new System.Windows.Forms.OpenFileDialog())
            {
                dlg.Title = "Soubor s produkty";
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    FullFilename = dlg.FileName;
                }
                if (!string.IsNullOrWhiteSpace(FullFilename))
                {
                    var Message = "";
                    using (var cnn = new DatovyProstor())
                    {
                        var workbook = new Workbook();
                        workbook.LoadDocument(FullFilename);
                        Worksheet sheet = workbook.Worksheets[0];
                        if (sheet != null)
                        {

                            string MessageStruktura = $"Nesprávný struktura XLS souboru";
                            // Cells[0, 0] is A1, the single header cell this import checks.
                            var r = sheet.Cells[0, 0].Value;
                            bool isStructureOK = false;
                            if (r.IsText)
                            {
                                if (r.TextValue?.ToLower() == "produkt")
                                {
                                    isStructureOK = true;
                                    MessageStruktura = "";
                                }
                            }
                            if (!isStructureOK)
                            {
                                SupervisorCore.ShowDialogMessage(MessageStruktura, "Chyba", SupervisorCore.AXDialogButtons.Ok, SupervisorCore.AXDialogIcons.Stop);
                                return;
                            }
                            // The row count excludes only the header, e.g. RowCount 11 shows 10
                            // rows to import.
                            var sLastData = sheet.GetUsedRange().RowCount;

                            if (SupervisorCore.ShowDialogMessage($"Naimportovat do katalogu číselník typ produktu? {Environment.NewLine} Počet řádků k importu {sLastData - 1}", "Potvrzení", SupervisorCore.AXDialogButtons.YesNo, SupervisorCore.AXDialogIcons.Ask) == SupervisorCore.AXDialogResultEnum.No)
                            {
                                return;
                            }
                            SupervisorCore.ShowWaitWindow("Importuje se katalog");
                            #region staroBazaKomplet


                            // Types are keyed by exact Kod, and a duplicate Kod throws while the
                            // dictionary is built. The type cell is not trimmed, so " T1" does not
                            // match "T1".
                            var dicTypProduktu = cnn.Query<TypProduktu>().ToDictionary(p => p.Kod);


                            int iStart = 1;
                            int iKod = 0;

                            int iTypProdukut = 1;

                            string sProd = "";
                            string typ = "";
                            // Column A, header included, feeds the product index the rows resolve
                            // against.
                            var allUNames = sheet.Columns[iKod].ExistingCells.Select(x => dejHodnotuStringZBunky(x.Value)).Distinct().ToArray();
                            var index = new UniqueCaseInsensitiveIndex<Produkt>(cnn, x => x.Kod, allUNames);

                            // Rows 1 to RowCount−1 are read; row 0 is the "produkt" header.
                            for (int i = iStart; i < sLastData; i++)
                            {
                                if (i % 10 == 0) SupervisorCore.ShowWaitWindow($"Produkty {i}/{sLastData}");

                                sProd = "";
                                sProd = dejHodnotuStringZBunky(sheet.Cells[i, iKod].Value);
                                sProd = sProd.Trim();

                                typ = dejHodnotuStringZBunky(sheet.Cells[i, iTypProdukut].Value);

                                if (!string.IsNullOrEmpty(sProd))
                                {
                                    var p = index.Find(sProd);
                                    if (p != null)
                                    {
                                        if (!string.IsNullOrEmpty(typ))
                                            if (prepisovatHodnotuSloupce("Typ", typ))
                                            {
                                                p.Typ = dicTypProduktu.TryGetValue(typ, out var tp) ? tp : null;
                                            }
                                        if (!string.IsNullOrEmpty(typ))
                                        {
                                            // This runs only when a type code is given, so a blank
                                            // cell keeps Typ. An unknown type code sets Typ to null.
                                            p.Typ = dicTypProduktu.TryGetValue(typ, out var tp) ? tp : null;
                                        }
                                    }
                                }
                            }
                            #endregion
                            // One Save persists every type change; on failure the dialog carries
                            // cnn.Exception.Message.
                            SupervisorCore.ShowWaitWindow("Ukládají se změny");
                            if (cnn.Save())
                            {
                                Message += string.Format($"Import produktů OK{Environment.NewLine}");
                            }
                            else
                            {
                                Message += string.Format($"Chyba při uložení produktů{Environment.NewLine}{cnn.Exception.Message}");
                            }
                        }
                        else
                        {
                            Message += string.Format($"Chyba při otevření souboru produktů", FullFilename);
                        }

                        SupervisorCore.ShowDialogMessage(Message, "");
                    }
                }
            }
        }
        /// <summary>
        /// Sets the default storage location on existing products. A1 must read "produkt", and data
        /// starts on row 2, with the product code in column A and an UlozneMisto Kod in column B.
        /// </summary>
        public static void Import_vychozi_lokace()
        {
            // Same rule as in the other imports; only non-empty strings reach it here.
            bool prepisovatHodnotuSloupce(string sloupec, object value)
            {
                if (value is double d)
                {
                    return d != 0;
                }
                if (value is string stringValue)
                {
                    return !string.IsNullOrWhiteSpace(stringValue);
                }
                return value != null;
            }

            string FullFilename = "";
            using (var dlg = new System.Windows.Forms.OpenFileDialog())
            {
                dlg.Title = "Soubor s produkty";
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    FullFilename = dlg.FileName;
                }
                if (!string.IsNullOrWhiteSpace(FullFilename))
                {
                    var Message = "";
                    using (var cnn = new DatovyProstor())
                    {
                        var workbook = new Workbook();
                        workbook.LoadDocument(FullFilename);
                        Worksheet sheet = workbook.Worksheets[0];
                        if (sheet != null)
                        {

                            string MessageStruktura = $"Nesprávný struktura XLS souboru";
                            // A1 must be a text cell equal to "produkt" in any case, or the import
                            // stops with the structure message.
                            var r = sheet.Cells[0, 0].Value;
                            bool isStructureOK = false;
                            if (r.IsText)
                            {
                                if (r.TextValue?.ToLower() == "produkt")
                                {
                                    isStructureOK = true;
                                    MessageStruktura = "";
                                }
                            }
                            if (!isStructureOK)
                            {
                                SupervisorCore.ShowDialogMessage(MessageStruktura, "Chyba", SupervisorCore.AXDialogButtons.Ok, SupervisorCore.AXDialogIcons.Stop);
                                return;
                            }
                            // As in the type import, the confirmation counts RowCount−1 data rows.
                            var sLastData = sheet.GetUsedRange().RowCount;

                            if (SupervisorCore.ShowDialogMessage($"Naimportovat do katalogu číselník výchozí lokace? {Environment.NewLine} Počet řádků k importu {sLastData - 1}", "Potvrzení", SupervisorCore.AXDialogButtons.YesNo, SupervisorCore.AXDialogIcons.Ask) == SupervisorCore.AXDialogResultEnum.No)
                            {
                                return;
                            }
                            SupervisorCore.ShowWaitWindow("Importuje se katalog");
                            #region staroBazaKomplet


                            // Locations are keyed by exact Kod, and a duplicate Kod throws while
                            // the dictionary is built. Location cells are not trimmed, so stray
                            // spaces prevent a match.
                            var dicUlozneMisto = cnn.Query<UlozneMisto>().ToDictionary(p => p.Kod);


                            int iStart = 1;
                            int iKod = 0;

                            int iUlozneMisto = 1;

                            string sProd = "";
                            string typ = "";
                            // Column A, header included, feeds the product index the rows resolve
                            // against.
                            var allUNames = sheet.Columns[iKod].ExistingCells.Select(x => dejHodnotuStringZBunky(x.Value)).Distinct().ToArray();
                            var index = new UniqueCaseInsensitiveIndex<Produkt>(cnn, x => x.Kod, allUNames);

                            for (int i = iStart; i < sLastData; i++)
                            {
                                if (i % 10 == 0) SupervisorCore.ShowWaitWindow($"Produkty {i}/{sLastData}");

                                sProd = "";
                                sProd = dejHodnotuStringZBunky(sheet.Cells[i, iKod].Value);
                                sProd = sProd.Trim();

                                // Despite its name, typ holds the location code read from column
                                // B.
                                typ = dejHodnotuStringZBunky(sheet.Cells[i, iUlozneMisto].Value);

                                if (!string.IsNullOrEmpty(sProd))
                                {
                                    var p = index.Find(sProd);
                                    if (p != null)
                                    {
                                        if (!string.IsNullOrEmpty(typ))
                                            if (prepisovatHodnotuSloupce("VychoziLokace", typ))
                                            {
                                                p.VychoziLokace = dicUlozneMisto.TryGetValue(typ, out var tp) ? tp : null;
                                            }
                                        if (!string.IsNullOrEmpty(typ))
                                        {
                                            // This runs only when a location code is given, so a
                                            // blank cell keeps VychoziLokace. An unknown location
                                            // code sets VychoziLokace to null.
                                            p.VychoziLokace = dicUlozneMisto.TryGetValue(typ, out var tp) ? tp : null;
                                        }
                                    }
                                }
                            }
                            #endregion
                            // One Save persists every location change; on failure the dialog
                            // carries cnn.Exception.Message.
                            SupervisorCore.ShowWaitWindow("Ukládají se změny");
                            if (cnn.Save())
                            {
                                Message += string.Format($"Import produktů OK{Environment.NewLine}");
                            }
                            else
                            {
                                Message += string.Format($"Chyba při uložení produktů{Environment.NewLine}{cnn.Exception.Message}");
                            }
                        }
                        else
                        {
                            Message += string.Format($"Chyba při otevření souboru produktů", FullFilename);
                        }

                        SupervisorCore.ShowDialogMessage(Message, "");
                    }
                }
            }
        }

    }
}
