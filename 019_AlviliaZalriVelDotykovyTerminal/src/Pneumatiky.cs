using DevExpress.XtraEditors;
using Alvilia.Aplikace;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Alvilia.ZalriVel.DotykovyTerminal
{
    /// <summary>
    /// The tyres and material sold on the open order's delivery note (its movements that are no work of
    /// the order sheet), with their price and discount to change; a change locks the note and is kept
    /// by the form (CenyNaPneu, SlevyNaPneu) until the order is saved.
    /// </summary>
    public class Pneumatiky : XtraUserControl, IAXNavigatable
    {
        /// <summary>The code of the discount group of work: work discounts apply to the products of this group.</summary>
        public const string KodSkupinyPrace = "PRACE";

        private readonly DataGridView radky = new DataGridView
        {
            Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, Font = new Font("Segoe UI", 14f), RowTemplate = { Height = 44 }
        };

        public Pneumatiky()
        {
            radky.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Produkt", DataPropertyName = nameof(PohybVyhodnoceni.Produkt), ReadOnly = true, FillWeight = 300 });
            radky.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Množství", DataPropertyName = nameof(PohybVyhodnoceni.MnozstviText), ReadOnly = true });
            radky.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Cena", DataPropertyName = nameof(PohybVyhodnoceni.Cena), DefaultCellStyle = { Format = "N2" } });
            radky.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Sleva %", DataPropertyName = nameof(PohybVyhodnoceni.Sleva) });
            radky.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Částka", DataPropertyName = nameof(PohybVyhodnoceni.Castka), ReadOnly = true, DefaultCellStyle = { Format = "N2" } });
            Controls.Add(radky);
        }

        private Form1 UI => ParentForm as Form1 ?? DotykackaWinSupervisor.UI;

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible && UI?.Zakazka != null)
                NavigatedTo();
        }

        public void NavigatedTo()
        {
            if (UI.Zakazka != null && UI.DodaciList == null)
                UI.NactiDodak();
            radky.DataSource = Pohyby(UI, x => UI.Prace?.Any(y => !y.JinaPrace && y.Produkt?.Oid == x.Produkt?.Oid) != true).ToList();
        }

        /// <summary>The movements of the order's delivery note that fit, as rows to evaluate.</summary>
        internal static System.Collections.Generic.IEnumerable<PohybVyhodnoceni> Pohyby(Form1 ui, Func<PohybProduktu, bool> ktere)
        {
            if (ui?.DodaciList == null)
                yield break;
            foreach (var p in ui.DodaciList.PohybyProduktu.Where(x => x.Produkt != null && x.Produkt.Oid != ui.Zakazka?.Balicek?.Sada?.Oid).Where(ktere))
            {
                var radek = new PohybVyhodnoceni
                {
                    PevnaSleva = true, Produkt = p.Produkt.Nazev, Kod = p.Produkt.Kod, Typ = "Materiál", Mnozstvi = p.Mnozstvi, Jednotka = p.Produkt.Jednotka?.Kod,
                    Cena = p.CenaVynos, Sleva = p.Sleva, Oid = p.Oid, Doklad = ui.DodaciList.Oid, JeSkupinaSlevPrace = p.Produkt.SkupinaSlevy?.Kod == KodSkupinyPrace
                };
                radek.PevnaSleva = false;
                yield return radek;
            }
        }
    }
}
