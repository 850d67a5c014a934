/*
 * Lets the user pick an invoice spreadsheet, checks its header row and counts the invoices in it,
 * then on a button press hands the file to ChovaniFakturyVystavene.ImportFakturzShoptet and shows
 * the protocol it returns. Init builds four fields: a hyperlink path field, the import button, a
 * protocol memo and a count field. Opening the link runs the file dialog and then validates the
 * chosen workbook, storing its upper-cased path in jmenoSouboruCSV. The button handler reads only
 * that field, so it does nothing until a file has been chosen. A validation error is collected in
 * one string and shown in a single message at the end of the link handler.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Spreadsheet;
using Alvilia.Aplikace.Forms;
using Alvilia.Komunikace;
using System;
using System.Windows.Forms;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace
{
    public class FormImportFakturShoptet : FormKlasik
    {
        /// <summary>
        /// Clickable path field; opening its link runs both the file dialog and the validation in
        /// TxtBoxJmenoSouboru_LinkOpened.
        /// </summary>
        private AXTextDataField TxtBoxJmenoSouboru;
        private AXTextDataField txtPocetFakturVsouboru;
        private AXButtonDataField ButtonImport;
        private AXMemoDataField MemoDataFieldProtokol;

        /// <summary>
        /// Upper-cased path of the last validated workbook, set by the link handler and passed on
        /// by ButtonImport_Clicked; a cancelled dialog leaves it unchanged.
        /// </summary>
        string jmenoSouboruCSV;
        
        public FormImportFakturShoptet(AXFormTask task = null) : base(task)
        {
        }

        protected override void Init()
        {
            base.Init();

            TxtBoxJmenoSouboru = new AXTextDataField(this);
            TxtBoxJmenoSouboru.Name = "TxtBoxJmenoSouboru";
            TxtBoxJmenoSouboru.Caption = "Soubor s fakturami";
            TxtBoxJmenoSouboru.IsHyperlink = true;
            TxtBoxJmenoSouboru.LinkOpened += TxtBoxJmenoSouboru_LinkOpened;
            Add(TxtBoxJmenoSouboru);

            ButtonImport = new AXButtonDataField(this);
            ButtonImport.Name = "ButtonImport";
            ButtonImport.Caption = "Načti";
            Add(ButtonImport);
            ButtonImport.Clicked += ButtonImport_Clicked;

            MemoDataFieldProtokol = new AXMemoDataField(this, "MemoDataFieldProtokol");
            MemoDataFieldProtokol.Caption = "Protokol";
            Add(MemoDataFieldProtokol);

            txtPocetFakturVsouboru = new AXTextDataField(this);
            txtPocetFakturVsouboru.Name = "txtPocetFakturVsouboru";
            txtPocetFakturVsouboru.Caption = "Počet faktur v souboru";
            Add(txtPocetFakturVsouboru);
        }

        private void TxtBoxJmenoSouboru_LinkOpened(object sender, EventArgs e)
        {
            using (OpenFileDialog jmenoSouboru = new OpenFileDialog())
            {
                jmenoSouboru.InitialDirectory = $@"{SupervisorKlasikCore.Nastaveni.Importy}\Faktury";
                jmenoSouboru.Title = "Soubor s fakturami";
                jmenoSouboru.Filter = "XLS soubory *.xlsx) |*.xlsx|Všechny soubory (*.*)|*.* ";
                jmenoSouboru.DefaultExt = "XLS";

                if (jmenoSouboru.ShowDialog() == DialogResult.OK)
                {
                    TxtBoxJmenoSouboru.Data = jmenoSouboru.FileName;
                }
            }

            string chyba = "";
            int pocetFaktur = 0;

            // Data keeps the previous selection when the dialog is cancelled, so the earlier file
            // is validated again; only when nothing has ever been chosen does the path stay null
            // and the error below get set.
            if (TxtBoxJmenoSouboru.Data is string) jmenoSouboruCSV = (string)TxtBoxJmenoSouboru.Data;
            if (jmenoSouboruCSV == null)
            {
                chyba = "Nazadán importní soubor";
            }
            else
            {
                // The import later receives this upper-cased path.
                jmenoSouboruCSV = jmenoSouboruCSV.ToUpper();

                Workbook workbook = new Workbook();
                workbook.LoadDocument(jmenoSouboruCSV);
                var worksheet = workbook.Worksheets[0];
                var radky = worksheet.GetUsedRange().RowCount;

                if (worksheet != null)
                {
                    string prvniRadek1 = "";
                    string prvniRadek2 = "";
                    // Row 0 must hold column headers, and both cells are compared in lower case,
                    // so InvoiceCode or INVOICECODE also match.
                    CellValue value = worksheet.Cells[0, 0].Value;
                    if (value.IsText)
                    {
                        prvniRadek1 = value.TextValue.ToLower();
                    }
                    value = worksheet.Cells[0, 1].Value;
                    if (value.IsText)
                    {
                        prvniRadek2 = value.TextValue.ToLower();
                    }

                    bool vzor = false;
                    // Two header layouts are accepted: invoiceCode then taxMode, or code then
                    // invoiceCode; in both cases the scan below reads invoice numbers from column
                    // 0.
                    if (prvniRadek1 == "invoicecode" && prvniRadek2 == "taxmode")
                    {
                        vzor = true;
                    }
                    else if (prvniRadek1 == "code" && prvniRadek2 == "invoicecode")
                    {
                        vzor = true;
                    }
                    if (vzor)
                    {
                        // Holds the number from the previous non-empty row, so consecutive rows of
                        // one invoice count once: rows FA100, FA100, FA101 give 100, 100, 101 and
                        // a count of 2.
                        int cisloFaktury = 0;
                        for (int iRadek = 1; iRadek < radky; iRadek++)
                        {
                            string sCisloFaktury = "";
                            value = worksheet.Cells[iRadek, 0].Value;
                            if (value.IsText)
                            {
                                sCisloFaktury = value.TextValue;
                            }
                            else if (value.IsNumeric)
                            {
                                sCisloFaktury = value.NumericValue.ToString();
                            }
                            if (!string.IsNullOrWhiteSpace(sCisloFaktury))
                            {
                                int cisloFakturyAktualni = 0;
                                try
                                {
                                    // The first two characters are dropped before parsing, so
                                    // FA00123 becomes 123; text that does not parse, or is shorter
                                    // than two characters, leaves 0 through the empty catch.
                                    cisloFakturyAktualni = Convert.ToInt32(sCisloFaktury.Substring(2));
                                }
                                catch { }
                                if (cisloFakturyAktualni != cisloFaktury)
                                {
                                    pocetFaktur++;
                                }
                                else if (cisloFakturyAktualni == 0)
                                {
                                    chyba = $"Nekorektní číslo faktury {sCisloFaktury}";
                                    vzor = false;
                                    break;
                                }
                                cisloFaktury = cisloFakturyAktualni;
                            }
                        }
                    }
                    else
                    {
                        chyba = "Nenalezen sloupec invoiceCode";
                    }
                }

                // This also runs when the header was rejected or the scan stopped early, so the
                // field then shows 0 or the partial count.
                txtPocetFakturVsouboru.Data = pocetFaktur;
            }

            if (!string.IsNullOrWhiteSpace(chyba))
            {
                SupervisorCore.ShowDialogMessage(chyba);
            }
        }

        private void ButtonImport_Clicked(object sender, EventArgs e)
        {
            // Nothing happens until the link handler has stored a path.
            if(!string.IsNullOrWhiteSpace(jmenoSouboruCSV))
            {
                string protokol = "";
                int idTisk = 0;

                // idTisk is passed as 0; the protocol is filled through ref and shown in the memo
                // whatever the result.
                bool uspech = ChovaniFakturyVystavene.ImportFakturzShoptet(jmenoSouboruCSV, idTisk, ref protokol);
                MemoDataFieldProtokol.Data = protokol;

                if (!uspech)
                {
                    SupervisorCore.ShowDialogMessage("Dokončeno - vykytly se chyby");
                    return;
                }
                SupervisorCore.ShowDialogMessage("Dokončeno - OK");
            }
        }

        public override string GetCaption()
        {
            return "Import faktur Shoptet";
        }
    }
}
