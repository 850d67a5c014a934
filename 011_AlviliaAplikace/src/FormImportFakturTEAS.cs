/*
 * Lets the user pick a CSV file of invoice headers, derives the path of its matching rows file,
 * checks that this file exists and counts the invoice numbers in the header file. On a button
 * press it passes both paths to ChovaniFakturyVystavene.ImportFakturzTEAS and shows the returned
 * protocol. The link handler sets the shared fields jmenoSouboruHlavicky and jmenoSouboruRadky,
 * and the button handler only reads them, so a file must be chosen first. Errors are collected in
 * one string and shown as a single message.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Spreadsheet;
using Alvilia.Aplikace.Forms;
using Alvilia.Komunikace;
using System;
using System.IO;
using System.Windows.Forms;

namespace Alvilia.Aplikace
{
    public class FormImportFakturTEAS : FormKlasik
    {
        private AXTextDataField TxtBoxJmenoSouboru;
        private AXTextDataField txtPocetFakturVsouboru;
        private AXButtonDataField ButtonImport;
        private AXMemoDataField MemoDataFieldProtokol;

        /// <summary>
        /// Upper-cased path of the VYFHL header file, set by the link handler and passed to the
        /// import.
        /// </summary>
        string jmenoSouboruHlavicky;
        /// <summary>
        /// Path of the matching rows file, derived from jmenoSouboruHlavicky whenever a header path
        /// is present.
        /// </summary>
        string jmenoSouboruRadky;

        public FormImportFakturTEAS(AXFormTask task = null) : base(task)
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
                jmenoSouboru.Title = "Soubor s hlavičkami faktur";
                // Only files whose names start with VyfHl are offered, because the rows file name
                // is derived from that prefix below.
                jmenoSouboru.Filter = "CSV soubory (VyfHl*.csv) | VyfHl*.csv";
                jmenoSouboru.DefaultExt = "CSV";

                if (jmenoSouboru.ShowDialog() == DialogResult.OK)
                {
                    TxtBoxJmenoSouboru.Data = jmenoSouboru.FileName;
                }
            }

            string chyba = "";
            int pocetFaktur = 0;

            if (TxtBoxJmenoSouboru.Data is string) jmenoSouboruHlavicky = (string)TxtBoxJmenoSouboru.Data;
            if (jmenoSouboruHlavicky == null)
            {
                chyba = "Nazadán importní soubor";
            }
            else
            {
                // Upper-casing comes before Replace because Replace is case-sensitive: a path
                // ending VyfHl0007.csv becomes VYFHL0007.CSV and maps to VYFRA0007.CSV.
                jmenoSouboruHlavicky = jmenoSouboruHlavicky.ToUpper();
                jmenoSouboruRadky = jmenoSouboruHlavicky.Replace("VYFHL", "VYFRA");
                // When the rows file is missing, the header file is not read, the count is set to
                // 0 and only the message is shown.
                if (!File.Exists(jmenoSouboruRadky))
                {
                    chyba = $"Nenalezen soubor s řádky {jmenoSouboruRadky}";
                }
                else
                {
                    Workbook workbook = new Workbook();
                    workbook.LoadDocument(jmenoSouboruHlavicky);
                    var worksheet = workbook.Worksheets[0];

                    if (worksheet != null)
                    {
                        // The cell in row 0, column 4 (the fifth column) must read CIS_FAK in any
                        // letter case, and invoice numbers are read from that column.
                        CellValue value = worksheet.Cells[0, 4].Value;
                        bool vzor = false;
                        if (value.IsText)
                        {
                            if (value.TextValue.ToUpper() == "CIS_FAK")
                            {
                                vzor = true;
                            }
                        }
                        if (vzor)
                        {
                            // Rows 1 through 999 are read however many rows the sheet uses, and
                            // empty cells are skipped.
                            for (int iRadek = 1; iRadek < 1000; iRadek++)
                            {
                                string sCisloFaktury = "";
                                value = worksheet.Cells[iRadek, 4].Value;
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
                                    // Unlike FormImportFakturShoptet, each cell that parses to a
                                    // positive integer counts as one invoice, with no grouping of
                                    // repeated numbers; values such as 12A or 12.5 throw, leave 0
                                    // and are not counted.
                                    int cisloFaktury = 0;
                                    try
                                    {
                                        cisloFaktury = Convert.ToInt32(sCisloFaktury);
                                    }
                                    catch { }
                                    if (cisloFaktury > 0)
                                    {
                                        pocetFaktur++;
                                    }
                                }
                            }
                        }
                        else
                        {
                            chyba = "Nenalezen sloupec CIS_FAK";
                        }
                    }
                }

                txtPocetFakturVsouboru.Data = pocetFaktur;
            }

            if (!string.IsNullOrWhiteSpace(chyba))
            {
                SupervisorCore.ShowDialogMessage(chyba);
            }
        }

        private void ButtonImport_Clicked(object sender, EventArgs e)
        {
            // Only the header path is checked, since jmenoSouboruRadky is set together with it in
            // the link handler.
            if (!string.IsNullOrWhiteSpace(jmenoSouboruHlavicky))
            {
                string protokol = "";
                int idTisk = 0;

                // Both paths go to the import with idTisk 0; the protocol text returned through
                // ref is shown whatever the result.
                bool uspech = ChovaniFakturyVystavene.ImportFakturzTEAS(jmenoSouboruHlavicky, jmenoSouboruRadky, idTisk, ref protokol);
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
            return "Import faktur TEAS";
        }
    }
}
