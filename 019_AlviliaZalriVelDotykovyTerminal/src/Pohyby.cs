/*
 * Lists stock documents as tiles, with a search box and keyboard above and below. sethelper builds
 * the HledacekHelper for one document type, limited to the terminal's centre, newest first, and
 * projected to the four shown columns. Typing goes back to page 0 and applies the criteria made by
 * Hledat. A tap reads the row's Oid and passes it to Vybrano, which acts only on receipts.
 */
using DevExpress.Data.Filtering;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Tile;
using Alvilia.Aplikace;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;

namespace Alvilia.ZalriVel.DotykovyTerminal
{
    /// <summary>
    /// The stock documents of the terminal's centre, newest first, found by number or description; the
    /// screen says which kind (receipts unless it sets another with sethelper). A tap on a receipt opens
    /// it in the casing receipt for editing.
    /// </summary>
    public class Pohyby : XtraUserControl, IAXNavigatable
    {
        protected readonly GridControl Grid = new GridControl { Dock = DockStyle.Fill };
        protected readonly TileView View;
        protected readonly Klavesnice Klavesnice = new Klavesnice { Dock = DockStyle.Bottom, Height = 260 };
        protected readonly DotykackaTextEdit HledanyText = new DotykackaTextEdit { Dock = DockStyle.Top };
        /// <summary>
        /// helper and hledej are always replaced together by sethelper. typ records the document
        /// type for Vybrano.
        /// </summary>
        private HledacekHelperBase helper;
        private Action<CriteriaOperator> hledej;
        private Type typ;

        public Pohyby()
        {
            View = new TileView(Grid);
            Grid.MainView = View;
            View.Columns.AddVisible("Cislo", "Číslo");
            View.Columns.AddVisible("Datum", "Datum");
            View.Columns.AddVisible("Subjekt", "Subjekt");
            View.Columns.AddVisible("Popis", "Popis");
            Controls.Add(Grid);
            Controls.Add(HledanyText);
            Controls.Add(Klavesnice);
            // Sets receipts as the default, so helper and hledej are never null when the handlers
            // below run. Subclasses call sethelper again to switch the type.
            sethelper<Prijemka>(null);
            // Goes back to the first page, so a new search does not open on a page number left
            // from the previous one.
            HledanyText.EditValueChanged += (s, e) => { helper.Page = 0; hledej(Hledat(HledanyText.Text?.Trim())); };
            View.ItemClick += (s, e) =>
            {
                // The row is an anonymous object from the projection in sethelper, so its Oid is
                // read by reflection.
                object radek = View.GetRow(e.Item.RowHandle);
                if (radek != null)
                    Vybrano(Convert.ToInt32(radek.GetType().GetProperty("Oid").GetValue(radek)));
            };
        }

        /// <summary>The documents of type T that fit the filter (all of them without one).</summary>
        public void sethelper<T>(Expression<Func<T, bool>> filtr) where T : Doklad
        {
            typ = typeof(T);
            // A centre Oid of 0 shows every centre's documents. Documents with no centre show
            // under any centre.
            var h = new HledacekHelper<T>(View, Klavesnice,
                q => { int stredisko = Form1.Stredisko?.Oid ?? 0; return q.Where(x => stredisko == 0 || x.Stredisko == null || x.Stredisko.Oid == stredisko).OrderByDescending(x => x.Datum); },
                filtr,
                q => q.Select(x => new { x.Oid, x.Cislo, x.Datum, Subjekt = x.Subjekt != null ? x.Subjekt.Popis : null, x.Popis }).ToList(),
                true);
            helper = h;
            hledej = h.ApplyFilter;
        }

        private static CriteriaOperator Hledat(string text)
        {
            if (string.IsNullOrEmpty(text))
                return null;
            // Text that parses as a whole number matches the document number exactly: "1234" finds
            // Cislo 1234. "12a" is instead searched as text inside Popis. Empty text returns null,
            // which clears the filter.
            if (long.TryParse(text, out long cislo))
                return new BinaryOperator("Cislo", cislo);
            return new FunctionOperator(FunctionOperatorType.Contains, new OperandProperty("Popis"), new OperandValue(text));
        }

        protected virtual void Vybrano(int oid)
        {
            // Only receipts open; a tap on any other document type does nothing.
            if (typ != typeof(Prijemka))
                return;
            // A false result means the receipt is in use elsewhere. The supervisor's current
            // casing receipt, if there is one, is broken off and a message is shown instead of
            // navigating.
            if (DataHelperPrijemKostry.OpravPrijemKostry(oid))
                (ParentForm as Form1 ?? DotykackaWinSupervisor.UI).NavigujNaPrijemKostry();
            else
            {
                DotykackaWinSupervisor.PrijemKostry?.Prerusit();
                XtraMessageBox.Show("Na příjemce pracuje jiný uživatel!");
            }
        }

        public void NavigatedTo() => helper.NavigatedTo();
    }
}
