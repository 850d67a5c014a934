/*
 * Card form for DefiniceUcetnihoVykazu records that adds three action buttons to the base menu.
 * The import handler picks a template workbook by the definition's Druh and downloads it. It then
 * sets first-sheet column widths, clears cell A1 and stores the result in the record's Vykaz as
 * XLS bytes. The check button runs KontrolaDefinice and writes its protocol and the current time
 * back onto the record. PriAktualizaciMenu enables the buttons only when a record is focused and
 * the form is not in Zobrazeni state.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;
using DevExpress.Spreadsheet;
using DevExpress.XtraEditors;
using System;
using System.IO;
using System.Windows.Forms;

namespace Alvilia.Aplikace
{
    public class kartaDefiniceUcetnihoVykazuForm : Alvilia.Aplikace.Forms.FormKarta<DefiniceUcetnihoVykazu>
    {
        /// <summary>
        /// The buttons are kept so PriAktualizaciMenu can switch them; each is null until
        /// GenerujMenu has run.
        /// </summary>
        AXMenuButton importOldButton;
        AXMenuButton importAzureButton;
        AXMenuButton kontrolaDefiniceButton;

        protected override void Init()
        {
            base.Init();
        }

        public override void GenerujMenu()
        {
            base.GenerujMenu();

            this.importOldButton = this.PridejTlacitkoAkce("sestavitButton", importOldButton_Clicked);
            (this.importOldButton as AXMenuItem).Enabled = true;
            (this.importOldButton as AXMenuItem).Caption = "Aktualizovat účty z původního výkazu";
            (this.importOldButton as AXMenuItem).ImageName = "DrillDown";

            this.importAzureButton = this.PridejTlacitkoAkce("importAzureButton", importAzureButton_Clicked);
            (this.importAzureButton as AXMenuItem).Enabled = true;
            (this.importAzureButton as AXMenuItem).Caption = "Načíst definici TORRAVIO ERP";
            (this.importAzureButton as AXMenuItem).ImageName = "New";

            this.kontrolaDefiniceButton = this.PridejTlacitkoAkce("kontrolaDefiniceButton", kontrolaDefiniceButton_Clicked);
            (this.kontrolaDefiniceButton as AXMenuItem).Enabled = true;
            (this.kontrolaDefiniceButton as AXMenuItem).Caption = "Kontrola definice";
            (this.kontrolaDefiniceButton as AXMenuItem).ImageName = "Check";
        }

        private void importOldButton_Clicked(object sender, EventArgs e)
        {
            SupervisorCore.ShowDialogMessage("Připravuje se");
        }

        /// <summary>
        /// An async void event handler. Because the await has no ConfigureAwait, the code after the
        /// download continues on the form's synchronization context, so the record update and the
        /// dialogs run on the UI thread.
        /// </summary>
        private async void importAzureButton_Clicked(object sender, EventArgs e)
        {
            DefiniceUcetnihoVykazu definice = FocusedDataObject;
            bool vysledek = false;
            string zprava = "";

            string nazevSouboru;
            // Only the two report kinds have a template; any other Druh stops with a message
            // before anything is downloaded.
            if (definice.Druh == DruhUcetnihoVykazuEnum.Výkaz_zisku_a_ztráty)
            {
                nazevSouboru = "VZZ DEFINICE TORRAVIO ERP.xlsx";
            }
            else if (definice.Druh == DruhUcetnihoVykazuEnum.Rozvaha)
            {
                nazevSouboru = "ROZVAHA DEFINICE TORRAVIO ERP.xlsx";
            }
            else
            {
                SupervisorCore.ShowDialogMessage("Pro tento druh výkazu nejde načíst");
                return;
            }


            Workbook wb = new Workbook();
            String adresa = "https://vykazy-uloziste.example/ucetnivykazy/" + nazevSouboru;
            Stream responseStream = null;
            // A failed download only records its exception message and leaves responseStream null;
            // the else branch below then replaces that text with its own message.
            try
            {
                using (System.Net.Http.HttpClient client = new System.Net.Http.HttpClient())
                {
                    var data = await client.GetByteArrayAsync(adresa);
                    responseStream = new MemoryStream(data);
                }
            }
            catch (Exception ex)
            {
                zprava = ex.Message;
            }

            if (responseStream != null)
            {
                // vysledek keeps LoadDocument's result and later decides between the plain message
                // and the error icon.
                vysledek = wb.LoadDocument(responseStream, DocumentFormat.OpenXml);

                wb.Unit = DevExpress.Office.DocumentUnit.Document;
                if (definice.Druh == DruhUcetnihoVykazuEnum.Rozvaha)
                {
                    // The two templates use different column letters: for example, the
                    // 55-character column is F here for Rozvaha and E below for Výkaz zisku a
                    // ztráty.
                    wb.Worksheets[0].Columns["F"].ColumnWidthInCharacters = 55d;
                    wb.Worksheets[0].Columns["G"].ColumnWidthInCharacters = 4d;
                    wb.Worksheets[0].Columns["I"].ColumnWidthInCharacters = 12d;
                    wb.Worksheets[0].Columns["J"].ColumnWidthInCharacters = 12d;
                    wb.Worksheets[0].Columns["K"].ColumnWidthInCharacters = 12d;
                    wb.Worksheets[0].Columns["L"].ColumnWidthInCharacters = 12d;
                    wb.Worksheets[0].Columns["M"].ColumnWidthInCharacters = 6d;
                    wb.Worksheets[0].Columns["O"].ColumnWidthInCharacters = 6d;
                    wb.Worksheets[0].Columns["N"].ColumnWidthInCharacters = 20d;
                    wb.Worksheets[0].Columns["P"].ColumnWidthInCharacters = 20d;
                }
                else if (definice.Druh == DruhUcetnihoVykazuEnum.Výkaz_zisku_a_ztráty)
                {
                    wb.Worksheets[0].Columns["E"].ColumnWidthInCharacters = 55d;
                    wb.Worksheets[0].Columns["F"].ColumnWidthInCharacters = 4d;
                    wb.Worksheets[0].Columns["H"].ColumnWidthInCharacters = 20d;
                    wb.Worksheets[0].Columns["I"].ColumnWidthInCharacters = 20d;
                    wb.Worksheets[0].Columns["J"].ColumnWidthInCharacters = 6d;
                    wb.Worksheets[0].Columns["K"].ColumnWidthInCharacters = 20d;
                }
                wb.Worksheets[0].Cells[0, 0].Value = null;
                // The template is read as OpenXml but stored on the record as Xls bytes, replacing
                // any previous Vykaz.
                definice.Vykaz = wb.SaveDocument(DocumentFormat.Xls);

                zprava = $"Definice načtena ze souboru: {adresa}";
            }
            else
            {
                zprava = $"Nelze stáhnout definici ze souboru: {adresa}";
            }

            // Once execution reaches here, one of the two branches above has always set zprava;
            // vysledek only chooses whether the error icon is shown.
            if (!string.IsNullOrWhiteSpace(zprava))
            {
                if (vysledek)
                {
                    SupervisorCore.ShowDialogMessage(zprava);
                }
                else
                {
                    SupervisorCore.ShowDialogMessage(zprava, "", icon: SupervisorCore.AXDialogIcons.Error);
                }
            }
        }

        /// <summary>
        /// The protocol and the current time are stored whatever the result, so a failed check is
        /// recorded too; the dialog only says OK or errors, and the details stay in
        /// ProtokolKontroly.
        /// </summary>
        private void kontrolaDefiniceButton_Clicked(object sender, EventArgs e)
        {
            var definice = FocusedDataObject;
            string protokol = "";
            var ok = definice.KontrolaDefinice(ref protokol);

            definice.ProtokolKontroly = protokol;
            definice.DatumKontrolyUctu = DateTime.Now;

            if (ok)
            {
                SupervisorCore.ShowDialogMessage("OK");
            }
            else
            {
                SupervisorCore.ShowDialogMessage("Chyby");
            }
        }

        /// <summary>
        /// Scans rows 10 to 199 and columns 7 to 12 of the first sheet (zero-based, so columns H to
        /// M). It replaces every formula starting with "=ROUND(uco" by the value 0, and the length
        /// test keeps Substring in range. It returns true in every case.
        /// </summary>
        bool upravNactenyVykaz(Workbook wb)
        {
            bool ok = true;

            for (int i = 10; i < 200; i++)
            {
                for (int column = 7; column <= 12; column++)
                {
                    var val = wb.Worksheets[0].Cells[i, column].Formula.ToString();
                    if (!string.IsNullOrWhiteSpace(val)
                        && val.Length >= 10
                        && val.Substring(0, 10) == "=ROUND(uco")
                    {
                        wb.Worksheets[0].Cells[i, column].Value = 0;
                    }
                }
            }

            return ok;
        }

        /// <summary>
        /// With a focused record, each button is enabled exactly when StavEditace is not Zobrazeni;
        /// with none focused, the buttons keep their previous state.
        /// </summary>
        public override void PriAktualizaciMenu()
        {
            base.PriAktualizaciMenu();

            if (FocusedDataObject != null)
            {
                if (this.importAzureButton != null)
                {
                    (this.importAzureButton as AXLink).Enabled = !(this.StavEditace == TypPraceSDatyEnum.Zobrazeni);
                }
                if (this.importOldButton != null)
                {
                    (this.importOldButton as AXLink).Enabled = !(this.StavEditace == TypPraceSDatyEnum.Zobrazeni);
                }
                if (this.kontrolaDefiniceButton != null)
                {
                    (this.kontrolaDefiniceButton as AXLink).Enabled = !(this.StavEditace == TypPraceSDatyEnum.Zobrazeni);
                }
            }
        }
    }
}
