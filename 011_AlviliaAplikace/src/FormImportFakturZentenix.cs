/*
 * Picks an invoice file, shows its line count minus three as the invoice count, and on the button
 * click imports the customers and then the invoices through ChovaniFakturyVystavene. The protocol
 * is written to the memo, and the final dialog depends only on the result of the invoice import.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using System;
using Alvilia.Aplikace.Forms;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Alvilia.Aplikace
{
    public class FormImportFakturZentenix : FormKlasik
    {
        private AXTextDataField TxtBoxJmenoSouboru;
        private AXTextDataField txtPocetFakturVsouboru;
        private AXButtonDataField ButtonImport;
        private AXMemoDataField MemoDataFieldProtokol;

        public FormImportFakturZentenix(AXFormTask task = null)
          : base(task)
        {
        }

        protected override void Init()
        {
            base.Init();
            TxtBoxJmenoSouboru = new AXTextDataField(this) { Name = "TxtBoxJmenoSouboru", Caption = "Soubor s fakturami" };
            TxtBoxJmenoSouboru.IsHyperlink = true;
            TxtBoxJmenoSouboru.LinkOpened += new EventHandler(TxtBoxJmenoSouboru_LinkOpened);
            Add(TxtBoxJmenoSouboru);
            ButtonImport = new AXButtonDataField(this);
            ButtonImport.Name = "ButtonImport"; 
            ButtonImport.Caption = "Načti";
            Add(ButtonImport);
            MemoDataFieldProtokol = new AXMemoDataField(this, "MemoDataFieldProtokol")
            {
                Caption = "Protokol"
            };
            Add(MemoDataFieldProtokol);
            txtPocetFakturVsouboru = new AXTextDataField(this) { Name = "txtPocetFakturVsouboru", Caption = "Počet faktur v souboru" };
            Add(txtPocetFakturVsouboru);

            ButtonImport.Clicked += ButtonImport_Clicked;


        }

        /// <summary>
        /// The dialog sets no filter, only the default extension "EX2"; with no path chosen an
        /// exception is thrown instead of a message being shown.
        /// </summary>
        private void TxtBoxJmenoSouboru_LinkOpened(object sender, EventArgs e)
        {


            using (OpenFileDialog oFD = new OpenFileDialog())
            {
                oFD.InitialDirectory = string.Format("{0}\\Faktury", SupervisorKlasikCore.Nastaveni.Importy);
                oFD.DefaultExt = "EX2";
                if (oFD.ShowDialog() == DialogResult.OK)
                    TxtBoxJmenoSouboru.Data = oFD.FileName;
            }
            string path = null;
            if (TxtBoxJmenoSouboru.Data is string)
                path = (string)TxtBoxJmenoSouboru.Data;

            if (path == null)
            {
                throw new Exception("Nazadán importní soubor");
            }
            else
            {


                var lines = File.ReadAllLines(path, Encoding.GetEncoding(1250));

                int pocetRadku = lines.Count();
                // The count is the number of lines minus three, e.g. 53 lines show 50.
                txtPocetFakturVsouboru.Data = (pocetRadku - 3);
            }
        }

        private void ButtonImport_Clicked(object sender, EventArgs e)
        {
            string path = null;
            if (TxtBoxJmenoSouboru.Data is string)
                path = (string)TxtBoxJmenoSouboru.Data;
            if (path != null)
            {
                // Contains is case-sensitive, so the path must hold "DOKLADY" in upper case.
                if (!path.Contains("DOKLADY"))
                {
                    SupervisorCore.ShowDialogMessage("Soubor se musí jmenovat DOKLADY", "Chybny soubor", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Warning);
                    return;
                }
                string protokol = "";

                // The customer file path is made by replacing every "DOKLADY" in the path, folder
                // names included, with "ZAKAZNIK"; customers are imported first and their messages
                // go into the same protocol, but their result does not affect the final dialog.
                ChovaniFakturyVystavene.ImportFiremzZentenix(path.Replace("DOKLADY", "ZAKAZNIK"), ref protokol);
                bool stav_ok = ChovaniFakturyVystavene.ImportFakturzZentenix(path, ref protokol);
                MemoDataFieldProtokol.Data = protokol;
                if (!stav_ok) SupervisorCore.ShowDialogMessage("Dokončeno - vykytly se chyby");
                else SupervisorCore.ShowDialogMessage("Dokončeno - OK");

            }


        }

        public override string GetCaption()
        {
            return "Import faktur ZENTENIX";
        }
    }
}
