/*
 * Collects the path of an XML invoice file and, on a button press, closes the form instead of
 * importing, leaving the result in public fields. The link handler runs the file dialog and copies
 * the chosen path into jmenoSOuboruXML. The button sets nacist to true and closes the form with
 * Close(true, false). Both fields are public, so they stay readable on the form instance after it
 * closes; this form reads no invoices itself.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace
{
    public class FormImportFakturValsaNia : FormKlasik
    {
        private AXTextDataField TxtBoxJmenoSouboru;
        private AXTextDataField txtPocetFakturVsouboru;
        private AXButtonDataField ButtonImport;
        private AXMemoDataField MemoDataFieldProtokol;

        /// <summary>
        /// Stays null until a dialog returns OK; a cancelled dialog keeps any earlier path because
        /// the field's Data is unchanged.
        /// </summary>
        public string jmenoSOuboruXML;
        private List<int> aCislaFaktur;
        
        /// <summary>
        /// Only the button sets this to true, so it tells a close through the button apart from
        /// other ways of closing.
        /// </summary>
        public bool nacist;

        public FormImportFakturValsaNia(AXFormTask task = null) : base(task)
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

            if (TxtBoxJmenoSouboru.Data is string) jmenoSOuboruXML = (string)TxtBoxJmenoSouboru.Data;
        }

        private void ButtonImport_Clicked(object sender, EventArgs e)
        {
            nacist = true;

            Close(true, false);
        }

        public override string GetCaption()
        {
            return "Import faktur XML ŠKODA AUTO";
        }
    }
}
