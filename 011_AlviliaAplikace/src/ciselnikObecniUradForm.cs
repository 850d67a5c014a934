/*
 * Defines a task captioned "Obecní úřady" that opens a code-list form over ObecniUrad. That form
 * adds an "Import z Excelu" button, which opens a modal import dialog without an OK button. The
 * dialog is disposed once it closes.
 */
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    public class ciselnikObecniUrad : Uloha
    {
        public ciselnikObecniUrad()
        {
            this.Name = nameof(ciselnikObecniUrad);
            this.Caption = "Obecní úřady";
        }

        protected override object GetFormInternal()
        {
            return new ciselnikObecniUradForm(null);
        }
    }

    public class ciselnikObecniUradForm : FormCiselnik<ObecniUrad>
    {
        AXMenuButton TlacitkoNactiPodleXLS;

        public ciselnikObecniUradForm(AXFormTask task = null)
            : base(task)
        {
        }

        public override void GenerujMenu()
        {
            base.GenerujMenu();
            TlacitkoNactiPodleXLS = PridejTlacitkoAkce("Import z Excelu", TlacitkoNactiPodleXLS_Clicked);
            TlacitkoNactiPodleXLS.ImageVisibility = AXControl.AXImageVisibilityEnum.Any;

            TlacitkoNactiPodleXLS.Enabled = true;
        }

        public override void PriAktualizaciMenu()
        {
            base.PriAktualizaciMenu();
        }

        private void TlacitkoNactiPodleXLS_Clicked(object sender, EventArgs e)
        {
            using (var f = new DialogNacteniObecnichUraduZXLS())
            {
                // ShowDialog blocks until the dialog closes, and the using block then disposes it.
                f.IsNested = false;
                f.ShowOKButton = false;
                f.ShowDialog();
            }
        }

    }
}
