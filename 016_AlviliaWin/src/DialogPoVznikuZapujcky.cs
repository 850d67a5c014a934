/*
 * Dialog that the caller fills and then reads. The caller sets Zapujcka, calls NastavDleZapujcky
 * to fill the controls, shows the dialog, and after an OK result reads Vysledek. The two main
 * check boxes each control a group of fields: their change handlers call NastavPovoleni, which
 * enables or disables the dependent controls. Vysledek only reads the controls, so it reflects
 * whatever state they are in when it is read.
 */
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
    /// The dialog after a rental is created (RunAction "PoVznikuZapujcky"): whether the deposit was received,
    /// when, how much and by card, and whether to print the contract (report, copies) and the deposit receipt.
    /// The caller reads <see cref="Vysledek"/> after an OK result.
    /// </summary>
    public class DialogPoVznikuZapujcky : AXDialogoveOkno
    {
        /// <summary>
        /// This check box decides whether the date, amount, card, receipt-print and show-document
        /// controls are enabled.
        /// </summary>
        private readonly CheckEdit checkEditPrijatJistinu = new CheckEdit { Text = "Přijmout jistinu" };
        private readonly DateEdit dateEditPrijetiJistiny = new DateEdit();
        private readonly TextEdit textEditJistinaPrijat = new TextEdit();
        private readonly CheckEdit checkEditKartou = new CheckEdit { Text = "Kartou" };
        private readonly CheckEdit checkEditTiskPrijmu = new CheckEdit { Text = "Tisknout příjem jistiny" };
        private readonly CheckEdit checkEditZobrazitDoklad = new CheckEdit { Text = "Zobrazit doklad jistiny" };
        private readonly CheckEdit checkEditTiskSmlouvy = new CheckEdit { Text = "Tisknout smlouvu" };
        private readonly ComboBoxEdit comboBoxEditSmlouva = new ComboBoxEdit();
        /// <summary>
        /// Number of contract copies. It is 2 while contract printing is ticked and 0 when
        /// unticked, and Vysledek uses it only while the box is ticked.
        /// </summary>
        private readonly SpinEdit spinEditKopie = new SpinEdit();
        private readonly SimpleButton simpleButtonDokoncit = new SimpleButton { Text = "Dokončit" };
        private readonly SimpleButton simpleButtonZrusit = new SimpleButton { Text = "Zrušit", DialogResult = DialogResult.Cancel };

        public DialogPoVznikuZapujcky()
        {
            Text = "Vznik zápůjčky";
            ClientSize = new Size(450, 300);
            var panel = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 9, Padding = new Padding(8) };
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150));
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            panel.Controls.Add(checkEditPrijatJistinu, 0, 0);
            panel.SetColumnSpan(checkEditPrijatJistinu, 2);
            panel.Controls.Add(new LabelControl { Text = "Datum přijetí jistiny" }, 0, 1);
            panel.Controls.Add(dateEditPrijetiJistiny, 1, 1);
            panel.Controls.Add(new LabelControl { Text = "Přijmout částku" }, 0, 2);
            panel.Controls.Add(textEditJistinaPrijat, 1, 2);
            panel.Controls.Add(checkEditKartou, 1, 3);
            panel.Controls.Add(checkEditTiskPrijmu, 1, 4);
            panel.Controls.Add(checkEditZobrazitDoklad, 1, 5);
            panel.Controls.Add(checkEditTiskSmlouvy, 0, 6);
            panel.Controls.Add(comboBoxEditSmlouva, 1, 6);
            panel.Controls.Add(new LabelControl { Text = "Počet kopií smlouvy" }, 0, 7);
            panel.Controls.Add(spinEditKopie, 1, 7);
            var tlacitka = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft };
            tlacitka.Controls.Add(simpleButtonZrusit);
            tlacitka.Controls.Add(simpleButtonDokoncit);
            panel.Controls.Add(tlacitka, 0, 8);
            panel.SetColumnSpan(tlacitka, 2);
            Controls.Add(panel);

            checkEditPrijatJistinu.CheckedChanged += (s, e) => NastavPovoleni();
            // The copy count is reset before NastavPovoleni runs, so a disabled spin edit shows 0
            // rather than a stale count.
            checkEditTiskSmlouvy.CheckedChanged += (s, e) => { spinEditKopie.EditValue = checkEditTiskSmlouvy.Checked ? 2 : 0; NastavPovoleni(); };
            // The cancel button needs no handler, because its DialogResult of Cancel closes the
            // dialog by itself.
            simpleButtonDokoncit.Click += (s, e) => { DialogResult = DialogResult.OK; Close(); };
            AcceptButton = simpleButtonDokoncit;
            CancelButton = simpleButtonZrusit;
            // Runs once at construction, so with every box unticked all dependent controls start
            // out disabled.
            NastavPovoleni();
        }

        public FormDoklad FormDoklad { get; set; }

        /// <summary>
        /// Must be set before NastavDleZapujcky is called, because that method returns without
        /// doing anything while this is null.
        /// </summary>
        public Zapujcka Zapujcka;

        /// <summary>
        /// Fills the dialog from <see cref="Zapujcka"/>: the agreed deposit and the date it was (or is) received,
        /// the card flag, and the contract reports of a rental with the default one chosen.
        /// </summary>
        public void NastavDleZapujcky()
        {
            var zapujcka = Zapujcka;
            if (zapujcka == null)
                return;
            // The deposit is ticked only for a nonzero agreed deposit. For example, an agreed
            // deposit of 0 leaves every deposit field disabled.
            checkEditPrijatJistinu.Checked = zapujcka.DohodnutaJistina != 0;
            textEditJistinaPrijat.EditValue = zapujcka.DohodnutaJistina;
            // When no receipt date is recorded, today's date is proposed.
            dateEditPrijetiJistiny.EditValue = zapujcka.DatumPrijetiJistiny ?? DateTime.Today;
            checkEditKartou.Checked = zapujcka.JePlatbaJistinyKartou;
            foreach (var sestava in Serializace.Query(FormSestava.tridaReportu, typeof(Zapujcka).Name).ToList())
                comboBoxEditSmlouva.Properties.Items.Add(sestava);
            comboBoxEditSmlouva.EditValue = Serializace.DejSerializaci(FormSestava.tridaReportu, typeof(Zapujcka).Name);
            // Enables or disables the controls from the values just set, without depending on
            // which change events were raised.
            NastavPovoleni();
        }

        /// <summary>
        /// Each read builds a new result from the current control values. A null amount counts as
        /// 0, no chosen contract report gives key 0, and TisknoutSmlouvu holds a copy count rather
        /// than a flag.
        /// </summary>
        public VysledekDialoguVznikuZApujcky Vysledek => new VysledekDialoguVznikuZApujcky
        {
            PrijatJistinu = checkEditPrijatJistinu.Checked,
            DatumPrijetiJistiny = dateEditPrijetiJistiny.EditValue as DateTime?,
            PrijatCastkuJistiny = Convert.ToDecimal(textEditJistinaPrijat.EditValue ?? 0m),
            JistinaKartou = checkEditKartou.Checked,
            TisknoutPrijemJistiny = checkEditTiskPrijmu.Checked,
            ZobrazitDokladJistiny = checkEditZobrazitDoklad.Checked,
            TisknoutSmlouvu = checkEditTiskSmlouvy.Checked ? Convert.ToInt32(spinEditKopie.EditValue) : 0,
            KlicSestavySmlouvy = (comboBoxEditSmlouva.EditValue as Serializace)?.Oid ?? 0
        };

        private void NastavPovoleni()
        {
            // One chained assignment, so all five deposit controls always share the state of the
            // deposit check box.
            dateEditPrijetiJistiny.Enabled = textEditJistinaPrijat.Enabled = checkEditKartou.Enabled =
                checkEditTiskPrijmu.Enabled = checkEditZobrazitDoklad.Enabled = checkEditPrijatJistinu.Checked;
            comboBoxEditSmlouva.Enabled = spinEditKopie.Enabled = checkEditTiskSmlouvy.Checked;
        }
    }
}
