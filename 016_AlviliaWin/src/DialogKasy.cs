using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Win
{
    /// <summary>
    /// The till dialog of a sales document (RunAction "Kasa"): pay, and whether and how many copies of which
    /// report to print after saving. The caller reads <see cref="KlicTiskoveSestavy"/> and
    /// <see cref="PocetKopiiTiskoveSestavy"/> after an OK result.
    /// </summary>
    public class DialogKasy : AXDialogoveOkno
    {
        private readonly CheckEdit checkEditTisk = new CheckEdit { Text = "Tisknout doklad" };
        private readonly ComboBoxEdit comboBoxEditSestava = new ComboBoxEdit();
        private readonly SpinEdit spinEditKopie = new SpinEdit();
        private readonly SimpleButton simpleButtonZaplatit = new SimpleButton { Text = "Zaplatit" };
        private readonly SimpleButton simpleButtonZrusit = new SimpleButton { Text = "Zrušit", DialogResult = DialogResult.Cancel };

        public DialogKasy()
        {
            Text = "Kasa";
            ClientSize = new Size(420, 150);
            var panel = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 4, Padding = new Padding(8) };
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130));
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            panel.Controls.Add(checkEditTisk, 0, 0);
            panel.SetColumnSpan(checkEditTisk, 2);
            panel.Controls.Add(new LabelControl { Text = "Tisková sestava" }, 0, 1);
            panel.Controls.Add(comboBoxEditSestava, 1, 1);
            panel.Controls.Add(new LabelControl { Text = "Počet kopií" }, 0, 2);
            panel.Controls.Add(spinEditKopie, 1, 2);
            var tlacitka = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft };
            tlacitka.Controls.Add(simpleButtonZrusit);
            tlacitka.Controls.Add(simpleButtonZaplatit);
            panel.Controls.Add(tlacitka, 0, 3);
            panel.SetColumnSpan(tlacitka, 2);
            comboBoxEditSestava.Dock = DockStyle.Fill;
            Controls.Add(panel);

            checkEditTisk.CheckedChanged += checkEditTisk_CheckedChanged;
            simpleButtonZaplatit.Click += (s, e) => { DialogResult = DialogResult.OK; Close(); };
            AcceptButton = simpleButtonZaplatit;
            CancelButton = simpleButtonZrusit;
            checkEditTisk_CheckedChanged(null, EventArgs.Empty);
        }

        /// <summary>The document form the till was opened from; its document's type chooses the reports.</summary>
        public FormDoklad FormDoklad { get; set; }

        /// <summary>The chosen report, null when nothing is to be printed or none is chosen.</summary>
        public int? KlicTiskoveSestavy => checkEditTisk.Checked ? (comboBoxEditSestava.EditValue as Serializace)?.Oid : null;

        /// <summary>The number of copies to print; 0 when printing is off.</summary>
        public int PocetKopiiTiskoveSestavy => checkEditTisk.Checked ? Convert.ToInt32(spinEditKopie.EditValue) : 0;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            var varianta = FormDoklad?.Doklad?.GetType().Name;
            if (varianta == null)
                return;
            foreach (var sestava in Serializace.Query(FormSestava.tridaReportu, varianta).ToList())
                comboBoxEditSestava.Properties.Items.Add(sestava);
            comboBoxEditSestava.EditValue = Serializace.DejSerializaci(FormSestava.tridaReportu, varianta);
        }

        /// <summary>Printing on proposes one copy; off resets the count to 0 and disables the report and count.</summary>
        private void checkEditTisk_CheckedChanged(object sender, EventArgs e)
        {
            spinEditKopie.EditValue = checkEditTisk.Checked ? 1 : 0;
            comboBoxEditSestava.Enabled = checkEditTisk.Checked;
            spinEditKopie.Enabled = checkEditTisk.Checked;
        }
    }
}
