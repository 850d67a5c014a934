/*
 * Lets the user pick a spreadsheet, previews it, and passes it to the ASES advance import routine.
 * Clicking the file field's link opens a file dialog and stores the chosen path in a field. It
 * then loads the first worksheet with the DevExpress spreadsheet engine, checks the header in A1,
 * fills the period box from E2 and F2, and counts the non-blank text cells in column A. The import
 * button passes that stored path and the shown count to ChovaniZalohyVystavene.ImportZalohASES, so
 * the link must be used first.
 */
using System;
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
    public class FormImportZalohASES : FormKlasik
    {
        private AXTextDataField TxtBoxJmenoSouboru;
        private AXTextDataField txtPocetFakturVsouboru;
        private AXTextDataField txtBoxObdobi;
        private AXButtonDataField ButtonImport;
        private AXMemoDataField MemoDataFieldProtokol;

        public FormImportZalohASES(AXFormTask task = null) : base(task) { }

        protected override void Init()
        {
            base.Init();
            TxtBoxJmenoSouboru = new AXTextDataField(this) { Name = "TxtBoxJmenoSouboru", Caption = "Soubor s fakturami" };
            TxtBoxJmenoSouboru.IsHyperlink = true;
            TxtBoxJmenoSouboru.LinkOpened += TxtBoxJmenoSouboru_LinkOpened;
            Add(TxtBoxJmenoSouboru);

            ButtonImport = new AXButtonDataField(this) { Name = "ButtonImport", Caption = "Načti" };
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
        /// Path shared between the link handler, which sets it, and the import button, which reads
        /// it. It is kept between clicks, so cancelling the dialog reloads the file chosen before.
        /// </summary>
        private string jmenoSouboruHlavicky;


        void TxtBoxJmenoSouboru_LinkOpened(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.InitialDirectory = string.Format($"{SupervisorKlasikCore.Nastaveni.Importy}\\Faktury");
                dialog.Title = "Soubor s nájemci";
                dialog.Filter = "CSV soubory (*sluzby*.csv) | *Sluzby*.csv";
                dialog.DefaultExt = "CSV";
                DialogResult result = dialog.ShowDialog();

                if (result == DialogResult.OK)
                {
                    TxtBoxJmenoSouboru.Data = dialog.FileName;
                }
            }
            // hlaseni collects the single message shown at the end, and pocitadlo counts the
            // non-blank rows found in column A.
            string hlaseni = "";
            int pocitadlo = 0;
            if (TxtBoxJmenoSouboru.Data is string nazev)
            {
                jmenoSouboruHlavicky = nazev;
            }
            // Null only while no file has yet been chosen in this form instance.
            if (jmenoSouboruHlavicky == null)
            {
                hlaseni = "Nazadán importní soubor";
            }
            else
            {
                // The path is upper-cased before loading, and this same upper-case string is what
                // the import button later passes on.
                jmenoSouboruHlavicky = jmenoSouboruHlavicky.ToUpper();
                Workbook workbook = new Workbook();
                workbook.LoadDocument(jmenoSouboruHlavicky);
                Worksheet worksheet = workbook.Worksheets[0];
                if (worksheet != null)
                {
                    CellValue bunka = worksheet.Cells[0, 0].Value;
                    bool obsahujeClmHistorieZmeny = false;
                    // The comparison includes the quote characters, so A1 must hold the text
                    // 'Osoba/Firma' with its quotes; a non-text cell or any other text reports the
                    // missing column and skips the count.
                    if (bunka.IsText && bunka.TextValue == "'Osoba/Firma'")
                    {
                        obsahujeClmHistorieZmeny = true;
                    }
                    if (obsahujeClmHistorieZmeny)
                    {
                        //Import parametrů
                        bunka = worksheet.Cells[1, 4].Value;
                        CellValue bunka2 = worksheet.Cells[1, 5].Value;
                        if (bunka.IsText && bunka.TextValue != null)
                        {
                            txtBoxObdobi.Data = bunka.TextValue;
                        }
                        if (bunka2.IsText && bunka2.TextValue != null)
                        {
                            // Example: E2 "X" and F2 "Y" give "X - Y". If only F2 is text, the box
                            // reads " - Y", because the null Data turns into an empty string.
                            txtBoxObdobi.Data = txtBoxObdobi.Data?.ToString() + " - " + bunka2.TextValue;
                        }
                        // Indices 1 to 9999 are scanned without stopping at blanks, so every
                        // non-blank text cell in that range of column A adds one, while numeric
                        // cells add nothing.
                        for (int i = 1; i < 10000; i++)
                        {
                            string kodOCP = "";
                            bunka = worksheet.Cells[i, 0].Value;
                            if (bunka.IsText)
                            {
                                kodOCP = bunka.TextValue;
                            }
                            if (!string.IsNullOrWhiteSpace(kodOCP))
                            {
                                pocitadlo++;
                            }
                        }
                    }
                    else
                    {
                        hlaseni = "Nenalezen sloupec 'Osoba/Firma'";
                    }
                }
                // Set even when the header check fails, so the count box shows 0 in that case.
                txtPocetFakturVsouboru.Data = pocitadlo;
            }
            if (!string.IsNullOrWhiteSpace(hlaseni))
            {
                SupervisorCore.ShowDialogMessage(hlaseni);
            }
        }

        private void ButtonImport_Clicked(object sender, EventArgs e)
        {
            // Nothing happens until a file has been chosen through the link.
            if (!string.IsNullOrWhiteSpace(jmenoSouboruHlavicky))
            {
                string protokol = "";
                int pocetFakturVSouboru = 0;



                int pocetFakturCislo;

                // The link handler stores an int here; any other value leaves the count passed on
                // at 0.
                var hodnota = txtPocetFakturVsouboru.Data;
                if (hodnota is int)
                {
                    pocetFakturCislo = (int)hodnota;
                    pocetFakturVSouboru = pocetFakturCislo;
                }
                // The routine fills protokol through the ref parameter, and only its boolean
                // result picks which completion message is shown.
                bool importOK = ChovaniZalohyVystavene.ImportZalohASES(jmenoSouboruHlavicky, pocetFakturVSouboru, ref protokol);
                MemoDataFieldProtokol.Data = protokol;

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

        public override string GetCaption()
        {
            return "Import záloh na služby ASES";
        }
    }

}
