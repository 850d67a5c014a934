/*
 * Imports issued invoices from an Excel workbook in two steps that share form state. Choosing the
 * file reads the first worksheet, checks a header cell and turns each valid row into a line item,
 * grouping lines by invoice number under one header per number in dicHlavicky and listRadky. It
 * also shows how many invoices were found and the date range they cover. The import button then
 * works in one data space: it picks a document series, skips numbers that already exist, creates
 * and saves one invoice per header with its lines, and writes a protocol to the memo field.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using System;
using System.Collections.Generic;
using System.Linq;
using static Torravio.Framework.SupervisorCore;
using System.Windows.Forms;
using Alvilia.Aplikace.Forms;
using DevExpress.Spreadsheet;
using DevExpress.XtraRichEdit.Model;

namespace Alvilia.Aplikace;

public class FormImportFakturSolravia : FormKlasik
{

   #region Fomulářové prvky
   private AXTextDataField TxtBoxJmenoSouboru;
   private AXTextDataField txtPocetFakturVsouboru;
   private AXTextDataField txtBoxObdobi;
   private AXButtonDataField ButtonImport;
   private AXMemoDataField MemoDataFieldProtokol;
   #endregion

   /// <summary>
   /// One instance per distinct invoice number; every field comes from the first sheet row that
   /// carries that number.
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
      public DateTime datumVystaveni { get; set; }
      public DateTime datumDodani { get; set; }
      public DateTime DUZP { get; set; }

      public DateTime DatumSplatnosti { get; set; }


   }

   /// <summary>
   /// One instance per valid sheet row; cislo links it to its header in dicHlavicky.
   /// </summary>
   private class radekImport
   {
      public string cislo { get; set; }

      public string produktNazev { get; set; }

      public decimal castka { get; set; }


   }


   /// <summary>
   /// Kept between calls, so if the dialog is cancelled and Data is not a string, the previous file
   /// name is used again.
   /// </summary>
   private string jmenoSouboruHlavicky;
   /// <summary>
   /// Keyed by the invoice number with its four-character prefix removed; both collections are
   /// filled by the link handler and only read by the button.
   /// </summary>
   private Dictionary<string, hlavickaImport> dicHlavicky = new Dictionary<string, hlavickaImport>();
   private List<radekImport> listRadky = new List<radekImport>();

   public FormImportFakturSolravia(AXFormTask task = null) : base(task) { }

   protected override void Init()
   {
      base.Init();

      TxtBoxJmenoSouboru = new AXTextDataField(this) { Name = "TxtBoxJmenoSouboru", Caption = "Soubor s fakturami" };
      TxtBoxJmenoSouboru.IsHyperlink = true;
      TxtBoxJmenoSouboru.LinkOpened += TxtBoxJmenoSouboru_LinkOpened;
      Add(TxtBoxJmenoSouboru);

      // Tlačítko importu
      ButtonImport = new AXButtonDataField(this) { Name = "ButtonImport" };
      ButtonImport.Caption = "Importovat";
      Add(ButtonImport);
      ButtonImport.Clicked += ButtonImport_Clicked;

      MemoDataFieldProtokol = new AXMemoDataField(this, nameof(MemoDataFieldProtokol));
      MemoDataFieldProtokol.Caption = "Protokol";
      Add(MemoDataFieldProtokol);

      txtPocetFakturVsouboru = new AXTextDataField(this) { Name = "txtPocetFakturVsouboru", Caption = "Počet faktur v souboru" };
      Add(txtPocetFakturVsouboru);

      txtBoxObdobi = new AXTextDataField(this) { Name = "txtBoxObdobi", Caption = "Za období" };
      Add(txtBoxObdobi);

   }

   private void TxtBoxJmenoSouboru_LinkOpened(object sender, EventArgs e)
   {
      using (OpenFileDialog OpenFileDialog = new OpenFileDialog())
      {

         OpenFileDialog.InitialDirectory = $@"{SupervisorKlasikCore.Nastaveni.Importy}\Faktury";
         OpenFileDialog.Title = "Soubor s fakturami";
         OpenFileDialog.Filter = "XLS soubory (*.xls)|*.xls|Všechny soubory (*.*)|*.*";
         OpenFileDialog.DefaultExt = "CSV";
         DialogResult Result = OpenFileDialog.ShowDialog();
         if (Result == DialogResult.OK)
         {
            TxtBoxJmenoSouboru.Data = OpenFileDialog.FileName;
         }
      }

      string chybaImportu = "";

      int maFaktur = 0;           // číslo které se zobrazí na konci importu

      if (TxtBoxJmenoSouboru.Data is string)
      {
         jmenoSouboruHlavicky = (string)TxtBoxJmenoSouboru.Data;
      }

      if (jmenoSouboruHlavicky == null)
      {
         chybaImportu = "Nazadán importní soubor";
      }
      else
      {
         // Both collections are cleared before loading so rows from an earlier file never mix with
         // the new one.
         jmenoSouboruHlavicky = jmenoSouboruHlavicky.ToUpper();

         dicHlavicky.Clear();
         listRadky.Clear();

         Workbook workbook = new Workbook();
         workbook.LoadDocument(jmenoSouboruHlavicky);
         // Only the first worksheet is read; any other sheets in the workbook are ignored.
         Worksheet worksheet = workbook.Worksheets[0];

         if (worksheet != null)
         {
            // Cell indexes are zero-based, so row 1 is the second sheet row and column 23 is
            // column X; the header text is compared after ToUpper, so letter case does not matter.
            int pocetRadkuXLS = worksheet.GetUsedRange().RowCount;
            CellValue hodnota01 = worksheet.Cells[1, 23].Value;
            bool zacatekSouboruObsahujeValidniData = false;
            if (hodnota01.IsText)
            {
               if (hodnota01.TextValue.ToUpper() == "CENA BRUTTO")
               {
                  zacatekSouboruObsahujeValidniData = true;
               }
            }

            if (zacatekSouboruObsahujeValidniData)
            {
               string hodnotaXLS2 = "";
               string hodnotaXLS1 = "";
               hlavickaImport hlImport = null;
               radekImport radekImport = null;
               DateTime minDatum = DateTime.MaxValue;
               DateTime maxDatum = DateTime.MinValue;
               string obdobi = "";

               SupervisorCore.ShowWaitWindow("Načítají se faktury z XLS");

               // Data starts at index 2; if the used range begins at row 0 with RowCount 10, the
               // loop reads rows 2 to 9.
               for (int radek = 2; radek < pocetRadkuXLS; radek++)
               {

                  // Column T holds the invoice number; values longer than four characters lose
                  // their first four, so "PREF00123" becomes "00123", while shorter values are
                  // kept as they are.
                  hodnotaXLS2 = BLImportProduktu.dejHodnotuStringZBunky(worksheet.Cells[radek, 19].Value);
                  if (!string.IsNullOrWhiteSpace(hodnotaXLS2))
                  {

                     if (hodnotaXLS2.Length > 4)
                     {
                        hodnotaXLS2 = hodnotaXLS2.Substring(4);
                     }

                     hodnotaXLS1 = BLImportProduktu.dejHodnotuStringZBunky(worksheet.Cells[radek, 1].Value);

                     DateTime? datumVyroby = BLImportProduktu.dejHodnotuDatetimeZBunky(worksheet.Cells[radek, 12].Value);
                     // A row is skipped without any message unless it has an invoice number, a
                     // customer name in column B and a date in column M.
                     if (!string.IsNullOrWhiteSpace(hodnotaXLS1) && !string.IsNullOrWhiteSpace(hodnotaXLS2) && datumVyroby != null)
                     {
                        if ((DateTime)datumVyroby < minDatum)
                        {
                           minDatum = (DateTime)datumVyroby;
                        }

                        if ((DateTime)datumVyroby > maxDatum)
                        {
                           maxDatum = (DateTime)datumVyroby;
                        }

                        // Rebuilt on every valid row so that it always shows the earliest and
                        // latest date seen so far in short date format; if no row is valid it
                        // stays empty.
                        obdobi = $"{minDatum:d} - {maxDatum:d}";

                        hlImport = dicHlavicky.Find(hodnotaXLS2);
                        // Only the first row of a number fills the header; later rows with the
                        // same number only add line items, and their customer and address cells
                        // are ignored.
                        if (hlImport == null)
                        {
                           hlImport = new hlavickaImport();
                           hlImport.cislo = hodnotaXLS2;
                           dicHlavicky.Add(hodnotaXLS2, hlImport);

                           hlImport.odberatel = hodnotaXLS1;
                           hlImport.ico = BLImportProduktu.dejHodnotuStringZBunky(worksheet.Cells[radek, 11].Value);
                           hlImport.dic = BLImportProduktu.dejHodnotuStringZBunky(worksheet.Cells[radek, 10].Value);

                           hlImport.datumVystaveni = (DateTime)datumVyroby;
                           hlImport.datumDodani = (DateTime)datumVyroby;
                           hlImport.DUZP = (DateTime)datumVyroby;

                           hlImport.ulice = BLImportProduktu.dejHodnotuStringZBunky(worksheet.Cells[radek, 5].Value);
                           hlImport.psc = BLImportProduktu.dejHodnotuStringZBunky(worksheet.Cells[radek, 6].Value);
                           hlImport.obec = BLImportProduktu.dejHodnotuStringZBunky(worksheet.Cells[radek, 4].Value);
                           hlImport.telefon = BLImportProduktu.dejHodnotuStringZBunky(worksheet.Cells[radek, 3].Value);
                           hlImport.email = BLImportProduktu.dejHodnotuStringZBunky(worksheet.Cells[radek, 2].Value);
                           // Counts headers, not rows, so ten rows for three invoice numbers show
                           // 3.
                           maFaktur++;
                        }

                        // Every valid row becomes a line item, including the row that created the
                        // header.
                        radekImport = new radekImport();
                        radekImport.cislo = hodnotaXLS2;
                        listRadky.Add(radekImport);
                        radekImport.produktNazev = BLImportProduktu.dejHodnotuStringZBunky(worksheet.Cells[radek, 15].Value);
                        radekImport.castka = BLImportProduktu.dejHodnotuDecimalZBunky(worksheet.Cells[radek, 25].Value);
                     }
                  }

               }

               txtBoxObdobi.Data = obdobi;
               SupervisorCore.HideWaitForm();

            }
            else
            {
               chybaImportu = "Nenalezen sloupec CENA BRUTTO";
            }

         }


         // Set even when the header check fails, in which case it shows 0.
         txtPocetFakturVsouboru.Data = maFaktur;

      }


      if (!string.IsNullOrWhiteSpace(chybaImportu))
      {
         SupervisorCore.ShowDialogMessage(chybaImportu);
      }


   }

   /// <summary>
   /// Imports whatever the last file choice loaded; if no header was found, nothing happens and no
   /// message appears.
   /// </summary>
   private void ButtonImport_Clicked(object sender, EventArgs e)
   {

      try
      {
         string textProtokol = "";
         bool vseProbehlo = true;
         bool chyba = false;
         string chybaImportu = "";
         int pocetHodlavic = dicHlavicky.Count;
         int cisliko = 0;
         int pocetNacteno = 0;


         if (pocetHodlavic > 0)
         {
            SupervisorCore.ShowWaitWindow("Probíhá import faktur");

            textProtokol = "Začátek importu v " + DateTime.Now.ToString() + System.Environment.NewLine + System.Environment.NewLine;

            // A single data space serves every invoice, and Ulozit is called once per invoice, so
            // invoices saved earlier remain when a later one fails.
            using (DatovyProstor prostor = new DatovyProstor(nameof(FakturaVystavena)))
            {
               DataInfo datainfoFV = SupervisorKlasikCore.DejDataInfo(typeof(FakturaVystavena), prostor.Session);
               FakturaVystavena novaFV = null;
               chyba = false;

               // The series is chosen once, from the DUZP of the first header enumerated, and
               // every invoice goes into it even if its own date falls in another accounting year;
               // with no headers it would fall back to today.
               DateTime datumProRadu = dicHlavicky.Values.FirstOrDefault()?.DUZP ?? DateTime.Today;
               RadaDokladu radFV = prostor.Query<RadaDokladu>().Where(x => x.TypDokladu != null && x.TypDokladu == datainfoFV && x.UcetniRok.DatumOd <= datumProRadu && x.UcetniRok.DatumDo >= datumProRadu).FirstOrDefault();
               // Without a matching series no invoice is created, and only this error reaches the
               // protocol.
               if (radFV == null)
               {
                  chybaImportu += $"Nenalezena řada faktur O2 pro datum {datumProRadu}";
                  vseProbehlo = false;
               }
               else
               {

                  foreach (hlavickaImport HFnorrafen in dicHlavicky.Values)
                  {
                     // The counter is shown before it is incremented, so the first invoice
                     // displays 0 of N.
                     SupervisorCore.ShowWaitWindow($"Probíhá import faktur {cisliko}/{pocetHodlavic}");
                     cisliko++;
                     chyba = false;
                     string kod = HFnorrafen.cislo;
                     // An invoice counts as already imported when one with the same variable
                     // symbol exists in the same series; it is skipped, and a message is appended
                     // to the error text.
                     if (prostor.Query<FakturaVystavena>().Any(x => x.Rada.Oid == radFV.Oid && x.VariabilniSymbol == kod))
                     {
                        chyba = true;
                        chybaImportu += $"Faktura {kod} v ERP již existuje{System.Environment.NewLine}";
                        vseProbehlo = false;
                     }
                     else
                     {
                        novaFV = Doklad.Poridit<FakturaVystavena>(radFV);
                        if (novaFV != null)
                        {
                           // All three dates come from the same sheet date, since the header
                           // copied it into each of them.
                           novaFV.Datum = HFnorrafen.datumDodani;
                           novaFV.DatumPorizeni = HFnorrafen.datumVystaveni;
                           novaFV.DUZP = HFnorrafen.DUZP;
                           novaFV.Ico = HFnorrafen.ico;
                           novaFV.DIC = HFnorrafen.dic;
                           novaFV.PravniSubjektJmeno = HFnorrafen.odberatel;
                           novaFV.MistoPlneni = MistoPlneniDPHEnum.Tuzemsko;

                           novaFV.VariabilniSymbol = HFnorrafen.cislo;
                           string koduhrady = "PRE";

                           novaFV.DesetinnychMistZaokrohleni = 2;

                           // The payment method is looked up by code and stays null if no such
                           // code exists.
                           novaFV.ZpusobUhrady = prostor.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod == koduhrady);

                           PolozkaSaldokonta polozkaSaldokonta = novaFV.PohybSaldokonta.PolozkaSalda;
                           if (polozkaSaldokonta != null)
                           {
                              // The due date is the issue date plus 21 days, for example the 10th
                              // becomes the 31st, and it is set only when the ledger item exists.
                              polozkaSaldokonta.DatumSplatnosti = HFnorrafen.datumVystaveni.AddDays(21);
                           }

                           if (novaFV.SubjektSidlo != null)
                           {
                              novaFV.SubjektSidlo.Ulice = HFnorrafen.ulice;
                              novaFV.SubjektSidlo.PSC = HFnorrafen.psc;
                              novaFV.SubjektSidlo.Obec = HFnorrafen.obec;
                           }

                           novaFV.ProvozovnaKontaktniTelefon = HFnorrafen.telefon;
                           novaFV.ProvozovnaKontaktniEmail = HFnorrafen.email;

                           // Marks the line amounts as including VAT; each line gets its amount
                           // from column Z.
                           novaFV.JsouCenySDPH = true;
                           // Lines are found by scanning the whole row list for each header, so
                           // the work grows with headers times rows.
                           foreach (radekImport radekZenlalin in listRadky.Where(x => x.cislo == kod))
                           {
                              RadekFakturyVystavene radekFV = new RadekFakturyVystavene(prostor.Session);
                              novaFV.Radky.Add(radekFV);

                              radekFV.Text = radekZenlalin.produktNazev;
                              // The VAT group and the account are queried again for every line; if
                              // a code is missing, the line gets null.
                              radekFV.SkupinaDPH = prostor.Query<SkupinaDPH>().Where(x => x.Kod == "PT21").FirstOrDefault();
                              radekFV.Castka = radekZenlalin.castka;
                              radekFV.Ucet = prostor.Query<Ucet>().FirstOrDefault(x => x.Kod == "604000");

                           }


                        }
                        else
                        {
                           chybaImportu = $"Interni chyba při vytvoření faktury";
                           chyba = true;
                        }
                     }

                     // An invoice is saved only when it was neither a duplicate nor failed to be
                     // created; a failed save adds the exception message from the data space.
                     if (!chyba)
                     {
                        // všechno OK -> uloží se
                        if (prostor.Ulozit())
                        {
                           textProtokol += $"Faktura {kod} - OK{System.Environment.NewLine}";
                           pocetNacteno++;
                        }
                        else
                        {
                           chybaImportu = $"FAKTURA {kod} - chyba při uložení - {prostor.Exception?.Message}{System.Environment.NewLine}";
                           chyba = true;
                           vseProbehlo = false;
                        }
                     }
                  }

                  SupervisorCore.HideWaitForm();

               }

            }

            // The protocol lists the OK invoices first, then the error text, then the end time and
            // the number of invoices saved.
            textProtokol += chybaImportu;
            textProtokol += $"{System.Environment.NewLine}Konec importu v {DateTime.Now} - načteno {pocetNacteno} faktur";
            MemoDataFieldProtokol.Data = textProtokol;

            // Any duplicate, missing series or failed save gives the error message, even when
            // other invoices were saved.
            if (!vseProbehlo)
            {
               SupervisorCore.ShowDialogMessage("Dokončeno - vykytly se chyby");
            }
            else
            {
               SupervisorCore.ShowDialogMessage("Dokončeno - OK");
            }

         }
      }
      catch (Exception ex)
      {
         // Any exception is shown to the user instead of stopping the form, and the finally block
         // closes the wait window in every case.
         SupervisorCore.ShowException(ex);
      }
      finally
      {
         SupervisorCore.HideWaitForm();
      }
   }

   public override string GetCaption() => "Import faktur Norrafen";


}
