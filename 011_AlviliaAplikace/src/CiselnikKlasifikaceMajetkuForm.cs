/*
 * Codebook form for KlasifikaceMajetku that adds an Import z Excelu action, which opens
 * DialogNacteniKlasifikaceMajetkuZXLS as a modal dialog. The button is created when the menu is
 * generated and is disabled while the form is in the Oprava editing state.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using System;


namespace Alvilia.Aplikace
{
    public class CiselnikKlasifikaceMajetkuForm : FormCiselnik<KlasifikaceMajetku>
    {
        public CiselnikKlasifikaceMajetkuForm(AXFormTask task = null) : base(task)
        {
        }
        AXMenuButton TlacitkoNactiPodleXLS;
        public override void GenerujMenu()
        {
            base.GenerujMenu();
            TlacitkoNactiPodleXLS = PridejTlacitkoAkce("Import z Excelu",
                                                        new EventHandler(TlacitkoNactiPodleXLS_Clicked));
            TlacitkoNactiPodleXLS.ImageVisibility = AXControl.AXImageVisibilityEnum.Small;
            TlacitkoNactiPodleXLS.Enabled = true;
        }

        public override void PriAktualizaciMenu()
        {
            base.PriAktualizaciMenu();
            // Skips the update while GenerujMenu has not yet created the button.
            if (TlacitkoNactiPodleXLS != null)
            {
                TlacitkoNactiPodleXLS.Enabled = StavEditace != TypPraceSDatyEnum.Oprava;
            }
        }
        private void TlacitkoNactiPodleXLS_Clicked(object sender, EventArgs e)
        {
            using (DialogNacteniKlasifikaceMajetkuZXLS dialog = new DialogNacteniKlasifikaceMajetkuZXLS())
            {
                // The dialog is shown modally without an OK button, and it is disposed once it
                // closes.
                dialog.IsNested = false;
                dialog.ShowOKButton = false;
                dialog.ShowDialog();             
            }
        }
    }
}
