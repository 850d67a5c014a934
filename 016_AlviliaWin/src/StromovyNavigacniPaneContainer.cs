/*
 * Hosts a virtual-mode tree of AXMenuTree menu entries inside a nav bar group and keeps the nav
 * bar, or a parent popup form, sized to fit the tree. CreateTreeList builds the tree from
 * MenuTree, adds it to the container and assigns it to NavigaceTL, whose setter moves every event
 * handler from the old tree to the new one. Children and captions come from the virtual-tree
 * handlers, filtered by run rights. Clicking a leaf passes it to StromPane.Navigate. Expanding,
 * collapsing, showing and nav pane state changes all lead to SetWidth, which measures rows with
 * the nested iterator operations. MenuTree must be set before CreateTreeList, and StromPane before
 * a leaf is clicked.
 */
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Svg;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraNavBar;
using DevExpress.XtraNavBar.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using Torravio.Framework;
using Torravio.Win.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Alvilia.Win
{
    public class StromovyNavigacniPaneContainer : NavBarGroupControlContainer
    {
        private StromovyNavigacniPane _StromPane;
        private AXTransparentTreeList _NavigaceTL;
        public AXMenuTree MenuTree;
        /// <summary>
        /// The single "Name" column. It is created in CreateTreeList, refitted when the container's
        /// visibility changes, and disposed with the container.
        /// </summary>
        private TreeListColumn tlc;
        /// <summary>
        /// Scratch row count, overwritten on each use; it carries no meaning between calls.
        /// </summary>
        private int count;

        public StromovyNavigacniPaneContainer()
        {
            this.VisibleChanged += StromovyNavigacniPaneContainer_VisibleChanged;
        }

        /// <summary>
        /// The column is refitted and the size is recomputed on every show or hide. SetWidth itself
        /// does nothing while the tree is not visible.
        /// </summary>
        private void StromovyNavigacniPaneContainer_VisibleChanged(object sender, EventArgs e)
        {
            if (sender is Control)
            {
                if (tlc != null)
                {
                    tlc.BestFit();
                }
                SetWidth();
            }
        }

        public StromovyNavigacniPane StromPane
        {
            get
            {
                return _StromPane;
            }
            set
            {
                // The early return prevents subscribing the same pane twice.
                if (_StromPane == value)
                    return;

                // Only the current pane may trigger resizing, so the old pane's handler is
                // detached before the swap.
                if (_StromPane != null)
                {
                    _StromPane.NavPaneStateChanged -= StromovyNavigacniPane_NavPaneStateChanged;
                }

                _StromPane = value;

               if (_StromPane != null)
                {
                    _StromPane.NavPaneStateChanged += StromovyNavigacniPane_NavPaneStateChanged;
                }
            }
        }

        /// <summary>
        /// AutoWidth stays off while the column is best-fitted, so the fit reflects the content.
        /// SetWidth switches it on once the final width is known.
        /// </summary>
        internal TreeList CreateTreeList()
        {
            var TaskTree = MenuTree;
            AXTransparentTreeList tl = new();
            tl.Dock = DockStyle.Fill;
            tl.OptionsView.AutoWidth = false;
            RepositoryItemButtonEdit btnEdit = new();
            btnEdit.AllowHtmlDraw = DefaultBoolean.False;
            btnEdit.AutoHeight = false;
            btnEdit.Name = "repositoryItemButtonEdit1";
            btnEdit.TextEditStyle = TextEditStyles.DisableTextEditor;
            // Kept in tlc so that StromovyNavigacniPaneContainer_VisibleChanged can refit the
            // column later.
            tlc = tl.Columns.Add();
            tlc.Caption = "Name";
            tl.RepositoryItems.Add(btnEdit);
            tlc.ColumnEdit = btnEdit;
            tl.FocusNodeOnMouseOver = true;
            tlc.MinWidth = 33;
            tlc.Name = "colName";
            tlc.OptionsColumn.AllowFocus = false;
            tlc.Visible = true;
            tlc.VisibleIndex = 0;
            tl.RowHeight = 25;
            tl.DataSource = TaskTree;
            tl.OptionsBehavior.AllowPixelScrolling = DefaultBoolean.False;
            // No horizontal scroll bar is needed, because SetWidth sizes the tree to the widest
            // expanded row.
            tl.HorzScrollVisibility = ScrollVisibility.Never;
            tl.VertScrollVisibility = ScrollVisibility.Auto;
            tlc.BestFit();

            this.Controls.Add(tl);
            // Assigning through the property attaches all tree handlers. SetWidth must come after
            // this line, because it returns early while NavigaceTL is null.
            NavigaceTL = tl;
            SetWidth();
            return tl;
        }

        private void tl_MouseLeave(object sender, EventArgs e)
        {
            if (sender is TreeList tl)
            {
                tl.FocusedNode = null;
            }
        }
        /// <summary>
        /// Hovering focuses the row under the pointer, but only while the owning form has focus or
        /// is the skin nav pane popup form. tl_MouseDown then acts on that focused row.
        /// </summary>
        private void tl_MouseMove(object sender, MouseEventArgs e)
        {
            if (sender is TreeList tl)
            {
                var form = FindForm();
                if ((form != null && form.ContainsFocus) || (form is SkinNavPaneForm))
                {
                    DevExpress.XtraTreeList.Nodes.TreeListNode node = tl.CalcHitInfo(e.Location).Node;
                    if (node != null)
                    {
                        count = NavigaceTL.ViewInfo.RowsInfo.Rows.Count;
                        if (count > 0)
                        {
                            // A hovered row cut off at the bottom scrolls into view instead of
                            // being focused, and the next mouse move focuses it. For example, with
                            // a client height of 300 and a row at Y 290 with height 25, rest is
                            // -15, and TopVisibleNodePixel grows by 30: the overflow plus a 15 px
                            // margin.
                            foreach (DevExpress.XtraTreeList.ViewInfo.RowInfo info in NavigaceTL.ViewInfo.RowsInfo.Rows)
                            {
                                var rest = NavigaceTL.ViewInfo.ViewRects.Client.Height - info.ClientBounds.Y - info.ClientBounds.Height;
                                if (rest < 0 && info.Node == node)
                                {
                                    NavigaceTL.TopVisibleNodePixel -= rest - 15;
                                    return;
                                }
                            }
                        }
                    }
                    // The node is null over empty space, which clears the hover focus.
                    tl.FocusedNode = node;
                }
            }
        }

        /// <summary>
        /// Focus comes only from hovering, so it is dropped when the tree loses focus. Update
        /// repaints at once so no row stays highlighted.
        /// </summary>
        private void tl_LostFocus(object sender, EventArgs e)
        {
            if (sender is TreeList tl)
            {
                if (tl.FocusedNode != null)
                {
                    tl.FocusedNode = null;
                    tl.Update();
                }
            }
        }

        /// <summary>
        /// The vertical bar is hidden while a node expands and restored to Auto in tl_AfterExpand,
        /// after SetWidth has resized the tree.
        /// </summary>
        private void tl_BeforeExpand(object sender, BeforeExpandEventArgs e)
        {
            NavigaceTL.VertScrollVisibility = ScrollVisibility.Never;
        }

        private void tl_VisibleChanged(object sender, EventArgs e)
        {
        }

        private void StromovyNavigacniPane_NavPaneStateChanged(object sender, EventArgs e)
        {
            SetWidth();
        }

        private void tl_AfterCollapse(object sender, NodeEventArgs e)
        {
            SetWidth();
        }
        private void tl_AfterExpand(object sender, NodeEventArgs e)
        {
            SetWidth();
            NavigaceTL.VertScrollVisibility = ScrollVisibility.Auto;
        }

        private void tl_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
        }

        /// <summary>
        /// The width is the best column width, at least 150, plus 20 px scaled for DPI, and at
        /// least 170 unless the parent is a Form. For example, a best width of 120 becomes 150, and
        /// 150 plus the scaled padding then competes with the 170 floor.
        /// </summary>
        public void SetWidth()
        {
            if (NavigaceTL != null && NavigaceTL.Visible)
            {
                // When the nav pane is not collapsed, the nav bar follows the tree width. When it
                // is collapsed and the parent is a Form, that form is sized instead.
                var formForLayout = NavBar.OptionsNavPane.ActualNavPaneState != NavPaneState.Collapsed;
                if (formForLayout)
                {
                    NavBar.BeginUpdate();
                    (Parent as Form)?.SuspendLayout(); // zmena layout clientu nesmi vyvolat FrameChanging a	FrameChanged pro StromovyNavigacniPaneContainer
                }
                NavigaceTL.BeginUpdate();
                // The nodes and view info must exist before CalcBestWidth iterates and measures
                // them.
                NavigaceTL.ForceInitialize();
                var bestWidth = Math.Max(CalcBestWidth(NavigaceTL, NavigaceTL.Columns[0]), 150);
                // Turned on only after measuring, so the column fills the width assigned on the
                // next line.
                NavigaceTL.OptionsView.AutoWidth = true;
                var width = Math.Max(bestWidth + 20.ToDpiIndependent(DeviceDpi), Parent is Form ? 0 : 170);
                NavigaceTL.Width = width;
                NavigaceTL.EndUpdate();

                if (formForLayout)
                {
                    NavBar.Width = width;
                    NavBar.EndUpdate();
                    (Parent as Form)?.ResumeLayout(); // znovu vyvola FrameChanging a	FrameChanged pro StromovyNavigacniPaneContainer
                }
                else if (Parent is Form parentForm)
                {
                    parentForm.Width = width;
                    // The popup height fits the expanded rows but never exceeds the nav bar height
                    // minus 30.
                    parentForm.Height = Math.Min(GetBestHeight(), NavBar.Height - 30);
                }
            }
        }

        /// <summary>
        /// Each root node, and each child reachable through expanded nodes, adds one RowHeight, and
        /// 30 is added at the end. For example, 4 roots with one expanded holding 3 children give 7
        /// × 25 + 30 = 205.
        /// </summary>
        internal int GetBestHeight()
        {
            MyBestHeight gett = new();
            NavigaceTL.NodesIterator.DoOperation(gett);
            return gett.BestHeight + 30;
        }

        private void LastNodeVisible()
        {
            if (NavigaceTL.FocusedNode != null)
            {
                count = NavigaceTL.ViewInfo.RowsInfo.Rows.Count;
                if (count > 0)
                {
                    foreach (DevExpress.XtraTreeList.ViewInfo.RowInfo info in NavigaceTL.ViewInfo.RowsInfo.Rows)
                    {
                        var rest = NavigaceTL.ViewInfo.ViewRects.Client.Height - info.ClientBounds.Y - info.ClientBounds.Height;
                        if (rest < 0)
                        {
                            if (info.Node != NavigaceTL.FocusedNode)
                                break;
                            NavigaceTL.MakeNodeVisible(NavigaceTL.FocusedNode);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the width on the control and then on each ancestor. A control with no Parent, such
        /// as a top-level form, is left unchanged, and the recursion stops there.
        /// </summary>
        public void SetWidthRecursive(Control control, int width)
        {
            if (control == null || control.Parent == null)
                return;

            control.Width = width;

            SetWidthRecursive(control.Parent, width);
        }

        /// <summary>
        /// AddGraphics gives the view info a graphics context for measuring text. The finally block
        /// releases it even if measuring throws.
        /// </summary>
        private int CalcBestWidth(TreeList treeList, TreeListColumn column)
        {
            MyBestWidth gett = new(treeList, column);
            treeList.ViewInfo.GInfo.AddGraphics(null);
            try
            {
                treeList.NodesIterator.DoOperation(gett);
            }
            finally { treeList.ViewInfo.GInfo.ReleaseGraphics(); }
            return gett.BestWidth;
        }

        /// <summary>
        /// Draws the node icon named by ImageName. A null name returns without drawing, and
        /// non-menu records get no icon.
        /// </summary>
        private void tl_CustomDrawNodeImages(object sender, CustomDrawNodeImagesEventArgs e)
        {
            var tree = sender as TreeList;
            var data = tree.GetDataRecordByNode(e.Node);
            if (data is AXMenuTree menu)
            {
                string imageName = menu.ImageName;
                if (imageName is null)
                    return;
                if (Torravio.Win.SupervisorWin.UseSVGImages)
                {
                    // "Categories" is drawn with the "AlignJustify" SVG image.
                    if (imageName == "Categories")
                        imageName = "AlignJustify";

                    SvgImage img = DevExpress.Images.ImageResourceCache.Default.GetSvgImageById(SvgImagesHelper.ToSvgUri(imageName));
                    if (img != null)
                    {
                        // The 16 × 16 size is DPI-scaled, placed into the state image rectangle,
                        // and painted with the current skin's palette in the normal state.
                        e.Cache.DrawSvgImage(img, new System.Drawing.Size(16, 16).ToDpiIndependent(DeviceDpi).PlaceIntoRectangle(e.StateRect),
                                SvgPaletteHelper.GetSvgPalette(LookAndFeel, ObjectState.Normal));

                    }
                }
                else
                {
                    // Without SVG support, the raster small image of the same name is used.
                    System.Drawing.Image img = Supervisor.GetSmallImage(imageName);
                    if (img != null)
                    {
                        e.Cache.DrawImage(img, img.PlaceIntoRectangle(e.StateRect));
                    }
                }
            }
        }

        /// <summary>
        /// Acts on the node focused by hovering, not on a hit test. Only leaves navigate.
        /// </summary>
        private void tl_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && sender is TreeList tl)
            {
                var node = tl.FocusedNode;
                if (node != null)
                {
                    if (node.HasChildren == false)
                    {
                        var tempNode = tl.GetDataRecordByNode(node);
                        IAXTask task = null;
                        IAXSerialization serializace = null;
                        string parameters = null;
                        // A menu leaf supplies its own task and parameters.
                        if (tempNode is AXMenuTree item)
                        {
                            task = item.Task;
                            parameters = item.Parameters;
                        }
                        // A plain string leaf is a child entry under a menu item. The task comes
                        // from the parent, and a serialization is looked up by the task name and
                        // the string; parameters stay null in this case.
                        if (tempNode is string txt && node.ParentNode != null)
                        {
                            var tempNodeParent = tl.GetDataRecordByNode(node.ParentNode);
                            if (tempNodeParent is AXMenuTree item2)
                            {
                                task = item2.Task;
                                serializace = Alvilia.Aplikace.Serializace.DejSerializaci(task.Name, null, txt);
                            }
                        }
                        StromPane.Navigate(task, serializace, parameters);
                        // Nodes holds only root nodes. After navigating, every root branch except
                        // the one containing the clicked node is collapsed.
                        foreach (TreeListNode n in tl.Nodes)
                        {
                            if(n != node.RootNode)
                            {
                                n.Expanded = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only menu items with entries get children. Entries whose Task is null, or whose task the
        /// user may run, are kept. Leaving Children unset makes the node a leaf, and string nodes
        /// therefore never have children.
        /// </summary>
        private void tl_VirtualTreeGetChildNodes(object sender, VirtualTreeGetChildNodesInfo e)
        {
            if (e.Node is AXMenuTree nt)
            {
                var task = nt.Task; 
                if (nt.Items.Any())
                {
                    List<AXMenuTree> items = [];
                    foreach (AXMenuTree item in nt.Items)
                    {
                        if (item.Task is null || item.Task.HasUserRightToRun)
                            items.Add(item);
                    }
                    e.Children = items;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.VisibleChanged -= StromovyNavigacniPaneContainer_VisibleChanged;
                // Setting StromPane to null detaches its state-change handler.
                StromPane = null;
                tlc?.Dispose(); tlc = null;
                // The field is cleared before disposing, so the setter detaches every handler
                // first.
                var tmp = NavigaceTL; NavigaceTL = null;
                tmp?.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Menu captions are shown translated, while string nodes are shown as they are.
        /// </summary>
        private void tl_VirtualTreeGetCellValue(object sender, VirtualTreeGetCellValueInfo e)
        {
            if (e.Node is AXMenuTree nt)
            {
                e.CellData = SupervisorCore.Translate(nt.Caption);
            }

            if (e.Node is string)
            {
                e.CellData = e.Node;
            }
        }

        /// <summary>
        /// The setter keeps the twelve handlers attached to exactly one tree: the old tree is
        /// unhooked before the new one is hooked.
        /// </summary>
        private AXTransparentTreeList NavigaceTL
        {
            get
            {
                return _NavigaceTL;
            }
            set
            {
                if (_NavigaceTL == value)
                    return;
                // Unsubscribe from events of old control.
                if (_NavigaceTL != null)
                {
                    _NavigaceTL.MouseDown -= tl_MouseDown;
                    _NavigaceTL.VirtualTreeGetCellValue -= tl_VirtualTreeGetCellValue;
                    _NavigaceTL.VirtualTreeGetChildNodes -= tl_VirtualTreeGetChildNodes;
                    _NavigaceTL.AfterExpand -= tl_AfterExpand;
                    _NavigaceTL.BeforeExpand -= tl_BeforeExpand;
                    _NavigaceTL.FocusedNodeChanged -= tl_FocusedNodeChanged;
                    _NavigaceTL.CustomDrawNodeImages -= tl_CustomDrawNodeImages;
                    _NavigaceTL.AfterCollapse -= tl_AfterCollapse;
                    _NavigaceTL.VisibleChanged -= tl_VisibleChanged;
                    _NavigaceTL.MouseLeave -= tl_MouseLeave;
                    _NavigaceTL.MouseMove -= tl_MouseMove;
                    _NavigaceTL.LostFocus -= tl_LostFocus;
                }
                _NavigaceTL = value;
                // Subscribe to the control's events.
                if (_NavigaceTL != null)
                {
                    _NavigaceTL.MouseDown += tl_MouseDown;
                    _NavigaceTL.VirtualTreeGetCellValue += tl_VirtualTreeGetCellValue;
                    _NavigaceTL.VirtualTreeGetChildNodes += tl_VirtualTreeGetChildNodes;
                    _NavigaceTL.AfterExpand += tl_AfterExpand;
                    _NavigaceTL.BeforeExpand += tl_BeforeExpand;
                    _NavigaceTL.FocusedNodeChanged += tl_FocusedNodeChanged;
                    _NavigaceTL.CustomDrawNodeImages += tl_CustomDrawNodeImages;
                    _NavigaceTL.AfterCollapse += tl_AfterCollapse;
                    _NavigaceTL.VisibleChanged += tl_VisibleChanged;
                    _NavigaceTL.MouseLeave += tl_MouseLeave;
                    _NavigaceTL.MouseMove += tl_MouseMove;
                    _NavigaceTL.LostFocus += tl_LostFocus;
                }
            }
        }

        private void InitializeComponent()
        {
            ((ISupportInitialize)this).BeginInit();
            SuspendLayout();
            ((ISupportInitialize)this).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        /// Totals the row heights for GetBestHeight, counting only roots and the children of
        /// expanded nodes.
        /// </summary>
        class MyBestHeight : TreeListOperation
        {
            internal int BestHeight;

            public override bool NeedsVisitChildren(TreeListNode node)
            {
                return node.Expanded;
            }

            public override void Execute(TreeListNode node)
            {
                BestHeight += node.TreeList.RowHeight;
            }
        }

        /// <summary>
        /// Best-width measuring over roots and the children of expanded nodes. CanContinueIteration
        /// ends the walk at a node that is not Visible.
        /// </summary>
        class MyBestWidth : TreeListOperationColumnBestWidth
        {
            public MyBestWidth(TreeList treeList, TreeListColumn column) : base(treeList, column) { }

            public override bool NeedsVisitChildren(TreeListNode node)
            {
                return node.Expanded;
            }
            public override bool CanContinueIteration(TreeListNode node)
            {
                return node.Visible;
            }
        }
    }
}
