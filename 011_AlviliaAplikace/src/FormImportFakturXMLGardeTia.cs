/*
 * Lets the user choose an XML file, counts the invoices it holds and imports it through
 * ChovaniFakturyVystavene.ImportFakturXMLGardeTia. Picking a file through the hyperlink field
 * scans every element named kvf, whatever its namespace. It keeps the PRVDOK value of each one
 * whose RADEK is 1 and shows how many were found. The Načti button then passes only the path to
 * the import, writes the returned error text into the protocol memo and shows a dialog telling
 * whether errors occurred.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class FormImportFakturXMLGardeTia : FormKlasik
    {
        private AXTextDataField TxtBoxJmenoSouboru;
        private AXTextDataField txtPocetFakturVsouboru;
        private AXButtonDataField ButtonImport;
        private AXMemoDataField MemoDataFieldProtokol;

        /// <summary>
        /// Filled each time a file is picked, and cleared first so that numbers from an earlier
        /// file do not pile up.
        /// </summary>
        List<int> aCislaFaktur;

        public FormImportFakturXMLGardeTia(AXFormTask task = null) : base (task) { }

        protected override void Init()
        {
            base.Init();

            TxtBoxJmenoSouboru = new AXTextDataField(this) { Name = "TxtBoxJmenoSouboru", Caption = "XML soubor s fakturami" };
            TxtBoxJmenoSouboru.IsHyperlink = true;
            TxtBoxJmenoSouboru.LinkOpened += TxtBoxJmenoSouboru_LinkOpened;
            Add(TxtBoxJmenoSouboru);

            ButtonImport = new AXButtonDataField(this) { Name = "ButtonImport" };
            ButtonImport.Caption = "Načti";
            Add(ButtonImport);
            
            ButtonImport.Clicked += ButtonImport_Clicked;



            MemoDataFieldProtokol = new AXMemoDataField(this, "MemoDataFieldProtokol") { Caption = "Protokol" };
            Add(MemoDataFieldProtokol);

             txtPocetFakturVsouboru = new AXTextDataField(this) { Name = "txtPocetFakturVsouboru", Caption = "Počet faktur v souboru" };
            Add(txtPocetFakturVsouboru);
            aCislaFaktur = new List<int>();
        }

        /// <summary>
        /// Cancelling the dialog leaves any earlier path in the field, so the count is worked out
        /// again for that path. With no path at all, the method throws.
        /// </summary>
        private void TxtBoxJmenoSouboru_LinkOpened(object sender, EventArgs e)
        {
            // Otevřít dialog pro vybrání souboru
            using (OpenFileDialog openFileDialog = new OpenFileDialog()) {
                openFileDialog.InitialDirectory = string.Format("{0}{1}", SupervisorKlasikCore.Nastaveni.Importy, "\\Faktury");
                openFileDialog.DefaultExt = "XML";
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    TxtBoxJmenoSouboru.Data = openFileDialog.FileName;
                }
            }

                        string importniSoubor = null;
            if (TxtBoxJmenoSouboru.Data is string)
                importniSoubor = (string)TxtBoxJmenoSouboru.Data;

            if (importniSoubor == null)
            {
                throw new Exception("Nazadán importní soubor");
            }

            aCislaFaktur.Clear();

            // Načtení XML souboru
            XElement document = XElement.Load(importniSoubor);

            // Najdeme všechny prvky <kvf>
            var kvfElements = document.Descendants().Where(x => x.Name.LocalName == "kvf");

            // Procházíme každý prvek <kvf> a zjistíme řádek a číslo dokladu
            foreach (var kvfElement in kvfElements)
            {
                // A missing RADEK or PRVDOK element falls back to "0", which the filter below
                // rejects. Non-numeric text makes Convert.ToInt32 throw a FormatException.
                // Example: a kvf with RADEK 1 and PRVDOK 2045 is counted; one with RADEK 2 and the
                // same PRVDOK is not.
                int radek = Convert.ToInt32(kvfElement.Element("RADEK")?.Value ?? "0");
                int prvDok = Convert.ToInt32(kvfElement.Element("PRVDOK")?.Value ?? "0");

                // Číslo faktury bereme z prvního řádku dokladu
                if (prvDok > 0 && radek == 1)
                {
                    aCislaFaktur.Add(prvDok);

                }
            }

            // The count is the number of RADEK 1 rows, so a PRVDOK appearing on two such rows is
            // counted twice.
            txtPocetFakturVsouboru.Data = aCislaFaktur.Count;

        }

        /// <summary>
        /// The import takes whatever path is in the field when the button is clicked, and does
        /// nothing when no path is set.
        /// </summary>
        private void ButtonImport_Clicked(object sender, EventArgs e)
        {

            // Nazev importniho XML souboru s fakturami
            string importniSoubor = null;
            if (TxtBoxJmenoSouboru.Data is string)
                importniSoubor = (string)TxtBoxJmenoSouboru.Data;

            if (importniSoubor != null)
            {
                string chyba = "";

                // The error text starts empty and is filled by reference. The memo shows it in
                // both cases, while the boolean result alone decides which closing dialog appears.
                var contr = ChovaniFakturyVystavene.ImportFakturXMLGardeTia(importniSoubor, ref chyba);

                MemoDataFieldProtokol.Data = chyba;

                if (!contr)
                {
                    SupervisorCore.ShowDialogMessage("Dokončeno - vykytly se chyby", "",
                        SupervisorCore.AXDialogButtons.OK);
                }
                else
                {
                    SupervisorCore.ShowDialogMessage("Dokončeno - OK", "",
                        SupervisorCore.AXDialogButtons.OK);
                }

            }
        }

        public override string GetCaption()
        {
            return "Import faktur XML AUTO HOREČKA";
        }



    }
}
