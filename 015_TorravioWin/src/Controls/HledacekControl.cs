using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraLayout;
using Torravio.Framework;
using Torravio.Framework.Application;

namespace Torravio.Win.Controls
{
    /// <summary>Tells that a search has put its results in the list (null: no search id came with it).</summary>
    public delegate void SearchResultHandler(Guid? searchId);

    /// <summary>
    /// The content of the lookup editor's popup (HledacekPopUpControl): the grid of the objects the search
    /// found, in a layout item (Grid) the popup shows or hides, and a bar under it with the clear button
    /// (barButtonItem1), the close button (barButtonItem3) and the lookup's create menu. Written from its
    /// callers.
    /// </summary>
    public class HledacekControl : XtraUserControl
    {
        public GridControl gridControl1;
        public GridView gridView1;
        public LayoutControl layoutControl1;
        public LayoutControlItem Grid;
        public BarManager barManager1;
        public Bar bar3;
        public BarButtonItem barButtonItem1;
        public BarButtonItem barButtonItem3;

        public HledacekControl()
        {
            gridControl1 = new GridControl();
            gridView1 = new GridView(gridControl1);
            gridControl1.MainView = gridView1;
            layoutControl1 = new LayoutControl { Dock = DockStyle.Fill };
            Grid = layoutControl1.AddItem("", gridControl1);
            Grid.Name = "Grid";
            Grid.TextVisible = false;
            Controls.Add(layoutControl1);

            barManager1 = new BarManager { Form = this };
            bar3 = new Bar(barManager1, "bar3") { DockStyle = BarDockStyle.Bottom };
            barButtonItem1 = new BarButtonItem(barManager1, SupervisorCore.Translate("Vymazat"));
            barButtonItem3 = new BarButtonItem(barManager1, SupervisorCore.Translate("Zavřít"));
            bar3.AddItem(barButtonItem1);
            bar3.AddItem(barButtonItem3);
        }

        /// <summary>Raised when a search has filled the list.</summary>
        public event SearchResultHandler ResultsFound;

        /// <summary>True while a search is reading its objects.</summary>
        public bool IsInAsyncLoading { get; private set; }

        /// <summary>The size the bar under the list needs: its buttons side by side, one row high.</summary>
        public Size MenuMinSize
        {
            get
            {
                int width = bar3.ItemLinks.Where(l => l.Visible).Sum(l => TextRenderer.MeasureText(l.Item.Caption ?? "", Font).Width + 28);
                return new Size(Math.Max(100, width), 28);
            }
        }

        /// <summary>The smallest size of the control without its list: the bar's.</summary>
        public Size GetMinSize() => MenuMinSize;

        public void BeginUpdate() => gridView1.BeginUpdate();

        public void EndUpdate() => gridView1.EndUpdate();

        /// <summary>
        /// The bar item of a menu item of the lookup's create menu: a sub-menu for a menu with items, else
        /// a button that clicks the menu item.
        /// </summary>
        public BarItem GetMenuItem(AXMenuItem item, Image image)
        {
            if (item is AXMenu menu && menu.Items.Count > 0)
            {
                var sub = new BarSubItem(barManager1, item.GetCaption()) { Glyph = image };
                foreach (AXMenuItem child in menu.Items)
                    sub.AddItem(GetMenuItem(child, child.SmallImage));
                return sub;
            }
            var button = new BarButtonItem(barManager1, item.GetCaption()) { Glyph = image, Enabled = item.Enabled };
            button.ItemClick += (s, e) => item.Click();
            return button;
        }

        /// <summary>
        /// Searches the lookup's objects for the text (its lookup info's list, at most
        /// AXLookupInfoBase.TopReturnedFullTextRecords of them), shows them in the list with the lookup's
        /// columns and raises ResultsFound with the search's id.
        /// </summary>
        public void ApplyFilter(string filter, IAXLookupInfoProvider lip, Guid searchid, bool combo)
        {
            AXLookupInfoBase info = lip?.GetLookupInfo(false);
            IList list;
            IsInAsyncLoading = true;
            try
            {
                list = info?.GetDataList(lip.Data, filter, AXLookupInfoBase.TopReturnedFullTextRecords);
            }
            finally
            {
                IsInAsyncLoading = false;
            }
            gridView1.BeginUpdate();
            try
            {
                gridView1.Columns.Clear();
                if (info != null)
                {
                    foreach (AXLookupInfoBase.LookupColumn column in info.Columns.OrderBy(c => c.VisibleIndex))
                        gridView1.Columns.AddVisible(column.FieldName);
                    // A lookup that names its list's properties itself (Hledacek.GetDataList clears Columns) shows, in its order, the
                    // type's icon, the picture, the name, the number with its postfix and the further info; not its keys or ordering.
                    var properties = info.Columns.Count == 0 ? (list as System.ComponentModel.ITypedList)?.GetItemProperties(null) : null;
                    if (properties != null)
                        foreach (string field in new[] { "DataInfo.Oid", "GUID.ObrazekTypu", "ThisString", "Number", "NumberPostfix", "Info" })
                            if (properties.Find(field, false) != null)
                                gridView1.Columns.AddVisible(field);
                }
                gridControl1.DataSource = list;
            }
            finally
            {
                gridView1.EndUpdate();
            }
            ResultsFound?.Invoke(searchid);
        }
    }
}
