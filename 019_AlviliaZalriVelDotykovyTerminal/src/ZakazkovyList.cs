/*
 * Shows the form's work rows for the open order in a grid whose columns are rebuilt each time the
 * screen shows. The columns are two fixed ones, one checkbox per price list of the order sheet (up
 * to five), and the amount, with the total below. The delivery note is loaded first when it is
 * missing, because the rows come from it. A tick calls NastavCenik on the row and then Obnov
 * rebinds. The package flyout's choice comes back through PrevezmiBalicek.
 */
using DevExpress.XtraEditors;
using Alvilia.Aplikace;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Alvilia.ZalriVel.DotykovyTerminal
{
    /// <summary>
    /// The order sheet of the open order: its work rows with the price lists of the sheet to tick (one
    /// per row), the quantity and the amount; the package of the order and other work from the
    /// catalogue. The rows are the form's Prace, read from the order's delivery note (NactiDodak).
    /// </summary>
    public class ZakazkovyList : XtraUserControl, IAXNavigatable
    {
        private readonly DataGridView radky = new DataGridView
        {
            Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, SelectionMode = DataGridViewSelectionMode.FullRowSelect, Font = new Font("Segoe UI", 14f), RowTemplate = { Height = 44 }
        };
        private readonly Label souhrn = new Label { Dock = DockStyle.Bottom, Height = 40, Font = new Font("Segoe UI", 16f, FontStyle.Bold), TextAlign = ContentAlignment.MiddleRight };

        public ZakazkovyList()
        {
            var tlacitka = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 70 };
            tlacitka.Controls.Add(Tlacitko("BALÍČEK", (s, e) => UI.NactiBalicekFlyout()));
            tlacitka.Controls.Add(Tlacitko("JINÁ PRÁCE", (s, e) => DotykackaWinSupervisor.NavigateTo(ObrazovkaEnum.Produkty)));
            tlacitka.Controls.Add(Tlacitko("DOKONČIT", (s, e) => UI.Dokoncit()));
            Controls.Add(radky);
            Controls.Add(souhrn);
            Controls.Add(tlacitka);
            radky.CellContentClick += Radky_CellContentClick;
        }

        private Form1 UI => ParentForm as Form1 ?? DotykackaWinSupervisor.UI;

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Refreshes whenever the screen becomes visible with an open order, not only through
            // navigation.
            if (Visible && UI?.Zakazka != null)
                NavigatedTo();
        }

        public void NavigatedTo()
        {
            // Loads the delivery note first, because Prace is read from it.
            if (UI.Zakazka != null && UI.DodaciList == null)
                UI.NactiDodak();
            // Cleared each time because each order sheet has its own price lists.
            radky.Columns.Clear();
            radky.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Práce", DataPropertyName = nameof(PraceNaZakazce.Nazev), ReadOnly = true, FillWeight = 300 });
            radky.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Množství", DataPropertyName = nameof(PraceNaZakazce.Mnozstvi), ReadOnly = true });
            var ceniky = UI.Zakazka?.ZakazkovyList?.Ceniky;
            // Adds at most five price-list columns, bound to properties named Cenik0 to Cenik4.
            // Tag holds the index for the click handler. The columns are read-only, so a click
            // does not toggle the cell; the handler changes the row and rebinds instead.
            for (int i = 0; i < Math.Min(5, ceniky?.Length ?? 0); i++)
                radky.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = ceniky[i].Kod, DataPropertyName = "Cenik" + i, Tag = i, ReadOnly = true });
            radky.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Částka", DataPropertyName = nameof(PraceNaZakazce.Castka), ReadOnly = true, DefaultCellStyle = { Format = "N2" } });
            Obnov();
        }

        private void Obnov()
        {
            // Set to null first so the grid drops the old rows before binding the new list.
            radky.DataSource = null;
            // Other-work rows with zero quantity are hidden. Order-sheet rows show even at zero.
            radky.DataSource = UI.Prace?.Where(x => !x.JinaPrace || x.Mnozstvi != 0).ToList();
            // The total counts all rows, hidden ones too, with a missing amount counted as 0. With
            // no rows it shows 0,00.
            souhrn.Text = $"Celkem: {UI.Prace?.Sum(x => x.Castka ?? 0) ?? 0:N2} Kč";
        }

        /// <summary>A tick chooses the row's price list (a second tick clears it).</summary>
        private void Radky_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Ignores header clicks (row -1), columns without an int Tag, and rows not bound to a
            // work row.
            if (e.RowIndex < 0 || !(radky.Columns[e.ColumnIndex].Tag is int cenik) || !(radky.Rows[e.RowIndex].DataBoundItem is PraceNaZakazce prace))
                return;
            // Rows that belong to a package keep their price list.
            if (prace.Balicek != null)
                return;
            prace.NastavCenik(cenik);
            Obnov();
        }

        /// <summary>The package chosen in the packages flyout: its oid, -1 for none, null when nothing was chosen.</summary>
        public void PrevezmiBalicek(object balicek)
        {
            // Null means the flyout closed without a choice, so nothing changes.
            if (balicek == null || UI.Zakazka == null)
                return;
            int oid = Convert.ToInt32(balicek);
            // A positive oid loads the package from the order-sheet session. Any other value, such
            // as -1, removes the package.
            UI.NactiBalicek(oid > 0 ? UI.DatovyProstorZL.Session.GetObjectByKey<BalicekZL>(oid) : null);
            // Quantities are updated after the package changes, then the grid is redrawn.
            UI.AktualizujMnozstvi();
            Obnov();
        }

        private static SimpleButton Tlacitko(string text, EventHandler klik)
        {
            var b = new SimpleButton { Text = text, Size = new Size(200, 60), Font = new Font("Segoe UI", 14f), AllowFocus = false };
            b.Click += klik;
            return b;
        }
    }
}
