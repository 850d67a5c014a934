using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using Torravio.Framework.Application;
using Torravio.Win;

namespace Alvilia.Win
{
    /// <summary>
    /// The shift plan, a view's custom grid "smeny" (GetCustomGridInternal): the view's rows (the shifts) in a
    /// grid; the view's data source keeps loading and filtering them.
    /// </summary>
    public class RozvrhSmenControl : XtraUserControl, IAXCustomGrid
    {
        private readonly GridControl grid = new GridControl { Dock = DockStyle.Fill };
        private readonly GridView gridView = new GridView();
        private AXColumnsView view;

        public RozvrhSmenControl()
        {
            grid.MainView = gridView;
            gridView.OptionsBehavior.Editable = false;
            Controls.Add(grid);
        }

        public BarManager MenuManager { get; set; }

        public Control Control => this;

        public AXColumnsView View
        {
            get => view;
            set
            {
                view = value;
                grid.DataSource = view?.Data;
            }
        }
    }
}
