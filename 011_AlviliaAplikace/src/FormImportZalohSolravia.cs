/*
 * Reads a spreadsheet of advance invoices into memory and then creates issued advances
 * (ZalohaVystavena) from it. The file link handler loads the first worksheet, requires the text
 * VAT KWOTA in R2, and walks the rows from the third onward, grouping them by the invoice number
 * in column Q. The first row of each number becomes a hlavickaImport in dicHlavicky, and every
 * valid row adds a radekImport with its amount to listRadky. The import button works only from
 * those two collections and never rereads the file. It picks one document series by date, skips
 * numbers already in that series, builds and saves each advance separately, and writes a protocol
 * into the memo field.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Spreadsheet;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using Alvilia.Aplikace.Core;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class FormImportZalohSolravia : FormKlasik
    {
        private AXTextDataField TxtBoxJmenoSouboru;
        private AXTextDataField txtPocetFakturVsouboru;
        private AXTextDataField txtBoxObdobi;
        private AXButtonDataField ButtonImport;
        private AXMemoDataField MemoDataFieldProtokol;

        public FormImportZalohSolravia(AXFormTask task = null) : base(task) { }

        protected override void Init()
        {
            base.Init();
            TxtBoxJmenoSouboru = new AXTextDataField(this) { Name = "TxtBoxJmenoSouboru", Caption = "Soubor s fakturami" };
            TxtBoxJmenoSouboru.IsHyperlink = true;
            TxtBoxJmenoSouboru.LinkOpened += TxtBoxJmenoSouboru_LinkOpened;
            Add(TxtBoxJmenoSouboru);

            ButtonImport = new AXButtonDataField(this) { Name = "ButtonImport", Caption = "Importovat" };
            Add(ButtonImport);
            ButtonImport.Clicked += ButtonImport_Clicked;

            MemoDataFieldProtokol = new AXMemoDataField(this, "MemoDataFieldProtokol") { Caption = "Protokol" };
            Add(MemoDataFieldProtokol);
            txtPocetFakturVsouboru = new AXTextDataField(this) { Name = "txtPocetFakturVsouboru", Caption = "Počet faktur v souboru" };
            Add(txtPocetFakturVsouboru);
            txtBoxObdobi = new AXTextDataField(this) { Name = "txtBoxObdobi", Caption = "Za období" };
            Add(txtBoxObdobi);

        }
        /// <summary>
        /// Path of the last chosen file, kept between clicks, so a cancelled dialog reloads the
        /// file chosen before.
        /// </summary>
        private string jmenoSouboruHlavicky;
        /// <summary>
        /// Invoice headers keyed by the column Q number with its first four characters cut off;
        /// there is one entry per distinct number.
        /// </summary>
        Dictionary<string, hlavickaImport> dicHlavicky = new Dictionary<string, hlavickaImport>();
        /// <summary>
        /// Every accepted row in sheet order; a row is tied to its header only through cislo.
        /// </summary>
        List<radekImport> listRadky = new List<radekImport>();

        /// <summary>
        /// Customer and date data taken from the first sheet row seen for an invoice number.
        /// </summary>
        class hlavickaImport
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

            public DateTime datumVystaveni { get; set; }
            public DateTime datumDodani { get; set; }
            public DateTime DUZP { get; set; }
            public DateTime DatumSplatnosti { get; set; }
        }

        /// <summary>
        /// One amount line; several sheet rows with the same cislo become several lines of one
        /// advance.
        /// </summary>
        class radekImport
        {
            public string cislo { get; set; }
            public string produktNazev { get; set; }
            public decimal castka { get; set; }
        }


        void TxtBoxJmenoSouboru_LinkOpened(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.InitialDirectory = string.Format($"{SupervisorKlasikCore.Nastaveni.Importy}\\Faktury");
                dialog.Title = "Soubor s fakturami";
                dialog.Filter = "XLS soubory (*.xls)|*.xls|Všechny soubory (*.*)|*.*";
                dialog.DefaultExt = "CSV";
                DialogResult result = dialog.ShowDialog();

                if (result == DialogResult.OK)
                {
                    TxtBoxJmenoSouboru.Data = dialog.FileName;
                }
            }
            string hlaseni = "";
            int pocitadlo = 0;
            // Row count of the used range, which bounds the row loop below.
            int clmPocetZaznamu = 0;
            if (TxtBoxJmenoSouboru.Data is string nazevSouboru)
            {
                jmenoSouboruHlavicky = nazevSouboru;
            }
            if (jmenoSouboruHlavicky == null)
            {
                hlaseni = "Nazadán importní soubor";
            }
            else
            {
                jmenoSouboruHlavicky = jmenoSouboruHlavicky.ToUpper();
                Workbook workbook = new Workbook();
                workbook.LoadDocument(jmenoSouboruHlavicky);
                Worksheet worksheet = workbook.Worksheets[0];
                if (worksheet != null)
                {
                    clmPocetZaznamu = worksheet.GetUsedRange().RowCount;
                    CellValue bunka = worksheet.Cells[1, 17].Value;
                    bool obsahujeClmHistorieZmeny = false;
                    // The cell text is upper-cased before comparing, so "VAT Kwota" also matches;
                    // a non-text cell or any other text rejects the file.
                    if (bunka.IsText && bunka.TextValue.ToUpper() == "VAT KWOTA")
                    {
                        obsahujeClmHistorieZmeny = true;
                    }
                    if (obsahujeClmHistorieZmeny)
                    {
                        // Earlier contents are discarded only here, after the header check, so a
                        // rejected file leaves the previous file's data in place for the import
                        // button.
                        dicHlavicky.Clear();
                        listRadky.Clear();
                        string fvCislo = "";
                        string nazev = "";
                        hlavickaImport hlavicka = null;
                        radekImport radek = null;
                        // datumOd starts at MaxValue and datumDo at MinValue, so the first valid
                        // date replaces both.
                        DateTime datumOd = DateTime.MaxValue, datumDo = DateTime.MinValue;
                        string datumRozmež = "";
                        SupervisorCore.ShowWaitWindow("Načítají se zálohy XLS");
                        // Indices 0 and 1 are the title and header rows. The loop runs to just
                        // below the used-range row count and does not stop early at blank rows.
                        for (int i = 2; i < clmPocetZaznamu; i++)
                        {
                            fvCislo = BLImportProduktu.dejHodnotuStringZBunky(worksheet.Cells[i, 16].Value, true);
                            if (!string.IsNullOrWhiteSpace(fvCislo))
                            {
                                // Example: "ABCD1234" becomes "1234", while a number of four
                                // characters or fewer is kept whole.
                                if(fvCislo.Length > 4)
                                {
                                    fvCislo = fvCislo.Substring(4);
                                }
                                nazev = BLImportProduktu.dejHodnotuStringZBunky(worksheet.Cells[i, 1].Value, true);
                                DateTime? dodavajiciDatum = BLImportProduktu.dejHodnotuDatetimeZBunky(worksheet.Cells[i, 12].Value, false);
                                // A row missing the name or a readable date in column M is skipped
                                // entirely; it neither opens a header nor adds a line.
                                if (!string.IsNullOrWhiteSpace(nazev) && !string.IsNullOrWhiteSpace(fvCislo) && dodavajiciDatum.HasValue)
                                {
                                    if (dodavajiciDatum.Value < datumOd)
                                    {
                                        datumOd = dodavajiciDatum.Value;
                                    }
                                    if (dodavajiciDatum.Value > datumDo)
                                    {
                                        datumDo = dodavajiciDatum.Value;
                                    }
                                    // Rebuilt after each valid row using the current culture's
                                    // short date format, so it ends as the earliest and latest
                                    // date seen.
                                    datumRozmež = string.Format("{0:d} - {1:d}", datumOd, datumDo);
                                    // A null result is treated as a number not seen yet.
                                    hlavicka = dicHlavicky.Find(fvCislo);
                                    if (hlavicka == null)
                                    {
                                        hlavicka = new hlavickaImport();
                                        hlavicka.cislo = fvCislo;
                                        dicHlavicky.Add(fvCislo, hlavicka);
                                        hlavicka.odberatel = nazev;
                                        hlavicka.ico = BLImportProduktu.dejHodnotuStringZBunky(worksheet.Cells[i, 11].Value, true);
                                        hlavicka.dic = BLImportProduktu.dejHodnotuStringZBunky(worksheet.Cells[i, 10].Value, true);
                                        // The first row's date becomes the issue date, the
                                        // delivery date and the tax point date alike.
                                        hlavicka.datumVystaveni = dodavajiciDatum.Value;
                                        hlavicka.datumDodani = dodavajiciDatum.Value;
                                        hlavicka.DUZP = dodavajiciDatum.Value;
                                        hlavicka.ulice = BLImportProduktu.dejHodnotuStringZBunky(worksheet.Cells[i, 5].Value, true);
                                        hlavicka.psc = BLImportProduktu.dejHodnotuStringZBunky(worksheet.Cells[i, 6].Value, true);
                                        hlavicka.obec = BLImportProduktu.dejHodnotuStringZBunky(worksheet.Cells[i, 4].Value, true);
                                        hlavicka.telefon = BLImportProduktu.dejHodnotuStringZBunky(worksheet.Cells[i, 3].Value, true);
                                        hlavicka.email = BLImportProduktu.dejHodnotuStringZBunky(worksheet.Cells[i, 2].Value, true);
                                        // Counts distinct invoice numbers, not rows: three rows
                                        // sharing one number add 1.
                                        pocitadlo++;
                                    }
                                    radek = new radekImport();
                                    radek.cislo = fvCislo;
                                    listRadky.Add(radek);
                                    // The column T amount is read for every valid row, including
                                    // the row that opened the header.
                                    radek.castka = BLImportProduktu.dejHodnotuDecimalZBunky(worksheet.Cells[i, 19].Value);
                                }
                            }
                        }
                        // If no row was valid, the period box gets an empty string.
                        txtBoxObdobi.Data = datumRozmež;
                        SupervisorCore.HideWaitForm();
                    }
                    else
                    {
                        hlaseni = "Nenalezen sloupec VAT KWOTA";
                    }
                }
                // Set even when the header is missing, in which case it shows 0.
                txtPocetFakturVsouboru.Data = pocitadlo;
            }
            if (!string.IsNullOrWhiteSpace(hlaseni))
            {
                SupervisorCore.ShowDialogMessage(hlaseni);
            }
        }

        private void ButtonImport_Clicked(object sender, EventArgs e)
        {
            try
            {
                string protokol = "";
                bool importOK = true;
                bool vynechat = false;
                string hlaseni = "";

                int pocetImport=0;
                // Number of distinct invoice numbers read by the link handler. When it is 0, only
                // the finally block runs.
                int pocetImportVsouboru = dicHlavicky.Count;
                int pocitadlo = 0;

                if(pocetImportVsouboru > 0 )
                {
                    SupervisorCore.ShowWaitWindow($"Probíhá import záloh");
                    protokol = $"Začátek importu v {DateTime.Now}" + Environment.NewLine + Environment.NewLine;

                    // All queries, new advances and saves in this run go through this one data
                    // space, which is disposed after the loop.
                    using (DatovyProstor datovyProstor = new DatovyProstor("ZalohaVystavena", false))
                    {
                        DataInfo dataInfoFV = SupervisorKlasikCore.DejDataInfo(typeof(ZalohaVystavena),datovyProstor.Session);
                        ZalohaVystavena zv = null;
                        vynechat = false;


                        // The series is chosen once, from the tax point date of the first header
                        // enumerated, or from today when no header exists. Every advance in the
                        // run goes into that one series.
                        DateTime datumProRadu = dicHlavicky.Values.FirstOrDefault()?.DUZP ?? DateTime.Today;
                        // A series matches when its document type is the ZalohaVystavena data info
                        // and its accounting year contains that date; the first match is used.
                        RadaDokladu radaZV = datovyProstor.Query<RadaDokladu>().Where(x => x.TypDokladu != null && x.TypDokladu == dataInfoFV && x.UcetniRok.DatumOd <= datumProRadu && x.UcetniRok.DatumDo >= datumProRadu).FirstOrDefault();
                        // Without a series, no header is processed and the error goes into the
                        // protocol.
                        if (radaZV == null)
                        {
                            hlaseni += $"Nenalezena řada záloh O2 pro datum {datumProRadu}";
                            importOK = false;
                        }
                        else
                        {
                            foreach (var hlavicka in dicHlavicky.Values)
                            {
                                // The shown position is the count before this header, so the first
                                // header reads 0/N.
                                SupervisorCore.ShowWaitWindow($"Probíhá import záloh {pocitadlo}/{pocetImportVsouboru}");
                                pocitadlo++;

                                vynechat = false;
                                var kod = hlavicka.cislo;
                                // An advance already in the chosen series with the same variable
                                // symbol is reported and skipped, which also marks the whole run
                                // as failed.
                                if (datovyProstor.Query<ZalohaVystavena>().Any(x => x.Rada.Oid == radaZV.Oid && x.VariabilniSymbol == kod))
                                {
                                    vynechat = true;
                                    hlaseni += $"Záloha {kod} v ERP již existuje{Environment.NewLine}";
                                    importOK = false;
                                }
                                else
                                {
                                    // A null result from creation is reported as an internal
                                    // error, and that header is skipped.
                                    zv = Doklad.Poridit<ZalohaVystavena>(radaZV);
                                    if (zv != null)
                                    {
                                        zv.Datum = hlavicka.datumDodani;
                                        zv.DatumPorizeni = hlavicka.datumVystaveni;
                                        zv.DUZP = hlavicka.DUZP;
                                        zv.PravniSubjektJmeno = hlavicka.odberatel;
                                        zv.MistoPlneni = MistoPlneniDPHEnum.Tuzemsko;
                                        zv.VariabilniSymbol = hlavicka.cislo;

                                        // The payment method is looked up by the code PRE; if no
                                        // record has that code, the property gets null.
                                        var koduhrady = "PRE";
                                        zv.DesetinnychMistZaokrohleni = 2;
                                        zv.ZpusobUhrady = datovyProstor.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod == koduhrady);

                                        // The sheet amounts are entered as prices that include
                                        // VAT.
                                        zv.JsouCenySDPH = true;
                                        zv.Ico = hlavicka.ico;
                                        zv.DIC = hlavicka.dic;

                                        var ps = zv.PolozkaSalda;
                                        if (ps != null)
                                        {
                                            // The due date is set to the issue date, and only when
                                            // the advance has a balance item.
                                            ps.DatumSplatnosti = hlavicka.datumVystaveni;
                                        }

                                        // Address fields are written only when the advance already
                                        // has a registered-office object.
                                        if (zv.SubjektSidlo != null)
                                        {
                                            zv.SubjektSidlo.Ulice = hlavicka.ulice;
                                            zv.SubjektSidlo.PSC = hlavicka.psc;
                                            zv.SubjektSidlo.Obec = hlavicka.obec;
                                        }
                                        zv.ProvozovnaKontaktniTelefon = hlavicka.telefon;
                                        zv.ProvozovnaKontaktniEmail = hlavicka.email;

                                        // Lines are matched to the header by number, scanning the
                                        // whole of listRadky for each header.
                                        foreach (var zaznam in listRadky.Where(x => x.cislo == kod))
                                        {
                                            RadekZalohyVystavene radek = new RadekZalohyVystavene(datovyProstor);
                                            zv.Radky.Add(radek);
                                            radek.Text = zaznam.produktNazev;
                                            // Each line gets the VAT group with code PT21, which
                                            // is looked up again for every line.
                                            radek.SkupinaDPH = datovyProstor.Query<SkupinaDPH>().Where(x => x.Kod == "PT21").FirstOrDefault();
                                            radek.Castka = zaznam.castka;
                                        }
                                        // Totals are recalculated once all lines are added and
                                        // before the save below.
                                        zv.PrepoctiDoklad();
                                    }
                                    else
                                    {
                                        hlaseni += "Interni chyba při vytvoření zálohy";
                                        vynechat = true;
                                        importOK = false;
                                    }
                                }

                                // Saving runs once per header, so each advance is stored on its
                                // own. A failed save is reported with the data space's exception
                                // message, and the loop continues with the next header.
                                if (!vynechat)
                                {
                                    if (datovyProstor.Ulozit())
                                    {
                                        protokol += $"ZALOHA {kod} - OK{Environment.NewLine}";
                                        pocetImport++;
                                    }
                                    else
                                    {
                                        hlaseni += $"ZALOHA {kod} - chyba při uložení - {datovyProstor.Exception?.Message}{Environment.NewLine}";
                                        vynechat = true;
                                        importOK = false;
                                    }
                                }
                            }
                        }
                    }
                    // Error messages follow the OK lines, and the count of saved advances comes
                    // last.
                    protokol += $"{hlaseni}";
                    protokol += $"{Environment.NewLine}Konec importu v {DateTime.Now} - načteno {pocetImport} záloh";
                    MemoDataFieldProtokol.Data = protokol;

                    // importOK is false if any header was skipped or failed, even when other
                    // advances were saved.
                    if (!importOK)
                    {
                        SupervisorCore.ShowDialogMessage($"Dokončeno - vykytly se chyby");
                    }
                    else
                    {
                        SupervisorCore.ShowDialogMessage($"Dokončeno - OK");
                    }
                    
                }

            }
            catch (System.Exception ex)
            {
                // Any exception ends the run and is shown to the user; the protocol memo is not
                // updated in that case.
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                // Hides the wait window on every path, including the early exit when nothing was
                // loaded.
                SupervisorCore.HideWaitForm();
            }
        }

        public override string GetCaption()
        {
            return "Import záloh Norrafen";
        }
    }

}
