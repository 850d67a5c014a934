/*
 * Card form for an IntrastatVyvoz report with build, check and CSV export actions. The CSV export
 * runs the summary update then the check, the check action runs them the other way round, and
 * build runs only the summary update before sestavitHlaseni. The export counts rows with non-blank
 * Chyby, lets the user stop, and saves the CSV through a dialog whose folder is remembered in the
 * CestaKSouboru record with code IntrastatCSV, the same record the import card uses for CSV.
 * Exceptions go to SupervisorCore and the wait window is closed in finally.
 */
using System;
using System.Linq;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class FormKartaIntrastatVyvoz : FormKarta<IntrastatVyvoz>
    {
        /// <summary>
        /// Assigned in GenerujMenu, which creates all three buttons.
        /// </summary>
        private AXMenuButton sestavitButton;
        private AXMenuButton exportovatDoCSVButton;
        private AXMenuButton kontrolaButton;

        protected override void Init()
        {
            base.Init();
        }

        public override void GenerujMenu()
        {
            base.GenerujMenu();

            sestavitButton = PridejTlacitkoAkce("sestavitButton", sestavitButton_Clicked);
            sestavitButton.Enabled = true;
            sestavitButton.Caption = "Sestavit";
            sestavitButton.ImageName = "Summary";

            kontrolaButton = PridejTlacitkoAkce("kontrolaButton", kontrolaButton_Clicked);
            kontrolaButton.Enabled = true;
            kontrolaButton.Caption = "Zkontrolovat";
            kontrolaButton.ImageName = "CheckBox";

            exportovatDoCSVButton = PridejTlacitkoAkce("exportovatXMLButton", ExportovatDoCSVButton_Clicked);
            exportovatDoCSVButton.Enabled = true;
            exportovatDoCSVButton.Caption = "Exportovat do CSV";
            exportovatDoCSVButton.ImageName = "ExportToCSV";
        }

        /// <summary>
        /// Writes nothing if the data is of another type, the user declines after seeing errors or
        /// cancels the dialog.
        /// </summary>
        private void ExportovatDoCSVButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (Data is IntrastatVyvoz)
                {
                    SupervisorCore.ShowWaitWindow("Kontroluje se hlášení");
                    IntrastatVyvoz intrastatVyvoz = FocusedDataObject;
                    // Here the summary update runs before the check, the reverse of the check
                    // handler below; the error count then reads the Chyby values this check left.
                    intrastatVyvoz.aktualizovatSumar(); // aktualizace necastek na vstupu
                    intrastatVyvoz.zkontrolovatHlaseni();
                    SupervisorCore.HideWaitForm();

                    // Example: with rows whose Chyby is an error text, whitespace and null, chyby
                    // is 1 and the user is asked whether to continue.
                    int chyby = intrastatVyvoz.Detail.Where(x => !string.IsNullOrWhiteSpace(x.Chyby)).Count();
                    bool pokracovat = true;
                    if (chyby > 0)
                    {
                        string text = $"Existuje {chyby} chybných řádků.{Environment.NewLine}Přesto vytvoři CSV soubor?";
                        if (SupervisorCore.ShowDialogMessage(text, "Chyby",
                                SupervisorCore.AXDialogButtons.YesNo, SupervisorCore.AXDialogIcons.Question) == SupervisorCore.AXDialogResultEnum.No)
                        {
                            pokracovat = false;
                        }
                    }

                    if (pokracovat)
                    {
                        // Built before the dialog, so the text is produced even if the user
                        // cancels.
                        string CSV = intrastatVyvoz.ExporovatHlaseniDoCSV();
                        using (Session session = SupervisorCore.GetSession())
                        {
                            // Same IntrastatCSV record as the import CSV export, so both start in
                            // the last folder either of them saved to.
                            CestaKSouboru uloz = session.Query<CestaKSouboru>().Where(x => x.Kod == "IntrastatCSV").FirstOrDefault();
                            // Example: month 5 and version 2 give a name ending _MES5_VER2.CSV,
                            // after INTVYV_ROK and the year.
                            string fn = $"INTVYV_ROK{intrastatVyvoz.KalendarniRok}_MES{intrastatVyvoz.KalendarniMesic}_VER{intrastatVyvoz.Verze}.CSV";
                            using (System.Windows.Forms.SaveFileDialog odSouboru = new()
                            {
                                InitialDirectory = uloz?.Cesta,
                                FileName = fn,
                                AddExtension = true,
                                DefaultExt = "CSV"
                            })
                            {
                                if (odSouboru.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                                {
                                    System.IO.File.WriteAllText(odSouboru.FileName, CSV);

                                    // Created on the first saved export; later exports only update
                                    // its path.
                                    if (uloz == null)
                                        uloz = new CestaKSouboru(session) { Kod = "IntrastatCSV" };

                                    // Only the folder is kept, not the file name.
                                    uloz.Cesta = System.IO.Path.GetDirectoryName(odSouboru.FileName);
                                    uloz.Save();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Builds after only the summary update; unlike the build on the import card, no check runs
        /// first.
        /// </summary>
        private void sestavitButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                SupervisorCore.ShowWaitWindow("Sestavuje se hlášení");
                IntrastatVyvoz intrastatVyvoz = FocusedDataObject;
                SuspendLayout();
                intrastatVyvoz.aktualizovatSumar();// aktualizace necastek na vstupu
                intrastatVyvoz.sestavitHlaseni();
                SupervisorCore.HideWaitForm();
                ResumeLayout(false);
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Runs the check then the summary update, without building or exporting.
        /// </summary>
        private void kontrolaButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                SupervisorCore.ShowWaitWindow("Kontroluje se hlášení");
                IntrastatVyvoz intrastatVyvoz = FocusedDataObject;
                // Layout is suspended while the report changes; ResumeLayout(false) resumes it
                // without an immediate layout pass.
                SuspendLayout();
                intrastatVyvoz.zkontrolovatHlaseni();
                intrastatVyvoz.aktualizovatSumar();// aktualizace necastek na vstupu
                SupervisorCore.HideWaitForm();
                ResumeLayout(false);
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }
    }
}
