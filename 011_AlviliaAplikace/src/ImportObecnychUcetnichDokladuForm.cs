/*
 * A form where the user picks an XLS file through a hyperlink field, presses the import button and
 * reads a protocol in a memo field. The import itself is handed to the behaviour registered for
 * ObecnyUcetniDoklad, which fills the protocol by reference; this form only gathers the path and
 * shows the result.
 */
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;
using Alvilia.Aplikace.Forms;
using System;
using System.Linq;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    public class ImportObecnychUcetnichDokladuForm : FormKlasik
    {
        AXTextDataField TxtBoxJmenoSouboruSDoklady;

        AXMemoDataField MemoDataFieldProtokol;

        public ImportObecnychUcetnichDokladuForm(AXFormTask task = null) : base(task)
        {
        }

        protected override void Init()
        {
            base.Init();
            ReadOnly = false;
            var aktualniRok = Aplikace.UcetniRok.DejAktualniRok(DatovyProstor.Session);

            TxtBoxJmenoSouboruSDoklady = new AXTextDataField(this) { Name = "TxtBoxJmenoSouboruAdresar", Caption = "XLS soubor s doklady" };
            TxtBoxJmenoSouboruSDoklady.IsHyperlink = true;
            // Opening the link shows a file dialog instead of following a hyperlink.
            TxtBoxJmenoSouboruSDoklady.LinkOpened += xtBoxJmenoSouboruSDoklady_LinkOpened;

            Add(TxtBoxJmenoSouboruSDoklady);

            var idDatainfoUD = SupervisorKlasikCore.DejKlicDataInfa(typeof(ObecnyUcetniDoklad));
            var rada = DatovyProstor.Query<RadaDokladu>().Where(x => x.UcetniRok == aktualniRok && x.TypDokladu.Oid == idDatainfoUD).FirstOrDefault();

            var importUctyButton = new AXButtonDataField(this, "importUctyButton");
            importUctyButton.Caption = "Importovat doklady";
            Add(importUctyButton);
            importUctyButton.Clicked += importDokladuButton_Clicked;


            MemoDataFieldProtokol = new AXMemoDataField(this, "MemoDataFieldProtokol");
            MemoDataFieldProtokol.Caption = "Protokol";
            Add(MemoDataFieldProtokol);

        }

        private void xtBoxJmenoSouboruSDoklady_LinkOpened(object sender, EventArgs e)
        {
            // The dialog is disposed after use; Cancel leaves any earlier path in the field.
            using (System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog())
            {
                System.Windows.Forms.DialogResult result = openFileDialog.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    TxtBoxJmenoSouboruSDoklady.Data = openFileDialog.FileName;
                }
            }
        }

        private void importDokladuButton_Clicked(object? sender, EventArgs e)
        {
            var jmenoSouboruDokladů = "";
            var protokol = "";
            #region"Čtečka dat formuláře"
            // A non-string value leaves the name empty, which leads to the "not entered" protocol
            // below.
            if (TxtBoxJmenoSouboruSDoklady.Data is string)
            {
                jmenoSouboruDokladů = (string)TxtBoxJmenoSouboruSDoklady.Data;
            }

            #endregion
            if (string.IsNullOrWhiteSpace(jmenoSouboruDokladů) == false)
            {
                // If the registered behaviour is not a ChovaniObecnehoDokladu, nothing is imported
                // and the protocol stays empty.
                if (ChovaniAplikace.DejChovaniDatVAplikaci(typeof(ObecnyUcetniDoklad)) is ChovaniObecnehoDokladu chovani)
                {
                    chovani.NactiSpojovaciSouborUctoXLS(jmenoSouboruDokladů, ref protokol);
                }
            }
            else
            {
                protokol = "Nazadán importní soubor";
            }


            // The memo is overwritten on every click, so only the last run's protocol is shown.
            MemoDataFieldProtokol.Data = protokol;
        }
    }
}
