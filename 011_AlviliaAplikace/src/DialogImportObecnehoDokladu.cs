/*
 * Lets the user pick a CSV file of VAT rows, imports it into the accounting document in
 * ucetniDoklad, and shows the resulting log. Init builds three fields: a hyperlink text field
 * whose link opens a file picker and stores the chosen path, a button that runs the import, and a
 * memo that shows the log. The caller must set ucetniDoklad before the button is clicked, or the
 * click does nothing.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using System;
using System.Windows.Forms;

namespace Alvilia.Aplikace
{
    public class DialogImportObecnehoDokladu : FormKlasik
    {
        AXButtonDataField ButtonImport;
        AXTextDataField TxtBoxJmenoSouboru;
        AXMemoDataField MemoDataFieldProtokol;

        /// <summary>
        /// This is the target document of the import. It is public so the opening code can pass it
        /// in, and the import runs only when it is non-null.
        /// </summary>
        public ObecnyUcetniDoklad ucetniDoklad;
        public DialogImportObecnehoDokladu(AXFormTask task = null)
            : base(task)
        {
        }

        protected override void Init()
        {
            base.Init();

            TxtBoxJmenoSouboru = new AXTextDataField(this);
            TxtBoxJmenoSouboru.Name = "TxtBoxJmenoSouboru";
            TxtBoxJmenoSouboru.Caption = "Soubor s řádky DPH k importu";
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
                ofd.InitialDirectory = $"{SupervisorKlasikCore.Nastaveni.Importy}";
                // The filter is pipe-separated pairs of a description and a pattern. The CSV pair
                // comes first, so it is selected when the picker opens.
                ofd.Filter = "csv soubory |*.csv|Všechny soubory (*.*)|*.*";
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    TxtBoxJmenoSouboru.Data = ofd.FileName;
                }
            }
        }

        private void ButtonImport_Clicked(object sender, EventArgs e)
        {
            string jmensoubCSV = null;
            // Data is an object, so null (before any file is picked) or any non-string leaves the
            // name null, and the click is ignored.
            if (TxtBoxJmenoSouboru.Data is string)
                jmensoubCSV = (string)TxtBoxJmenoSouboru.Data;

            if (jmensoubCSV != null &&    ucetniDoklad!=null)
            {
                // The log starts empty and is passed by ref so ImportCSV can append to it. The
                // status line is added after the call returns.
                string protokol = "";
                // A false result appends the error ending and true appends the OK ending. Either
                // way, the whole log replaces the memo's content.
                if (ChovaniObecnehoDokladu.ImportCSV(ucetniDoklad, jmensoubCSV, ref protokol) == false)
                {
                   protokol += $"\nDokončeno - vykytly se chyby";
                }
                else
                {
                    protokol += $"\n Dokončeno - OK";
                }

                MemoDataFieldProtokol.Data = protokol;
            }
        }

        public override string GetCaption()
        {
            return "Import řádků DPH z CVS souboru";
        }

        public override string SerializationType => base.SerializationType;
    }
}
