/*
 * Shows the open order's priced lines in a read-only grid with the total below it, and offers
 * buttons that pass control to the main form: choosing who did the work, paying, and finishing
 * with the PIN. Whenever the control becomes visible with an order loaded, NavigatedTo rebuilds
 * the rows. It first loads the delivery note if the form has none, then turns each chosen work
 * item into a row, appends the rows that Pneumatiky.Pohyby returns for products not already among
 * the work items, and sums Castka. The order state lives on the main form; this control holds only
 * its grid and labels.
 */
using DevExpress.XtraEditors;
using Alvilia.Aplikace;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Alvilia.ZalriVel.DotykovyTerminal
{
    /// <summary>
    /// The summary of the open order before it is finished: the chosen work (package work at no price),
    /// the material of the delivery note and the total; who did the work (picked in the users flyout,
    /// written to the order's note), then finishing with payment or with the PIN.
    /// </summary>
    public class DokonceniZL : XtraUserControl, IAXNavigatable
    {
        /// <summary>
        /// AutoGenerateColumns is off, so only the columns added in the constructor appear.
        /// </summary>
        private readonly DataGridView radky = new DataGridView
        {
            Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false, RowHeadersVisible = false, ReadOnly = true,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, Font = new Font("Segoe UI", 14f), RowTemplate = { Height = 40 }
        };
        private readonly Label souhrn = new Label { Dock = DockStyle.Bottom, Height = 40, Font = new Font("Segoe UI", 16f, FontStyle.Bold), TextAlign = ContentAlignment.MiddleRight };
        private readonly Label provedl = new Label { Dock = DockStyle.Top, Height = 36, Font = new Font("Segoe UI", 14f) };

        public DokonceniZL()
        {
            // nameof ties each column to its PohybVyhodnoceni property, so renaming a property
            // keeps the binding.
            radky.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Typ", DataPropertyName = nameof(PohybVyhodnoceni.Typ) });
            radky.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Produkt", DataPropertyName = nameof(PohybVyhodnoceni.Produkt), FillWeight = 300 });
            radky.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Množství", DataPropertyName = nameof(PohybVyhodnoceni.MnozstviText) });
            radky.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Cena", DataPropertyName = nameof(PohybVyhodnoceni.Cena), DefaultCellStyle = { Format = "N2" } });
            radky.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Sleva %", DataPropertyName = nameof(PohybVyhodnoceni.Sleva) });
            radky.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Částka", DataPropertyName = nameof(PohybVyhodnoceni.Castka), DefaultCellStyle = { Format = "N2" } });
            var tlacitka = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 70 };
            tlacitka.Controls.Add(Tlacitko("PROVEDL", (s, e) => UI.PraciProvedlFlyout()));
            tlacitka.Controls.Add(Tlacitko("ZAPLATIT", (s, e) => UI.Dokoncit()));
            tlacitka.Controls.Add(Tlacitko("DOKONČIT", (s, e) => UI.PIN(false)));
            // The order of adding sets the docking. Controls added later are docked first, so the
            // buttons sit at the very bottom with the total above them and the "Provedl" label at
            // the top. The grid, added first, fills the space that remains.
            Controls.Add(radky);
            Controls.Add(provedl);
            Controls.Add(souhrn);
            Controls.Add(tlacitka);
        }

        /// <summary>
        /// Outside a Form1 parent, the supervisor's main form is used.
        /// </summary>
        private Form1 UI => ParentForm as Form1 ?? DotykackaWinSupervisor.UI;

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible && UI?.Zakazka != null)
                NavigatedTo();
        }

        public void NavigatedTo()
        {
            // The note is loaded only while the form has none, so later visits reuse it.
            if (UI.Zakazka != null && UI.DodaciList == null)
                UI.NactiDodak();
            var seznam = new List<PohybVyhodnoceni>();
            // Only work with a chosen price list or a package becomes a row. A null Prace gives no
            // work rows.
            foreach (var p in UI.Prace?.Where(x => x.VybranyCenik != null || x.Balicek != null) ?? Enumerable.Empty<PraceNaZakazce>())
            {
                var radek = new PohybVyhodnoceni
                {
                    PevnaSleva = true, Produkt = p.Nazev, Typ = "Práce", Mnozstvi = p.Mnozstvi, Jednotka = p.Jednotka, Cena = p.Cena, Balicek = p.Balicek != null,
                    Sleva = p.JeSkupinaSlevPrace ? UI.SlevaNaPraci : 0, JePrace = true, JeSkupinaSlevPrace = p.JeSkupinaSlevPrace, Prace = p
                };
                // PevnaSleva is true while the initializer runs its other assignments, and the row
                // ends with it false.
                radek.PevnaSleva = false;
                seznam.Add(radek);
            }
            // The filter keeps a row when Prace is null or has no work with the same product, so a
            // product is not counted twice.
            seznam.AddRange(Pneumatiky.Pohyby(UI, x => UI.Prace?.Any(y => y.Produkt?.Oid == x.Produkt?.Oid) != true));
            radky.DataSource = seznam.OrderBy(x => x.Poradi).ToList();
            // The sum runs over the unsorted list, which gives the same total as the sorted one.
            souhrn.Text = $"Celkem: {seznam.Sum(x => x.Castka):N2} Kč";
        }

        /// <summary>The users who did the work ("A+B"), written to the order's note.</summary>
        public void PrevezmiUzivatele(string jmeno)
        {
            provedl.Text = "Provedl: " + jmeno;
            // Each call appends another line to the note. An empty note gets just the label, and
            // calling twice adds two lines.
            if (UI.Zakazka != null)
                UI.Zakazka.Poznamka = string.IsNullOrEmpty(UI.Zakazka.Poznamka) ? provedl.Text : UI.Zakazka.Poznamka + Environment.NewLine + provedl.Text;
        }

        private static SimpleButton Tlacitko(string text, EventHandler klik)
        {
            // AllowFocus is false, so a tap does not move focus to the button.
            var b = new SimpleButton { Text = text, Size = new Size(200, 60), Font = new Font("Segoe UI", 14f), AllowFocus = false };
            b.Click += klik;
            return b;
        }
    }
}
