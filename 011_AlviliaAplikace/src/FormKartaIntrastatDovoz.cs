/*
 * Card form for an IntrastatDovoz report that adds build, check and one export action to the
 * standard card menu, with the export format chosen by the NeprimaKotace setting. Each action
 * works on FocusedDataObject and first runs the report's check and summary update, so later steps
 * see fresh Chyby values and totals. The export handlers count detail rows with errors, let the
 * user stop if there are any, then save through a dialog and remember the chosen folder in a
 * CestaKSouboru record keyed by format. Every handler shows exceptions through SupervisorCore and
 * closes the wait window in finally.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class FormKartaIntrastatDovoz : FormKarta<IntrastatDovoz>
    {
        /// <summary>
        /// GenerujMenu creates only one of the two export buttons, so the other export field stays
        /// null.
        /// </summary>
        private AXMenuButton sestavitButton;
        private AXMenuButton exportovatDoCSVButton;
        private AXMenuButton exportovatXMLButton;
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

            // With NeprimaKotace the export writes XML built by DejHlaseniXML_SK and remembers its
            // folder under IntrastatXML; otherwise it writes CSV and uses IntrastatCSV.
            if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
            {
                exportovatXMLButton = PridejTlacitkoAkce("exportovatXMLButton", ExportovatDoXMLButton_Clicked);
                exportovatXMLButton.Enabled = true;
                exportovatXMLButton.Caption = "Exportovat do XML";
                exportovatXMLButton.ImageName = "ExportToXML";
            }
            else
            {
                exportovatDoCSVButton = PridejTlacitkoAkce("exportovatDoCSVButton", ExportovatDoCSVButton_Clicked);
                exportovatDoCSVButton.Enabled = true;
                exportovatDoCSVButton.Caption = "Exportovat do CSV";
                exportovatDoCSVButton.ImageName = "ExportToCSV";
            }
        }

        /// <summary>
        /// Exports the focused report as CSV; nothing is written if the user declines after seeing
        /// errors or cancels the save dialog.
        /// </summary>
        private void ExportovatDoCSVButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // When the card holds data of another type the handler does nothing at all.
                if (Data is IntrastatDovoz)
                {
                    SupervisorCore.ShowWaitWindow("Kontroluje se hlášení");
                    IntrastatDovoz intrastatDovoz = FocusedDataObject;
                    // Check and summary update run before counting, so the count below is based on
                    // the Chyby values left by this check.
                    intrastatDovoz.zkontrolovatHlaseni();
                    intrastatDovoz.aktualizovatSumar();// aktualizace necastek na vstupu
                    // Closed before any question dialog so it does not stay over it; the finally
                    // block closes it again for paths that skip this line.
                    SupervisorCore.HideWaitForm();

                    // Example: three rows with Chyby null, whitespace only and an error text give
                    // chyby = 1, because blank texts count as error-free.
                    int chyby = intrastatDovoz.Detail.Where(x => !string.IsNullOrWhiteSpace(x.Chyby)).Count();
                    bool pokracovat = true;
                    if (chyby > 0)
                    {
                        // The user may still export a report with errors; only answering No stops
                        // it.
                        string text = $"Existuje {chyby} chybných řádků.{Environment.NewLine}Přesto vytvoři CSV soubor?";
                        if (SupervisorCore.ShowDialogMessage(text, "Chyby",
                                SupervisorCore.AXDialogButtons.YesNo, SupervisorCore.AXDialogIcons.Question) == SupervisorCore.AXDialogResultEnum.No)
                        {
                            pokracovat = false;
                        }
                    }

                    if (pokracovat)
                    {
                        // The CSV text is produced before the dialog opens, so it is built even
                        // when the user then cancels.
                        string CSV = intrastatDovoz.ExporovatHlaseniDoCSV();
                        using (Session session = SupervisorCore.GetSession())
                        {
                            // Looks up the folder last used for CSV exports; if no record exists,
                            // InitialDirectory is null and the dialog falls back to its own
                            // default.
                            CestaKSouboru uloz = session.Query<CestaKSouboru>().Where(x => x.Kod == "IntrastatCSV").FirstOrDefault();
                            // Example: month 5 and version 2 give a name ending _MES5_VER2.CSV,
                            // after INTDOV_ROK and the year.
                            string fn = $"INTDOV_ROK{intrastatDovoz.KalendarniRok}_MES{intrastatDovoz.KalendarniMesic}_VER{intrastatDovoz.Verze}.CSV";
                            using (System.Windows.Forms.SaveFileDialog odSouboru = new()
                            {
                                InitialDirectory = uloz?.Cesta,
                                FileName = fn,
                                AddExtension = true,
                                DefaultExt = "CSV"
                            })
                            {
                                // Only on OK is anything written or remembered; Cancel leaves both
                                // the disk and the stored folder unchanged.
                                if (odSouboru.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                                {
                                    System.IO.File.WriteAllText(odSouboru.FileName, CSV);

                                    // The first successful export creates the path record; later
                                    // ones reuse it and overwrite its path.
                                    if (uloz == null)
                                        uloz = new CestaKSouboru(session) { Kod = "IntrastatCSV" };

                                    // Only the directory is kept, so the next export starts there
                                    // but again proposes a name from year, month and version.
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
                // Runs on every path, including declining and failed steps, so no wait window is
                // left open.
                SupervisorCore.HideWaitForm();
            }
        }
        /// <summary>
        /// XML variant with the same check, count and confirm flow, but the document comes from
        /// DejHlaseniXML_SK and its folder is remembered under IntrastatXML.
        /// </summary>
        private void ExportovatDoXMLButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (Data is IntrastatDovoz)
                {
                    SupervisorCore.ShowWaitWindow("Kontroluje se hlášení");
                    IntrastatDovoz intrastatDovoz = FocusedDataObject;
                    intrastatDovoz.zkontrolovatHlaseni();
                    intrastatDovoz.aktualizovatSumar();// aktualizace necastek na vstupu
                    SupervisorCore.HideWaitForm();

                    int chyby = intrastatDovoz.Detail.Where(x => !string.IsNullOrWhiteSpace(x.Chyby)).Count();
                    bool pokracovat = true;
                    if (chyby > 0)
                    {
                        string text = $"Existuje {chyby} chybných řádků.{Environment.NewLine}Přesto vytvoři XML soubor?";
                        if (SupervisorCore.ShowDialogMessage(text, "Chyby",
                                SupervisorCore.AXDialogButtons.YesNo, SupervisorCore.AXDialogIcons.Question) == SupervisorCore.AXDialogResultEnum.No)
                        {
                            pokracovat = false;
                        }
                    }

                    if (pokracovat)
                    {
                        XElement xML = intrastatDovoz.DejHlaseniXML_SK();
                        // A null document is taken as a failed build: the user is told, no dialog
                        // opens, and the return still passes through finally.
                        if (xML == null)
                        {
                            SupervisorCore.ShowDialogMessage("Vytvoření XML se nezdařilo");
                            return;
                        }

                        using (Session session = SupervisorCore.GetSession())
                        {
                            CestaKSouboru uloz = session.Query<CestaKSouboru>().Where(x => x.Kod == "IntrastatXML").FirstOrDefault();
                            string fn = $"INTDOV_ROK{intrastatDovoz.KalendarniRok}_MES{intrastatDovoz.KalendarniMesic}_VER{intrastatDovoz.Verze}.XML";
                            using (System.Windows.Forms.SaveFileDialog odSouboru = new()
                            {
                                InitialDirectory = uloz?.Cesta,
                                FileName = fn,
                                AddExtension = true,
                                DefaultExt = "XML"
                            })
                            {
                                if (odSouboru.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                                {
                                    xML.Save(odSouboru.FileName);

                                    if (uloz == null)
                                        uloz = new CestaKSouboru(session) { Kod = "IntrastatXML" };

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
        /// Runs only the check and the summary update, without building or exporting.
        /// </summary>
        private void kontrolaButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                SupervisorCore.ShowWaitWindow("Kontroluje se hlášení");
                IntrastatDovoz intrastatDovoz = FocusedDataObject;
                // Layout is suspended while the report changes; ResumeLayout(false) later resumes
                // it without forcing an immediate layout pass.
                SuspendLayout();
                intrastatDovoz.zkontrolovatHlaseni();
                intrastatDovoz.aktualizovatSumar();// aktualizace necastek na vstupu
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
        /// Builds the report after the same check and summary update, in the order check, summary,
        /// build.
        /// </summary>
        private void sestavitButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                SupervisorCore.ShowWaitWindow("Sestavuje se hlášení");
                IntrastatDovoz intrastatDovoz = FocusedDataObject;
                SuspendLayout();
                intrastatDovoz.zkontrolovatHlaseni();
                intrastatDovoz.aktualizovatSumar();
                intrastatDovoz.sestavitHlaseni();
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
