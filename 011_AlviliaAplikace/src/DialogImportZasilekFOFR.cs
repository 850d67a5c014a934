/*
 * Lets the user pick a FOFR shipment file, passes its path to
 * ChovaniDodacichlistu.ImportZasilekzFOFR, and shows the log that import builds. Init wires a
 * hyperlink text field to a file picker that stores the chosen path, adds a button that starts the
 * import, and adds a memo for the log. The path is read back from the field's Data only when the
 * button is clicked.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using System;
using System.Linq;
using System.Windows.Forms;

namespace Alvilia.Aplikace
{
    public class DialogImportZasilekFOFR : FormKlasik
    {
        AXButtonDataField ButtonImport;
        AXTextDataField TxtBoxJmenoSouboru;
        AXMemoDataField MemoDataFieldProtokol;

        public DialogImportZasilekFOFR(AXFormTask task = null)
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
                // The picker starts in the Cesta of the first CestaKSouboru whose Kod is
                // "importfofr". If there is no such record or its Cesta is null, it falls back to
                // the Exporty setting.
                ofd.InitialDirectory = DataSpace.Query<CestaKSouboru>().FirstOrDefault(x => x.Kod == "importfofr")?.Cesta ?? SupervisorKlasikCore.Nastaveni.Exporty;

                // No Filter is set, so the picker lists every file.
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    TxtBoxJmenoSouboru.Data = ofd.FileName;
                }
            }
        }

        public override string GetCaption()
        {
            return "Import zásilek z FOFR";
        }

        public override string SerializationType => base.SerializationType;

        private void ButtonImport_Clicked(object sender, EventArgs e)
        {

            string jmensoubCSV = null;
            // Only a string Data counts as a file name. Null, before any pick, or any other type
            // skips the import.
            if (TxtBoxJmenoSouboru.Data is string)
                jmensoubCSV = (string)TxtBoxJmenoSouboru.Data;

            if (jmensoubCSV != null)
            {
                // The log is passed by ref so the import can append its messages, and the result
                // replaces the memo's content.
                string protokol = "";
                ChovaniDodacichlistu.ImportZasilekzFOFR(jmensoubCSV, ref protokol);
                MemoDataFieldProtokol.Data = protokol;
            }
        }

        /// <summary>
        /// This yields an empty string while no file is chosen, and otherwise the string form of
        /// Data.
        /// </summary>
        public string JmenoSouboru => $"{TxtBoxJmenoSouboru.Data}";
    }



}
