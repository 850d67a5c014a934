/*
 * Lets the user pick a Czech Post shipment file, hands its path to
 * ChovaniDodacichlistu.ImportZasilekzPosta, and shows the log that call builds. Init adds a
 * hyperlink text field that opens a file picker, a button that runs the import, and a memo for the
 * log. The chosen path is kept in the text field's Data, which the click handler and JmenoSouboru
 * both read.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using System;
using System.Windows.Forms;

namespace Alvilia.Aplikace
{
    public class DialogImportZasilekPosta : FormKlasik
    {
        AXButtonDataField ButtonImport;
        AXTextDataField TxtBoxJmenoSouboru;
        AXMemoDataField MemoDataFieldProtokol;

        public DialogImportZasilekPosta(AXFormTask task = null)
            : base(task)
        {
        }

        protected override void Init()
        {
            base.Init();
            
            TxtBoxJmenoSouboru = new AXTextDataField(this);
            TxtBoxJmenoSouboru.Name = "TxtBoxJmenoSouboru";
            TxtBoxJmenoSouboru.Caption = "Soubor s zásilkami";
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
        }

        private void TxtBoxJmenoSouboru_LinkOpened(object sender, EventArgs e)
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                // The picker opens in the Pošta subfolder of the Importy setting, with no filter,
                // so it lists all files.
                ofd.InitialDirectory = $"{SupervisorKlasikCore.Nastaveni.Importy}\\Pošta";
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    TxtBoxJmenoSouboru.Data = ofd.FileName;
                }
            }
        }

        public override string GetCaption()
        {
            return "Import zásilek z České pošty";
        }

        public override string SerializationType => base.SerializationType;

        private void ButtonImport_Clicked(object sender, EventArgs e)
        {

            string jmensoubCSV = null;
            // Data must be a string to count as the path. Null, before any pick, or any other
            // value means no import.
            if (TxtBoxJmenoSouboru.Data is string)
                jmensoubCSV = (string)TxtBoxJmenoSouboru.Data;

            if (jmensoubCSV != null)
            {
                // The log starts empty and the import appends to it by ref. The memo then shows
                // the whole log.
                string protokol = "";
                ChovaniDodacichlistu.ImportZasilekzPosta(jmensoubCSV, ref protokol);
                MemoDataFieldProtokol.Data = protokol;
            }
        }

        /// <summary>
        /// Interpolation turns a null Data into an empty string.
        /// </summary>
        public string JmenoSouboru => $"{TxtBoxJmenoSouboru.Data}";

    }
}
