/*
 * Imports issued invoices from a file the user picks by clicking the file-name hyperlink. When the
 * file is picked, it is loaded as a spreadsheet workbook and checked for the header 'Osoba/Firma'
 * in cell A1. The period is then taken from cells E2 and F2, and the rows with text in column A
 * are counted. The file name, kept in jmenoSouboruHlavicky, and the count, kept in
 * txtPocetFakturVsouboru, are the shared state that the Načti button later passes to
 * ImportFakturzASES. The button then writes the returned protocol into the memo field.
 */
using System;
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using DevExpress.XtraReports.UI;
using System.Windows.Forms;
using DevExpress.XtraPrinting.Native;
using System.Data.OleDb;
using DevExpress.Xpo;
using DevExpress.Spreadsheet;
using System.Xml.Schema;

namespace Alvilia.Aplikace
{
    public class FormImportFakturASES : FormKlasik
    {
        private AXTextDataField TxtBoxJmenoSouboru;
        private AXTextDataField txtPocetFakturVsouboru;

        private AXTextDataField txtBoxObdobi;
        private AXButtonDataField ButtonImport;
        private AXMemoDataField MemoDataFieldProtokol;
        /// <summary>
        /// Set only by the hyperlink handler; the import button does nothing while it is empty.
        /// </summary>
        string jmenoSouboruHlavicky;

        public FormImportFakturASES(AXFormTask task = null)
            : base(task)
        { }

        protected override void Init()
        {
            base.Init();

            this.TxtBoxJmenoSouboru = new AXTextDataField(this, null);
            TxtBoxJmenoSouboru.Name = "TxtBoxJmenoSouboru";
            this.TxtBoxJmenoSouboru.Caption = "Soubor s fakturami";
            this.TxtBoxJmenoSouboru.IsHyperlink = true;
            this.TxtBoxJmenoSouboru.LinkOpened += new System.EventHandler(this.TxtBoxJmenoSouboru_LinkOpened);
            this.Add(this.TxtBoxJmenoSouboru);

            this.ButtonImport = new AXButtonDataField(this, null);
            ButtonImport.Name = "ButtonImport";
            this.ButtonImport.Caption = "Načti";
            this.Add(this.ButtonImport);
            this.ButtonImport.Clicked += new System.EventHandler(this.ButtonImport_Clicked);

            this.MemoDataFieldProtokol = new AXMemoDataField(this, "MemoDataFieldProtokol");
            this.MemoDataFieldProtokol.Caption = "Protokol";
            this.Add(this.MemoDataFieldProtokol);

            this.txtPocetFakturVsouboru = new AXTextDataField(this, null);
            this.txtPocetFakturVsouboru.Name = "txtPocetFakturVsouboru";
            this.txtPocetFakturVsouboru.Caption = "Počet faktur v souboru";
            this.Add(this.txtPocetFakturVsouboru);

            this.txtBoxObdobi = new AXTextDataField(this, null);
            this.txtBoxObdobi.Name = "txtBoxObdobi";
            this.txtBoxObdobi.Caption = "Za období";
            this.Add(this.txtBoxObdobi);

        }


        private void TxtBoxJmenoSouboru_LinkOpened(object sender, EventArgs e)
        {
            using (System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog())
            {
                // The dialog starts in the Faktury subfolder of the configured imports folder and
                // shows only CSV files whose names contain "Najem".
                dlg.InitialDirectory = string.Format("{0}\\Faktury", SupervisorKlasikCore.Nastaveni.Importy);
                dlg.Title = "Soubor s nájemci";
                dlg.Filter = "CSV soubory (*najem*.csv) | *Najem*.csv";
                dlg.DefaultExt = "CSV";
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    TxtBoxJmenoSouboru.Data = dlg.FileName;
                }
            }
                       
            string chybovaHlaska = "";
            int pocetFakturVsouboru = 0;
            // A cancelled dialog leaves the field unchanged, so an earlier selection is read and
            // checked again.
            if (this.TxtBoxJmenoSouboru.Data is string)
            {
                jmenoSouboruHlavicky = (string)this.TxtBoxJmenoSouboru.Data;
            }           

            if (jmenoSouboruHlavicky == null)
            {                
                // Only reached when no file was ever chosen; the count is not touched in this
                // case.
                chybovaHlaska = string.Format("Nazadán importní soubor");
            }
            else
            {
                // The path is uppercased here, and the import receives this uppercased form.
                jmenoSouboruHlavicky = jmenoSouboruHlavicky.ToUpper();
                var wb = new Workbook();
                wb.LoadDocument(jmenoSouboruHlavicky);
                Worksheet worksheet = wb.Worksheets[0];
                // Without a first sheet, no message is shown and the count below is written as 0.
                if (worksheet != null)
                {

                    // Cell indexes are zero-based, so [0,0] is A1; the text must include the
                    // single quotes themselves.
                    CellValue value = worksheet.Cells[0, 0].Value;
                    bool nasliSloupecOsobaFirma = false;
                    if (value.IsText)
                        if(value.TextValue=="'Osoba/Firma'")
                        {
                            nasliSloupecOsobaFirma = true;
                        }
                    if (nasliSloupecOsobaFirma)
                    {//nalezen sloupec 'Osoba/Firma'
                        
                        // [1,4] and [1,5] are E2 and F2, the two ends of the period.
                        value = worksheet.Cells[1, 4].Value;
                        CellValue value5 = worksheet.Cells[1, 5].Value;
                        // If E2 is not text, the period field keeps its previous value, and F2 may
                        // be appended to it.
                        if(value.IsText)
                            if(value.TextValue!=null)
                                txtBoxObdobi.Data = value.TextValue;
                        // For E2 "X" and F2 "Y", the field reads "X - Y"; with only F2 as text and
                        // an empty field, it reads " - Y".
                        if (value5.IsText)
                            if (value5.TextValue != null)
                                txtBoxObdobi.Data = txtBoxObdobi.Data?.ToString() +" - "+ value5.TextValue;

                        // Indexes 1 to 9999 cover rows 2 to 10000. Blank rows are skipped without
                        // ending the scan, and rows beyond 10000 are never counted.
                        for (int i = 1; i < 10000; i++)
                        {
                            string text = "";
                            value = worksheet.Cells[i, 0].Value;
                            if (value.IsText)
                            {
                                text = value.TextValue;
                            }
                            if(!string.IsNullOrWhiteSpace(text))
                                pocetFakturVsouboru++;
                        }
                    }
                    else
                    {
                        chybovaHlaska = string.Format("Nenalezen sloupec 'Osoba/Firma'");
                    }
                }

                // Also written as 0 when the header check fails, which replaces any count from an
                // earlier file.
                this.txtPocetFakturVsouboru.Data = pocetFakturVsouboru;
            }
            if (!string.IsNullOrWhiteSpace(chybovaHlaska))
                SupervisorCore.ShowDialogMessage(chybovaHlaska, "");

        }

        private void ButtonImport_Clicked(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(jmenoSouboruHlavicky))
            {
                string protokol = "";
                int pocetFakturVsouboru = 0;
                // The count is used only when the field holds an int; any other value sends 0 to
                // the import.
                if (this.txtPocetFakturVsouboru.Data is int)
                {
                    pocetFakturVsouboru = (int)this.txtPocetFakturVsouboru.Data;
                }
                // The protocol is filled in by ref and shown whether or not the import reports
                // success.
                if (ChovaniFakturyVystavene.ImportFakturzASES(jmenoSouboruHlavicky,pocetFakturVsouboru, ref protokol))
                {
                    MemoDataFieldProtokol.Data = protokol;
                    SupervisorCore.ShowDialogMessage("Dokončeno - OK", "");
                }
                else
                {
                    MemoDataFieldProtokol.Data = protokol;
                    SupervisorCore.ShowDialogMessage("Dokončeno - vykytly se chyby", "");
                }

            }                
        }
        public override string GetCaption()
        {
            return "Import faktur ASES";
        }

    }
}
