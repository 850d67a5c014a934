/*
 * A DevExpress tree list in virtual mode that shows a menu of AXMenuTree items, sizes itself to
 * its widest visible caption and raises Navigated when a leaf item is clicked. Init builds the
 * single column, then attaches the handlers. VirtualTreeGetChildNodes and VirtualTreeGetCellValue
 * supply the nodes and captions. Expand, collapse, focus and visibility changes call SetWidth,
 * which measures with CalcBestWidth and stores the result in BestWidth. Mouse movement moves focus
 * to the hovered node, and a left click on a focused leaf navigates. Dispose removes the same
 * handlers that Init attached.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Torravio.Framework;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using DevExpress.XtraTreeList.ViewInfo;
using Torravio.Win;
using Torravio.Win.Controls;

namespace Alvilia.Win
{
    public class StromovaNavigaceTree : AXTransparentTreeList
    {
        #region private fields
        /// <summary>
        /// Last width computed by SetWidth: the measured column width plus 20, never below 200.
        /// </summary>
        private int _BestWidth;
        public AXMenuTree MenuTree;
        /// <summary>
        /// The one column, created or reused by CreateTreeList and disposed in Dispose.
        /// </summary>
        private TreeListColumn tlc;
        /// <summary>
        /// Scratch value shared by tl_MouseMove and LastNodeVisible: the number of rows currently
        /// laid out.
        /// </summary>
        private int count;
        private IAXNavigation _StromPane;
        #endregion
        #region Constructor

        public StromovaNavigaceTree()
            : base()
        {
            Init();
        }

        /// <summary>
        /// Passes its argument to the base constructor and then initialises the same way as the
        /// public constructor.
        /// </summary>
        protected StromovaNavigaceTree(object ignore)
            : base(ignore)
        {
            Init();
        }
        #endregion

        #region Events

        /// <summary>
        /// When the control becomes visible, it repaints, refits the column and resizes. Nothing
        /// happens while the control is disposed or being disposed.
        /// </summary>
        private void StromovyNavigacniPaneContainer_VisibleChanged(object sender, EventArgs e)
        {
            if (sender is Control)
            {
                Control control = (Control)sender;
                if (control.Visible && !control.IsDisposed && !control.Disposing)
                {
                    control.Refresh();
                    if (tlc != null)
                        tlc.BestFit();
                    SetWidth();
                }
            }
        }

        public IAXNavigation StromPane
        {
            get { return _StromPane; }
            set
            {
                if (_StromPane == value)
                    return;

                _StromPane = value;
            }
        }
        #endregion

        #region Creating controls
        /// <summary>
        /// Sets up one column bound to the Caption field. Its button editor hides the text box and
        /// allows HTML drawing.
        /// </summary>
        internal void CreateTreeList()
        {
            this.Dock = DockStyle.Fill;
            this.OptionsView.AutoWidth = true;

            var edit = new RepositoryItemButtonEdit
            {
                AllowHtmlDraw = DevExpress.Utils.DefaultBoolean.True,
                AutoHeight = false,
                Name = @"repositoryItemButtonEdit1",
                TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor,
            };

            // Reuses an existing column, so a second call does not add another column.
            this.tlc = this.tlc ?? this.Columns.Add();
            // tlc
            this.tlc.Caption = @"Name";
            // In virtual mode the value for this field is supplied by tl_VirtualTreeGetCellValue.
            this.tlc.FieldName = @"Caption";
            this.tlc.ColumnEdit = edit;
            this.tlc.MinWidth = 33;
            this.tlc.Name = "colName";
            this.tlc.OptionsColumn.AllowFocus = false;
            this.tlc.Visible = true;
            this.tlc.VisibleIndex = 0;

            this.RowHeight = 25;

            this.OptionsBehavior.AllowPixelScrolling = DevExpress.Utils.DefaultBoolean.True;

            // Horizontal scrolling is turned off because SetWidth sizes the control to fit the
            // captions instead.
            this.HorzScrollVisibility = DevExpress.XtraTreeList.ScrollVisibility.Never;
            this.VertScrollVisibility = DevExpress.XtraTreeList.ScrollVisibility.Auto;
            // Fits the column and sizes the control once, so the first display already matches the
            // content.
            tlc.BestFit();
            SetWidth();
        }

        /// <summary>
        /// When the pointer leaves, only the focused node's row is redrawn. Focus itself is not
        /// changed.
        /// </summary>
        private void tl_MouseLeave(object sender, EventArgs e)
        {
            if (sender is TreeList)
            {
                TreeList treeList = (TreeList)sender;
                RestoreSelectedNode(treeList);
            }
        }

        /// <summary>
        /// Hot-tracking: focus follows the pointer. rowHeight is the space left below a row inside
        /// the client area and is negative when the row is clipped. For example, with a client
        /// height of 300, a row at Y 290 and height 25 gives -15. TopVisibleNodePixel then grows by
        /// 30, scrolling the row fully into view with 15 pixels to spare. In that case the method
        /// returns without moving focus, and a later move focuses the now unclipped row.
        /// </summary>
        private void tl_MouseMove(object sender, MouseEventArgs e)
        {
            if (sender is TreeList)
            {
                TreeList treeList = (TreeList)sender;
                Form form = FindForm();
                TreeListNode node = treeList.CalcHitInfo(e.Location).Node;

                if (node != null)
                {
                    // NavigaceTL is this control, so it is the same list as treeList when the
                    // event comes from itself.
                    count = (NavigaceTL).ViewInfo.RowsInfo.Rows.Count;
                    if (count > 0)
                    {
                        foreach (RowInfo row in (NavigaceTL).ViewInfo.RowsInfo.Rows)
                        {
                            int rowHeight = treeList.ViewInfo.ViewRects.Client.Height - row.ClientBounds.Y - row.ClientBounds.Height;
                            if (rowHeight < 0 && row.Node == node)
                            {
                                (NavigaceTL).TopVisibleNodePixel -= rowHeight - 15;
                                return;
                            }
                        }
                    }
                }

                // Also assigns null when the pointer is over empty space rather than a node.
                treeList.FocusedNode = node;
            }
        }

        /// <summary>
        /// Redraws the focused row when focus leaves, but only while the control is alive and has a
        /// focused node.
        /// </summary>
        private void tl_LostFocus(object sender, EventArgs e)
        {
            if (sender is TreeList)
            {
                TreeList treeList = (TreeList)sender;
                if (!treeList.IsDisposed && treeList.FocusedNode != null)
                {
                    RestoreSelectedNode(treeList);
                }
            }
        }

        private void RestoreSelectedNode(TreeList treeList)
        {
            treeList.RefreshNode(treeList.FocusedNode);
        }

        #endregion

        private void tl_BeforeExpand(object sender, BeforeExpandEventArgs e)
        {
        }

        private void tl_VisibleChanged(object sender, EventArgs e)
        {
        }

        private void StromovyNavigacniPane_NavPaneStateChanged(object sender, EventArgs e)
        {
            SetWidth();
        }

        /// <summary>
        /// Expanding, collapsing or changing focus changes which captions are visible, so the width
        /// is measured again.
        /// </summary>
        private void tl_AfterCollapse(object sender, NodeEventArgs e)
        {
            SetWidth();
        }

        private void tl_AfterExpand(object sender, NodeEventArgs e)
        {
            SetWidth();
        }

        private void tl_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            SetWidth();
        }

        #region Set Width
        /// <summary>
        /// Runs between BeginUpdate and EndUpdate so that layout happens once. ForceInitialize
        /// makes sure the view info exists before measuring. For example, a best width of 150 gives
        /// 200, and a best width of 240 gives 260. Columns[0] is tlc.
        /// </summary>
        public void SetWidth()
        {
            (NavigaceTL).BeginUpdate();
            (NavigaceTL).ForceInitialize();
            int bestWidth = CalcBestWidth((NavigaceTL), (NavigaceTL).Columns[0]);
            (NavigaceTL).Columns[0].Width = bestWidth;
            int width = Math.Max(bestWidth + 20, 200);
            NavigaceTL.Width = width;
            (NavigaceTL).EndUpdate();
            BestWidth = width; 
        }

        /// <summary>
        /// Public result of SetWidth. Assigning the value it already holds does nothing.
        /// </summary>
        public int BestWidth
        {
            get { return _BestWidth;}
            set
            {
                if (_BestWidth == value)
                    return;

                _BestWidth = value;
            }
        }
        /// <summary>
        /// Walks the laid-out rows until it reaches the first clipped row. If that row is the
        /// focused node, it scrolls the node into view; otherwise it stops.
        /// </summary>
        private void LastNodeVisible()
        {
            if ((NavigaceTL).FocusedNode != null)
            {
                count = (NavigaceTL).ViewInfo.RowsInfo.Rows.Count;
                if (count > 0)
                {
                    foreach (RowInfo row in (NavigaceTL).ViewInfo.RowsInfo.Rows)
                    {
                        int rowHeight = (NavigaceTL).ViewInfo.ViewRects.Client.Height - row.ClientBounds.Y - row.ClientBounds.Height;
                        if (rowHeight < 0)
                        {
                            if (row.Node != (NavigaceTL).FocusedNode)
                                break;

                            (NavigaceTL).MakeNodeVisible((NavigaceTL).FocusedNode);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the width on the control and on each ancestor in turn. It stops at the first
        /// control that has no parent, and that control is not resized. For example, in tree →
        /// panel → form, the tree and panel are resized and the form is not.
        /// </summary>
        public void SetWidthRecursive(Control control, int width)
        {
            if (control == null) return;
            if (control.Parent == null) return;
            control.Width = width;
            SetWidthRecursive(control.Parent, width);
        }

        /// <summary>
        /// Runs MyBestWidth over the nodes with the tree's iterator. AddGraphics gives it a
        /// graphics context for measuring text, and the finally block releases it even if the
        /// operation throws.
        /// </summary>
        private int CalcBestWidth(TreeList treeList, TreeListColumn column)
        {
            var csi = new MyBestWidth(treeList, column);
            treeList.ViewInfo.GInfo.AddGraphics(null);
            try
            {
                treeList.NodesIterator.DoOperation(csi);
            }
            finally
            {
                treeList.ViewInfo.GInfo.ReleaseGraphics();
            }
            return csi.BestWidth;
        }

        /// <summary>
        /// Limits the measuring to rows the user can see. Children of collapsed nodes are not
        /// visited, so hidden captions cannot widen the column, and the iteration continues only
        /// while the visited node is visible.
        /// </summary>
        private class MyBestWidth : TreeListOperationColumnBestWidth
        {
            public MyBestWidth(TreeList treeList, TreeListColumn column)
                : base(treeList, column)
            {
            }

            public override bool NeedsVisitChildren(TreeListNode node)
            {
                return node.Expanded; // Проверяем развернут ли узел
            }


            public override bool CanContinueIteration(TreeListNode node)
            {
                return node.Visible; // Проверяем видим ли узел
            }
        }
        #endregion

        /// <summary>
        /// Draws the image named by the item's ImageName into the state-image area. Records that
        /// are not AXMenuTree, and names that return no image, draw nothing.
        /// </summary>
        private void tl_CustomDrawNodeImages(object sender, CustomDrawNodeImagesEventArgs e)
        {
            object linkObj = ((TreeList)sender).GetDataRecordByNode(e.Node);
            if (linkObj is AXMenuTree)
            {
                var item = (AXMenuTree)linkObj;
                Image image = Supervisor.GetSmallImage(item.ImageName);
                if (image != null)
                    e.Cache.DrawImage(image, image.PlaceIntoRectangle(e.StateRect));
            }
        }

        /// <summary>
        /// Setting focus raises FocusedNodeChanged, which leads to SetWidth.
        /// </summary>
        public void SelectNode(TreeListNode node)
        {
            FocusedNode = node;
        }

        /// <summary>
        /// Acts on the focused node, which the mouse-move hot-tracking has normally already set to
        /// the node under the pointer. It navigates only for a leaf whose record is an AXMenuTree,
        /// and the serialization passed is always null.
        /// </summary>
        private void tl_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
                if (sender is TreeList)
                {
                    var tl = (TreeList)sender;
                    TreeListNode focNode = tl.FocusedNode;
                    if (focNode != null)
                    {
                        if (!focNode.HasChildren)
                        {
                            object objZaznam = tl.GetDataRecordByNode(focNode);
                            IAXTask targetTask = null;
                            IAXSerialization targetSeriz = null;
                            string parametry = null;
                            if (objZaznam is AXMenuTree)
                            {
                                targetTask = ((AXMenuTree)objZaznam).Task;
                                parametry = ((AXMenuTree)objZaznam).Parameters;

                                if (Navigated != null)
                                    Navigated(this, new IAXNavigationEventArgs 
                                    {
                                        SelectedTask = targetTask,
                                        SelectedSerialization = targetSeriz,
                                        Parameters = parametry,
                                    });

                                // Collapses every top-level branch except the one holding the
                                // clicked leaf. The resulting AfterCollapse events then resize the
                                // control.
                                foreach (TreeListNode treeItem in tl.Nodes)
                                {
                                    if (treeItem != focNode.RootNode)
                                        treeItem.Expanded = false;
                                }
                            }
                        }
                    }
                }
        }

        /// <summary>
        /// Supplies the children of an AXMenuTree node. An item is kept when it has no task or when
        /// the user has the right to run its task. For nodes that are not AXMenuTree, or that have
        /// no items, e.Children is left unset.
        /// </summary>
        private void tl_VirtualTreeGetChildNodes(object sender, VirtualTreeGetChildNodesInfo e)
        {
            var rada = e.Node as AXMenuTree;
            if (rada != null)
            {
                var items = rada;
                var x = items.Task;
                if (items.Items.Any())
                {
                    List<AXMenuTree> list = new List<AXMenuTree>();
                    foreach (AXMenuTree item in items.Items)
                    {
                        if (item.Task == null || item.Task.HasUserRightToRun)
                        {
                            list.Add(item);
                        }
                    }
                    e.Children = list;
                }
            }
        }

        #region bordel
        /// <summary>
        /// Detaches every handler that Init attached, then disposes and clears the column before
        /// the base disposal runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.StromPane = null;
                this.VisibleChanged -= this.StromovyNavigacniPaneContainer_VisibleChanged;
                this.MouseDown -= new System.Windows.Forms.MouseEventHandler(this.tl_MouseDown);
                this.VirtualTreeGetCellValue -= new DevExpress.XtraTreeList.VirtualTreeGetCellValueEventHandler(this.tl_VirtualTreeGetCellValue);
                this.VirtualTreeGetChildNodes -= new DevExpress.XtraTreeList.VirtualTreeGetChildNodesEventHandler(this.tl_VirtualTreeGetChildNodes);
                this.AfterExpand -= new DevExpress.XtraTreeList.NodeEventHandler(this.tl_AfterExpand);
                this.BeforeExpand -= new DevExpress.XtraTreeList.BeforeExpandEventHandler(this.tl_BeforeExpand);
                this.FocusedNodeChanged -= new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.tl_FocusedNodeChanged);
                this.CustomDrawNodeImages -= new DevExpress.XtraTreeList.CustomDrawNodeImagesEventHandler(this.tl_CustomDrawNodeImages);
                this.AfterCollapse -= new DevExpress.XtraTreeList.NodeEventHandler(this.tl_AfterCollapse);
                this.VisibleChanged -= new System.EventHandler(this.tl_VisibleChanged);
                this.MouseLeave -= new System.EventHandler(this.tl_MouseLeave);
                this.MouseMove -= new System.Windows.Forms.MouseEventHandler(this.tl_MouseMove);
                this.LostFocus -= new System.EventHandler(this.tl_LostFocus);
                this.tlc?.Dispose();
                this.tlc = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// AXMenuTree nodes show their Caption and string nodes show the string itself. Any other
        /// node gets no cell value.
        /// </summary>
        private void tl_VirtualTreeGetCellValue(object sender, VirtualTreeGetCellValueInfo e)
        {
            if (e.Node is AXMenuTree)
            {
                e.CellData = ((AXMenuTree)e.Node).Caption;
            }
            if (e.Node is string)
                e.CellData = e.Node;
        }
        #endregion

        /// <summary>
        /// Returns this control, so code written against NavigaceTL operates on the tree itself.
        /// </summary>
        private AXTransparentTreeList NavigaceTL { get => this; }

        /// <summary>
        /// Raised by tl_MouseDown when a permitted leaf item is clicked.
        /// </summary>
        public event IAXNavigationHandler Navigated;

        /// <summary>
        /// The column setup and its first SetWidth run before any handler is attached.
        /// </summary>
        private void Init()
        {
            CreateTreeList();
            this.VisibleChanged += new System.EventHandler(this.StromovyNavigacniPaneContainer_VisibleChanged);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tl_MouseDown);
            this.VirtualTreeGetCellValue += new DevExpress.XtraTreeList.VirtualTreeGetCellValueEventHandler(this.tl_VirtualTreeGetCellValue);
            this.VirtualTreeGetChildNodes += new DevExpress.XtraTreeList.VirtualTreeGetChildNodesEventHandler(this.tl_VirtualTreeGetChildNodes);
            this.AfterExpand += new DevExpress.XtraTreeList.NodeEventHandler(this.tl_AfterExpand);
            this.BeforeExpand += new DevExpress.XtraTreeList.BeforeExpandEventHandler(this.tl_BeforeExpand);
            this.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.tl_FocusedNodeChanged);
            this.CustomDrawNodeImages += new DevExpress.XtraTreeList.CustomDrawNodeImagesEventHandler(this.tl_CustomDrawNodeImages);
            this.AfterCollapse += new DevExpress.XtraTreeList.NodeEventHandler(this.tl_AfterCollapse);
            this.VisibleChanged += new System.EventHandler(this.tl_VisibleChanged);
            this.MouseLeave += new System.EventHandler(this.tl_MouseLeave);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.tl_MouseMove);
            this.LostFocus += new System.EventHandler(this.tl_LostFocus);
        }
    }
}
