/*
 * Lets the user pick an XML file, reads the Cislo of every Faktura element as an integer into
 * aCislaFaktur and shows how many there are. On a button press it passes that list and the file
 * path to ChovaniFakturyVystavene.ImportFakturXMLTorravio and shows the returned protocol. The
 * link handler fills the list and the button handler reads it, so a file must be chosen first. If
 * the file cannot be read, the path, list and count are reset before the exception propagates, so
 * the button then finds no path and does nothing.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace
{
    public class FormImportFakturXMLTorravio : FormKlasik
    {
        private AXTextDataField TxtBoxJmenoSouboru;
        private AXTextDataField txtPocetFakturVsouboru;
        private AXButtonDataField ButtonImport;
        private AXMemoDataField MemoDataFieldProtokol;

        /// <summary>
        /// Invoice numbers from the last file read, in document order, with duplicates kept.
        /// </summary>
        private List<int> aCislaFaktur;

        public FormImportFakturXMLTorravio(AXFormTask task = null) : base(task)
        {
        }

        protected override void Init()
        {
            base.Init();
            
            TxtBoxJmenoSouboru = new AXTextDataField(this);
            TxtBoxJmenoSouboru.Name = "TxtBoxJmenoSouboru";
            TxtBoxJmenoSouboru.Caption = "XML soubor s fakturami";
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
            
            aCislaFaktur = new List<int>();
        }

        private void TxtBoxJmenoSouboru_LinkOpened(object sender, EventArgs e)
        {
            using (OpenFileDialog jmenoSouboru = new OpenFileDialog())
            {
                jmenoSouboru.InitialDirectory = $@"{SupervisorKlasikCore.Nastaveni.Importy}\Faktury";
                jmenoSouboru.DefaultExt = "XML";

                if (jmenoSouboru.ShowDialog() == DialogResult.OK)
                {
                    TxtBoxJmenoSouboru.Data = jmenoSouboru.FileName;
                }
            }

            string jmenoSouboruXML = null;
            if (TxtBoxJmenoSouboru.Data is string) jmenoSouboruXML = (string)TxtBoxJmenoSouboru.Data;
            // A cancelled first dialog leaves no path, and a message is shown as the other forms do.
            if (jmenoSouboruXML == null)
            {
                SupervisorCore.ShowDialogMessage("Nazadán importní soubor");
                return;
            }

            // Clearing first keeps numbers from an earlier file out of the list when a new file is
            // read.
            aCislaFaktur.Clear();
           
            try
            {
                XElement obsah = XElement.Load(jmenoSouboruXML);
                // Faktura is matched by local name at any depth, so these elements are found in
                // any XML namespace.
                foreach (var vyfakturovano in obsah.Descendants().Where(x => x.Name.LocalName == "Faktura"))
                {
                    // Cislo is looked up without a namespace, as the import reads it; a missing Cislo
                    // element or a non-integer value throws and the selection is discarded.
                    var cisloFaktury = Convert.ToInt32(vyfakturovano.Element("Cislo").Value);
                    aCislaFaktur.Add(cisloFaktury);
                }
            }
            catch
            {
                // The failed selection is undone before rethrowing, so the count shows 0 and the
                // button handler finds no path.
                TxtBoxJmenoSouboru.Data = null;
                aCislaFaktur.Clear();
                txtPocetFakturVsouboru.Data = aCislaFaktur.Count;
                throw;
            }

            txtPocetFakturVsouboru.Data = aCislaFaktur.Count;
        }

        private void ButtonImport_Clicked(object sender, EventArgs e)
        {
            // The path is read from the field rather than kept separately, so clearing the field
            // after a read failure turns the import off.
            string jmenoSouboruXML = null;
            if (TxtBoxJmenoSouboru.Data is string) jmenoSouboruXML = (string)TxtBoxJmenoSouboru.Data;
            if (jmenoSouboruXML != null)
            {
                string protokol = "";

                // The list built when the file was chosen goes with its path; the protocol is
                // filled through ref and shown whatever the result.
                bool uspech = ChovaniFakturyVystavene.ImportFakturXMLTorravio(aCislaFaktur, jmenoSouboruXML, ref protokol);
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
            return "Import faktur XML TORRAVIO";
        }
    }
}
