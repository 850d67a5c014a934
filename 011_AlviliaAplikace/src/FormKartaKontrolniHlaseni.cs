/*
 * Record form for a KontrolniHlaseniDPH report that adds three menu actions: assembling the
 * report, exporting it to an XML file, and checking the tax IDs of its documents. After a record
 * is loaded, PoNacti starts a preload that is not awaited. The preload collects the Oids of Doklad
 * objects referenced by five line types, loads them into the report's session with one
 * asynchronous query, and then clears the report's cached values so they are recalculated from the
 * loaded documents.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Alvilia.Aplikace
{
    public class FormKartaKontrolniHlaseni : FormKarta<KontrolniHlaseniDPH>
    {
        private AXMenuButton sestavitButton;

        private AXMenuButton exportovatXMLButton;

        private AXMenuButton kontrolaDicButton;

        public FormKartaKontrolniHlaseni() : base(null)
        {
        }


        protected override void Init()
        {
            base.Init();
        }

        public override void PoNacti()
        {

            base.PoNacti();
            KontrolniHlaseniDPH kontrolniHlaseni = FocusedDataObject;
            // The task is discarded, so PoNacti returns and the form is shown before the documents
            // have finished loading.
            _ = HromadneNactiDokladyHlaseni(kontrolniHlaseni);

        }

        private async Task HromadneNactiDokladyHlaseni(KontrolniHlaseniDPH hlaseni)
        {
            // The set removes duplicates, so a document referenced by several lines, or by several
            // line types, is requested only once.
            HashSet<int> dokladyOid = new HashSet<int>{};

            // Věty hlášení, které odkazují na doklad
            PridejOidDokladuHlaseni<KHDPHA1>(hlaseni, dokladyOid);
            PridejOidDokladuHlaseni<KHDPHA2>(hlaseni, dokladyOid);
            PridejOidDokladuHlaseni<KHDPHA4>(hlaseni, dokladyOid);
            PridejOidDokladuHlaseni<KHDPHB1>(hlaseni, dokladyOid);
            PridejOidDokladuHlaseni<KHDPHB2>(hlaseni, dokladyOid);

            if (dokladyOid.Count == 0)
            {
                // With no referenced documents, no query runs and the cached values are not reset.
                return;
            }            

            Session session = hlaseni.Session;
            // The returned objects are not used; the call exists so that every referenced Doklad
            // is loaded into the session in one round trip instead of one query per line.
            await session.GetObjectsAsync(
                session.GetClassInfo<Doklad>(),
                CriteriaOperator.Parse("In(This.Oid, ?)", dokladyOid.ToArray()),
                null,
                dokladyOid.Count,
                0,
                true,
                true,
                default(CancellationToken)
            );

            // Runs only after the load completes, so the recalculated values read documents that
            // are already in the session.
            PrepocitejHromadneVypocetDokladu(hlaseni);
        }

        /// <summary>
        /// Po hromadném načtení dokladů zahodí zapamatované odvozené hodnoty hlášení, aby se
        /// vypočetly znovu z dokladů, které už jsou v session.
        /// </summary>
        private void PrepocitejHromadneVypocetDokladu(KontrolniHlaseniDPH hlaseni)
        {
            hlaseni.ResetCachedValues();
        }

        /// <summary>
        /// Reads only the Doklad.Oid column of T rows that belong to this report, without creating
        /// the line objects. A line with no document yields a non-int value and is ignored, as is
        /// any Oid of 0 or less.
        /// </summary>
        private void PridejOidDokladuHlaseni<T>(KontrolniHlaseniDPH hlaseni, HashSet<int> dokladyOid)
        {
            Session session = hlaseni.Session;
            XPClassInfo type = hlaseni.Session.GetClassInfo<T>();
            var dokladProperty = new CriteriaOperatorCollection
            {
                CriteriaOperator.Parse("Doklad.Oid")
            };

            // The cast assumes SelectData returns a List of row arrays; each array holds one
            // value, matching the single property requested.
            List<object[]> data = (List<object[]>)session.SelectData(type, dokladProperty, CriteriaOperator.Parse("Hlaseni.Oid = ?", hlaseni.Oid), false, 0, null);
            foreach (object[] item in data)
            {
                object obj = item[0];
                if (obj is int)
                {
                    int dokladOid = (int)obj;
                    if (dokladOid > 0)
                    {
                        dokladyOid.Add(dokladOid);
                    }
                }
            }
        }

        /// <summary>
        /// The three action buttons are added after the base menu and start enabled regardless of
        /// the record's state.
        /// </summary>
        public override void GenerujMenu()
        {
            base.GenerujMenu();
            sestavitButton = PridejTlacitkoAkce("sestavitButton", SestavitButton_Clicked);
            sestavitButton.Enabled = true;
            sestavitButton.Caption = "Sestavit";
            sestavitButton.ImageName = "Summary";
            exportovatXMLButton = PridejTlacitkoAkce("exportovatXMLButton", ExportovatXMLButton_Clicked);
            exportovatXMLButton.Enabled = true;
            exportovatXMLButton.Caption = "Exportovat do XML";
            exportovatXMLButton.ImageName = "ExportToXML";
            kontrolaDicButton = PridejTlacitkoAkce("kontrolaDicButton", KontrolaDicButton_Clicked);
            kontrolaDicButton.Enabled = true;
            kontrolaDicButton.Caption = "Zkontrolovat DIČ dokladů";
            kontrolaDicButton.Hint = "Zkontroluje DIČ u všech dokladů v hlášení.";
            kontrolaDicButton.ImageName = "Check";
        }

        /// <summary>
        /// Returns silently when no record is focused. The button stays disabled while the check is
        /// awaited, so it cannot be started twice at once.
        /// </summary>
        private async void KontrolaDicButton_Clicked(object sender, EventArgs e)
        {
            KontrolniHlaseniDPH hlaseni = FocusedDataObject;
            if (hlaseni == null)
            {
                return;
            }

            kontrolaDicButton.Enabled = false;
            try
            {
                SupervisorCore.ShowWaitWindow("Kontroluji DIČ v kontrolním hlášení");
                VysledekKontrolyDicKontrolnihoHlaseni vysledek = await KontrolaDicKontrolnihoHlaseni.ZkontrolujDicAsync(hlaseni);
                SupervisorCore.HideWaitForm();
                // Zero records means the report has no rows with a tax ID yet, which happens
                // before it has been assembled.
                if (vysledek.PocetZaznamu == 0)
                {
                    SupervisorCore.ShowDialogMessage(
                        "Kontrolní hlášení neobsahuje žádné řádky s DIČ. Nejprve výkaz sestavte.",
                        "Kontrola DIČ",
                        SupervisorCore.AXDialogButtons.OK,
                        SupervisorCore.AXDialogIcons.Information
                    );
                    return;
                }

                if (vysledek.Problemy.Count == 0)
                {
                    SupervisorCore.ShowDialogMessage(
                        $"Kontrola byla dokončena. Všech {vysledek.PocetUnikatnichDic} unikátních DIČ je v pořádku.",
                        "Kontrola DIČ",
                        SupervisorCore.AXDialogButtons.OK,
                        SupervisorCore.AXDialogIcons.Information
                    );
                    return;
                }

                // Only when problems were found does the result open in a separate non-modal form.
                FormVysledkuKontrolyDicKontrolnihoHlaseni form = new FormVysledkuKontrolyDicKontrolnihoHlaseni(vysledek);
                form.Show();
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex);
                SupervisorCore.ShowDialogMessage(
                    "Kontrolu DIČ se nepodařilo dokončit. Zkuste akci později.",
                    "Kontrola DIČ",
                    SupervisorCore.AXDialogButtons.OK,
                    SupervisorCore.AXDialogIcons.Error
                    );
            }
            finally
            {
                // The wait window is hidden here as well as after the await, so it also closes
                // when the check throws.
                SupervisorCore.HideWaitForm();
                kontrolaDicButton.Enabled = true;
            }
        }

        private void ExportovatXMLButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Checks Data but then exports FocusedDataObject; nothing happens when Data is not
                // a report.
                if (Data is KontrolniHlaseniDPH)
                {
                    KontrolniHlaseniDPH hlaseni = (KontrolniHlaseniDPH)FocusedDataObject;

                    XElement dokumentXml = hlaseni.ExporovatVykazDoXML();

                    string dobiShort;
                    // Monthly periods map to M, and every other period type maps to Q.
                    if (hlaseni.TypObdobi == TypObdobíDHEnum.Měsíční)
                    {
                        dobiShort = "M";
                    }
                    else
                    {
                        dobiShort = "Q";
                    }

                    string typ;
                    switch (hlaseni.TypPriznani)
                    {
                        case TypHlaseniDPHEnum.Řádné:
                            {
                                typ = "_RAD";
                                break;
                            }

                        case TypHlaseniDPHEnum.Opravné:
                            {
                                typ = "_OPR";
                                break;
                            }

                        case TypHlaseniDPHEnum.Následné:
                            {
                                typ = "_NAS";
                                break;
                            }

                        case TypHlaseniDPHEnum.NáslednéOpravné:
                            {
                                typ = "_NASOPR";
                                break;
                            }

                        default:
                            {
                                typ = "";
                                break;
                            }
                    }

                    // Example: a quarterly corrective report for period 3 produces
                    // DPH_KH{Rok}Q3_OPR.XML; an unlisted report type adds no suffix.
                    string nazevSouboru = $"DPH_KH{hlaseni.Rok}{dobiShort}{hlaseni.Obdobi}{typ}.XML";

                    // AddExtension appends .XML when the user types a name without an extension.
                    SaveFileDialog saveFileDialog = new SaveFileDialog
                    {
                        FileName = nazevSouboru,
                        AddExtension = true,
                        DefaultExt = "XML"
                    };
                    using (SaveFileDialog fileDialog = saveFileDialog)
                    {
                        if (fileDialog.ShowDialog() == DialogResult.OK)
                        {
                            dokumentXml.Save(fileDialog.FileName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, whether building the XML or writing the file, is reported only by
                // its message text.
                SupervisorCore.ShowDialogMessage(ex.Message, "");
            }

        }

        /// <summary>
        /// Shows a wait window while sestavitVykaz runs on the focused report; errors are shown to
        /// the user, and the window is hidden on every path.
        /// </summary>
        private void SestavitButton_Clicked(object sender, EventArgs e)
        {

            try
            {

                SupervisorCore.ShowWaitWindow("Sestavuje se výkaz");
                this.FocusedDataObject.sestavitVykaz();
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally { SupervisorCore.HideWaitForm(); }
        }


    }
}
