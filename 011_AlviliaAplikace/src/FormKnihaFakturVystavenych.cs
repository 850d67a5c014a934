/*
 * Extends the issued-invoice book with an Import submenu of buttons, each wired to its own Clicked
 * handler. Most handlers create a dedicated import form, call Run with no arguments and show it
 * without waiting for it. ImportFakturoid_Clicked awaits a static import call, then shows and logs
 * its result message. ImportXMValsaNia_Clicked imports one XML file in place: it picks a document
 * series from the invoice number, creates a new invoice through ZalozData, fills the header from
 * the file, adds lines under a group tied to an existing delivery note, and recalculates. Errors
 * are gathered in one string and shown once at the end.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Torravio.Graphics;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Formulář knihy vystavených faktur
    /// </summary>
    public class FormKnihaFakturVystavenych : Forms.FormKniha<FakturaVystavena>
    {
        /// <summary>
        /// The optional task goes straight to the base book form; with no argument, null is passed
        /// on.
        /// </summary>
        public FormKnihaFakturVystavenych(Torravio.Framework.AXFormTask task = null) : base(task)
        {
        }
        /// <summary>
        /// Vygeneruje menu knihy vystavených faktur
        /// </summary>
        public override void GenerujMenu()
        {
            // The base menu is built first, so the Import submenu is added after the inherited
            // actions in AkceGroup.
            base.GenerujMenu();
            // All import buttons go into this one submenu, and it is attached to the form only at
            // the end of the method.
            AXMenu polozkaMenu = new AXMenu(this, "import");
            polozkaMenu.ImageName = "MoveDown";
            polozkaMenu.Enabled = true;
            polozkaMenu.Caption = "Import";
            // One variable is reused for every button; each button is added to Items before the
            // variable is given the next new button, so none is lost.
            AXMenuButton polozka;
            polozka = new AXMenuButton(this, "DMS");
            polozka.Enabled = true;
            polozka.Caption = "Import z DMS";
            polozka.Clicked += this.ImportDMS_Clicked;
            polozkaMenu.Items.Add(polozka);
            polozka = new AXMenuButton(this, "TEAS");
            polozka.Enabled = true;
            polozka.Caption = "Import z TEAS";
            polozka.Clicked += this.ImportTEAS_Clicked;
            polozkaMenu.Items.Add(polozka);
            polozka = new AXMenuButton(this, "importFakturoid");
            polozka.Caption = "Fakturoid";
            polozka.Enabled = true;
            polozka.ImageName = "Import";
            // Only this button gets an explicit ShowMode, covering the All, Minimal and Quick
            // modes and the Ctrl and Shift flags; the other buttons keep whatever the framework
            // sets by default.
            polozka.ShowMode = AXMenuItem.MenuShowModeEnum.Ctrl | AXMenuItem.MenuShowModeEnum.All | AXMenuItem.MenuShowModeEnum.Minimal | AXMenuItem.MenuShowModeEnum.Quick | AXMenuItem.MenuShowModeEnum.Shift;
            polozka.Clicked += this.ImportFakturoid_Clicked;
            polozkaMenu.Items.Add(polozka);
            polozka = new AXMenuButton(this, "Shoptet");
            polozka.Enabled = true;
            polozka.Caption = "Import z Shoptetu";
            polozka.Clicked += this.ImportShoptet_Clicked;
            polozkaMenu.Items.Add(polozka);
            polozka = new AXMenuButton(this, "ZENTENIX");
            polozka.Enabled = true;
            polozka.Caption = "Import z ZENTENIX";
            polozka.Clicked += this.ImportZentenix_Clicked;
            polozkaMenu.Items.Add(polozka);
            polozka = new AXMenuButton(this, "ASES");
            polozka.Enabled = true;
            polozka.Caption = "Import ASES";
            polozka.Clicked += this.ImportASES_Clicked;
            polozkaMenu.Items.Add(polozka);
            polozka = new AXMenuButton(this, "XMLAPLEX");
            polozka.Enabled = true;
            polozka.Caption = "Import XML TORRAVIO";
            polozka.Clicked += this.ImportXMLTorravio_Clicked;
            polozkaMenu.Items.Add(polozka);
            polozka = new AXMenuButton(this, "SOLRAVIA");
            polozka.Enabled = true;
            polozka.Caption = "Import NORRAFEN";
            polozka.Clicked += this.ImportSolravia_Clicked;
            polozkaMenu.Items.Add(polozka);
            polozka = new AXMenuButton(this, "FIR_BRATADOR");
            polozka.Enabled = true;
            polozka.Caption = "Import NORRAFEN Bratador";
            polozka.Clicked += this.ImportSolraviaMivatro_Clicked;
            polozkaMenu.Items.Add(polozka);
            polozka = new AXMenuButton(this, "GARDETIA");
            polozka.Enabled = true;
            polozka.Caption = "Import AUTO HOREČKA";
            polozka.Clicked += this.ImportGardeTia_Clicked;
            polozkaMenu.Items.Add(polozka);
            polozka = new AXMenuButton(this, "VALSANIA");
            polozka.Enabled = true;
            polozka.Caption = "Import ŠKODA AUTO";
            polozka.Clicked += this.ImportXMValsaNia_Clicked;
            polozkaMenu.Items.Add(polozka);

            polozka = new AXMenuButton(this, "XMLPOHODA");
            polozka.Enabled = true;
            polozka.Caption = "Import XML pohoda";
            polozka.Clicked += this.ImportXMLPohoda_Clicked;
            polozkaMenu.Items.Add(polozka);
            polozka = new AXMenuButton(this, "GARDERIX");
            polozka.Enabled = true;
            polozka.Caption = "Import Český Tisk";
            polozka.Clicked += this.ImportGardeRix_Clicked;
            polozkaMenu.Items.Add(polozka);

            // Adding the finished submenu to AkceGroup is what makes these buttons visible; until
            // then they exist only as objects.
            this.AkceGroup.Items.Add(polozkaMenu);
        }

        /// <summary>
        /// The handler is async void because it is an event handler; the UI stays responsive while
        /// the import runs.
        /// </summary>
        private async void ImportFakturoid_Clicked(object sender, EventArgs e)
        {
            string message = "";
            message = await ChovaniFakturyVystavene.ImportFakturzFakturoid();
            // The message returned by the import is both shown to the user and written to the
            // event log at Normal severity, so the same text appears in both places.
            MessageBox.Show(message, "Výsledek importu", MessageBoxButtons.OK, MessageBoxIcon.Information);
            SupervisorCore.LogEvent("Import z fakturoidu", message, LogSeverityEnum.Normal);
        }
        /// <summary>
        /// The whole import runs inside one try with a finally, so the wait window is hidden on
        /// every exit path, including the early returns.
        /// </summary>
        private void ImportXMValsaNia_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The path and the flag are copied out of the dialog inside the using block,
                // before it is disposed.
                string path = "";
                bool nacist = false;
                using (FormImportFakturValsaNia form = new FormImportFakturValsaNia())
                {
                    form.IsNested = true;
                    form.ShowOKButton = false;
                    form.ShowDialog();
                    path = form.jmenoSOuboruXML;
                    nacist = form.nacist;
                }
                // If the dialog's nacist flag is false, the handler returns without any message.
                if (!nacist)
                {
                    return;
                }
                // A confirmed dialog with a blank path gets its own message and stops before any
                // file access.
                if (string.IsNullOrWhiteSpace(path))
                {
                    SupervisorCore.ShowDialogMessage("Nezadán soubor", "", SupervisorCore.AXDialogButtons.OK, null);
                    return;
                }

                bool souborOk = true;
                string chyba = "";
                XElement koren = null;
                // A load failure is logged as a warning and only clears souborOk; chyba stays
                // empty, so the closing dialog shows empty text.
                try
                {
                    koren = XElement.Load(path);
                }
                catch (Exception ex)
                {
                    SupervisorCore.LogException(ex, LogSeverityEnum.Warning);
                    souborOk = false;
                }

                if (souborOk && koren != null)
                {
                    // Descendants searches the whole tree, so the first Faktura element is found
                    // at any depth and regardless of its namespace.
                    XElement faktura = koren.Descendants().FirstOrDefault(x => x.Name.LocalName == "Faktura");
                    if (faktura == null)
                    {
                        chyba = "Nenalezen element Faktura";
                        souborOk = false;
                    }
                    else
                    {
                        float kurz = Convert.ToSingle(faktura.Element("CastkaMenaKurs").Element("Kurs")?.Value ?? "0");
                        XElement hlavickaFaktury = faktura.Element("HlavickaFaktury");
                        string str = hlavickaFaktury.Element("CisloFaktury").Value;
                        // The invoice number must be numeric; a non-numeric value throws here and
                        // ends up in the outer catch, while 0 is reported as a missing number.
                        long cisloFaktury = Convert.ToInt64(str);
                        if (cisloFaktury == 0)
                        {
                            chyba = "Chybí číslo faktury";
                            souborOk = false;
                        }
                        else
                        {
                            DataInfo datainfoFV = SupervisorKlasikCore.DejDataInfo(typeof(FakturaVystavena));
                            // The series is the first one for the issued-invoice type whose range
                            // CisloOd..CisloDo contains the number; for example, number 1500
                            // matches a series 1000..1999 but not 2000..2999.
                            RadaDokladu rada = (
                                from x in datainfoFV.Session.Query<RadaDokladu>()
                                where x.TypDokladu != null &&
                                x.TypDokladu == datainfoFV &&
                                x.CisloOd <= cisloFaktury &&
                                x.CisloDo >= cisloFaktury
                                select x).FirstOrDefault();
                            // ZalozData creates the new document and its form; if the result is
                            // not this form type or has no document, the handler ends without
                            // setting chyba, so no message is shown.
                            FormDokladFakturaVystavena formDoklad = ChovaniAplikace.ZalozData(this, typeof(FakturaVystavena), rada, cisloFaktury) as FormDokladFakturaVystavena;
                            if (formDoklad != null)
                            {
                                FakturaVystavena doklad = formDoklad.Doklad;
                                if (doklad != null)
                                {
                                    // The wait window is opened only once a document exists, but
                                    // HideWaitForm in the finally block runs for every path.
                                    SupervisorCore.ShowWaitWindow("Načítá se faktura", null);
                                    DateTime akt = DateTime.MinValue;
                                    string icoZakaznika = "";

                                    // The envelope is looked up from the root, not from Faktura,
                                    // so it may sit anywhere in the file.
                                    XElement obalka = koren.Descendants().FirstOrDefault(x => x.Name.LocalName == "Obalka");
                                    if (obalka == null)
                                    {
                                        chyba = "Nenalezen element Obalka";
                                        souborOk = false;
                                    }
                                    else
                                    {
                                        XElement prenos = obalka.Descendants().FirstOrDefault(x => x.Name.LocalName == "Prenos");
                                        // Transfer dates use the exact eight-digit pattern year,
                                        // month, day; any other form or an empty value throws and
                                        // reaches the outer catch.
                                        akt = DateTime.ParseExact(prenos.Element("DatumPrenosu")?.Value ?? "", "yyyyMMdd", null);
                                        XElement zakaznik = obalka.Descendants().FirstOrDefault(x => x.Name.LocalName == "Zakaznik");
                                        if (zakaznik == null)
                                        {
                                            chyba = "Nenalezen element Zakaznik";
                                            souborOk = false;
                                        }
                                        else
                                        {
                                            icoZakaznika = zakaznik.Element("ICO_Zakaznika")?.Value ?? "";
                                        }
                                    }

                                    // Reaching this point with souborOk true means obalka was
                                    // found, so the null-check inside is not repeated.
                                    if (souborOk)
                                    {
                                        // This element is only checked for presence; nothing is
                                        // read from it.
                                        if (obalka.Descendants().FirstOrDefault(x => x.Name.LocalName == "PropocetDani") == null)
                                        {
                                            chyba = "Nenalezen element PrepocetDani";
                                            souborOk = false;
                                        }
                                    }

                                    if (souborOk)
                                    {
                                        // These header parses run before the inner try, so a bad
                                        // date is shown through ShowException rather than through
                                        // chyba.
                                        DateTime datumSplatnosti = DateTime.ParseExact(hlavickaFaktury.Element("DatumSplatnosti")?.Value ?? "", "yyyyMMdd", null);
                                        DateTime datumFaktury = DateTime.ParseExact(hlavickaFaktury.Element("DatumFaktury")?.Value ?? "", "yyyyMMdd", null);
                                        string XMLkodmeny = hlavickaFaktury.Element("MenaCC").Value;
                                        try
                                        {
                                            if (!string.IsNullOrWhiteSpace(icoZakaznika))
                                            {
                                                // The customer is matched by ICO; with no match, the
                                                // subject chosen by ZalozData stays on the document.
                                                Firma firma = (from x in doklad.Session.Query<Firma>() where x.Ico == icoZakaznika select x).FirstOrDefault();
                                                if (firma != null) doklad.Subjekt = firma;
                                            }

                                            // Imported amounts are treated as prices without VAT
                                            // and rounded to two decimal places.
                                            doklad.JsouCenySDPH = false;
                                            doklad.DesetinnychMistZaokrohleni = 2;
                                            doklad.DatumPorizeni = akt;
                                            doklad.MistoPlneni = MistoPlneniDPHEnum.Neurceno;
                                            doklad.DUZP = datumFaktury;
                                            doklad.Datum = datumFaktury;
                                            // The currency is matched by code; an unknown code
                                            // keeps the document's current currency.
                                            Mena mena = (from x in doklad.Session.Query<Mena>() where x.Kod == XMLkodmeny select x).FirstOrDefault();
                                            if (mena != null) doklad.Mena = mena;
                                            if (kurz != 0) doklad.KurzMeny = kurz;
                                            // The due date is set only if a balance item already
                                            // exists on the document.
                                            if (doklad.PohybSaldokonta.PolozkaSalda != null)
                                            {
                                                doklad.PohybSaldokonta.PolozkaSalda.DatumSplatnosti = datumSplatnosti;
                                            }

                                            XElement dodavka = faktura.Element("Dodavka");
                                            XElement xDodaciList = dodavka.Element("DodaciList");
                                            // The delivery note number is required; a missing
                                            // element becomes an empty string, which fails to
                                            // convert, and that error is captured by the inner
                                            // catch as chyba.
                                            long cisloDL = Convert.ToInt64(xDodaciList.Element("CisloDodacihoListu")?.Value ?? "");
                                            DodaciList dodaciList = (from x in doklad.Session.Query<DodaciList>() where x.Cislo == cisloDL select x).FirstOrDefault();
                                            // Without a matching delivery note no group or lines
                                            // are added, but the header values set above remain on
                                            // the document.
                                            if (dodaciList == null)
                                            {
                                                chyba = string.Format("Nenalezen DL {0}", cisloDL);
                                                souborOk = false;
                                            }
                                            else
                                            {
                                                // The group is linked in both directions: the group
                                                // points to the delivery note as its source, and the
                                                // delivery note points back to the group.
                                                SkupinaFakturyVystavene skupina = new SkupinaFakturyVystavene(doklad.Session);
                                                doklad.Skupiny.Add(skupina);
                                                skupina.Text = "Dodávka dle DL";
                                                skupina.Podklad = dodaciList;
                                                dodaciList.SkupinaFaktury = skupina;

                                                // Every RadkaFaktury element anywhere under Dodavka
                                                // becomes one line, in document order; rows without
                                                // a Polozka child are skipped.
                                                foreach (XElement xRadek in dodavka.Descendants().Where(x => x.Name.LocalName == "RadkaFaktury"))
                                                {
                                                    XElement xPolozka = xRadek.Element("Polozka");
                                                    if (xPolozka == null) continue;

                                                    RadekFakturyVystavene radek = new RadekFakturyVystavene(doklad.Session);
                                                    string cisloDilu = xPolozka.Element("CisloDiluZakaznika")?.Value ?? "";
                                                    Produkt produkt = null;
                                                    // The part number is trimmed before the lookup so
                                                    // that padding in the file cannot block a match on
                                                    // KodDodavatele.
                                                    cisloDilu = cisloDilu.Trim();
                                                    if (!string.IsNullOrWhiteSpace(cisloDilu))
                                                    {
                                                        produkt = (from x in doklad.Session.Query<Produkt>() where x.KodDodavatele == cisloDilu select x).FirstOrDefault();
                                                    }
                                                    // An unmatched part number is kept as text on the
                                                    // line, so the line still shows which part it was.
                                                    if (produkt == null) radek.Text2 = cisloDilu;
                                                    else radek.Produkt = produkt;

                                                    // A quantity of 0 leaves the line's default quantity
                                                    // and skips the unit price, so only Castka is set.
                                                    double mnozstvi = Convert.ToDouble(xPolozka.Element("DodaneMnozstvi")?.Value ?? "");
                                                    if (mnozstvi != 0) radek.Mnozstvi = mnozstvi;
                                                    decimal castka = Convert.ToDecimal(xPolozka.Element("CenaCelkemNetto")?.Value ?? "");
                                                    // The unit price is the net total divided by the
                                                    // quantity, rounded to 4 places; for example, 1000
                                                    // over 3 gives 333.3333 while Castka stays 1000.
                                                    if (mnozstvi != 0) radek.Cena = AXMath.Round(castka / Convert.ToDecimal(mnozstvi), 4);
                                                    radek.Castka = castka;

                                                    decimal sazbaDPH = Convert.ToDecimal(xPolozka.Element("SazbaDPH")?.Value ?? "0");
                                                    // The rate picks the code: 20 or more gives 7,
                                                    // anything above 0 and below 20 gives 2, and 0, a
                                                    // missing rate or a negative rate keeps 17; for
                                                    // example, 21 maps to 7 and 12 maps to 2.
                                                    int kodDPHklasik = 17;
                                                    if (sazbaDPH >= 20)
                                                    {
                                                        kodDPHklasik = 7;
                                                    }
                                                    else if (sazbaDPH > 0 && sazbaDPH < 20)
                                                    {
                                                        kodDPHklasik = 2;
                                                    }
                                                    // The first VAT group whose DanSkupWinklasik equals
                                                    // the code is used; with no match the line gets
                                                    // null.
                                                    radek.SkupinaDPH = (from x in doklad.Session.Query<SkupinaDPH>() where x.DanSkupWinklasik == kodDPHklasik select x).FirstOrDefault();
                                                    radek.Skupina = skupina;

                                                    doklad.Radky.Add(radek);
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // Conversion or lookup errors inside the line loop
                                            // stop further lines, and the exception text becomes
                                            // the message shown at the end.
                                            souborOk = false;
                                            chyba = ex.Message;
                                        }
                                    }
                                    // Recalculation runs whenever a document exists, even after an
                                    // error, so lines added before the failure are totalled too.
                                    doklad.PrepoctiDoklad();
                                }
                            }
                        }
                    }
                }

                // All failures that set souborOk false share this single dialog, which shows
                // whatever chyba holds at that point.
                if (!souborOk)
                {
                    SupervisorCore.ShowDialogMessage(chyba, "", SupervisorCore.AXDialogButtons.OK, null);
                }
            }
            catch (Exception ex)
            {
                // Exceptions thrown outside the inner try, such as bad numbers, dates or missing
                // elements, are shown here instead of through chyba.
                SupervisorCore.ShowException(ex, LogSeverityEnum.Normal, null);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }
        /// <summary>
        /// Each of these handlers follows the same pattern: a new form, Run with an empty argument
        /// array, then a non-modal Show; no reference is kept, so the form manages itself after
        /// opening.
        /// </summary>
        private void ImportGardeTia_Clicked(object sender, EventArgs e)
        {
            FormImportFakturXMLGardeTia form = new FormImportFakturXMLGardeTia();
            form.Run(new object[] { });
            form.Show();
        }
        private void ImportSolravia_Clicked(object sender, EventArgs e)
        {
            FormImportFakturSolravia form = new FormImportFakturSolravia();
            form.Run(new object[] { });
            form.Show();
        }
        private void ImportSolraviaMivatro_Clicked(object sender, EventArgs e)
        {
            FormImportFakturSolraviaMivatro form = new FormImportFakturSolraviaMivatro();
            form.Run(new object[] { });
            form.Show();
        }
        /// <summary>
        /// Bound to the ASES button; the form opens alongside the book, so several imports can be
        /// open at the same time.
        /// </summary>
        private void ImportASES_Clicked(object sender, EventArgs e)
        {
            FormImportFakturASES form = new FormImportFakturASES();
            form.Run(new object[] { });
            form.Show();
        }
        private void ImportZentenix_Clicked(object sender, EventArgs e)
        {
            FormImportFakturZentenix form = new FormImportFakturZentenix();
            form.Run(new object[] { });
            form.Show();
        }
        private void ImportShoptet_Clicked(object sender, EventArgs e)
        {
            FormImportFakturShoptet form = new FormImportFakturShoptet();
            form.Run(new object[] { });
            form.Show();
        }
        private void ImportTEAS_Clicked(object sender, EventArgs e)
        {
            FormImportFakturTEAS form = new FormImportFakturTEAS();
            form.Run(new object[] { });
            form.Show();
        }
        /// <summary>
        /// Bound to the button with key XMLAPLEX, not to a key matching the handler's name.
        /// </summary>
        private void ImportXMLTorravio_Clicked(object sender, EventArgs e)
        {
            FormImportFakturXMLTorravio form = new FormImportFakturXMLTorravio();
            form.Run(new object[] { });
            form.Show();
        }
        /// <summary>
        /// Bound to the first button in the submenu, which is added directly after the base menu is
        /// built.
        /// </summary>
        private void ImportDMS_Clicked(object sender, EventArgs e)
        {
            FormImportFakturDMS form = new FormImportFakturDMS();
            form.Run(new object[] { });
            form.Show();
        }
        private void ImportXMLPohoda_Clicked(object sender, EventArgs e)
        {
            FormImportFakturXMLPohoda form = new FormImportFakturXMLPohoda();
            form.Run(new object[] { });
            form.Show();
        }
        /// <summary>
        /// Bound to the GARDERIX button, the last one added before the submenu is attached.
        /// </summary>
        private void ImportGardeRix_Clicked(object sender, EventArgs e)
        {
            FormImportFakturGardeRix form = new FormImportFakturGardeRix();
            form.Run(new object[] { });
            form.Show();
        }
    }
}
