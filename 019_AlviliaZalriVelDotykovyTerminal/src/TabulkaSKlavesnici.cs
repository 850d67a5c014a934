using DevExpress.Data.Filtering;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Tile;
using System;
using System.Collections;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;

namespace Alvilia.ZalriVel.DotykovyTerminal
{
    /// <summary>
    /// A touch table: the records of T as tiles over the on-screen keyboard. What is typed in the search
    /// box filters them, the keyboard's arrows page them (HledacekHelper), a tap on a tile picks its
    /// record. The screens of the terminal say which records, columns and search they show.
    /// </summary>
    public abstract class TabulkaSKlavesnici<T> : XtraUserControl, IAXNavigatable
    {
        protected readonly GridControl Grid = new GridControl { Dock = DockStyle.Fill };
        protected readonly TileView View;
        protected readonly Klavesnice Klavesnice = new Klavesnice { Dock = DockStyle.Bottom, Height = 260 };
        protected readonly DotykackaTextEdit HledanyText = new DotykackaTextEdit { Dock = DockStyle.Top };

        protected TabulkaSKlavesnici()
        {
            View = new TileView(Grid);
            Grid.MainView = View;
            foreach (SloupecDesc sloupec in Sloupce)
                View.Columns.AddVisible(sloupec.FieldName, sloupec.Caption);
            Controls.Add(Grid);
            Controls.Add(HledanyText);
            Controls.Add(Klavesnice);
            Helper = new HledacekHelper<T>(View, Klavesnice, BaseQuery, Filtr, Vyber, ZobrazovatKlavesnici);
            Klavesnice.Visible = ZobrazovatKlavesnici;
            HledanyText.EditValueChanged += (s, e) => { Helper.Page = 0; Helper.ApplyFilter(string.IsNullOrWhiteSpace(HledanyText.Text) ? null : Hledat(HledanyText.Text.Trim())); };
            View.ItemClick += (s, e) =>
            {
                object radek = View.GetRow(e.Item.RowHandle);
                if (radek != null)
                    Vybrano(radek);
            };
        }

        protected Form1 UI => ParentForm as Form1 ?? DotykackaWinSupervisor.UI;

        protected HledacekHelper<T> Helper { get; }

        /// <summary>Whether the search box and the keyboard show.</summary>
        public bool Hledacek
        {
            get => HledanyText.Visible;
            set { HledanyText.Visible = value; Klavesnice.Visible = value && ZobrazovatKlavesnici; }
        }

        public virtual bool ZobrazovatKlavesnici => true;

        /// <summary>The records the table offers at all.</summary>
        public virtual Expression<Func<T, bool>> Filtr => null;

        protected virtual IQueryable<T> BaseQuery(IQueryable<T> query) => query;

        /// <summary>The rows shown for the records of a page.</summary>
        protected abstract IList Vyber(IQueryable<T> query);

        protected abstract SloupecDesc[] Sloupce { get; }

        /// <summary>The criteria of the typed text.</summary>
        protected abstract CriteriaOperator Hledat(string text);

        /// <summary>A tap on the row's tile.</summary>
        protected abstract void Vybrano(object radek);

        public virtual void NavigatedTo() => Helper.NavigatedTo();

        protected static int Oid(object radek) => radek is DevExpress.Xpo.XPBaseObject o ? (int)o.Session.GetKeyValue(o) : Convert.ToInt32(radek.GetType().GetProperty("Oid")?.GetValue(radek));
    }
}
