/*
 * Card form for an IntrastatDovoz report offering build, check and an XML export, with the XML
 * export present regardless of any setting. Each action takes FocusedDataObject and runs the
 * report check and summary update first; the export then counts rows with errors, asks whether to
 * continue, and saves the document built by DejHlaseniXML_SK through a dialog, remembering the
 * folder in the CestaKSouboru record with code IntrastatXML. Exceptions are shown through
 * SupervisorCore and the wait window is closed in every finally block.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using System;
using System.Linq;
using System.Xml.Linq;

namespace Alvilia.Aplikace
{
    public class FormKartaIntrastatDovozSK : FormKarta<IntrastatDovoz>
    {
        /// <summary>
        /// Filled by GenerujMenu, which creates all three buttons here.
        /// </summary>
        private AXMenuButton sestavitButton;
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

            exportovatXMLButton = PridejTlacitkoAkce("exportovatXMLButton", ExportovatDoXMLButton_Clicked);
            exportovatXMLButton.Enabled = true;
            exportovatXMLButton.Caption = "Exportovat do XML";
            exportovatXMLButton.ImageName = "ExportToXML";
        }

        /// <summary>
        /// Nothing is saved if the data is of another type, the user declines after errors, the XML
        /// build returns null or the dialog is cancelled.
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
                    // Closed before the question so the dialog is not hidden behind it; finally
                    // closes it again on early exits.
                    SupervisorCore.HideWaitForm();

                    // Example: rows with Chyby set to an error text, to whitespace and to null
                    // give chyby = 1.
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
                        // Built only after the user agreed and before the save dialog opens; a
                        // null result ends the handler with a message.
                        XElement xML = intrastatDovoz.DejHlaseniXML_SK();
                        if (xML == null)
                        {
                            SupervisorCore.ShowDialogMessage("Vytvoření XML se nezdařilo");
                            return;
                        }

                        using (Session session = SupervisorCore.GetSession())
                        {
                            // Shares the IntrastatXML folder record with the XML export of
                            // FormKartaIntrastatDovoz, so both open in the same last used folder.
                            CestaKSouboru uloz = session.Query<CestaKSouboru>().Where(x => x.Kod == "IntrastatXML").FirstOrDefault();
                            // Same name pattern as the other import card; for example month 5 and
                            // version 2 end the name with _MES5_VER2.XML.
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

                                    // The record is created on the first saved export and only its
                                    // path changes afterwards.
                                    if (uloz == null)
                                        uloz = new CestaKSouboru(session) { Kod = "IntrastatXML" };

                                    // Stores the directory only; the file name is proposed anew
                                    // from the report each time.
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
        /// Check and summary update alone, with layout suspended during the changes.
        /// </summary>
        private void kontrolaButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                SupervisorCore.ShowWaitWindow("Kontroluje se hlášení");
                IntrastatDovoz intrastatDovoz = FocusedDataObject;
                // ResumeLayout(false) below resumes layout without forcing a layout pass at once.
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
        /// Calls sestavitHlaseni only after check and summary update have run on the same object.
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
