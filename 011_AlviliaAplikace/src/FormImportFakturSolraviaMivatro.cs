/*
 * Turns a CSV export of issued invoices into issued invoices in the ERP, in two user steps that
 * share the dicHlavicky dictionary. Opening the file link picks a file and reads it with a fixed
 * code page, checks one header cell and builds one hlavickaImport per invoice number, then shows
 * the invoice count and the date range. The import button later walks those headers and, for each
 * one, finds the "O1" document series of the accounting year that contains its DUZP and checks
 * that the variable symbol is not already in that series. It then creates and fills the invoice
 * with one line and corrected VAT figures and saves or aborts it on its own, so one bad invoice
 * does not stop the rest. The import button works only on what the last file read left in the
 * dictionary, so the file must be read first.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Alvilia.Aplikace
{
    public class FormImportFakturSolraviaMivatro : Forms.FormKlasik
    {
        private AXTextDataField TxtBoxJmenoSouboru;
        private AXTextDataField txtPocetFakturVsouboru;
        private AXTextDataField txtBoxObdobi;
        private AXButtonDataField ButtonImport;
        private AXMemoDataField MemoDataFieldProtokol;
        /// <summary>
        /// Holds the upper-cased path of the last file read and keeps it between clicks, so if the
        /// dialog is cancelled and the field holds no string, the previous file is read again.
        /// </summary>
        string jmenoSouboruHlavicky;

       /// <summary>
       /// Keyed by invoice number after its first three characters are cut off. It is cleared
       /// each time a file is read, so it holds only the rows of the file read last.
       /// </summary>
       Dictionary<string, hlavickaImport> dicHlavicky = new Dictionary<string, hlavickaImport>();



        public FormImportFakturSolraviaMivatro(AXFormTask task = null)
          : base(task)
        {
        }

        /// <summary>
        /// Builds the form's controls; the file field is a hyperlink whose click both chooses and
        /// reads the file, and the button runs the import of what was read.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            TxtBoxJmenoSouboru = new AXTextDataField(this) { Name = "TxtBoxJmenoSouboru", Caption = "Soubor s fakturami" };
            TxtBoxJmenoSouboru.IsHyperlink = true;
            TxtBoxJmenoSouboru.LinkOpened += TxtBoxJmenoSouboru_LinkOpened;
            Add(TxtBoxJmenoSouboru);
            ButtonImport = new AXButtonDataField(this) { Name = "ButtonImport" };
            ButtonImport.Caption = "Importovat";
            Add(ButtonImport);
            ButtonImport.Clicked += ButtonImport_Clicked; ;
            MemoDataFieldProtokol = new AXMemoDataField(this, "MemoDataFieldProtokol")
            {
                Caption = "Protokol"
            };
            Add(MemoDataFieldProtokol);
            txtPocetFakturVsouboru = new AXTextDataField(this) { Name = "txtPocetFakturVsouboru", Caption = "Počet faktur v souboru" };


            Add(txtPocetFakturVsouboru);

            txtBoxObdobi = new AXTextDataField(this) { Name = "txtBoxObdobi", Caption = "Za období" };
            Add(txtBoxObdobi);


        }

        /// <summary>
        /// Reads the chosen CSV into dicHlavicky and writes the invoice count and date range to the
        /// form; any error text collected along the way is shown in one dialog at the end.
        /// </summary>
        private void TxtBoxJmenoSouboru_LinkOpened(object sender, EventArgs e)
        {
            using (OpenFileDialog oFD = new OpenFileDialog())
            {
                oFD.InitialDirectory = string.Format("{0}\\Faktury", SupervisorKlasikCore.Nastaveni.Importy);
                oFD.Title = "Soubor s fakturami";
                oFD.Filter = "CSV soubory (*.csv)|*.csv|Všechny soubory (*.*)|*.*";
                oFD.DefaultExt = "CSV";
                if (oFD.ShowDialog() == DialogResult.OK)
                    TxtBoxJmenoSouboru.Data = oFD.FileName;
            }

            string hlaska = "";
            int pocetFaktur = 0;
            int pocetRadku = 0;

            if (TxtBoxJmenoSouboru.Data is string) jmenoSouboruHlavicky = (string)TxtBoxJmenoSouboru.Data;
            if (jmenoSouboruHlavicky == null)
            {
                hlaska = "Nazadán importní soubor";

            }
            else
            {
                jmenoSouboruHlavicky = jmenoSouboruHlavicky.ToUpper();
                // Cleared before loading, so a new read replaces the headers of the previous file
                // instead of adding to them.
                dicHlavicky.Clear();
                DevExpress.Spreadsheet.Workbook workbook = new DevExpress.Spreadsheet.Workbook();

                // Auto-detection is turned off and code page 1250 is forced, so the accented
                // header text compared below is decoded the same way on every read.
                workbook.Options.Import.Csv.AutoDetectEncoding = false;
                workbook.Options.Import.Csv.Encoding = System.Text.Encoding.GetEncoding(1250);
                workbook.LoadDocument(jmenoSouboruHlavicky, DevExpress.Spreadsheet.DocumentFormat.Csv);
                var worksheet = workbook.Worksheets[0];

                if (worksheet != null)
                {
                    // Row 0 is the header row, so the loop below starts at row 1 and runs up to
                    // the last used row.
                    pocetRadku = worksheet.GetUsedRange().RowCount;
                    DevExpress.Spreadsheet.CellValue cellValue1 = worksheet.Cells[0, 33].Value;
                    bool hlavickaOK = false;

                    // The header check looks only at row 0, column 33 (zero-based); the cell text
                    // is upper-cased before the compare, so "Variabilní symbol" passes as well.
                    if (cellValue1.IsText && cellValue1.TextValue.ToUpper() == "VARIABILNÍ SYMBOL") hlavickaOK = true;

                    if (hlavickaOK)
                    {

                        string cislo = "";
                        string odberatel = "";
                        hlavickaImport hlavicka = null;


                        // Start as opposite extremes so that the first accepted date sets both
                        // bounds.
                        DateTime datumOd = DateTime.MaxValue;
                        DateTime datumDo = DateTime.MinValue;
                        string obdobi = "";


                        SupervisorCore.ShowWaitWindow("Načítají se faktury z CSV");
                        for (int rr = 1; rr < pocetRadku; rr++)
                        {

                            // Read before the try block so the error message in the catch can
                            // still name the invoice.
                            cislo = BLImportProduktu.dejHodnotuStringZBunky(worksheet.Cells[rr, 0].Value, true);
                            try
                            {
                                // Rows without an invoice number are skipped without any message
                                // and are not counted.
                                if (string.IsNullOrWhiteSpace(cislo)) continue;

                                // Rows whose column 5 reads "STORNO" are skipped as well.
                                if (BLImportProduktu.dejHodnotuStringZBunky(worksheet.Cells[rr, 5].Value, true) == "STORNO") continue;
                                // Numbers longer than three characters lose their first three,
                                // e.g. "ABC12345" becomes "12345"; this shortened value is the
                                // dictionary key, the variable symbol and the source of the
                                // document number later.
                                if (cislo.Length > 3) cislo = cislo.Substring(3);

                                odberatel = BLImportProduktu.dejHodnotuStringZBunky(worksheet.Cells[rr, 6].Value, true);


                                // The issue date in column 1 is used as DUZP, issue date and
                                // delivery date alike; a row without it is skipped silently.
                                DateTime? vystaveno = BLImportProduktu.dejHodnotuDatetimeZBunky(worksheet.Cells[rr, 1].Value, false);

                                if (!string.IsNullOrWhiteSpace(odberatel) && !string.IsNullOrWhiteSpace(cislo) && vystaveno.HasValue)
                                {
                                    DateTime DUZP = vystaveno.GetValueOrDefault();
                                    if (DUZP < datumOd) datumOd = DUZP;
                                    if (DUZP > datumDo) datumDo = DUZP;

                                    // Rebuilt on every accepted row, so after the loop it spans
                                    // the earliest to the latest date, in the current culture's
                                    // short date format.
                                    obdobi = string.Format("{0:d} - {1:d}", datumOd, datumDo);


                                    // Only the first row with a given number creates a header;
                                    // later rows with the same number are passed over, so all
                                    // amounts and addresses come from that first row.
                                    hlavicka = dicHlavicky.Find(cislo);

                                    if (hlavicka == null)
                                    {
                                        hlavicka = new hlavickaImport();
                                        hlavicka.cislo = cislo;
                                        hlavicka.odberatel = odberatel;
                                        hlavicka.ico = BLImportProduktu.dejHodnotuStringZBunky(worksheet.Cells[rr, 9].Value, true);
                                        hlavicka.dic = BLImportProduktu.dejHodnotuStringZBunky(worksheet.Cells[rr, 10].Value, true);
                                        hlavicka.datumVystaveni = DUZP;
                                        hlavicka.datumDodani = DUZP;

                                        DateTime? splatnost = BLImportProduktu.dejHodnotuDatetimeZBunky(worksheet.Cells[rr, 3].Value, false);
                                        // The due date comes from column 3 and falls back to the
                                        // DUZP when that cell holds no date.
                                        if (splatnost.HasValue) { DateTime dt = splatnost.GetValueOrDefault(); hlavicka.DatumSplatnosti = dt; } else hlavicka.DatumSplatnosti = DUZP;


                                        hlavicka.DUZP = DUZP;
                                        hlavicka.ulice = BLImportProduktu.dejHodnotuStringZBunky(worksheet.Cells[rr, 11].Value, true);
                                        hlavicka.psc = BLImportProduktu.dejHodnotuStringZBunky(worksheet.Cells[rr, 13].Value, true);
                                        hlavicka.obec = BLImportProduktu.dejHodnotuStringZBunky(worksheet.Cells[rr, 12].Value, true);
                                        hlavicka.zeme = BLImportProduktu.dejHodnotuStringZBunky(worksheet.Cells[rr, 14].Value, true);
                                        hlavicka.telefon = BLImportProduktu.dejHodnotuStringZBunky(worksheet.Cells[rr, 15].Value, true);
                                        hlavicka.email = BLImportProduktu.dejHodnotuStringZBunky(worksheet.Cells[rr, 16].Value, true);


                                        hlavicka.castkaBezDPH = BLImportProduktu.dejHodnotuDecimalZBunky(worksheet.Cells[rr, 44].Value);
                                        // Column 45 holds the gross amount, so the VAT is gross
                                        // minus net, e.g. 1210 - 1000 = 210.
                                        hlavicka.castkaDPH = BLImportProduktu.dejHodnotuDecimalZBunky(worksheet.Cells[rr, 45].Value) - hlavicka.castkaBezDPH;


                                        // The second amount pair, from columns 48 and 49, is taken
                                        // as it stands, with no subtraction.
                                        hlavicka.castkaBezDPHKc = BLImportProduktu.dejHodnotuDecimalZBunky(worksheet.Cells[rr, 48].Value);
                                        hlavicka.castkaDPHKc = BLImportProduktu.dejHodnotuDecimalZBunky(worksheet.Cells[rr, 49].Value);

                                        // The rate is the column 48 amount divided by the column
                                        // 44 net amount, rounded to five places, e.g. 25000 / 1000
                                        // = 25.00000; a zero net amount throws a
                                        // DivideByZeroException, which the catch below records,
                                        // and the row is left out.
                                        decimal kurz = AXMath.Round(hlavicka.castkaBezDPHKc / hlavicka.castkaBezDPH, 5);
                                        hlavicka.kurz = kurz;

                                        hlavicka.mena = BLImportProduktu.dejHodnotuStringZBunky(worksheet.Cells[rr, 43].Value, true);

                                        // The lookup above returned null, so the key is not
                                        // present yet and Add cannot hit a duplicate.
                                        dicHlavicky.Add(cislo, hlavicka);
                                        pocetFaktur++;

                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failing row is reported with its number and the exception text
                                // and is not added; reading goes on with the next row.
                                hlaska += string.Format("{1}Faktura {0} - chyba při načtení dat{1}{2}{1}", cislo, Environment.NewLine, ex.Message);
                            }

                        }

                        // Left empty when no row was accepted.
                        txtBoxObdobi.Data = obdobi;
                        SupervisorCore.HideWaitForm();


                    }
                    else
                        hlaska = "Nenalezen sloupec CENA BRUTTO";
                }
                // Set on every read that gets this far, so a file that fails the header check
                // shows zero.
                txtPocetFakturVsouboru.Data = pocetFaktur;
            }
            if (!string.IsNullOrWhiteSpace(hlaska)) SupervisorCore.ShowDialogMessage(hlaska);
        }
        /// <summary>
        /// Imports every header held in dicHlavicky through one data space, saving or aborting each
        /// invoice on its own and writing a line per invoice to the protocol memo; with an empty
        /// dictionary nothing happens and no dialog appears.
        /// </summary>
        private void ButtonImport_Clicked(object sender, EventArgs e)
        {

            try
            {
                string protokol = "";

                bool stav_ok = true;
                bool vse_ok = true;
                string hlaska = "";

                int pocetFaktur = 0;
                int pocetFakturVsouboru = dicHlavicky.Count;
                // Counts invoices already attempted, for the progress text only.
                int pocetFaktnrOriginal = 0;
                if (pocetFakturVsouboru > 0)
                {
                    SupervisorCore.ShowWaitWindow("Probíhá import faktur");
                    protokol = "Začátek importu v " + DateTime.Now.ToString() + Environment.NewLine + Environment.NewLine;
                    using (var sp = new DatovyProstor("FakturaVystavena", false))
                    {

                        DataInfo datainfoFV = SupervisorKlasikCore.DejDataInfo(typeof(FakturaVystavena), sp.Session);


                        FakturaVystavena fakturaVystavena = null;

                        // The DUZP of the first header is used to check that a series exists.
                        // Each invoice then goes into the series of its own DUZP's accounting year.
                        DateTime dt = dicHlavicky.Values.FirstOrDefault()?.DUZP ?? DateTime.Today;

                     RadaDokladu radFV = sp.Query<RadaDokladu>().Where(x => x.TypDokladu != null && x.TypDokladu == datainfoFV  && x.UcetniRok.DatumOd <= dt && x.UcetniRok.DatumDo >= dt && x.Rada == "O1")
                         .FirstOrDefault();

                        
                        // With no series for the first header's date nothing is imported, and the
                        // final dialog reports errors.
                        if (radFV == null)
                        {
                            hlaska += string.Format("Nenalezena řada faktur O2 pro datum {0}",dt);
                            stav_ok = false;
                        }
                        else
                        {
                            foreach (hlavickaImport hlavicka in dicHlavicky.Values)
                            {

                                // The counter is raised after the text is built, so the first
                                // invoice shows 0/N.
                                SupervisorCore.ShowWaitWindow(string.Format("Probíhá import faktur {0}/{1}", pocetFaktnrOriginal, pocetFakturVsouboru));
                                pocetFaktnrOriginal++;
                                string kod = hlavicka.cislo;
                                // stav_ok is reset for every invoice. vse_ok collects the failures
                                // of all invoices for the final dialog.
                                stav_ok = true;

                                // The query lambda captures the variable dt, so assigning it first
                                // makes the lookup use this invoice's DUZP.
                                dt = hlavicka.DUZP;
                                radFV = sp.Query<RadaDokladu>().Where(x => x.TypDokladu != null && x.TypDokladu == datainfoFV && x.UcetniRok.DatumOd <= dt && x.UcetniRok.DatumDo >= dt && x.Rada == "O1")
                                    .FirstOrDefault();
                                if (radFV == null)
                                {
                                    hlaska += string.Format("Nenalezena řada faktur O2 pro datum {0}{1}", dt, Environment.NewLine);
                                    stav_ok = false;
                                }

                                // Runs only when a series was found; an invoice whose variable
                                // symbol already exists in that series is skipped.
                                if (stav_ok && sp.Query<FakturaVystavena>().Any(x => x.Rada.Oid == radFV.Oid && x.VariabilniSymbol == kod))
                                {
                                    hlaska += string.Format("Faktura {0} v ERP již existuje{1}", kod, Environment.NewLine);
                                    stav_ok = false;
                                }

                                long cislo = 0;


                                try
                                {
                                    // The document number is the code without its first two
                                    // characters, e.g. "2400123" gives 123; a code shorter than
                                    // two characters or with non-digits ends in the catch, and
                                    // this parse runs even when an earlier check already failed,
                                    // so one invoice can collect two messages.
                                    cislo = Convert.ToInt64(kod.Substring(2));
                                }
                                catch
                                {
                                    hlaska += string.Format("Faktura {0} - nelze převést na číslo dokladu{1}"
                                                   , kod, Environment.NewLine);
                                    stav_ok = false;

                                }


                                if (stav_ok)

                                {

                                    // Creates the document in the found series with the parsed
                                    // number; a null result is reported as an internal error.
                                    fakturaVystavena = Doklad.Poridit<FakturaVystavena>(radFV, cislo);

                                    if (fakturaVystavena != null)
                                    {
                                        fakturaVystavena.Datum = hlavicka.datumDodani;
                                        fakturaVystavena.DatumPorizeni = hlavicka.datumVystaveni;
                                        fakturaVystavena.DUZP = hlavicka.DUZP;
                                        fakturaVystavena.Ico = hlavicka.ico;

                                        fakturaVystavena.DIC = hlavicka.dic; ;
                                        fakturaVystavena.PravniSubjektJmeno = hlavicka.odberatel;

                                        fakturaVystavena.MistoPlneni = MistoPlneniDPHEnum.Tuzemsko;
                                        fakturaVystavena.VariabilniSymbol = hlavicka.cislo;
                                        // The shortened invoice number is written both as the
                                        // variable symbol, which the duplicate check above
                                        // searches, and as the evidence number.
                                        fakturaVystavena.EvidencniCisloDD = hlavicka.cislo;
                                        string koduhrady = "PRE";

                                        fakturaVystavena.DesetinnychMistZaokrohleni = 2;
                                        fakturaVystavena.ZpusobUhrady = sp.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod == koduhrady);



                                        // The currency is matched by the code from column 43; when
                                        // no currency has that code the invoice keeps whatever
                                        // currency it was created with.
                                        Mena mena = sp.Query<Mena>().FirstOrDefault(x => x.Kod == hlavicka.mena);
                                        if (mena != null)
                                        {
                                            fakturaVystavena.Mena = mena;

                                            if (!mena.JeNarodniMena)
                                            {
                                                // The file's rate is applied only to a foreign
                                                // currency and only while the current rate is 0 or
                                                // 1, so a rate the new document already carries is
                                                // kept; Convert.ToSingle stores it as a float.
                                                if (fakturaVystavena.KurzMeny == 1 || fakturaVystavena.KurzMeny == 0)
                                                {
                                                    fakturaVystavena.KurzMeny = Convert.ToSingle(hlavicka.kurz);
                                                }
                                            }
                                        }

                                        // The due date from the file goes onto the ledger item
                                        // when one exists.
                                        PolozkaSaldokonta splatnostraw = fakturaVystavena.PohybSaldokonta.PolozkaSalda;
                                        if (splatnostraw != null)
                                        {
                                            splatnostraw.DatumSplatnosti = hlavicka.DatumSplatnosti;
                                        }



                                        // Street, postcode and town are written only when the
                                        // invoice has a registered-address object.
                                        if (fakturaVystavena.SubjektSidlo != null)
                                        {
                                            fakturaVystavena.SubjektSidlo.Ulice = hlavicka.ulice;
                                            fakturaVystavena.SubjektSidlo.PSC = hlavicka.psc;
                                            fakturaVystavena.SubjektSidlo.Obec = hlavicka.obec;

                                        }
                                        fakturaVystavena.ProvozovnaKontaktniTelefon = hlavicka.telefon;

                                        fakturaVystavena.ProvozovnaKontaktniEmail = hlavicka.email;


                                        // Prices are entered without VAT, so the single line below
                                        // carries the net amount.
                                        fakturaVystavena.JsouCenySDPH = false;

                                        #region Radky



                                        // Each invoice gets exactly one line, with VAT group
                                        // "PT21", the net amount from the file and account
                                        // "604100".
                                        RadekFakturyVystavene radek1 = new RadekFakturyVystavene(sp);

                                        fakturaVystavena.Radky.Add(radek1);



                                        radek1.SkupinaDPH = sp.Query<SkupinaDPH>().Where(x => x.Kod == "PT21").FirstOrDefault();





                                        radek1.Castka = hlavicka.castkaBezDPH;



                                        radek1.Ucet = sp.Query<Ucet>().FirstOrDefault(x => x.Kod == "604100");
                                        // VAT is recomputed first and manual correction turned on;
                                        // then every VAT line whose group has DanSkupWinklasik
                                        // equal to 7 gets the base and tax from the file in place
                                        // of the computed figures.
                                        fakturaVystavena.PrepoctiDPH();
                                        int dan = 7;
                                         fakturaVystavena.ManualniKorekceDPH = true;
                                        foreach (RadekDPH DPH in fakturaVystavena.RadkyDPH)
                                        {
                                            if (DPH.SkupinaDPH.DanSkupWinklasik == dan)
                                            {
                                                DPH.ZakladCM = hlavicka.castkaBezDPH;
                                                DPH.DanPovinnostCM = hlavicka.castkaDPH;

                                            }
                                        }


                                        #endregion Radky


                                    }
                                    else
                                    {
                                        hlaska = string.Format("Interni chyba při vytvoření faktury");

                                    }

                                }
                                // stav_ok decides per invoice whether the data space is aborted or
                                // saved; a save that returns false is reported with the data
                                // space's exception message.
                                if (!stav_ok)
                                {
                                    sp.Prerusit();
                                }
                                else if (sp.Ulozit())
                                {
                                    hlaska += string.Format("Faktura {0} - OK{1}", kod, Environment.NewLine);
                                    pocetFaktur++;
                                }
                                else
                                {
                                    hlaska += string.Format("FAKTURA {0} - chyba při uložení - {1}{2}",
                                                                   kod, sp.Exception?.Message, Environment.NewLine);

                                    stav_ok = false;

                                }
                                if (!stav_ok) vse_ok = false;
                            }
                        }
                    }
                    // All per-invoice messages, both OK and failures, are appended to the protocol
                    // between its start and end lines.
                    protokol += hlaska;
                    protokol += string.Format("{0}Konec importu v {1} - načteno {2} faktur", Environment.NewLine, DateTime.Now, pocetFaktur);
                    MemoDataFieldProtokol.Data = protokol;

                    // The error dialog appears when the last invoice failed or any earlier one
                    // did.
                    if (!stav_ok || !vse_ok) SupervisorCore.ShowDialogMessage("Dokončeno - vykytly se chyby");
                    else SupervisorCore.ShowDialogMessage("Dokončeno - OK");
                }

            }
            catch (Exception ex)
            {
                // An exception that escapes the loop stops the remaining invoices and is shown to
                // the user.
                SupervisorCore.ShowException(ex);

            }
            finally
            {
                // Runs on every path, so the wait window opened above is closed even after an
                // exception.
                SupervisorCore.HideWaitForm();
            }
        }

        public override string GetCaption()
        {
            return "Import faktur Bratador";
        }

        /// <summary>
        /// One invoice header built from the first CSV row with a given number; the amount pairs
        /// are the net and VAT from columns 44 and 45 and the two values from columns 48 and 49.
        /// </summary>
        private class hlavickaImport
        {
            public string cislo { get; set; }
            public string ico { get; set; }
            public string dic { get; set; }
            public string odberatel { get; set; }
            public string ulice { get; set; }
            public string psc { get; set; }
            public string obec { get; set; }
            public string telefon { get; set; }
            public string email { get; set; }
            public string zeme { get; set; }
            public DateTime datumVystaveni { get; set; }
            public DateTime datumDodani { get; set; }
            public DateTime DUZP { get; set; }
            public DateTime DatumSplatnosti { get; set; }
            public string mena { get; set; }
            public decimal kurz { get; set; }
            public decimal castkaBezDPH { get; set; }
            public decimal castkaDPH { get; set; }
            public decimal castkaBezDPHKc { get; set; }
            public decimal castkaDPHKc { get; set; }


        }

        private class radekImport
        {
            public string cislo { get; set; }
            public string produktNazev { get; set; }
            public decimal castka { get; set; }
        }
    }
}
