/*
 * Card form for VyuctovaniDPZC records that adds two action buttons to the base menu. One builds
 * the statement on the focused object while a wait window is shown. The other recalculates the
 * statement and saves its XML export to a file the user picks. The proposed file name joins the
 * record's Rok with a one-letter code for its settlement type. The constructor always passes a
 * null task to the base form.
 */
using Alvilia.Aplikace.Forms;
using System.Windows.Forms;
using System.Xml.Linq;
using Torravio.Framework;
using Torravio.Framework.Application;
using System;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Formulář zobrazení karty Vyuctovani DPZC.
    /// </summary>
    public class kartaVyuctovaniDPZCForm : FormKarta<VyuctovaniDPZC>
    {
        private AXMenuButton sestavitButton;
        private AXMenuButton exportovatXMLButton;
        public kartaVyuctovaniDPZCForm() : base(null)
        {
        }

        protected override void Init()
        {
            base.Init();
        }

        public override void GenerujMenu()
        {
            // The base menu is built first. Each button is then added through PridejTlacitkoAkce
            // with its click handler, kept in a field and enabled.
            base.GenerujMenu();
            sestavitButton = PridejTlacitkoAkce("sestavitButton", new EventHandler(sestavitButton_Clicked), null);
            sestavitButton.Enabled = true;
            sestavitButton.Caption = "Sestavit";
            sestavitButton.ImageName = "Summary";
            exportovatXMLButton = PridejTlacitkoAkce("exportovatXMLButton", new EventHandler(ExportovatXMLButton_Clicked), null);
            exportovatXMLButton.Enabled = true;
            exportovatXMLButton.Caption = "Exportovat do XML";
            exportovatXMLButton.ImageName = "ExportToXML";
        }

        private void ExportovatXMLButton_Clicked(object sender, EventArgs e)
        {
            // Data is cast with as, so when it holds no VyuctovaniDPZC the click does nothing and
            // shows no message.
            VyuctovaniDPZC vyucDPZC = Data as VyuctovaniDPZC;
            if (vyucDPZC != null)
            {
                // The statement is recalculated before the export, so the XML is built from
                // freshly computed values.
                vyucDPZC.PrepocistVykaz();
                XElement exp = vyucDPZC.ExporovatVykazDoXML();
                // Maps the settlement type to a one-letter suffix, and any type not listed leaves
                // it empty. For a DodatecneVyuctovani record, the name is VYUCTOVANI_DPZC_
                // followed by Rok and then D.XML.
                String typVyucConst = "";
                if (vyucDPZC.TypVyuctovani == TypVyuctovaniDPZCEnum.RocniVyuctovaniZamestnance)
                {
                    typVyucConst = "B";
                }
                else if (vyucDPZC.TypVyuctovani == TypVyuctovaniDPZCEnum.OpravneneVyuctovaniPoSankci)
                {
                    typVyucConst = "O";
                }
                else if (vyucDPZC.TypVyuctovani == TypVyuctovaniDPZCEnum.DodatecneVyuctovani)
                {
                    typVyucConst = "D";
                }
                else if (vyucDPZC.TypVyuctovani == TypVyuctovaniDPZCEnum.RocniVyuctovaniZamestnavatele)
                {
                    typVyucConst = "E";
                }
                var defaultName = string.Format("VYUCTOVANI_DPZC_{0}{1}.XML", vyucDPZC.Rok, typVyucConst);
                // The dialog only proposes the name. AddExtension with DefaultExt appends .XML
                // when the user types a name without an extension.
                using (var dialog = new System.Windows.Forms.SaveFileDialog { 
                    FileName = defaultName,
                    AddExtension = true,
                    DefaultExt = "XML" })
                {
                    // The file is written only on OK. Cancelling discards the built XML, but the
                    // recalculation above has already run.
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        exp.Save(dialog.FileName);
                    }
                }
                
            }
        }

        private void sestavitButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The wait window opens before the build, and the finally block closes it whether
                // sestavitVykaz succeeds or throws.
                SupervisorCore.ShowWaitWindow("Sestavuje se hlášení", null);

                // The build works on FocusedDataObject, while the export handler works on Data.
                this.FocusedDataObject.sestavitVykaz();
            }
            catch (Exception ex)
            {
                // The exception is reported as an error and not rethrown, so the form stays open
                // with whatever state the build reached.
                SupervisorCore.ShowException(ex, LogSeverityEnum.Error, null);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
     
        }
    }
}
