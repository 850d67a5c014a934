/*
 * Shows and edits the header of the open order: the plate number typed on the on-screen keyboard,
 * the customer picked in the address book, and buttons for the package and for starting the work.
 * The plate box writes straight into the order, and NavigatedTo fills both fields back from the
 * order. Every action reads the order through the owning form, and each one does nothing while no
 * order is open.
 */
using DevExpress.XtraEditors;
using Alvilia.Aplikace;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Alvilia.ZalriVel.DotykovyTerminal
{
    /// <summary>
    /// The header of the open order: its plate number (typed on the keyboard), its customer (picked in
    /// the address book) and its package; ZAHÁJIT starts the work and goes to the order sheet.
    /// </summary>
    public class Hlavicka : XtraUserControl, IAXNavigatable
    {
        private readonly DotykackaTextEdit spz = new DotykackaTextEdit { Dock = DockStyle.Fill, Font = new Font("Segoe UI", 20f) };
        private readonly Label odberatel = new Label { Dock = DockStyle.Fill, Font = new Font("Segoe UI", 16f, FontStyle.Bold), TextAlign = ContentAlignment.MiddleLeft };
        private readonly Klavesnice klavesnice = new Klavesnice { Dock = DockStyle.Fill };

        public Hlavicka()
        {
            // Two columns split 30/70. Three fixed 70-pixel rows hold the plate, customer and
            // buttons, and the keyboard takes the remaining height across both columns.
            var tabulka = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 4 };
            tabulka.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30));
            tabulka.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 70));
            tabulka.RowStyles.Add(new RowStyle(SizeType.Absolute, 70));
            tabulka.RowStyles.Add(new RowStyle(SizeType.Absolute, 70));
            tabulka.RowStyles.Add(new RowStyle(SizeType.Absolute, 70));
            tabulka.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            tabulka.Controls.Add(new Label { Text = "SPZ", Dock = DockStyle.Fill, Font = new Font("Segoe UI", 16f), TextAlign = ContentAlignment.MiddleLeft }, 0, 0);
            tabulka.Controls.Add(spz, 1, 0);
            tabulka.Controls.Add(Tlacitko("ODBĚRATEL", (s, e) => UI.Adresar(this)), 0, 1);
            tabulka.Controls.Add(odberatel, 1, 1);
            tabulka.Controls.Add(Tlacitko("BALÍČEK", (s, e) => UI.NactiBalicekFlyout()), 0, 2);
            tabulka.Controls.Add(Tlacitko("ZAHÁJIT", (s, e) => Zahajit()), 1, 2);
            tabulka.Controls.Add(klavesnice, 0, 3);
            tabulka.SetColumnSpan(klavesnice, 2);
            Controls.Add(tabulka);
            klavesnice.SetQWERTZ();
            // The value is written only when it differs from the order's. So when NavigatedTo
            // fills the box from the order, nothing is assigned back.
            spz.EditValueChanged += (s, e) => { if (Zakazka != null && Zakazka.SPZ != spz.Text) Zakazka.SPZ = spz.Text; };
        }

        /// <summary>
        /// When the control is not hosted in a Form1, the supervisor's form is used instead.
        /// </summary>
        private Form1 UI => ParentForm as Form1 ?? DotykackaWinSupervisor.UI;

        /// <summary>
        /// This is null while no form or no order is open, and every method checks it before
        /// acting.
        /// </summary>
        private ServisniZakazka Zakazka => UI?.Zakazka;

        /// <summary>The company becomes the order's customer.</summary>
        public void NastavOdberatele(int oid)
        {
            if (Zakazka == null)
                return;
            // An oid that is not found gives null, which clears both the customer and its name.
            var firma = UI.DatovyProstorZL.Session.GetObjectByKey<Firma>(oid);
            Zakazka.Odberatel = firma;
            Zakazka.NazevOdberatele = firma?.Nazev;
            NavigatedTo();
        }

        public void NavigatedTo()
        {
            // Without an order, both fields show empty text.
            spz.Text = Zakazka?.SPZ ?? "";
            odberatel.Text = Zakazka?.NazevOdberatele ?? "";
            spz.Focus();
        }

        /// <summary>The work starts now; the order sheet loads the order's delivery note.</summary>
        private void Zahajit()
        {
            if (Zakazka == null)
                return;
            // A second tap keeps the first start time.
            if (!Zakazka.DatumZahajeni.HasValue)
                Zakazka.DatumZahajeni = DateTime.Now;
            UI.OtevriZakazku();
        }

        private static SimpleButton Tlacitko(string text, EventHandler klik)
        {
            // With AllowFocus off, a tap leaves focus where it was, such as in the plate box.
            var b = new SimpleButton { Text = text, Dock = DockStyle.Fill, Font = new Font("Segoe UI", 14f), AllowFocus = false };
            b.Click += klik;
            return b;
        }
    }
}
