/*
 * Imports a product catalogue and then product packaging from two spreadsheet files chosen by the
 * user, writing the changes through DatovyProstor sessions. ImportProduktu asks for both files
 * first, then runs the product pass and the packaging pass in turn, each with its own session. The
 * product pass saves once at the end; the packaging pass also saves every 1000 rows. A failed
 * layout or supplier check, or a declined confirmation, sends the product pass straight to the
 * packaging pass with goto. Every cell is read through the static dejHodnotu… helpers, which turn
 * a CellValue into a string, double, int or nullable bool.
 */
using Torravio.Framework;
using DevExpress.Spreadsheet;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Alvilia.Aplikace;

public static class ImportKatalogu
{
    public static void ImportProduktu()
    {
        // Decides whether a sheet value may overwrite a product property; the column name argument
        // is not used. A double counts only when non-zero, a string only when not blank, and
        // anything else only when not null. For example, a weight of 0 or an empty name leaves the
        // stored value unchanged, so blank cells never erase data.
        bool prepisovatHodnotuSloupce(string sloupec, object hodnota)
        {
            if (hodnota is double cislo)
                return cislo != 0;
            if (hodnota is string text)
                return !string.IsNullOrWhiteSpace(text);
            return hodnota != null;
        }

        // Stays empty when the dialog is cancelled, and the empty path then skips the product pass
        // entirely.
        string sourceFolderProdukty = "";
        OpenFileDialog ofdProdukty = new OpenFileDialog();
        ofdProdukty.Title = "Soubor s produkty";
        using (ofdProdukty)
        {
            if (ofdProdukty.ShowDialog() == DialogResult.OK)
            {
                sourceFolderProdukty = ofdProdukty.FileName;
            }
        }

        // Both dialogs are shown before any import runs, so the user picks both files up front; an
        // empty path here skips the packaging pass.
        string sourceFolderBaleni = "";
        OpenFileDialog ofdBaleni = new OpenFileDialog();
        ofdBaleni.Title = "Soubor s balením";
        using (ofdBaleni)
        {
            if (ofdBaleni.ShowDialog() == DialogResult.OK)
            {
                sourceFolderBaleni = ofdBaleni.FileName;
            }
        }

        if (!string.IsNullOrWhiteSpace(sourceFolderProdukty))
        {

            string vysledekImportu = "";
            using (var p = new DatovyProstor())
            {
                Workbook workbookSource = new Workbook();
                workbookSource.LoadDocument(sourceFolderProdukty);
                // Only the first worksheet is read.
                var sheetSource = workbookSource.Worksheets?[0];
                if (sheetSource != null)
                {
                    // The message is kept while ok is false and shown at the check after the
                    // supplier lookup, so the last failing check decides what the user sees.
                    string errMsg = "Nesprávná struktura XLS souboru";
                    // The layout check requires cell A2 (row index 1, column 0) to hold the text
                    // "sku" in any letter case; rows 0 and 1 are headers.
                    CellValue bunkaA2 = sheetSource[1, 0].Value;
                    bool ok = false;
                    if (bunkaA2.IsText)
                    {
                        if (bunkaA2.TextValue?.ToLower() == "sku")
                        {
                            ok = true;
                            errMsg = "";
                        }
                    }

                    Firma firmaZDodavatele = null;
                    // The supplier identification number is read from cell B1 (row 0, column 1).
                    string ico = dejHodnotuStringZBunky(sheetSource[0, 1].Value);
                    if (string.IsNullOrEmpty(ico))
                    {
                        // Only a "no" answer stops the import; yes and cancel both continue with
                        // no supplier, so products keep their current Dodavatel.
                        if (SupervisorCore.ShowDialogMessage(string.Format("Nezadáno ičo dodavatele. Pokračovat?", Environment.NewLine), "Chyba", SupervisorCore.AXDialogButtons.YesNoCancel, SupervisorCore.AXDialogIcons.Information) == SupervisorCore.AXDialogResultEnum.no)
                        {
                            ok = false;
                            errMsg = string.Format("Nezadáno ičo dodavatele");
                        }
                    }
                    // Runs only when the layout check passed and a number was given; a number with
                    // no matching Firma stops the product pass even though the layout was correct.
                    if (ok && (!string.IsNullOrEmpty(ico)))
                    {
                        ok = false;
                        firmaZDodavatele = p.Query<Firma>().FirstOrDefault(x => x.Ico == ico);
                        if (firmaZDodavatele != null)
                        {
                            ok = true;
                            errMsg = "";
                        }
                        else
                        {
                            errMsg = string.Format("Nenalezen dodavatel ičo {0}", ico);
                            ok = false;
                        }
                    }

                    if (!ok)
                    {
                        SupervisorCore.ShowDialogMessage(errMsg, "Chyba", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
                        // Leaving the using block through goto still disposes the session, and
                        // nothing from this pass is saved or reported.
                        goto importBaleni;
                    }

                    // The used row count serves as the exclusive end of the loop below, counting
                    // from row 0. With 52 used rows, rows 2 to 51 are imported and the prompt
                    // offers 50 products.
                    int pocetRadku = sheetSource.GetUsedRange().RowCount; 
                    if (SupervisorCore.ShowDialogMessage(string.Format("Naimportovat do katalogu {1} produktů{2}?", Environment.NewLine, pocetRadku - 2, firmaZDodavatele == null ? null: Environment.NewLine + "dodavatele " + firmaZDodavatele.Nazev), "Potvrzení", SupervisorCore.AXDialogButtons.YesNo, SupervisorCore.AXDialogIcons.Question) == SupervisorCore.AXDialogResultEnum.no)
                        goto importBaleni;

                    SupervisorCore.ShowWaitWindow("Importuje se katalog ...");

                    // The lookups load from the session up front and are searched in memory for
                    // each row. The material group with code "1" and the unit "KS" are used only
                    // for newly created products.
                    MaterialovaSkupina ms = new DevExpress.Xpo.XPCollection<MaterialovaSkupina>(p).FirstOrDefault(x => x.Kod == "1");
                    var jednotky = new DevExpress.Xpo.XPCollection<Jednotka>(p);
                    Jednotka us = jednotky.FirstOrDefault(x => x.Kod.ToUpper() == "KS");
                    var undojednotek = new DevExpress.Xpo.XPCollection<Ucet>(p);
                    var firmy = new DevExpress.Xpo.XPCollection<Firma>(p);
                    var zeme = new DevExpress.Xpo.XPCollection<Zeme>(p);
                    var kombnom = new DevExpress.Xpo.XPCollection<KombinovanaNomenklatura>(p);
                    var typproduktu = new DevExpress.Xpo.XPCollection<TypProduktu>(p);
                    var typ2produktu = new DevExpress.Xpo.XPCollection<Typ2Produktu>(p);
                    var dostupnosti = new DevExpress.Xpo.XPCollection<DostupnostProduktu>(p);
                    var cenamira = new DevExpress.Xpo.XPCollection<CenaProduktu>(p);
                    // Falls back to the first unit found when no unit with code "KS" exists; it
                    // stays null when there are no units.
                    if (us == null)
                        us = jednotky.FirstOrDefault();

                    int firstDataRow = 2;

                    // Zero-based column positions in the product sheet; columns 6 to 8 are not
                    // read.
                    int ColKodProduktu = 0;
                    int ColNazev = 1;
                    int ColNazev2 = 2;
                    int ColText1 = 3;
                    int ColVaha = 4;
                    int ColKodDodavatele = 5;
                    int ColTyp = 9;
                    int ColKombinovanaNomenklatura = 10;
                    int ColCilenaZasoba = 11;
                    int ColDostupnost = 12;
                    int ColEAN = 13;
                    int ColJePlatny = 14;
                    int ColSchvaleno = 15;
                    int ColZemePuvodu = 16;
                    int ColNomenklaturniTridaUT = 17;
                    int ColDruhSazbyDPH = 18;
                    int ColTyp2 = 19;
                    int ColPopis = 20;

                    string kod = "";
                    string nazev = "";
                    string nazev2 = "";
                    string text1 = "";
                    string typ = "";
                    string KN = "";
                    string KodDodavatele = "";
                    string ZemePuvodu = "";
                    string nomenklaturniTrida = "";
                    string ean = "";
                    string dostupnost="";
                    string typ2 = "";

                    // Collects the distinct codes from every existing cell in column A, headers
                    // included, and passes them to the index. Lookups during the loop then go
                    // through this index.
                    var kody = sheetSource.Columns[ColKodProduktu].ExistingCells.Select(x => dejHodnotuStringZBunky(x.Value)).Distinct().ToArray();
                    UniqueCaseInsensitiveIndex<Produkt> katalog = new UniqueCaseInsensitiveIndex<Produkt>(p, x => x.Kod, kody);

                    Produkt produktTemp;
                    for (int rowIndex = firstDataRow; rowIndex < pocetRadku; rowIndex++)
                    {                     
                        // Refreshes the progress text every tenth row, for example "Produkty
                        // 20/52".
                        if (rowIndex % 10 == 0)
                            SupervisorCore.ShowWaitWindow(string.Format("Produkty {0}/{1}", rowIndex, pocetRadku), null);

                        kod = "";
                        nazev = "";
                        nazev2 = "";
                        text1 = "";

                        kod = dejHodnotuStringZBunky(sheetSource[rowIndex, ColKodProduktu].Value);
                        // The code is trimmed before lookup, so leading or trailing spaces in the
                        // sheet do not create a separate product.
                        kod = kod.Trim();
                        nazev = dejHodnotuStringZBunky(sheetSource[rowIndex, ColNazev].Value);
                        nazev2 = dejHodnotuStringZBunky(sheetSource[rowIndex, ColNazev2].Value);
                        text1 = dejHodnotuStringZBunky(sheetSource[rowIndex, ColText1].Value);

                        ean = dejHodnotuStringZBunky(sheetSource[rowIndex, ColEAN].Value);

                        typ = dejHodnotuStringZBunky(sheetSource[rowIndex, ColTyp].Value);
                        typ2 = dejHodnotuStringZBunky(sheetSource[rowIndex, ColTyp2].Value);

                        ZemePuvodu = dejHodnotuStringZBunky(sheetSource[rowIndex, ColZemePuvodu].Value);

                        nomenklaturniTrida = dejHodnotuStringZBunky(sheetSource[rowIndex, ColNomenklaturniTridaUT].Value);
                        dostupnost = dejHodnotuStringZBunky(sheetSource[rowIndex, ColDostupnost].Value);


                        KN = dejHodnotuStringZBunky(sheetSource[rowIndex, ColKombinovanaNomenklatura].Value);
                        KodDodavatele = dejHodnotuStringZBunky(sheetSource[rowIndex, ColKodDodavatele].Value);
                        string popis = dejHodnotuStringZBunky(sheetSource[rowIndex, ColPopis].Value);

                        // Rows with an empty code are skipped.
                        if (!string.IsNullOrEmpty(kod))
                        {
                            produktTemp = katalog.Find(kod);

                            // A new product is created only for an unknown code that has a
                            // non-blank name; an unknown code with no name is skipped. New
                            // products get the base VAT rate, the material group and the default
                            // unit.
                            if ((produktTemp == null) && (!string.IsNullOrWhiteSpace(nazev)))
                            {
                                produktTemp = new Produkt(p);
                                // Validations are suspended while the mandatory fields are filled
                                // in one by one, and resumed once the product is complete.
                                produktTemp.DataRules?.SuspendValidations();
                                produktTemp.Kod = kod;
                                produktTemp.DruhSazbyDPH = DruhSazbyDPHEnum.Základní_sazba;
                                produktTemp.MS = ms;
                                produktTemp.Jednotka = us;

                                produktTemp.DataRules?.ResumeValidations();

                                // Registering the new product in the index makes a later row with
                                // the same code update this product instead of creating a second
                                // one.
                                katalog.Add(kod, produktTemp);
                            }

                            if (produktTemp != null)
                            {

                                if (prepisovatHodnotuSloupce("Nazev", nazev))
                                    produktTemp.Nazev = nazev;

                                if (prepisovatHodnotuSloupce("Nazev2", nazev2))
                                    produktTemp.Nazev2 = nazev2;

                                if (prepisovatHodnotuSloupce("Text1", text1))
                                    produktTemp.Text1 = text1;
                                if (prepisovatHodnotuSloupce("Text3", nomenklaturniTrida))
                                    produktTemp.Text3 = nomenklaturniTrida;


                                double tempVaha = dejHodnotuDoubleZBunky(sheetSource[rowIndex, ColVaha].Value);
                                var tempJePlatny = dejHodnotuBooleanZBunky(sheetSource[rowIndex, ColJePlatny].Value);
                                var tempSchvaleno = dejHodnotuBooleanZBunky(sheetSource[rowIndex, ColSchvaleno].Value);
                                var tempCilenaZasoba= dejHodnotuBooleanZBunky(sheetSource[rowIndex, ColCilenaZasoba].Value);



                                // A null from the boolean reader means the cell was empty or
                                // unrecognised, so the stored flag is left as it is.
                                if (tempJePlatny != null)
                                    produktTemp.JePlatny = (bool)tempJePlatny;
                                if (tempSchvaleno != null)
                                    produktTemp.Schvaleno = (bool)tempSchvaleno;

                                if (tempSchvaleno != null)
                                    produktTemp.Schvaleno= (bool)tempSchvaleno;

                                if (tempCilenaZasoba != null)
                                    produktTemp.CilenaZasoba= (bool)tempCilenaZasoba;

                                // FirstOrDefault yields null for a code with no matching type, so
                                // an unknown non-blank code clears Typ; the same applies to Typ2
                                // below.
                                if (prepisovatHodnotuSloupce("Typ", typ))
                                    produktTemp.Typ = typproduktu.FirstOrDefault(x => x.Kod == typ);

                                if (prepisovatHodnotuSloupce("Typ2", typ2))
                                    produktTemp.Typ2 = typ2produktu.FirstOrDefault(x => x.Kod == typ2);


                                if (!string.IsNullOrEmpty(KodDodavatele))
                                {
                                    if (prepisovatHodnotuSloupce("KodDodavatele", KodDodavatele))
                                        produktTemp.KodDodavatele = KodDodavatele;
                                }

                                // Unlike Typ, an unknown country code leaves the current country
                                // unchanged.
                                if (prepisovatHodnotuSloupce("ZemePuvodu", ZemePuvodu))
                                {
                                    Zeme tempZeme = zeme.FirstOrDefault(x => x.Kod == ZemePuvodu);
                                    if (tempZeme != null)
                                        produktTemp.ZemePuvodu = tempZeme;
                                }


                                if (prepisovatHodnotuSloupce("Popis", popis))
                                    produktTemp.Popis = popis;

                                // A blank VAT cell leaves the product's VAT rate alone. Any
                                // non-blank text is mapped below.
                                var stringDruhDPH = dejHodnotuStringZBunky(sheetSource[rowIndex, ColDruhSazbyDPH].Value);
                                if (!string.IsNullOrEmpty(stringDruhDPH))
                                {
                                    DruhSazbyDPHEnum sazbaDPH = DruhSazbyDPHEnum.Základní_sazba;
                                    // The argument is a boxed enum and therefore never null, so
                                    // this check always passes.
                                    if (prepisovatHodnotuSloupce("DruhSazbyDPH", sazbaDPH))
                                    {
                                        // Codes map as follows: "2" to the base rate, "1" to the
                                        // second reduced rate, "3" and "4" to exempt, and "0" to
                                        // outside VAT. Any other text, for example "5", keeps the
                                        // base rate set just above.
                                        switch (stringDruhDPH)
                                        {
                                            case "2":
                                                sazbaDPH = DruhSazbyDPHEnum.Základní_sazba;
                                                break;
                                            case "1":
                                                sazbaDPH = DruhSazbyDPHEnum.Druhá_snížená_Sazba;
                                                break;
                                            case "4":
                                                sazbaDPH = DruhSazbyDPHEnum.Osvobozeno;
                                                break;
                                            case "3":
                                                sazbaDPH = DruhSazbyDPHEnum.Osvobozeno;
                                                break;
                                            case "0":
                                                sazbaDPH = DruhSazbyDPHEnum.Není_předmětem_DPH;
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                    produktTemp.DruhSazbyDPH = sazbaDPH;
                                }

                                // The combined nomenclature and availability are looked up by
                                // exact code and set only when found, so an unknown code leaves
                                // the current value.
                                if (prepisovatHodnotuSloupce("KombinovanaNomenklatura", KN))
                                {
                                    var kombinovanaNomenklatura = kombnom.FirstOrDefault(x => x.Kod == KN);

                                    if (kombinovanaNomenklatura != null)
                                        produktTemp.KombinovanaNomenklatura = kombinovanaNomenklatura;
                                }

                                if (prepisovatHodnotuSloupce("Dostupnost", dostupnost))
                                {
                                    var dt = dostupnosti.FirstOrDefault(x => x.Kod == dostupnost);

                                    if (dt != null)
                                        produktTemp.Dostupnost = dt;
                                }

                                if (prepisovatHodnotuSloupce("VahaKg", tempVaha))
                                    produktTemp.VahaKg = tempVaha;

                                if (prepisovatHodnotuSloupce("EAN", ean))
                                    produktTemp.EAN = ean;


                                // The supplier taken from the sheet header applies to every
                                // product touched in this file.
                                if (firmaZDodavatele!= null)
                                {
                                    produktTemp.Dodavatel = firmaZDodavatele;
                                }


                                produktTemp.PoznamenatPosledniZmenu(null, true);
                            }
                        }
                    }

                    SupervisorCore.ShowWaitWindow("Ukládají se změny", null);

                    // All product changes are written in a single save. On failure, the message
                    // from the session's Exception is added to the report.
                    if (p.Save(true))
                        vysledekImportu += string.Format("Import produktů OK{0}", Environment.NewLine);
                    else vysledekImportu += string.Format("Chyba při uložení produktů{0}{1}", Environment.NewLine, p.Exception.Message);
                }
                else
                    vysledekImportu += string.Format("Chyba při otevření souboru produktů", sourceFolderProdukty);

                // Shown only when the pass gets this far; the early gotos above skip it.
                SupervisorCore.ShowDialogMessage(vysledekImportu, "");
            }
        }

        // Reached either after the product pass or by the gotos from it. It is skipped when no
        // packaging file was chosen.
        importBaleni:
        if (!string.IsNullOrWhiteSpace(sourceFolderBaleni))
        {
            string vysledekImportu = "";
            using (var p = new DatovyProstor())
            {
                Workbook workbookSource = new Workbook();
                workbookSource.LoadDocument(sourceFolderBaleni);
                var sheetSource = workbookSource.Worksheets?[0];
                if (sheetSource != null)
                {

                    // The packaging sheet has a single header row, so cell A1 (row 0, column 0)
                    // must hold "sku" in any letter case. Data starts at row 1, and the prompt
                    // counts rows minus one.
                    CellValue celladat = sheetSource[0, 0].Value;
                    bool ok = false;
                    if (celladat.IsText && (celladat.TextValue.ToLower() == "sku"))
                        ok = true;

                    if (!ok)
                    {
                        SupervisorCore.ShowDialogMessage("Chybná struktura souboru balení", "Chyba", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
                        // return ends the whole method, and the using block disposes the session
                        // first.
                        return;
                    }

                    int pocetRadku = sheetSource.GetUsedRange().RowCount;
                    if (SupervisorCore.ShowDialogMessage(string.Format("Naimportovat do katalogu{0}{1} řádků?", Environment.NewLine, pocetRadku - 1), "Potvrzení", SupervisorCore.AXDialogButtons.YesNo, SupervisorCore.AXDialogIcons.Question) == SupervisorCore.AXDialogResultEnum.no)
                        return;

                    SupervisorCore.ShowWaitWindow("Importuje se balení Freeport");
                    // The index here is built without a code list, unlike the product pass.
                    var vProduktech = new UniqueCaseInsensitiveIndex<Produkt>(p, x => x.Kod);


                    var baleni = new DevExpress.Xpo.XPCollection<BaleniProduktu>(p);

                    int sourceFirstRowBaleni = 1;
                    int sourceColBaleni_Kod = 0;
                    int sourceColBaleni_Typ = 1;
                    int sourceColBaleni_CarovyKod = 2;
                    int sourceColBaleni_Hmotnost = 3;
                    int sourceColBaleni_Sirka = 4;
                    int sourceColBaleni_Hloubka = 5;
                    int sourceColBaleni_Vyska = 6;
                    int sourceColBaleni_Popis = 7;
                    int sourceColBaleni_Act = 8;

                    string tempTyp = "";
                    string tempCarKod = "";
                    string tempSku = "";
                    double tempHmotnost = 0.0;
                    double tempRozmerSirka = 0.0;
                    double tempRozmerHloubka = 0.0;
                    double tempRozmerVyska = 0.0;
                    string tempText1 = "";
                    string act = "";

                    // Holds the Oid of each product whose old packaging was already removed in
                    // this run, so later "k/n" rows for it only add packages.
                    List<int> addNewBale = new List<int>();
                    // Becomes false when a periodic save fails, which makes the final save be
                    // skipped and an error reported instead.
                    bool akt = true;
                    for (int rowIndex = sourceFirstRowBaleni; rowIndex < pocetRadku; rowIndex++)
                    {
                        if (rowIndex % 10 == 0)
                            SupervisorCore.ShowWaitWindow(string.Format("Balení {0}/{1}", rowIndex, pocetRadku), null);

                        // The null-conditional is not reached with the default arguments, because
                        // the string reader returns "" rather than null.
                        tempSku = dejHodnotuStringZBunky(sheetSource[rowIndex, sourceColBaleni_Kod].Value)?.Trim();
                        tempTyp = dejHodnotuStringZBunky(sheetSource[rowIndex, sourceColBaleni_Typ].Value);
                        tempCarKod = dejHodnotuStringZBunky(sheetSource[rowIndex, sourceColBaleni_CarovyKod].Value);
                        tempHmotnost = dejHodnotuDoubleZBunky(sheetSource[rowIndex, sourceColBaleni_Hmotnost].Value);
                        tempRozmerSirka = dejHodnotuDoubleZBunky(sheetSource[rowIndex, sourceColBaleni_Sirka].Value);
                        tempRozmerHloubka = dejHodnotuDoubleZBunky(sheetSource[rowIndex, sourceColBaleni_Hloubka].Value);
                        tempRozmerVyska = dejHodnotuDoubleZBunky(sheetSource[rowIndex, sourceColBaleni_Vyska].Value);
                        tempText1 = dejHodnotuStringZBunky(sheetSource[rowIndex, sourceColBaleni_Popis].Value);
                        act = dejHodnotuStringZBunky(sheetSource[rowIndex, sourceColBaleni_Act].Value);

                        if (!string.IsNullOrEmpty(tempSku))
                        {
                            Produkt tempProduct = vProduktech.Find(tempSku);

                            if (tempProduct != null)
                            {
                                // A type without a slash is a total package count. For example,
                                // "3" replaces all of the product's packages with three new ones
                                // coded "1/3", "2/3" and "3/3". All three get the same weight and
                                // dimensions, and none of them gets a barcode. A type that is not
                                // an integer, such as "box", changes nothing.
                                if (!tempTyp.Contains('/'))             // tohle je Freeport --> první řádek
                                           // prvni Balik
                                {
                                    if (int.TryParse(tempTyp, out var pocetBaleni))
                                    {
                                        // Existing packages are removed before new ones are built,
                                        // so reimporting the same row does not duplicate them.
                                        p.Session.Delete(tempProduct.Baleni);
                                        tempProduct.ViceBaliku = true;
                                        for (int i = 1; i <= pocetBaleni; i++)
                                        {
                                            var novy = new BaleniProduktu(p);
                                            novy.Kod = $"{i}/{pocetBaleni}";
                                            novy.Poradi = i;
                                            novy.Vaha = tempHmotnost;
                                            novy.Sirka = tempRozmerSirka;
                                            novy.Delka = tempRozmerHloubka;
                                            novy.Vyska = tempRozmerVyska;
                                            novy.Popis = tempText1;
                                            tempProduct.Baleni.Add(novy);
                                        }
                                    }
                                }
                                else
                                {
                                    // The first slash-typed row for a product deletes its old
                                    // packages. It also deletes the barcode records that point at
                                    // those packages, so none are left pointing at deleted
                                    // packages. Every later row for that product adds one more
                                    // package.
                                    if (!addNewBale.Contains(tempProduct.Oid))
                                    {
                                        foreach (var karta in p.Query<CarovyKodObjektu>().Where(x => tempProduct.Baleni.Contains(x.Baleni)).ToList())
                                            karta.Delete();
                                        p.Session.Delete(tempProduct.Baleni);
                                        addNewBale.Add(tempProduct.Oid);
                                        tempProduct.ViceBaliku = true;
                                    }
                                    BaleniProduktu BaleProd = new BaleniProduktu(p);
                                    BaleProd.Kod = tempTyp;
                                    if (!string.IsNullOrWhiteSpace(tempTyp))
                                    {
                                        // The order comes from the part before the slash: "2/3"
                                        // gives Poradi 2. Convert.ToInt32 throws a FormatException
                                        // when that part is not a number, as in "a/3". Text with a
                                        // single trailing slash, such as "2/", still yields 2.
                                        var poradi = tempTyp.Split('/');
                                        if (poradi.Length > 1)
                                            BaleProd.Poradi = Convert.ToInt32(poradi[0]);
                                    }
                                    BaleProd.CarovyKod = tempCarKod;
                                    BaleProd.Vaha = tempHmotnost;
                                    BaleProd.Sirka = tempRozmerSirka;
                                    BaleProd.Delka = tempRozmerHloubka;
                                    BaleProd.Vyska = tempRozmerVyska;
                                    BaleProd.Popis = tempText1;
                                    tempProduct.Baleni.Add(BaleProd);
                                }
                            }
                        }
                        // Saves every 1000 rows, counted by row index and starting at row 1000, so
                        // a large file is written in batches. Each successful batch adds its own
                        // "OK" line to the report, and a failed save stops the loop.
                        if (rowIndex % 1000 == 0)
                        {
                            akt = false;
                            if (p.Save(true))
                            {
                                vysledekImportu += string.Format("Import balení OK{0}", Environment.NewLine);
                                akt = true;
                            }
                            else
                            {
                                vysledekImportu += string.Format("Chyba při uložení balení{0}{1}", Environment.NewLine, p.Exception.Message);
                                break;
                            }
                        }
                    }

                    SupervisorCore.ShowWaitWindow("Ukládají se změny", null);
                    // The final save runs only when no batch failed. After a failed batch, the
                    // else branch adds the same session error message again.
                    if (akt && p.Save(true))
                    {
                        vysledekImportu += string.Format("Import balení OK{0}", Environment.NewLine);
                        akt = true;
                    }
                    else vysledekImportu += string.Format("Chyba při uložení balení{0}{1}", Environment.NewLine, p.Exception.Message);
                }
                else
                    vysledekImportu += string.Format("Chyba při otevření souboru balení", sourceFolderProdukty);

                SupervisorCore.ShowDialogMessage(vysledekImportu, "");
            }
        }
    }

    /// <summary>
    /// Text cells return their text and numeric cells return the number formatted with the current
    /// culture, so 1.5 may come back as "1,5". Other cell types give null. With the default flag,
    /// null or blank results become "", so callers can call Trim or Contains without a null check.
    /// </summary>
    public static string dejHodnotuStringZBunky(CellValue bunka, bool prazdnyPokudNull = true)
    {
        string vysledek = null;

        if (bunka.IsText)
            vysledek = bunka.TextValue;

        else
        if (bunka.IsNumeric)
            vysledek = bunka.NumericValue.ToString();

        if (prazdnyPokudNull && (string.IsNullOrWhiteSpace(vysledek)))
            vysledek = "";

        return vysledek;
    }

    public static double dejHodnotuDoubleZBunky(CellValue bunka)
    {
        double vysledek = 0;

        if (bunka.IsText && !string.IsNullOrWhiteSpace(bunka.TextValue))
            vysledek = Convert.ToDouble(bunka.TextValue);
        else
        if (bunka.IsNumeric)
            vysledek = bunka.NumericValue;

        return vysledek;
    }

    /// <summary>
    /// Numeric cells go through Convert.ToInt32, which rounds to the nearest integer with halves
    /// going to the even one, so 2.5 becomes 2 and 3.5 becomes 4. Text that is not an integer
    /// throws a FormatException.
    /// </summary>
    public static int dejHodnotuIntegerZBunky(CellValue bunka)
    {
        int vysledek = 0;

        if (bunka.IsText && !string.IsNullOrWhiteSpace(bunka.TextValue))
            vysledek = Convert.ToInt32(bunka.TextValue);
        else
        if (bunka.IsNumeric)
            vysledek = Convert.ToInt32(bunka.NumericValue);

        return vysledek;
    }

    /// <summary>
    /// Returns null when the value is not recognised, so callers keep the stored flag. Text is
    /// lowercased and checked against the true list before the false list, so a word that is in
    /// both lists gives true.
    /// </summary>
    public static bool? dejHodnotuBooleanZBunky(CellValue bunka)
    {
        if (bunka.IsBoolean)
            return bunka.BooleanValue;
        if (bunka.IsText && bunka.TextValue?.ToLower().IsAnyOf("ano", "pravda", "true") == true)
            return true;
        if (bunka.IsText && bunka.TextValue?.ToLower().IsAnyOf("ne", "nie", "pravda", "nepravda", "false") == true)
            return false;

        return null;
    }
}
