/*
 * Adds a button to the Stroj book form that lets the user pick a file and imports machines from it
 * into DatovyProstor through BLImporty.ImportStrojuXLS_ref. The text the import returns, or a
 * no-file notice when the dialog is cancelled or the path is blank, is shown in a message dialog.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using System.Windows.Forms;

namespace Alvilia.Aplikace
{
    public class FormKnihaStroju : FormKniha<Stroj>
    {
        private AXMenuButton TlacitkoImportStroju;

        public FormKnihaStroju(AXFormTask task = null) : base(task) { }

        public override void GenerujMenu()
        {
            base.GenerujMenu();
            TlacitkoImportStroju = PridejTlacitkoAkce("Import strojů z XLS", TlacitkoImportStroju_Clicked);
            TlacitkoImportStroju.ImageName = "Download";
            TlacitkoImportStroju.Enabled = true;
        }

        private async void TlacitkoImportStroju_Clicked(object sender, System.EventArgs e)
        {
            var adresaSouboru = "";
            var zprava = "";
            using (var dialog = new OpenFileDialog { Title = "Soubor se stroji" })
            {
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    adresaSouboru = dialog.FileName;
                }
                if (!string.IsNullOrWhiteSpace(adresaSouboru))
                {
                    // The await sits inside the using block, so the dialog is disposed only after
                    // the import finishes.
                    zprava += await BLImporty.ImportStrojuXLS_ref(DatovyProstor, adresaSouboru);
                }
                else
                {
                    zprava += string.Format("Není vybrán soubor k importu", adresaSouboru);
                }
                SupervisorCore.ShowDialogMessage(zprava, "");
            }
        }
    }
}
