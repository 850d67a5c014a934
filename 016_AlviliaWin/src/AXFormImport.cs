/*
 * An empty XtraForm whose constructor only applies the designer layout: a 681 by 634 client area
 * with DPI scaling. It adds no fields, events or logic beyond that layout.
 */
using System.Windows.Forms;
using Alvilia.Win;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraTreeList;
using DevExpress.XtraSpreadsheet;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Framework.Core;
using Torravio.Win.Controls;

namespace Alvilia.Win
{
    public partial class AXFormImport : XtraForm
    {
        public AXFormImport()
        {
            // Applies the designer-generated size, scaling and name.
            InitializeComponent();
        }
    }
}
