/*
 * Shows a parameters dialog. The constructor builds only the bottom OK/Zrušit bar, and OnLoad adds
 * the task container for Parameters, so Parameters has to be set before the dialog is shown. Both
 * buttons carry their DialogResult, so either one ends the modal dialog with that result.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Torravio.Framework;

namespace Alvilia.Win
{
    /// <summary>
    /// The dialog asking for a task's parameters (AskForParameters): the parameters form in a task container, with
    /// OK and Cancel.
    /// </summary>
    public class FormZadaniParametru : AXDialogoveOkno
    {
        private readonly SimpleButton simpleButtonOk = new SimpleButton { Text = "OK", DialogResult = DialogResult.OK };
        private readonly SimpleButton simpleButtonZrusit = new SimpleButton { Text = "Zrušit", DialogResult = DialogResult.Cancel };
        private UlohaContainer container;

        public FormZadaniParametru()
        {
            Text = "Zadání parametrů";
            ClientSize = new Size(500, 400);
            var tlacitka = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            tlacitka.Controls.Add(simpleButtonZrusit);
            tlacitka.Controls.Add(simpleButtonOk);
            Controls.Add(tlacitka);
            AcceptButton = simpleButtonOk;
            CancelButton = simpleButtonZrusit;
        }

        public AXParametersDialogForm Parameters { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Without parameters the dialog shows only the buttons under its default caption.
            if (Parameters == null)
                return;
            Text = Parameters.Caption;
            container = new UlohaContainer(Parameters) { Dock = DockStyle.Fill };
            Controls.Add(container);
            // Bringing the fill-docked container to the front makes it dock last, so it takes only
            // the space the bottom button bar leaves.
            container.BringToFront();
        }
    }
}
