using System;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Win;

namespace Alvilia.Win
{
    /// <summary>
    /// The explorer of a form (AXExplorerControl) whose folders and files are kept in the database rather than on
    /// disk (not LocalFiles): the rows of its data source in a list; the focused row becomes its FocusedFile.
    /// </summary>
    public class AXExplorerWinControl : AXControlControl
    {
        private readonly GridControl grid = new GridControl { Dock = DockStyle.Fill };
        private readonly GridView view = new GridView();

        public AXExplorerWinControl()
        {
            grid.MainView = view;
            view.OptionsBehavior.Editable = false;
            view.OptionsView.ShowGroupPanel = false;
            view.FocusedRowChanged += (s, e) => NastavFokus();
            Controls.Add(grid);
        }

        private AXExplorerControl Explorer => AXComponent as AXExplorerControl;

        protected override void SetData()
        {
            grid.DataSource = AXComponent?.Data;
            NastavFokus();
        }

        private void NastavFokus()
        {
            if (Explorer != null)
                Explorer.FocusedFile = view.GetFocusedRow() as IAXDataDescription;
        }
    }
}
