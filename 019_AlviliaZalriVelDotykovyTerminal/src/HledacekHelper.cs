/*
 * Shows records of one type on a touch-terminal tile view, one page at a time, with an on-screen
 * keyboard tied to the view. The base class holds the page number and page size, sizes the tiles
 * and their context buttons, and passes context-button clicks on as TileClicked. The generic
 * subclass builds the query from the session, then applies BaseCriteria, the filter and paging,
 * and binds the projected list to the grid. Changing the page, page size or filter, or navigating
 * to the screen, reloads the data through SetData.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Tile;
using Alvilia.Aplikace;
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;

namespace Alvilia.ZalriVel.DotykovyTerminal
{
    public abstract class HledacekHelperBase : IAXPagableView
    {
        public TileView View { set; get; }
        public Klavesnice Klavesnice { set; get; }
        /// <summary>
        /// Starts at 50; the QWERTZ branch of the constructor sets 50 again, and SetPageSize can
        /// change it later.
        /// </summary>
        public int PageSize { set; get; } = 50;

        public HledacekHelperBase(TileView view, Klavesnice klavenice, bool qwertz)
        {
            View = view;
            foreach (DevExpress.Utils.ContextButton contextButton in View.ContextButtons)
            {
                // Every context button gets the same 64×45 box, and its SVG image is a 45×45
                // square.
                var size = new Size(64, 45);
                contextButton.ImageOptions.SvgImageSize = new Size(size.Height, size.Height);
                contextButton.MaxHeight = size.Height;
                contextButton.MaxWidth = size.Width;
                contextButton.Height = size.Height;
                contextButton.Width = size.Width;
                contextButton.AppearanceHover.FontSizeDelta = -4;
                contextButton.AppearanceNormal.FontSizeDelta = -4;
            }
            View.OptionsTiles.ItemSize = new Size(1024, 56);
            Klavesnice = klavenice;
            // Registers this helper as the keyboard's grid, so the keyboard can reach this view.
            Klavesnice.Grid = this;
            if (qwertz)
            {
                Klavesnice.SetQWERTZ();
                PageSize = 50;
            }
            else
            {
                Klavesnice.SetNumbers();
            }

            View.ContextButtonClick += View_ContextButtonClick;
        }

        /// <summary>
        /// Goes back to the first page and clears focus and selection (row handle -1 means no
        /// focused row). It also moves the mouse cursor to the screen's top-left corner, then
        /// reloads the data.
        /// </summary>
        public void NavigatedTo()
        {
            Page = 0;
            View.FocusedRowHandle = -1;
            View.ClearSelection();
            Cursor.Position = new System.Drawing.Point(0, 0);
            SetData();
        }

        public void SetPageSize(int size)
        {
            PageSize = size;
            SetData();
        }

        public void SetPage(int page)
        {
            Page = page;
            SetData();
        }

        public abstract void SetData();

        public virtual void Hledani()
        {
        }

        /// <summary>
        /// A handler must be attached to TileClicked before any context button is clicked, because
        /// the event is invoked directly.
        /// </summary>
        private void View_ContextButtonClick(object sender, DevExpress.Utils.ContextItemClickEventArgs e)
        {
            TileClicked.Invoke(sender, e);
        }

        /// <summary>
        /// There is no upper bound on the page number, so paging past the last record binds an
        /// empty list.
        /// </summary>
        public void SetNextPage()
        {
            Page++;
            SetPage(Page);
        }

        public void SetPrevPage()
        {
            // Keeps Page at zero or above.
            if (Page > 0)
            {
                Page--;
                SetPage(Page);
            }
        }

        public int Page { set; get; }
        public event DevExpress.Utils.ContextItemClickEventHandler TileClicked;
    }

    public class HledacekHelper<T> : HledacekHelperBase
    {
        public Func<IQueryable<T>, IList> Select { set; get; } = x => x.ToList();
        public Func<IQueryable<T>, IQueryable<T>> BaseQuery { set; get; } = x => x;
        public CriteriaOperator Filter;

        public HledacekHelper(DevExpress.XtraGrid.Views.Tile.TileView view, Klavesnice klavenice, Func<IQueryable<T>, IQueryable<T>> baseQuery, Expression<Func<T, bool>> baseCriteria, Func<IQueryable<T>, IList> select, bool klavesnice) : base(view, klavenice, klavesnice)
        {
            BaseQuery = baseQuery;
            Select = select;
            BaseCriteria = baseCriteria;
        }

        /// <summary>
        /// Paging restarts at page 0 so the new filter's results are shown from the beginning.
        /// </summary>
        public void ApplyFilter(CriteriaOperator criteria)
        {
            Filter = criteria;
            Page = 0;
            SetData(GetQuery());
        }

        public IQueryable<T> GetQuery()
        {
            return BaseQuery(HledacekInfo.HledacekSession.Query<T>());
        }

        public Expression<Func<T, bool>> BaseCriteria { set; get; }

        public void SetData(IQueryable<T> query, CriteriaOperator criteria = null)
        {
            // Both the argument and the stored Filter may be null, and a null operand drops out of
            // the AND, so either one alone can still apply.
            criteria = criteria & this.Filter;
            // The old list is unbound before the query runs.
            View.GridControl.DataSource = null;

            if (BaseCriteria != null)
                query = query.Where(BaseCriteria);

            if (criteria is not null)
                query = query.AddWherePart(criteria);

            // For example, Page 2 with PageSize 50 skips 100 rows and takes 50, giving rows 101 to
            // 150. A PageSize of zero or less applies no row limit.
            int skip = Page * PageSize;
            int take = PageSize;
            if (skip > 0)
                query = query.Skip(skip);
            if (take > 0)
                query = query.Take(take);

            // Select projects the paged query into the list the grid binds to; by default it is
            // ToList.
            var obj = this.Select(query);
            View.GridControl.DataSource = obj;
        }

        public override void SetData()
        {
            SetData(GetQuery(), default);
        }

        /// <summary>
        /// Opens the list screen that matches T for ServisniZakazka, Subjekt or Produkt. For any
        /// other type, only the empty base method runs.
        /// </summary>
        public override void Hledani()
        {
            if (typeof(T) == typeof(ServisniZakazka))
            {
                DotykackaWinSupervisor.NavigateTo(ObrazovkaEnum.Zakazky);
            }
            if (typeof(T) == typeof(Subjekt))
            {
                DotykackaWinSupervisor.NavigateTo(ObrazovkaEnum.Subjekty);
            }
            if (typeof(T) == typeof(Produkt))
            {
                DotykackaWinSupervisor.NavigateTo(ObrazovkaEnum.Produkty);
            }
            base.Hledani();
        }
    }
}
