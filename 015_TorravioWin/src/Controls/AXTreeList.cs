/*
 * Extends the DevExpress TreeList so that it shows and edits the data of an AXTreeViewControl
 * assigned through AXView. Assigning a view does several things: it rebuilds the tree's columns
 * from the view's AXColumnBase list, subscribes to the view's column, navigation, data and
 * property-change events, copies the view's settings onto TreeList options and binds the viewer's
 * data list. Later events keep the columns, options and data in step. Drawing, per-cell editors,
 * state images and custom ordering are decided per AXTreeColumn and its AXColumn. Mouse events and
 * Keyboard events drive Ctrl-click hyperlinks and a delayed beacon popup, drag and drop rewrites
 * parent and ordering values on the data objects and saves them, and context-menu items are
 * dispatched back by their caption text.
 */
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Svg;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraReports.UI;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Data;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;
using DevExpress.Xpo;
using System.Drawing;
using DevExpress.XtraRichEdit;
using System.Text;
using Torravio.Win.Classes;
using System;

using Torravio.Framework;
using Torravio.Framework.Application;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Specialized;
using System.Linq;
using System.Collections;


using System.Collections.Generic;


using System.Drawing.Design;
using System.Xml.Linq;






namespace Torravio.Win.Controls
{
    public class AXTreeList : TreeList
    {
        private DevExpress.Utils.Paint.XPaint paint = new DevExpress.Utils.Paint.XPaint();
        private DevExpress.Utils.SvgImageCollection svgImageCollection1;
        /// <summary>
        /// True while the left Control key is held. It is tracked through Keyboard.KeyDown and
        /// Keyboard.KeyUp subscribed in Init rather than through this control's own key events, and
        /// only Keys.LControlKey changes it, so the right Control key does not count.
        /// </summary>
        private bool ctrlpressed;
        /// <summary>
        /// Client-coordinate rectangle around the text of the last hyperlink cell the cursor was
        /// inside. OnMouseMove assigns it only while the cursor is within such text, so it keeps
        /// the last rectangle until another hyperlink text is hovered; SetHand, OpenLink and the
        /// tooltip therefore also test that the cursor is still inside it.
        /// </summary>
        private Rectangle? movedOverHypertext;


        /// <summary>
        /// Drop position reported by the last CalcNodeDragImageIndex event. AXTreeList_DragDrop
        /// treats 0 as dropping onto the target as its child and any positive value as an offset
        /// added to the target's sibling index.
        /// </summary>
        private int lastindex;
        /// <summary>
        /// Column of the last cell under the mouse, handed to the hyperlink tooltip as its object.
        /// </summary>
        private DevExpress.XtraTreeList.Columns.TreeListColumn movedOverColumn;
        /// <summary>
        /// Node the pending beacon timer will show the beacon for; reaching a different node
        /// restarts the one-second timer.
        /// </summary>
        private DevExpress.XtraTreeList.Nodes.TreeListNode movedOverData;
        /// <summary>
        /// Latest mouse position over the tree while beacons are enabled; it is also the point
        /// where the beacon is shown.
        /// </summary>
        private System.Drawing.Point movingPoint;
        /// <summary>
        /// Mouse position when the beacon timer last started or the beacon was last shown. Moving
        /// more than 10 pixels from it on either axis hides the beacon.
        /// </summary>
        private System.Drawing.Point timerPoint;
        /// <summary>
        /// Created on first need and reused as a one-shot timer, because the tick handler stops it
        /// before doing anything else.
        /// </summary>
        private System.Windows.Forms.Timer movingTimer;
        /// <summary>
        /// Set by focus loss, mouse leave, key presses and mouse presses so that a timer tick
        /// already pending does not show a beacon. It is cleared only when the mouse reaches a new
        /// node and the timer restarts.
        /// </summary>
        private bool cancelbeaconshowing = false;
        /// <summary>
        /// One button editor shared by every cell of the DeleteColumn. It is created on first
        /// request in AXTreeList_CustomNodeCellEdit and disposed in Dispose; rEditEdit plays the
        /// same role for the EditColumn.
        /// </summary>
        private RepositoryItemButtonEdit rDeleteEdit;
        private RepositoryItemButtonEdit rEditEdit;






        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Combo editor for AXTaskColumn cells. Its items are filled from
        /// SupervisorCore.Proxy.Tasks only when it is created, and the same instance is reused
        /// afterwards.
        /// </summary>
        private RepositoryItemComboBox TaskPicker;
        /// <summary>
        /// Restarted by StartAutoFilterTimer on every find-text change, so it ticks only after the
        /// text has stayed unchanged for OptionsFind.FindDelay milliseconds.
        /// </summary>
        private System.Windows.Forms.Timer autoFilterTimer;

        /// <summary>
        /// Both constructors run Init, so every instance gets the same options, event handlers and
        /// state images whichever base constructor is used.
        /// </summary>
        public AXTreeList() : base()
        {
            Init();
        }

        protected AXTreeList(object ignore) : base(ignore)
        {
            Init();
        }

        private bool _ReadOnly;

        /// <summary>
        /// Setting this walks every column and uses the new value as each column's default. An
        /// AXTreeColumn whose AXColumn.Editable is Always stays editable, and one marked Never
        /// stays read-only, whatever value is set. Example: ReadOnly = true with one Always column
        /// leaves OptionsBehavior.Editable true, yet only that column allows edits. The setter also
        /// refreshes the delete and edit button columns, so AXView with its Form and Viewer must
        /// already be assigned.
        /// </summary>
        public bool ReadOnly
        {
            get { return _ReadOnly; }
            set
            {
                _ReadOnly = value;
                bool hasEditColumn = false;
                foreach (DevExpress.XtraTreeList.Columns.TreeListColumn column in Columns)
                {
                    bool readOnly = value;
                    if(column is AXTreeColumn)
                    {
                        AXTreeColumn axTreeColumn = (AXTreeColumn) column;
                        
                        if (axTreeColumn.AXColumn.Editable == AlwaysNeverEnum.Always)
                        {
                            hasEditColumn = true;
                            readOnly = false;
                        }
                        if (axTreeColumn.AXColumn.Editable == AlwaysNeverEnum.Never)
                        {
                            readOnly = true;
                        }
                    }
                    column.OptionsColumn.AllowEdit = !readOnly;
                    column.OptionsColumn.ReadOnly = readOnly;
                }
                // The tree as a whole must stay editable when any column is forced editable,
                // because a column's AllowEdit has no effect while the tree itself is not
                // editable. Example: value false gives true; value true with no Always column
                // gives false.
                OptionsBehavior.Editable = !value || hasEditColumn;
                UpdateDeleteColumn();
                UpdateEditColumn();
            }
        }

        /// <summary>
        /// The delete button column is shown only when three conditions hold: the form is not
        /// read-only, the view allows deleting, and the viewer is in one of the two editable modes.
        /// In every other case it is removed. AXView, its Form and its Viewer are dereferenced
        /// without null checks, so callers must have a view assigned.
        /// </summary>
        private void UpdateDeleteColumn()
        {
            if (!AXView.Form.ReadOnly && AXView.EnableDeleteData)
            {
                if (AXView.Viewer.ViewerMode == AXViewerControl.ViewerModeEnum.Editable || AXView.Viewer.ViewerMode == AXViewerControl.ViewerModeEnum.EditableInDetailPreview)
                {
                    AddDeleteColumn();
                }
                else
                {
                    RemoveDeleteColumn();

                }
            }
            else
            {
                RemoveDeleteColumn();
            }
        }

        public void AddDeleteColumn()
        {
            // The column is looked up by field name because the DeleteColumn property builds a new
            // column on every read; without this check a second call would add a duplicate.
            DevExpress.XtraTreeList.Columns.TreeListColumn deleteColumn = this.Columns.ColumnByFieldName("DeleteColumn");
            if (deleteColumn == null)
            {
                deleteColumn = DeleteColumn;
                Columns.Add(deleteColumn);
                deleteColumn.Visible = true;
            }
        }

        public void RemoveDeleteColumn()
        {
            // Removes the column added by AddDeleteColumn and does nothing when none is present.
            DevExpress.XtraTreeList.Columns.TreeListColumn deleteColumn = this.Columns.ColumnByFieldName("DeleteColumn");
            if (deleteColumn != null)
            {
                Columns.Remove(deleteColumn);
            }
        }

        /// <summary>
        /// Returns a fresh, narrow column pinned to the right edge. Its FieldName "DeleteColumn" is
        /// the key used to find the column again and, in AXTreeList_CustomNodeCellEdit, to give its
        /// cells the delete button editor.
        /// </summary>
        private DevExpress.XtraTreeList.Columns.TreeListColumn DeleteColumn
        {
            get
            {
                return new DevExpress.XtraTreeList.Columns.TreeListColumn()
                {
                    Fixed = DevExpress.XtraTreeList.Columns.FixedStyle.Right,

                    Width = 15,
                    VisibleIndex = 1,
                    UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.Bound,
                    FieldName = "DeleteColumn",
                    Caption = " ",
 
                    ShowButtonMode = ShowButtonModeEnum.ShowAlways

                };
            }
        }

        /// <summary>
        /// Shows or hides the edit button column following AXView.ShowEditColumn. As with the
        /// delete column, AXView must be assigned.
        /// </summary>
        private void UpdateEditColumn()
        {
            if (AXView.ShowEditColumn)
            {
                AddEditColumn();
            }
            else
            {
                RemoveEditColumn();

            }
        }

        public void AddEditColumn()
        {
            // The lookup by field name keeps the column from being added twice, since EditColumn
            // returns a new instance each time.
            DevExpress.XtraTreeList.Columns.TreeListColumn editColumn = this.Columns.ColumnByFieldName("EditColumn");
            if (editColumn == null)
            {
                editColumn = EditColumn;
                Columns.Add(editColumn);
                editColumn.Visible = true;
            }
        }

        public void RemoveEditColumn()
        {
            DevExpress.XtraTreeList.Columns.TreeListColumn editColumn = this.Columns.ColumnByFieldName("EditColumn");
            if (editColumn != null)
            {
                Columns.Remove(editColumn);
            }
        }

        /// <summary>
        /// Fresh right-pinned column whose FieldName "EditColumn" links its cells to the edit
        /// button editor in AXTreeList_CustomNodeCellEdit. It requests VisibleIndex 0, while the
        /// delete column requests 1.
        /// </summary>
        private DevExpress.XtraTreeList.Columns.TreeListColumn EditColumn
        {
            get
            {
                return new DevExpress.XtraTreeList.Columns.TreeListColumn()
                {
                    Fixed = DevExpress.XtraTreeList.Columns.FixedStyle.Right,


                    Width = 15,
                    VisibleIndex = 0,
                    UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.Bound,
                    FieldName = "EditColumn",
                    Name = "EditColumn",
                    Caption = " ",
                    ShowButtonMode = ShowButtonModeEnum.ShowAlways
                };
            }
        }



        /// <summary>
        /// Shared set-up for both constructors. It creates the designer components, wires every
        /// control event handler, sets the filter, find, selection and drag options, and subscribes
        /// to the Keyboard events that Dispose later removes.
        /// </summary>
        private void Init()
        {
         
            // Must run first because it creates svgImageCollection1, which becomes StateImageList
            // at the end of this method.
            InitializeComponent();
            // Columns are created only by AddColumns from the view's column list, never from the
            // fields of the bound data.
            this.OptionsBehavior.AutoPopulateColumns = false;

            this.FocusedNodeChanged += AXTreeList_FocusedNodeChanged;
            this.CustomDrawNodeImages += AXTreeList_CustomDrawNodeImages;
            this.PopupMenuShowing += AXTreeList_PopupMenuShowing;
            this.OptionsFilter.FilterMode = FilterMode.Smart;
            this.OptionsBehavior.EnableFiltering = true;
            this.OptionsFind.AllowFindPanel = true;
            this.FocusedColumnChanged += AXTreeList_FocusedColumnChanged;
            this.MouseDown += AXTreeList_MouseDown;
            this.CustomDrawNodeCell += AXTreeList_CustomDrawNodeCell;
            this.OptionsSelection.MultiSelect = true;
            this.CustomNodeCellEdit += AXTreeList_CustomNodeCellEdit;

            // This later assignment replaces the Smart mode set above, so ParentBranch is the
            // filter mode in effect.
            this.OptionsFilter.FilterMode = FilterMode.ParentBranch;
            // Runs alongside the OnMouseMove override. base.OnMouseMove raises this event, so the
            // beacon handler sees each move before the hyperlink hit test runs.
            this.MouseMove += new MouseEventHandler(AXGridView_MouseMove);
            this.KeyDown += new KeyEventHandler(AXTreeList_KeyDown);
            this.MouseLeave += new EventHandler(AXTreeList_MouseLeave);
            this.MouseEnter += new EventHandler(AXTreeList_MouseEnter);
            this.LostFocus += new EventHandler(AXTreeList_LostFocus);
            this.Click += AXTreeList_Click;
            // Single-node drags with the Advanced drop mode let CalcNodeDragImageIndex report the
            // drop position, which AXTreeList_DragDrop reads back through lastindex.
            this.OptionsDragAndDrop.DragNodesMode = DragNodesMode.Single;
            this.OptionsDragAndDrop.DropNodesMode = DropNodesMode.Advanced;

            this.DragDrop += AXTreeList_DragDrop;

            this.CalcNodeDragImageIndex += AXTreeList_CalcNodeDragImageIndex;

            // This handler is only consulted for columns whose SortMode is Custom, which
            // UpdateSorting sets when the view has an Ordering field.
            this.CompareNodeValues += AXTreeList_CompareNodeValues;


            // These events are reached through the Keyboard type rather than through this control,
            // so they keep a reference to the tree until Dispose unsubscribes them.
            Keyboard.KeyDown += Keyboard_KeyPressed;
            Keyboard.KeyUp += new Keyboard.KeyPressedEventHandler(Keyboard_KeyUp);
            // A dedicated tooltip controller lets ToolTipController_GetActiveObjectInfo supply the
            // hyperlink hint.
            this.ToolTipController = new DevExpress.Utils.ToolTipController();
            this.ToolTipController.GetActiveObjectInfo += ToolTipController_GetActiveObjectInfo;
            this.OptionsMenu.ShowConditionalFormattingItem = true;
            // State image indexes chosen in AXTreeList_GetStateImage point into
            // svgImageCollection1, in the order its images are added in InitializeComponent.
            this.GetStateImage += AXTreeList_GetStateImage;
            this.StateImageList = svgImageCollection1;
            
        }



        /// <summary>
        /// Picks a state image from the record's "Pripona" value by case-insensitive prefix: blank
        /// gives 0, "doc" gives 1, "pdf" 2, "jpg" 4, "dwg" 5, any other text 3, and null 0.
        /// Example: "DOCX" lowers to "docx", starts with "doc" and gets 1. Records that are not
        /// ViewRecord, or that lack the property, leave the image index untouched.
        /// </summary>
        private void AXTreeList_GetStateImage(object sender, GetStateImageEventArgs e)
        {
            ViewRecord rec = this.GetRow(e.Node.Id) as ViewRecord;
            if (rec != null)
            {
                if (rec.ContainsProperty("Pripona"))
                {
                    // The as-cast turns a non-string value into null, so such records get image 0,
                    // the same as a missing value.
                    var p = (rec["Pripona"] as string);
                    if (p != null)
                    {
                        if (string.IsNullOrWhiteSpace(p))
                            e.NodeImageIndex = 0;
                        else if (p?.ToLower().StartsWith("doc") == true)
                            e.NodeImageIndex = 1;
                        else if (p?.ToLower().StartsWith("pdf") == true)
                            e.NodeImageIndex = 2;
else if (p?.ToLower().StartsWith("dwg") == true)
                            e.NodeImageIndex = 5;
                        else if (p?.ToLower().StartsWith("jpg") == true)
                            e.NodeImageIndex = 4;
                        else
                            e.NodeImageIndex = 3;
                    }
                    else
                        e.NodeImageIndex = 0; 

                }
            }
        }

        #region hypertext



        /// <summary>
        /// Offers the hyperlink tooltip only when three conditions hold: the tree's form has focus,
        /// the cursor is inside the last measured hyperlink text, and no other handler has already
        /// supplied a tooltip for this position.
        /// </summary>
        private void ToolTipController_GetActiveObjectInfo(object sender, DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventArgs e)
        {

            if (ismouseover && movedOverHypertext.HasValue)
            {
                if (movedOverHypertext.Value.Contains(e.ControlMousePosition) && e.Info == null)
                {
                    e.Info = new DevExpress.Utils.ToolTipControlInfo();
                    e.Info.Object = movedOverColumn;
                    e.Info.Text = HyperTextHelper.HypertextTooltip;
                }
            }
        }

        /// <summary>
        /// Releasing the left Control key clears the flag and lets SetHand restore the default
        /// cursor at once, without waiting for a mouse move.
        /// </summary>
        private void Keyboard_KeyUp(Keys key)
        {
            if (key  == Keys.LControlKey)
            {
                ctrlpressed =    false;
                SetHand();
            }
        }

        /// <summary>
        /// Pressing the left Control key sets the flag and re-evaluates the cursor, so the hand
        /// appears immediately over a hyperlink.
        /// </summary>
        private void Keyboard_KeyPressed(Keys key)
        {
            if (key  == Keys.LControlKey)
            {
                ctrlpressed = true;
                SetHand();
            }
        }

        /// <summary>
        /// The form is looked up on every read, so it follows the control if the control is moved
        /// to another form.
        /// </summary>
        private Form form { get { return this.FindForm(); } }

        /// <summary>
        /// True only when the containing form holds focus, the tree is visible, and Bounds contains
        /// the cursor position converted to this control's client coordinates. With no form it is
        /// false.
        /// </summary>
        bool ismouseover
        {
            get
            {
                if (form != null && form.ContainsFocus && Visible)
                {
                    return Bounds.Contains(PointToClient(Cursor.Position));
                }
                else
                {
                    return false;
                }
            }

        }

        /// <summary>
        /// Shows the hand cursor only when the left Control key is down and the cursor lies inside
        /// the last hyperlink text. Otherwise it returns to the default cursor, but only if the
        /// current cursor is the hand, so cursors set by other code are left alone.
        /// </summary>
        void SetHand()
        {
            if (ismouseover)
            {
                var winpoint = PointToClient(Cursor.Position);
                if (ctrlpressed && movedOverHypertext.HasValue)
                {
                    if (movedOverHypertext.Value.Contains( winpoint ))
                    {
                        Cursor = Cursors.Hand;
                        return;
                    }
                }
            
                if (Cursors.Hand == Cursor.Current)
                {
                    Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Opens the hyperlink under the cursor when the left Control key is down and the cursor is
        /// inside the measured hyperlink text of an AXTreeColumn marked IsHyperlink. Returns true
        /// if a link was opened and false otherwise.
        /// </summary>
        public bool OpenLink()
        {
            var winpoint = PointToClient(Cursor.Position);

            if (ctrlpressed && movedOverHypertext.HasValue)
            {
                if (movedOverHypertext.Value.Contains(winpoint))
                {
                    var cellInfo = CalcHitInfo(winpoint);
                    if (cellInfo != null && cellInfo.Column is AXTreeColumn)
                    {
                        AXTreeColumn axColumn = (AXTreeColumn)cellInfo.Column;
                        if (axColumn.IsHyperlink)
                        {
                            // The row's record becomes the view's focused object before
                            // AXColumn.OpenLink, which receives no record argument, is called.
                            AXView.FocusedObject = GetDataRecordByNode(cellInfo.Node);
                            ((AXTreeColumn)cellInfo.Column).AXColumn.OpenLink();
                            return true;
                        }
                    }
                }
            }
            return false;
        }



        /// <summary>
        /// Measures where a hyperlink cell's text actually lies, so that Ctrl-hover and Ctrl-click
        /// react only over the text and not over the whole cell.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            var cellInfo = CalcHitInfo(e.Location);
            if (cellInfo.HitInfoType == HitInfoType.Cell)
                if (cellInfo.Column is AXTreeColumn && ((AXTreeColumn)cellInfo.Column).IsHyperlink)
                {

                    string displayText = cellInfo.Node?.GetDisplayText(cellInfo.Column);
                    if (displayText != null)
                    {

                        // The text size is measured with the control font and placed at the left
                        // of the cell. When the cell has less than 10 pixels of slack, 10 pixels
                        // are cut from the width, and Inflate(-2, -2) then trims 2 pixels from
                        // every side. Example: a 60 by 16 box becomes 56 by 12, starting 2 pixels
                        // right and 2 pixels down.
                        var s = TextRenderer.MeasureText(displayText, this.Font);
                        var rectangle = AXExtensions.PlaceIntoRectangleLeft(s, cellInfo.Bounds);
                        if (cellInfo.Bounds.Width - s.Width < 10)
                        {
                            rectangle = new Rectangle(rectangle.Location, new Size(rectangle.Width - 10, rectangle.Height));
                        }
                        rectangle.Inflate(-2, -2);

                        if (rectangle.Contains(e.Location))
                        {
                            movedOverHypertext = rectangle;
                        }


                    }

                }
            // Every move over a cell re-evaluates the cursor, which also restores the default
            // cursor after the mouse leaves the hyperlink text.
            if (cellInfo.HitInfoType == HitInfoType.Cell)
            {
                SetHand();
            }

        }


        /// <summary>
        /// Remembers the drop position for the drop that follows, because the DragDrop event
        /// arguments do not carry it.
        /// </summary>
        private void AXTreeList_CalcNodeDragImageIndex(object sender, CalcNodeDragImageIndexEventArgs e)
        {
            lastindex = e.ImageIndex;
        }

        /// <summary>
        /// Applies a node drop to the data rather than to the tree. The source and target nodes are
        /// resolved to data descriptions and then to AXDataObject instances in the view's
        /// DataSpace, their parent and ordering members are updated, and the DataSpace is saved.
        /// </summary>
        private void AXTreeList_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            TreeList tl = sender as TreeList;
            Point ClientPoint = tl.PointToClient(new Point(e.X, e.Y));
            TreeListNode sourceNode = e.Data.GetData(typeof(TreeListNode)) as TreeListNode;
            var sourceDataDescription = AXView.GetDataDescription(GetDataRecordByNode(sourceNode));

            TreeListNode targetNode = tl.CalcHitInfo(ClientPoint).Node;
            var targetDataDescription = AXView.GetDataDescription(GetDataRecordByNode(targetNode));
            // Index 0 makes the dragged object a child of the target: its parent becomes the
            // target and, when the view has an Ordering member, its order becomes 1. Both objects
            // must implement IAXDataTree, otherwise nothing changes.
            if (lastindex == 0 && sourceDataDescription != null && targetDataDescription != null)
            {
                var ax1 = sourceDataDescription.GetDataObject(AXView.DataSpace) as AXDataObject;
                var ax2 = targetDataDescription.GetDataObject(AXView.DataSpace) as AXDataObject;
                if (ax1 is IAXDataTree && ax2 is IAXDataTree)
                {
                    ((IAXDataTree)ax1).SetParent((IAXDataDescription)ax2);
                    if (AXView.Ordering != null)
                    {
                        ax1.SetMemberValue(AXView.Ordering, 1);
                    }
                    // This handler saves only for a read-only view; for an editable view the new
                    // parent is set on the object but not saved here.
                    if (AXView.ReadOnly)
                    {
                        // The DataSpace's read-only flag is lifted just for the save and restored
                        // afterwards, so a read-only view can still store drag results. A failed
                        // save is logged and its exception rethrown.
                        bool wasReadOnly = AXView.DataSpace.ReadOnly;
                        AXView.DataSpace.ReadOnly = false;
                        if (!AXView.DataSpace.Save(true))
                        {
                            SupervisorCore.LogException(AXView.DataSpace.Exception, LogSeverityEnum.Error);
                            throw AXView.DataSpace.Exception;

                        }
                        AXView.DataSpace.ReadOnly = wasReadOnly;


                    }
                }
            }
            // A positive index places the object beside the target. The object takes the target's
            // parent when both are IAXDataTree objects, and its order becomes the target's index
            // among its siblings plus lastindex. This path needs an Ordering member and always
            // saves, whatever the view's read-only state.
            if (lastindex > 0 && AXView.Ordering != null && sourceDataDescription != null)
            {
                // Drops whose source has no data description are skipped on this path.
                var ax1 = sourceDataDescription.GetDataObject(AXView.DataSpace) as AXDataObject;
                if (ax1 != null)
                {
                    if (targetDataDescription != null)
                    {
                        var ax2 = targetDataDescription.GetDataObject(AXView.DataSpace) as AXDataObject;
                        if (ax1 is IAXDataTree && ax2 is IAXDataTree)
                        {
                            ((IAXDataTree)ax1).SetParent(((IAXDataTree)ax2).GetParent());
                        }
                    }
                    // Example: a target at sibling index 3 with lastindex 1 stores 4; with
                    // lastindex 2 it stores 5. Sorting by this value in
                    // AXTreeList_CompareNodeValues then positions the node.
                    ax1.SetMemberValue(AXView.Ordering, GetNodeIndex(targetNode) + lastindex);
                    bool wasReadOnly = AXView.DataSpace.ReadOnly;
                    AXView.DataSpace.ReadOnly = false;
                    if (!AXView.DataSpace.Save(true))
                    {
                        SupervisorCore.LogException(AXView.DataSpace.Exception, LogSeverityEnum.Error);
                        throw AXView.DataSpace.Exception;

                    }
                    AXView.DataSpace.ReadOnly = wasReadOnly;

                }
            }


            // Запретить перетаскивание, т.к. сортировка выполняется с помощью подключенного CompareNodeValues 
            e.Effect = DragDropEffects.None;
        }

        private void AXTreeList_DragObjectDrop(object sender, DragObjectDropEventArgs e)
        {

        }

        #endregion


        /// <summary>
        /// Opens a link when the click happens while the hand cursor is showing, that is, under the
        /// Ctrl-hover conditions in SetHand. The focused column decides which link opens, and only
        /// columns whose AXColumn reports IsHypertext react.
        /// </summary>
        private void AXTreeList_Click(object sender, EventArgs e)
        {

            if (Cursor.Current == Cursors.Hand)
            {
                if (FocusedColumn is AXTreeColumn)
                {
                    AXTreeColumn column = ((AXTreeColumn)FocusedColumn);

                    if (column.AXColumn.IsHypertext)
                    {
                        column.AXColumn.OpenLink();
                    }
                }
            }


        }

        /// <summary>
        /// Hides any beacon and cancels one that is waiting on the timer.
        /// </summary>
        private void AXTreeList_LostFocus(object sender, EventArgs e)
        {
            AXView?.Form?.HideBeacon();
            cancelbeaconshowing = true;
        }

        /// <summary>
        /// Entering hides a visible beacon but leaves cancelbeaconshowing alone, unlike leaving,
        /// focus loss and key presses.
        /// </summary>
        private void AXTreeList_MouseEnter(object sender, EventArgs e)
        {
            AXView?.Form?.HideBeacon();
        }

        private void AXTreeList_MouseLeave(object sender, EventArgs e)
        {
            AXView?.Form?.HideBeacon();
            cancelbeaconshowing = true;
        }




        /// <summary>
        /// Any key press hides the beacon and cancels a pending one.
        /// </summary>
        private void AXTreeList_KeyDown(object sender, KeyEventArgs e)
        {
            AXView?.Form?.HideBeacon();
            cancelbeaconshowing = true;
        }

        /// <summary>
        /// Drives the delayed beacon. It records the hovered column. While the view shows beacons
        /// and its form is active, it also tracks the cursor, hides the beacon after larger moves,
        /// and restarts a one-second timer whenever the cursor reaches a different node.
        /// </summary>
        private void AXGridView_MouseMove(object sender, MouseEventArgs e)
        {
            var cellInfo = CalcHitInfo(e.Location);
            if (cellInfo.HitInfoType == HitInfoType.Cell)
                movedOverColumn = cellInfo.Column;


            if (
            AXView.ShowBeacon
            && AXView.Form.Active)
            {
                movingPoint = e.Location;
                // Moving more than 10 pixels on either axis from where the timer started, or from
                // where the beacon appeared, hides the beacon. Example: a start at (100, 50) and a
                // cursor now at (100, 62) give a Y distance of 12, which hides it.
                if (Math.Abs(e.Location.X - timerPoint.X) > 10 || Math.Abs(e.Location.Y - timerPoint.Y) > 10)
                {
                    AXView?.Form?.HideBeacon();
                }



                // Only a change of node restarts the timer; moving inside the same node keeps the
                // running countdown.
                if (cellInfo.HitInfoType == HitInfoType.Cell)
                    if (movedOverData != cellInfo.Node)
                    {
                        // The flag is set and then cleared around the restart, ending as false so
                        // the coming tick may show the beacon. The stop before Start makes the
                        // 1000 ms count begin again for this node, and timerPoint marks where it
                        // began.
                        cancelbeaconshowing = true;
                        movedOverData = cellInfo.Node;
                        if (movingTimer != null)
                        {
                            movingTimer.Stop();
                        }
                        if (movingTimer == null)
                        {
                            movingTimer = new System.Windows.Forms.Timer();
                            movingTimer.Interval = 1000;
                            movingTimer.Tick += movingTimer_Tick;
                        }
                        cancelbeaconshowing = false;
                        timerPoint = e.Location;
                        movingTimer.Start();
                    }
            }
        }

        /// <summary>
        /// Fires once per start because it stops the timer first. It shows the beacon unless the
        /// control is disposed, the pending showing was cancelled, or no node was hovered. The
        /// beacon appears at the latest cursor position in screen coordinates, for the data
        /// description of the hovered node's record.
        /// </summary>
        private void movingTimer_Tick(object sender, EventArgs e)
        {
            movingTimer.Stop();
            if (!IsDisposed && !cancelbeaconshowing && movedOverData != null)
            {
                // The show test passes when either axis is within 10 pixels of timerPoint.
                // Example: timerPoint (100, 50) and movingPoint (104, 80) pass because X differs
                // by 4. Afterwards timerPoint moves to the shown position, so later moves are
                // measured from there.
                if (Math.Abs(movingPoint.X - timerPoint.X) < 10 || Math.Abs(movingPoint.Y - timerPoint.Y) < 10)
                {
                    AXView?.Form?.HideBeacon();
                    object data = GetDataRecordByNode(movedOverData);
                    data = AXView.Viewer.DataSource.GetAXDataDescription(data);
                    AXView.Form.ShowBeacon(AXView, PointToScreen(movingPoint), data);
                    timerPoint = movingPoint;
                }
            }
        }

        /// <summary>
        /// Delete button handler shared by every row; it passes no row argument to
        /// AXView.DeleteRow.
        /// </summary>
        private void rbe_Click(object sender, EventArgs e)
        {
            AXView.DeleteRow();
        }

        /// <summary>
        /// Edit button handler that calls the view's double-click action, the same action a double
        /// press in AXTreeList_MouseDown triggers.
        /// </summary>
        private void rEditEdit_Click(object sender, EventArgs e)
        {
            if (AXView != null)
            {
                AXView.DoubleClick();
            }
        }

        /// <summary>
        /// Chooses the editor for each cell. The two button columns get shared, lazily created
        /// button editors, and task columns get the task combo. When the tree is read-only, an
        /// AXTreeColumn falls back to its ReadOnlyEdit; that check comes last, so it overrides the
        /// task combo too.
        /// </summary>
        private void AXTreeList_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {

            if (AXView != null && e.Column.FieldName == "DeleteColumn")
            {
                if (rDeleteEdit == null)
                {
                    rDeleteEdit = new RepositoryItemButtonEdit();
                    rDeleteEdit.ButtonsStyle = DevExpress.XtraEditors.Controls.BorderStyles.UltraFlat;
                    rDeleteEdit.Appearance.BackColor = System.Drawing.Color.Transparent;
                    rDeleteEdit.UseParentBackground = true;
                    rDeleteEdit.Appearance.Options.UseBackColor = true;

                    rDeleteEdit.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
                    // Predefined buttons are restyled only if the editor created a default button,
                    // so an empty Buttons collection is not indexed.
                    if (rDeleteEdit.Buttons.Count > 0)
                    {
                        rDeleteEdit.Buttons[0].Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph;
                        rDeleteEdit.Buttons[0].Appearance.BackColor = System.Drawing.Color.Transparent;
                        rDeleteEdit.Buttons[0].Appearance.Options.UseBackColor = true;
                    }
                    // Subscribed once, at creation, so the shared editor never raises the handler
                    // twice.
                    rDeleteEdit.Click += rbe_Click;


                }
                e.RepositoryItem = rDeleteEdit;
            }

            if (AXView != null && e.Column.FieldName == "EditColumn")
            {
                if (rEditEdit == null)
                {
                    rEditEdit = new RepositoryItemButtonEdit();
                    rEditEdit.ButtonsStyle = DevExpress.XtraEditors.Controls.BorderStyles.UltraFlat;
                    rEditEdit.Appearance.BackColor = System.Drawing.Color.Transparent;
                    rEditEdit.UseParentBackground = true;
                    rEditEdit.Appearance.Options.UseBackColor = true;

                    rEditEdit.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
                    if (rEditEdit.Buttons.Count > 0)
                    {
                        rEditEdit.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.False;
                        rEditEdit.Buttons[0].Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph;
                        rEditEdit.Buttons[0].Appearance.BackColor = System.Drawing.Color.Transparent;
                        rEditEdit.Buttons[0].Appearance.Options.UseBackColor = true;
                    }
                    rEditEdit.Click += rEditEdit_Click;

                }
                e.RepositoryItem = rEditEdit;
            }


            
            
            if (e.Column is AXTreeColumn)
            {
                AXTreeColumn col = (AXTreeColumn)e.Column;

                // The check is on AXColumn being an AXTaskColumn. The combo items are the proxy's
                // task objects ordered by their ToString text, and the one combo is reused for
                // every task cell.
                if (((AXTreeColumn)e.Column).AXColumn is AXTaskColumn)
                {
                    if (TaskPicker == null)
                    {
                        TaskPicker = new RepositoryItemComboBox();
                        foreach (AXFormTask item in SupervisorCore.Proxy.Tasks.Values.OrderBy(x => x.ToString()))
                        {
                            TaskPicker.Items.Add(item);
                        }
                    }

                    

                    e.RepositoryItem = TaskPicker;

                }
                // This ReadOnly is the control's own flag. The editor is swapped only when the
                // column's ReadOnlyEdit differs from its normal ColumnEdit.
                if (ReadOnly)
                {
                    if (col.ReadOnlyEdit != col.ColumnEdit)
                        e.RepositoryItem = col.ReadOnlyEdit;
                }
            }
        }

        /// <summary>
        /// The getter always reports 0 regardless of what was stored through the setter, so code
        /// that asks the control for the width of the fixed-column divider gets zero.
        /// </summary>
        public override int FixedLineWidth
        { get => 0; set => base.FixedLineWidth = value; }
        /// <summary>
        /// Customizes cell painting. Every AXTreeColumn first gets its AXColumn's custom
        /// appearance. Then image and color-label columns paint themselves and finish the cell,
        /// hyperlinks are underlined, and records flagged ToBeDeleted are drawn normally and struck
        /// through.
        /// </summary>
        private void AXTreeList_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {

            if (e.Column is AXTreeColumn)
            {
                {

                    AXTreeColumn column = (AXTreeColumn)e.Column;
                    AppearanceObject appereance = e.Appearance;

                    // The back color is saved before CustomAppearance so that, when the view's
                    // ApplyColor is off, the custom styling is kept but the background returns to
                    // the original color.
                    var cbw = appereance.BackColor;
                    column.CustomAppearance(GetDataRecordByNode(e.Node), appereance);
                    if (!AXView.ApplyColor)
                    {
                         appereance.BackColor = cbw;

                    }

                }
            }


            // The second pass runs only with a view and bound data, and looks the column up again
            // by field name in Columns.
            if (AXView != null && DataSource != null)
            {

                AXTreeColumn column = GetColumn(e.Column);
                if (column != null)
                {
                    if (sender is TreeList)
                    {
                        object data = GetDataRecordByNode(e.Node);
                        // Image columns draw the column's image fitted into the cell bounds and
                        // mark the cell handled, so no text is drawn even when there is no image.
                        if (column.AXColumn is DataTypeImageDataColumn)
                        {
                            var img = ((AXColumnBase)((DataTypeImageDataColumn)column.AXColumn)).GetImage(data);
                            if (img !=  null)
                                e.Cache.DrawImage(img, img.PlaceIntoRectangle(e.Bounds));

                            e.Handled = true;
                            return;
                        
                        }
                        else if (column.AXColumn is ColorLabelDataColumn)
                        {
                            // A color value may arrive boxed as Color. The nullable test also
                            // matches a boxed non-null Color, so both branches set the same value,
                            // and a null value leaves nothing drawn.
                            Color? color = null;
                            if (e.CellValue is Color)
                            {
                                color = (Color)e.CellValue;
                            }
                            if (e.CellValue is Color?)
                            {
                                color = ((Color?)e.CellValue);
                            }
                            if (color != null)
                            {
                                // The swatch is a square sized by the cell's shorter side and
                                // placed within the cell. Example: an 80 by 18 cell gets an 18 by
                                // 18 square.
                                var minDimension = Math.Min(e.Bounds.Width, e.Bounds.Height);
                                e.Graphics.FillRectangle(new SolidBrush((Color)color), new System.Drawing.Size(minDimension, minDimension).PlaceIntoRectangle(e.Bounds));
                            }
                            e.Handled = true;
                            return;
                        }
                        else
                        {
                            // Hyperlink cells only get underlining; they skip the second
                            // CustomAppearance call that other columns receive.
                            if (column.IsHyperlink)
                            {
                                e.Appearance.FontStyleDelta = FontStyle.Underline;
                            }
                            else
                            {
                                AppearanceObject appereance = e.Appearance;
                                var cbw = appereance.BackColor;
                                column.CustomAppearance(data, appereance);
                                if (!AXView.ApplyColor)
                                {
                                    appereance.BackColor = cbw;

                                }
                            }
                        }
                        // Rows marked for deletion are first painted by the default routine. A
                        // line in the ControlText color then crosses the cell at its vertical
                        // middle, and Handled stops a second default paint. Example: bounds from y
                        // 20 to 38 put the line at y 29.
                        if (data is IAXObject && (((IAXObject)data).ToBeDeleted))
                        {
                            e.DefaultDraw();
                            var pen = new Pen(Supervisor.GetColorByName("ControlText"));
                            e.Graphics.DrawLine(pen, new System.Drawing.Point(e.Bounds.Left, Convert.ToInt32((e.Bounds.Top + e.Bounds.Bottom) / 2)), new System.Drawing.Point(e.Bounds.Right, Convert.ToInt32((e.Bounds.Top + e.Bounds.Bottom) / 2)));
                            e.Handled = true;
                        }

                    }
                }
            }


        }

        /// <summary>
        /// Matches by field name and returns the first column with that name as an AXTreeColumn. It
        /// returns null when that column is a plain TreeListColumn or when no column matches.
        /// </summary>
        private AXTreeColumn GetColumn(TreeListColumn column)
        {
            foreach (DevExpress.XtraTreeList.Columns.TreeListColumn item in Columns)
            {
                if (item.FieldName == column.FieldName)
                {
                    return item as AXTreeColumn;
                }
            }
            return null;
        }

        protected override DevExpress.Utils.IFindPanel CreateFindPanelCore()
        {
            DevExpress.Utils.IFindPanel find = base.CreateFindPanelCore();

            return find;
        }

        /// <summary>
        /// Enter in the find editor is consumed and applies the find text at once, instead of
        /// waiting for the auto-filter timer.
        /// </summary>
        private void FindEdit_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.Handled = true;
                ApplyAXFindText();
            }
        }

        /// <summary>
        /// Debounces typing: each call stops the timer and starts it again with
        /// OptionsFind.FindDelay as the interval, so only a pause of that length lets it tick. The
        /// timer is created on the first call and reused.
        /// </summary>
        private void StartAutoFilterTimer()
        {
            if (autoFilterTimer == null)
            {
                autoFilterTimer = new System.Windows.Forms.Timer();
                autoFilterTimer.Tick += autoFilterTimer_Tick;
            }
            autoFilterTimer.Stop();
            autoFilterTimer.Enabled = true;
            autoFilterTimer.Interval = OptionsFind.FindDelay;
            autoFilterTimer.Start();
        }

        /// <summary>
        /// Stops itself so that a single pause yields a single tick.
        /// </summary>
        private void autoFilterTimer_Tick(object sender, EventArgs e)
        {
            autoFilterTimer.Stop();


        }


        private void FindEdit_EditValueChanged(object sender, EventArgs e)
        {
            StartAutoFilterTimer();
        }


        protected void ApplyAXFindText()
        {
        }

        /// <summary>
        /// Expands the tree down to every topmost node whose display text in any column contains
        /// the text, without hiding anything. Empty text collapses the whole tree instead. The
        /// search is ordinal and case-sensitive, and filteringNodes is rebuilt on each call.
        /// </summary>
        internal void ExpandNodesForFiltering(string text)
        {
            filteringNodes.Clear();
            if (text == "")
            {
                CollapseAll();
                return;
            }
            // Collects matches into filteringNodes. A matching node's children are not searched,
            // so only the highest match on each branch is expanded to.
            GetNodesByDisplayText(this.Nodes, text);
            if (filteringNodes.Count == 0)
            {
                return;
            }
            // ExpandNode opens each match's ancestors and leaves the match itself as it was.
            for (int i = 0; i < filteringNodes.Count; i++)
            {
                ExpandNode(filteringNodes[i], filteringNodes[i].Level);
            }
        }
        /// <summary>
        /// Filters by hiding nodes: a node stays visible when it or any descendant matches, and
        /// matches are then made reachable by expanding their ancestors. Empty text collapses all
        /// nodes and clears the find filter. BeginUpdate and EndUpdate group the many visibility
        /// changes into one repaint.
        /// </summary>
        private void FilterNodesByDisplayText(string text)
        {
            filteringNodes.Clear();
            if (text == "")
            {
                CollapseAll();
                ApplyFindFilter(null);
                return;
            }
            BeginUpdate();
            foreach (DevExpress.XtraTreeList.Nodes.TreeListNode node in Nodes)
            {
                FilterNodesByDisplayText(node, text);
            }
            for (int i = 0; i < filteringNodes.Count; i++)
            {
                ExpandNode(filteringNodes[i], filteringNodes[i].Level);
            }
            EndUpdate();
        }
        /// <summary>
        /// Recursive step that returns whether this node or any descendant matched, and sets the
        /// node's visibility to that result. Unlike GetNodesByDisplayText it searches every level,
        /// so nested matches are all collected. Example: a parent without a match and a child with
        /// one; the child returns true, so the parent stays visible too.
        /// </summary>
        internal bool FilterNodesByDisplayText(DevExpress.XtraTreeList.Nodes.TreeListNode node, string text)
        {
            bool res = false;
            foreach (DevExpress.XtraTreeList.Columns.TreeListColumn col in Columns)
            {
                if (node.GetDisplayText(col).Contains(text))
                {
                    filteringNodes.Add(node);
                    res = true;
                    break;
                }
            }
            foreach (DevExpress.XtraTreeList.Nodes.TreeListNode n in node.Nodes)
            {
                // The recursive call runs even when res is already true, because |= does not
                // short-circuit, so every descendant's visibility is set.
                res |= FilterNodesByDisplayText(n, text);
            }
            node.Visible = res;
            return res;
        }
        /// <summary>
        /// Depth-first search over a node collection. It records a node on its first matching
        /// column and searches only the children of nodes that did not match.
        /// </summary>
        internal void GetNodesByDisplayText(DevExpress.XtraTreeList.Nodes.TreeListNodes nodes, string text)
        {
            for (int i = 0; i < nodes.Count; i++)
            {
                bool found = false;
                foreach (DevExpress.XtraTreeList.Columns.TreeListColumn col in Columns)
                {
                    if (nodes[i].GetDisplayText(col).Contains(text))
                    {
                        filteringNodes.Add(nodes[i]);
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    GetNodesByDisplayText(nodes[i].Nodes, text);
                }
            }
        }

        /// <summary>
        /// Opens the ancestors of a node from the top down. Level 0, a root, needs nothing.
        /// Otherwise a collapsed parent is first handled recursively with the same level value and
        /// then expanded, while an already expanded parent ends the walk. When the recursion
        /// reaches a root, it expands that root. Example: a match at level 2 under a collapsed
        /// parent P and a collapsed root G expands G and then P.
        /// </summary>
        private void ExpandNode(DevExpress.XtraTreeList.Nodes.TreeListNode node, int level)
        {
            if (level == 0)
            {
                return;
            }
            if (node.ParentNode != null)
            {
                if (!node.ParentNode.Expanded)
                {
                    ExpandNode(node.ParentNode, level);
                    node.ParentNode.Expanded = true;
                }
            }
            else
            {
                node.Expanded = true;
            }
        }

        /// <summary>
        /// Every mouse press hides and cancels the beacon. A double press calls the view's
        /// double-click action, and a right press opens the tree's context menu for the point
        /// clicked.
        /// </summary>
        private void AXTreeList_MouseDown(object sender, MouseEventArgs e)
        {

            AXView?.Form?.HideBeacon();
            cancelbeaconshowing = true;
            if (e.Clicks == 2 && AXView != null)
            {
                AXView.DoubleClick();
            }

            if (e.Button == MouseButtons.Right)
            {
                DevExpress.XtraTreeList.TreeListHitInfo info = this.CalcHitInfo(e.Location);
                this.DoShowTreeListMenu(new DevExpress.XtraTreeList.Menu.TreeListMenu(this), info.HitTest);
            }

        }

        /// <summary>
        /// Tells the view which field is focused. The focused field name has the "!Key" text
        /// removed first and then every remaining "!". Example: "Owner!Key" becomes "Owner",
        /// whereas removing "!" first would leave "OwnerKey", which is why the order matters.
        /// </summary>
        private void AXTreeList_FocusedColumnChanged(object sender, DevExpress.XtraTreeList.FocusedColumnChangedEventArgs e)
        {
            if (AXView != null && AXView.Viewer != null && e.Column != null)
            {
                AXView.FocusedColumn = e.Column.FieldName == null ? null : e.Column.FieldName.Replace("!Key", "").Replace("!", "");
            }
        }

        /// <summary>
        /// Builds the context menu. The row under the pointer becomes focused, the view's own menu
        /// items come first, then tree-wide commands follow, and on an empty area a set of view
        /// settings is added. Every item except the settings-save one is dispatched in
        /// NastaveniClick by comparing captions, so a caption changed here must be changed there
        /// too.
        /// </summary>
        private void AXTreeList_PopupMenuShowing(object sender, DevExpress.XtraTreeList.PopupMenuShowingEventArgs e)
        {
            if (AXView != null)
            {

                DevExpress.XtraTreeList.TreeListHitInfo info = this.CalcHitInfo(e.Point);
                if (e.Menu == null)
                {
                    e.Menu = new DevExpress.XtraTreeList.Menu.TreeListMenu(this); ;

                }
                // Focus moves to the row under the pointer first, so AXTreeList_FocusedNodeChanged
                // updates the view's focused object before AXView.GetContextMenu builds its items.
                FocusedNode = info.Node;
                var menu = AXView.GetContextMenu();
                // Only the first view item that yields any menu entries starts a separator group;
                // later groups are appended without one.
                bool addgropline = true;
                if (menu != null)
                {
                    foreach (var item in menu.Items)
                    {
                        var si = AXGridView.GetMenuItem(item);
                        if (addgropline && si.FirstOrDefault() != null)
                        {
                            si.FirstOrDefault().BeginGroup = true;
                            addgropline = false;
                        }

                        e.Menu.Items.AddRange(si);
                    }
                }
                // The expand and collapse commands are added to every menu, in a new group.
                e.Menu.Items.Add(new DevExpress.Utils.Menu.DXMenuItem("Rozbalit řádky", NastaveniClick) { BeginGroup = true });
                e.Menu.Items.Add(new DevExpress.Utils.Menu.DXMenuItem("Sbalit řádky", NastaveniClick));

                // The caption is chosen by SerializeAllProperties; both caption variants go to
                // SaveSettingClick.
                e.Menu.Items.Add(new DevExpress.Utils.Menu.DXMenuItem(this.AXView.SerializeAllProperties ? "Obnovit původní nastavení" : "Uložit nastavení tabulky", SaveSettingClick) { BeginGroup = true });


                // The view settings appear only for a click that hits nothing in the tree. The
                // viewer-mode entries are check items, ticked for the current ViewerMode.
                if (info.HitInfoType == HitInfoType.Empty)
                {
                    e.Menu.Items.Add(new DevExpress.Utils.Menu.DXMenuItem("Nastavení", NastaveniClick) { BeginGroup = true });


                    var subMenu = new DevExpress.Utils.Menu.DXSubMenuItem("Vzhled");
                    e.Menu.Items.Add(subMenu);
                    subMenu.Items.Add(new DevExpress.Utils.Menu.DXMenuItem("Zobrazovat okraje", NastaveniClick));
                    subMenu.Items.Add(new DevExpress.Utils.Menu.DXMenuItem("Automatická šířka sloupců", NastaveniClick));
                    subMenu.Items.Add(new DevExpress.Utils.Menu.DXMenuItem("Zaobrazovat hlavičku sloupců", NastaveniClick));
                    subMenu.Items.Add(new DevExpress.Utils.Menu.DXMenuItem("Zobrazovat patičku", NastaveniClick));
                    subMenu.Items.Add(new DevExpress.Utils.Menu.DXMenuItem("Zobrazovat navigační sloupec", NastaveniClick));
                    subMenu.Items.Add(new DevExpress.Utils.Menu.DXMenuItem("Zobrazovat nástrojovou lištu", NastaveniClick));
                    subMenu.Items.Add(new DevExpress.Utils.Menu.DXMenuItem("Zablokovat pozici při aktualizaci", NastaveniClick));
                    subMenu.BeginGroup = true;

                    var subMenu2 = new DevExpress.Utils.Menu.DXSubMenuItem("Zarovnání");
                    e.Menu.Items.Add(subMenu2);
                    subMenu2.Items.Add(new DevExpress.Utils.Menu.DXMenuItem("Zarovnání vertikální nahoru", NastaveniClick));
                    subMenu2.Items.Add(new DevExpress.Utils.Menu.DXMenuItem("Zarovnání vertikální do středu", NastaveniClick));
                    subMenu2.Items.Add(new DevExpress.Utils.Menu.DXMenuItem("Zarovnání vertikální dolů", NastaveniClick));
                    subMenu2.Items.Add(new DevExpress.Utils.Menu.DXMenuItem("Zarovnání vertikální výchozí", NastaveniClick));
                    subMenu2.Items.Add(new DevExpress.Utils.Menu.DXMenuItem("Zarovnání horizontální výchozí", NastaveniClick));
                    subMenu2.Items.Add(new DevExpress.Utils.Menu.DXMenuItem("Zarovnání horizontální vlevo", NastaveniClick));
                    subMenu2.Items.Add(new DevExpress.Utils.Menu.DXMenuItem("Zarovnání horizontální do středu", NastaveniClick));
                    subMenu2.Items.Add(new DevExpress.Utils.Menu.DXMenuItem("Zarovnání horizontální vpravo", NastaveniClick));
                    subMenu2.BeginGroup = true;


                    var subMenu3 = new DevExpress.Utils.Menu.DXSubMenuItem("Typ tabulky");
                    e.Menu.Items.Add(subMenu3);
                    subMenu3.Items.Add(new DevExpress.Utils.Menu.DXMenuCheckItem("Tabulka ke čtení", AXView.Viewer.ViewerMode == AXViewerControl.ViewerModeEnum.Viewer, null, NastaveniClick));
                    subMenu3.Items.Add(new DevExpress.Utils.Menu.DXMenuCheckItem("Editovatelná tabulka", AXView.Viewer.ViewerMode == AXViewerControl.ViewerModeEnum.Editable, null, NastaveniClick));
                    subMenu3.Items.Add(new DevExpress.Utils.Menu.DXMenuCheckItem("Editovatelná tabulka v detailním náhledu", AXView.Viewer.ViewerMode == AXViewerControl.ViewerModeEnum.EditableInDetailPreview, null, NastaveniClick));



                    subMenu3.BeginGroup = true;


                }

            }

        }

        private void SaveSettingClick(object sender, EventArgs e)
        {


        }

        /// <summary>
        /// Dispatches menu commands by exact caption match. Most commands flip a boolean view
        /// setting. The alignment commands change the focused column's AXColumn and do nothing when
        /// that column is not an AXTreeColumn. The three check items set the viewer mode, and they
        /// pass the type test because DXMenuCheckItem derives from DXMenuItem.
        /// </summary>
        private void NastaveniClick(object sender, EventArgs e)
        {
            if (sender is DevExpress.Utils.Menu.DXMenuItem)
            {
                DevExpress.Utils.Menu.DXMenuItem item = (DevExpress.Utils.Menu.DXMenuItem)sender;
                // "Nastavení" opens the platform settings form for this view. The cast requires
                // the platform supervisor to be a SupervisorWin.
                if (item.Caption == "Nastavení")
                {
                    ((SupervisorWin)SupervisorCore.PlatformSuperVisor).ShowSettingForm(AXView);
                }
                if (item.Caption == "Rozbalit řádky")
                {
                    ExpandAll();

                }
                if (item.Caption == "Sbalit řádky")
                {
                    CollapseAll();
                }
                if (item.Caption == "Zobrazovat okraje")
                {
                    AXView.ShowBorders = !AXView.ShowBorders;
                }
                if (item.Caption == "Automatická šířka sloupců")
                {
                    AXView.AutoColumnsWidth = !AXView.AutoColumnsWidth;
                }
                if (item.Caption == "Zaobrazovat hlavičku sloupců")
                {
                    AXView.ShowHeaders = !AXView.ShowHeaders;
                }

                if (item.Caption == "Zobrazovat navigační sloupec")
                {
                    AXView.ShowIndentColumn = !AXView.ShowIndentColumn;
                }
                if (item.Caption == "Zobrazovat patičku")
                {
                    AXView.ShowFooter = !AXView.ShowFooter;
                }
                if (item.Caption == "Zobrazovat nástrojovou lištu")
                {
                    AXView.Viewer.ShowToolBar = !AXView.Viewer.ShowToolBar;
                }
                if (item.Caption == "Zablokovat pozici při aktualizaci")
                {
                    AXView.LockFocusedObjectOnUpdate = !AXView.LockFocusedObjectOnUpdate;
                }
                if (item.Caption == "Zarovnání vertikální nahoru")
                {
                    if (this.FocusedColumn is AXTreeColumn)
                    {
                        ((AXTreeColumn)this.FocusedColumn).AXColumn.VAlignment = VertAlignment.Top;
                    }
                }
                if (item.Caption == "Zarovnání vertikální výchozí")
                {
                    if (this.FocusedColumn is AXTreeColumn)
                    {

                        ((AXTreeColumn)this.FocusedColumn).AXColumn.VAlignment = VertAlignment.Default;
                    }
                }
                if (item.Caption == "Zarovnání horizontální výchozí")
                {
                    if (this.FocusedColumn is AXTreeColumn)
                    {
                            ((AXTreeColumn)this.FocusedColumn).AXColumn.HAlignment = HorzAlignment.Default;
                    }
                }

                if (item.Caption == "Zarovnání vertikální do středu")
                {
                    if (this.FocusedColumn is AXTreeColumn)
                    {

                        ((AXTreeColumn)this.FocusedColumn).AXColumn.VAlignment = VertAlignment.Center;
                    }
                }
                if (item.Caption == "Zarovnání vertikální dolů")
                {
                    if (this.FocusedColumn is AXTreeColumn)
                    {

                        ((AXTreeColumn)this.FocusedColumn).AXColumn.VAlignment = VertAlignment.Bottom;
                    }
                }

                if (item.Caption == "Zarovnání horizontální do středu")
                {
                    if (this.FocusedColumn is AXTreeColumn)
                    {
                        ((AXTreeColumn)this.FocusedColumn).AXColumn.HAlignment = HorzAlignment.Center;
                    }
                }
                if (item.Caption == "Zarovnání horizontální vlevo")
                {
                    if (this.FocusedColumn is AXTreeColumn)
                    {

                        ((AXTreeColumn)this.FocusedColumn).AXColumn.HAlignment = HorzAlignment.Near;
                    }
                }
                if (item.Caption == "Zarovnání horizontální vpravo")
                {
                    if (this.FocusedColumn is AXTreeColumn)
                    {

                        ((AXTreeColumn)this.FocusedColumn).AXColumn.HAlignment = HorzAlignment.Far;
                    }
                }
                if (item.Caption == "Tabulka ke čtení")
                {
                    AXView.Viewer.ViewerMode = AXViewerControl.ViewerModeEnum.Viewer;

                }
                if (item.Caption == "Editovatelná tabulka")
                {
                    AXView.Viewer.ViewerMode = AXViewerControl.ViewerModeEnum.Editable;

                }
                if (item.Caption == "Editovatelná tabulka v detailním náhledu")
                {
                    AXView.Viewer.ViewerMode = AXViewerControl.ViewerModeEnum.EditableInDetailPreview;

                }
            }



        }
        #region AXView

        /// <summary>
        /// Copies view settings onto TreeList options. Each block runs when IsResetOrPropertyName
        /// accepts its property name, so a single property change touches only its own option. Some
        /// settings act one way only: AutoExpandGroups and ShowFindPanel only expand or show when
        /// true, and an empty PreviewFieldName leaves the current preview settings as they were.
        /// </summary>
        private void UpdateControl(IAXObjectChangedEventArgs e = null)
        {
            // A null argument is replaced by an event with no property name and reason Other, and
            // each block below tests that event.
            if (e == null)
            {
                e = new IAXObjectChangedEventArgs(null, IAXObjectChangedReasonEnum.Other);
            }

            if (e.IsResetOrPropertyName(nameof(AXColumnsView.AutoColumnsWidth)))
            {
                OptionsView.AutoWidth = AXView.AutoColumnsWidth;
            }
            if (e.IsResetOrPropertyName(nameof(AXColumnsView.AutoExpandGroups)))
            {
                if (AXView.AutoExpandGroups)
                {
                    ExpandAll();
                }
            }
            if (e.IsResetOrPropertyName(nameof(AXColumnsView.Criteria)))
            {
                ActiveFilterCriteria = AXView.Criteria;
            }
            if (e.IsResetOrPropertyName(nameof(AXColumnsView.ShowHeaders)))
            {
                OptionsView.ShowColumns = AXView.ShowHeaders;
            }
            if (e.IsResetOrPropertyName(nameof(AXColumnsView.ShowAutoFilterRow)))
            {
                OptionsView.ShowAutoFilterRow = AXView.ShowAutoFilterRow;
            }
            if (e.IsResetOrPropertyName(nameof(AXColumnsView.ShowIndentColumn)))
            {
                OptionsView.ShowIndicator = AXView.ShowIndentColumn;
            }
            if (e.IsResetOrPropertyName(nameof(AXColumnsView.ShowBorders)))
            {
                BorderStyle = AXView.ShowBorders ? DevExpress.XtraEditors.Controls.BorderStyles.Default : DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            }
            if (e.IsResetOrPropertyName(nameof(AXColumnsView.ShowHorzLines)))
            {
                OptionsView.ShowHorzLines = AXView.ShowHorzLines;
            }
            if (e.IsResetOrPropertyName(nameof(AXColumnsView.ShowVertLines)))
            {
                OptionsView.ShowVertLines = AXView.ShowVertLines;
            }
            if (e.IsResetOrPropertyName(nameof(AXColumnsView.ShowFindPanel)))
            {
                if (AXView.ShowFindPanel)
                {
                    ShowFindPanel();
                }
            }
            if (e.IsResetOrPropertyName(nameof(AXColumnsView.ShowFooter)))
            {
                OptionsView.ShowSummaryFooter = AXView.ShowFooter;
            }
            if (e.IsResetOrPropertyName(nameof(AXColumnsView.PreviewFieldName)))
            {
                if (!string.IsNullOrWhiteSpace(AXView.PreviewFieldName))
                {
                    OptionsView.ShowPreview = true;
                    OptionsView.AutoCalcPreviewLineCount = true;
                    PreviewFieldName = AXView.PreviewFieldName;
                }

                if (e.IsResetOrPropertyName("Oredering"))
                {
                    UpdateSorting();
                }


            }
        }

        /// <summary>
        /// With an Ordering field set, every column switches to Custom sort mode, so node order
        /// comes from AXTreeList_CompareNodeValues rather than from cell values. Clearing Ordering
        /// does not switch the columns back.
        /// </summary>
        private void UpdateSorting()
        {
            if (AXView != null)
            {
                if (!string.IsNullOrWhiteSpace(AXView.Ordering))
                {
                    foreach (DevExpress.XtraTreeList.Columns.TreeListColumn column in Columns)
                    {

                        column.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                    }
                }
            }
        }

        /// <summary>
        /// Orders nodes by the integer stored in the view's Ordering member, using 0 for a missing
        /// value. Example: orders 3 and 5 give a negative result, so the first node comes first.
        /// When either record is not an IAXDataDescription, the result is left to the default
        /// comparison.
        /// </summary>
        private void AXTreeList_CompareNodeValues(object sender, CompareNodeValuesEventArgs e)
        {
            if (AXView != null && !string.IsNullOrWhiteSpace(AXView.Ordering))
            {
                object data1 = GetDataRecordByNode(e.Node1);
                object data2 = GetDataRecordByNode(e.Node2);
                if (data1 is IAXDataDescription && data2 is IAXDataDescription)
                {
                    IAXDataDescription description1 = (IAXDataDescription)data1;
                    IAXDataDescription description2 = (IAXDataDescription)data2;
                    int order1 = description1.GetValue<int>(AXView.Ordering, 0, false);
                    int order2 = description2.GetValue<int>(AXView.Ordering, 0, false);
                    e.Result = order1.CompareTo(order2);
                }
            }
        }

        private void AXTreeList_CustomDrawNodeImages(object sender, CustomDrawNodeImagesEventArgs e)
        {
        }

        /// <summary>
        /// Keeps the view's focused object and selection in step with the tree. It sets the focused
        /// node's record, then the records of every selected node except nulls, and finally
        /// notifies the parent viewer control when that parent is an AXViewerControlWin.
        /// </summary>
        private void AXTreeList_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            if (AXView != null)
            {
                AXView.FocusedObject = GetDataRecordByNode(FocusedNode);
                List<object> selected = new List<object>();
                foreach (TreeListNode node in Selection)
                {
                    object data = GetDataRecordByNode(node);
                    if (data != null)
                    {
                        selected.Add(data);
                    }
                }
                AXView.SelectedObjects = selected;
                if (Parent is AXViewerControlWin)
                {
                    ((AXViewerControlWin)Parent).OnFocusedRowChanged(this, new EventArgs());
                }
            }
        }

        private AXTreeViewControl _TreeControl;
        /// <summary>
        /// Binding point between this control and its view. Assigning a different view detaches the
        /// old view's handlers, rebuilds the columns, attaches the new handlers, refreshes the
        /// options and loads the data. Assigning null, as Dispose does, detaches the handlers and
        /// leaves the columns in place. Assigning the same view does nothing.
        /// </summary>
        public AXTreeViewControl AXView
        {
            get { return _TreeControl; }
            set
            {
                if (_TreeControl != value)
                {

                    // The previous view's handlers are removed before it is replaced, so a
                    // discarded view no longer calls into this control.
                    if (_TreeControl != null)
                    {
                        _TreeControl.Columns.CollectionChanged -= Columns_CollectionChanged;
                        _TreeControl.Navigated -= value_Navigated;
                        _TreeControl.Viewer.DataChanged -= Viewer_DataChanged;
                        _TreeControl.ObjectChanged -= value_ObjectChanged;
                        _TreeControl.BeforeSerialization -= value_BeforeSerialization;
                    }
                    _TreeControl = value;
                    // Columns are rebuilt before the handlers are attached, and UpdateControl and
                    // SetData then run against the columns already created.
                    UpdateColumnsFromDataField();
                    if (_TreeControl != null)
                    {
                        _TreeControl.Columns.CollectionChanged += Columns_CollectionChanged;
                        _TreeControl.Navigated += value_Navigated;
                        _TreeControl.Viewer.DataChanged += Viewer_DataChanged;
                        _TreeControl.ObjectChanged += value_ObjectChanged;
                        _TreeControl.BeforeSerialization += value_BeforeSerialization;
                        UpdateControl();
                        SetData();
                    }
                }
            }
        }
        /// <summary>
        /// Forwards the view's BeforeSerialization event so that the column layout is written back
        /// into the view before it is stored.
        /// </summary>
        private void value_BeforeSerialization(object sender, EventArgs e)
        {
            OnBeforeSerialization();

        }

        /// <summary>
        /// Parent and key field names are re-read from the view on every property change, before
        /// the specific option is updated.
        /// </summary>
        private void value_ObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            ParentFieldName = AXView.GetParent();
            KeyFieldName = AXView.GetKey();
            UpdateControl(e);
        }

        /// <summary>
        /// A call with no arguments resolves to this overload rather than to the optional-parameter
        /// one, because C# prefers the candidate that needs no default arguments. It refreshes the
        /// parent and key field names and then passes null to the other overload.
        /// </summary>
        private void UpdateControl()
        {
            ParentFieldName = AXView.GetParent();
            KeyFieldName = AXView.GetKey();
            UpdateControl(null);
        }

        private void Viewer_DataChanged(object sender, EventArgs e)
        {
            SetData();
        }



        /// <summary>
        /// Rebinds the viewer's data while keeping the focused position and the scroll offset. Only
        /// a non-empty IList is bound; an empty list or a non-list leaves the tree unbound. Errors
        /// while binding are shown to the user and the method carries on. Afterwards the
        /// automatic-width columns are sized to their best width.
        /// </summary>
        private void SetData()
        {
            if (AXView.Viewer.Data != null)
            {

                // Focus is remembered by visible position, not by record, so after the data
                // changes the node now at that position becomes focused.
                int index = GetVisibleIndexByNode(FocusedNode);
                int topvispixel = TopVisibleNodePixel;

                BeginUpdate();

                try
                {
                    // Clearing the source first makes the assignment below a fresh binding, even
                    // when the viewer returns the same list instance.
                    DataSource = null;

                    var data = AXView.Viewer.Data as IList;
                    if (data != null)
                    {
                        if (data.Count > 0)
                        {
                            DataSource = AXView.Viewer.Data;
                            if (AXView.AutoExpandGroups)
                            {
                                ExpandAll();
                            }
                        }
                    }
                }

                catch (Exception ex)
                { SupervisorCore.ShowException(ex); }

                var node = GetNodeByVisibleIndex(index);

                SetFocusedNode(node);
                TopVisibleNodePixel = topvispixel;

                EndUpdate();

                RefreshDataSource();

                foreach (TreeListColumn col in Columns)
                {
                    if (col is AXTreeColumn)
                {
                    var axcol = (AXTreeColumn)col;
                            if ((axcol.AXColumn != null) && (axcol.AXColumn.AutoFixedWidth || axcol.AXColumn.AutoWidth))
                    {
                        // The best width is clamped by MaxWidth and then by MinWidth, each only
                        // when it is greater than 0. Example: a best width of 240 with MaxWidth
                        // 200 and MinWidth 50 gives 200, and a best width of 30 gives 50. For
                        // AutoFixedWidth columns the column's MinWidth is also raised to that
                        // width, so the column cannot be narrowed below it.
                        int calcedWidth = CalcColumnBestWidth(col);
                        int setWidth = axcol.AXColumn.MaxWidth > 0 ? Math.Min(calcedWidth, axcol.AXColumn.MaxWidth) : calcedWidth;
                        setWidth = (axcol).AXColumn.MinWidth > 0 ? Math.Max(setWidth, (axcol).AXColumn.MinWidth) : setWidth;
                        col.Width = setWidth;
                        if (axcol.AXColumn.AutoFixedWidth)
                        {
                            col.MinWidth = setWidth;
                        }                        
                    }
                }
                }



                Update();
            }
        }

        /// <summary>
        /// Maps the view's navigation requests onto node moves; other navigation kinds are ignored.
        /// </summary>
        private void value_Navigated(object sender, NavigateTypeEnum navType)
        {
            switch (navType)
            {
                case NavigateTypeEnum.First:
                    MoveFirst();
                    break;
                case NavigateTypeEnum.Previous:
                    MovePrev();
                    break;
                case NavigateTypeEnum.Next:
                    MoveNext();
                    break;
                case NavigateTypeEnum.Last:
                    MoveLast();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Keeps the tree columns in step with the view's column collection. Additions are appended
        /// without clearing, and removals go to RemoveColumns; other change kinds such as Reset,
        /// Move or Replace are not handled here.
        /// </summary>
        private void Columns_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                AddColumns(e.NewItems, false);
            }
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                RemoveColumns(e.OldItems);
            }
        }

        /// <summary>
        //// Vyvolane pred ulozenim view do xml
        ////</summary>
        public void OnBeforeSerialization()
        {
            // Writes the tree's layout back into each AXColumn before the view is stored: visible
            // index, width and a signed sort index. BeginUpdate and EndUpdate(false) group the
            // three changes, and the view's columns are sorted afterwards.
            if (AXView != null)
            {

                foreach (DevExpress.XtraTreeList.Columns.TreeListColumn column in Columns)
                {
                    if (column is AXTreeColumn)
                    {
                        AXTreeColumn tlc = (AXTreeColumn)column;
                        tlc.AXColumn.BeginUpdate();
                        tlc.AXColumn.ColumnIndex = tlc.VisibleIndex;
                        tlc.AXColumn.Width = tlc.Width;
                        // The sort is stored as SortIndex + 1 with the sign of the direction.
                        // Example: SortIndex 0 ascending gives 1, SortIndex 1 descending gives -2,
                        // and an unsorted column with SortIndex -1 gives 0 whatever its order.
                        tlc.AXColumn.SortIndex = (tlc.SortOrder == System.Windows.Forms.SortOrder.Ascending ? 1 : -1) * (Math.Abs(tlc.SortIndex + 1));
                        tlc.AXColumn.EndUpdate(false);


                    }
                }
                AXView.Columns.Sort();
            }

        }

        /// <summary>
        /// Rebuilds all columns from the view, clearing the current ones first.
        /// </summary>
        public void UpdateColumnsFromDataField()
        {
            if (AXView != null)
            {
                AddColumns(AXView.Columns);
            }
        }

        /// <summary>
        /// Wraps each AXColumnBase of the list in an AXTreeColumn, with an editor suited to its
        /// kind and data type. With clearBeforeAdd the tree's columns are cleared first. Without
        /// it, view columns that already have a tree column are skipped, so the collection handler
        /// cannot add them twice. Items that are not AXColumnBase are ignored.
        /// </summary>
        public void AddColumns(System.Collections.IList columns, bool clearBeforeAdd = true)
        {

            BeginUpdate();
            if (clearBeforeAdd)
            {
                Columns.Clear();
            }
            // The delete and edit button columns are refreshed before the data columns are added,
            // so after a clear they come back first.
            UpdateDeleteColumn();
            UpdateEditColumn();
            foreach (object item in columns)
            {
                if (item is AXColumnBase)
                {
                    AXColumnBase col = (AXColumnBase)item;
                    AXTreeColumn c = null;
                    if (!clearBeforeAdd)
                    {
                        foreach (DevExpress.XtraTreeList.Columns.TreeListColumn c1 in Columns)
                        {
                            if (c1 is AXTreeColumn)
                            {
                                AXTreeColumn c2 = (AXTreeColumn)c1;
                                if (c2.AXColumn == col)
                                {
                                    c = c2;
                                    break;
                                }
                            }
                        }
                    }
                    // The editor checks run in sequence, and a later match replaces an earlier
                    // ColumnEdit. Example: an AXComboColumn whose DataType is bool ends up with a
                    // check editor. Nullable bool counts as bool, while TimeSpan and Color match
                    // only the exact type.
                    if (c == null)
                    {
                        c = new AXTreeColumn();


                        if (col is AXDateTimeColumn)
                        {
                            c.ColumnEdit = new AXRepositoryDateTime()
                            {
                                VistaDisplayMode = ((AXDateTimeColumn)col).IsWithTime ? DevExpress.Utils.DefaultBoolean.True : DevExpress.Utils.DefaultBoolean.False
                            };


                        }
                        if (col is AXTimeColumn)
                        {
                            c.ColumnEdit = new DevExpress.XtraEditors.Repository.RepositoryItemTimeEdit();
                        }
                        if (col is AXComboColumn)
                        {

                            var cb = new RepositoryItemComboBox();
                            c.ColumnEdit = cb;
                            // Display formatting goes through AXEnumFormatter on both the combo
                            // editor and the column. Typing in the combo is disabled, so values
                            // come only from its list.
                            cb.DisplayFormat.FormatType = FormatType.Custom;
                            cb.DisplayFormat.Format = new AXEnumFormatter(null);
                            c.Format.Format = new AXEnumFormatter(null);
                            c.Format.FormatType = FormatType.Custom;
                            cb.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;



                        }
                        if (col is AXProgressViewColumn)
                        {
                            // Progress runs from 0 to 100 shown as a percentage, and the column
                            // format appends a literal percent sign. Example: 42 is written as "42
                            // %".
                            var rpb = new RepositoryItemProgressBar();
                            rpb.Maximum = 100;
                            rpb.ShowTitle = true;
                            rpb.PercentView = true;
                            c.ColumnEdit = rpb;
                            c.Format.FormatString = "## '%'";
                        }
                        if (col is ImageDataColumn)
                        {
                            var ic = new RepositoryItemPictureEdit();
                            ic.NullText = "";
                            c.ColumnEdit = ic;
                        }
                        if (col is CheckComboColumn)
                        {
                            var cb = new AXRepositoryItemCheckedComboBoxEdit();
                            c.ColumnEdit = cb;
                        }
                        if (col is RichTextColumn)
                        {
                            // Rich text cells are read as HTML in the Windows-1250 code page, can
                            // grow up to 1000 pixels high with a visible scrollbar, and turn off
                            // focused-row highlighting for the whole tree. Cell text is
                            // top-aligned only in the columns already in the tree at this moment,
                            // because the new column is added afterwards.
                            var ic = new RepositoryItemRichTextEdit();
                            c.ColumnEdit = ic;
                            ic.MaxHeight = 1000;
                            ic.OptionsVerticalScrollbar.Visibility = RichEditScrollbarVisibility.Visible;
                            ic.DocumentFormat = DevExpress.XtraRichEdit.DocumentFormat.Html;
                            ic.OptionsImport.Html.AutoDetectEncoding = false;
                            ic.OptionsImport.Html.Encoding = Encoding.GetEncoding("Windows-1250");
                            OptionsSelection.EnableAppearanceFocusedRow = false;
                            foreach (TreeListColumn colexx in Columns)
                            {
                                colexx.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
                                colexx.AppearanceCell.Options.UseTextOptions = true;
                            }
                        }
                      
                        if ((col.DataType)?.ToBaseTypeIfNullable() == typeof(bool))
                        {
                            c.ColumnEdit = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
                        }

                        if(col.DataType == typeof(TimeSpan))
                        {
                            c.ColumnEdit = new AXRepositoryItemTimeSpan();
                        }

                        if (col.DataType == typeof(Color))
                        {
                            c.ColumnEdit = new RepositoryItemColorEdit();
                        }

                        if (col is AXTrackBarViewColumn)
                        {
                            var ic = new DevExpress.XtraEditors.Repository.RepositoryItemTrackBar();
                            c.ColumnEdit = ic;
                        }
                        if (col is AXSparkLineColumn)
                        {
                            var ic = new DevExpress.XtraEditors.Repository.RepositoryItemSparklineEdit();
                            c.ColumnEdit = ic;
                        }

                          // The AXColumn link is set last, after the editor has been chosen.
                          c.AXColumn = col;
                        Columns.AddRange(new[] { c });
                    }

                }
            }
            EndUpdate();

            // Leaves the tree non-editable after every column rebuild, until the ReadOnly setter
            // assigns OptionsBehavior.Editable again.
            OptionsBehavior.Editable = true;
            OptionsBehavior.Editable = false;
        }
        protected override void OnColumnAdded(TreeListColumn column)
        {
            base.OnColumnAdded(column);
        }

        /// <summary>
        /// Removes the tree column that wraps a view column. The method returns right after the
        /// first removal, which also ends the enumeration of the collection it just changed, so one
        /// call removes at most one column.
        /// </summary>
        public void RemoveColumns(System.Collections.IList columns)
        {
            foreach (object item in columns)
            {
                if (item is AXColumnBase)
                {
                    AXColumnBase col = (AXColumnBase)item;
                    foreach (DevExpress.XtraTreeList.Columns.TreeListColumn c1 in Columns)
                    {
                        if (c1 is AXTreeColumn)
                        {
                            AXTreeColumn c2 = (AXTreeColumn)c1;
                            if (c2.AXColumn == col)
                            {
                                Columns.Remove(c2);
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds every column from the view's current column list.
        /// </summary>
        private void dataField_ColumnsChanged(object sender, EventArgs e)
        {
            UpdateColumnsFromDataField();
        }

        private void GridViewDataField_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AXTreeList));
            svgImageCollection1 = new DevExpress.Utils.SvgImageCollection(components);
            ((System.ComponentModel.ISupportInitialize)this.svgImageCollection1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // svgImageCollection1
            // 
            this.svgImageCollection1.Add("open", "image://svgimages/actions/open.svg");
            this.svgImageCollection1.Add("exporttodocx", "image://svgimages/export/exporttodocx.svg");
            this.svgImageCollection1.Add("exporttopdf", "image://svgimages/diagramicons/exporttopdf.svg");
            this.svgImageCollection1.Add("new", "image://svgimages/dashboards/new.svg");
            this.svgImageCollection1.Add("insertimage", "image://svgimages/richedit/insertimage.svg");
            this.svgImageCollection1.Add("crosshair-svgrepo-com", ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("svgImageCollection1.crosshair-svgrepo-com"))));
            // 
            // AXTreeList
            // 
            ((System.ComponentModel.ISupportInitialize)this.svgImageCollection1).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        public void OnJumpedAtMe()
        {

        }



        /// <summary>
        /// Releases what this control subscribed to or created: the Keyboard handlers, the view
        /// binding through the AXView setter, both timers with their tick handlers, the shared cell
        /// editors, the painter and the image collection.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // These handlers are reached through the Keyboard type and hold a reference to
                // this instance, so without removal they would keep calling into a disposed tree.
                Keyboard.KeyDown -= new Keyboard.KeyPressedEventHandler(Keyboard_KeyPressed);
                Keyboard.KeyUp -= new Keyboard.KeyPressedEventHandler(Keyboard_KeyUp);
                // Setting AXView to null detaches every view and viewer handler before the rest is
                // disposed.
                AXView = null;
   
                // Each timer's Tick handler is removed before the timer is disposed, and the field
                // is nulled so a later call finds no timer.
                if(movingTimer != null)
                {
                    movingTimer.Tick -= movingTimer_Tick;
                    movingTimer.Dispose();
                    movingTimer = null;
                }

                if (autoFilterTimer != null)
                {
                    autoFilterTimer.Tick -= autoFilterTimer_Tick;
                    autoFilterTimer.Dispose();
                    autoFilterTimer = null;
                }


                rDeleteEdit?.Dispose();
                rDeleteEdit = null;

                rEditEdit?.Dispose();
                rEditEdit = null;

                TaskPicker?.Dispose();
                TaskPicker = null;

                paint?.Dispose();
                paint = null;

                svgImageCollection1?.Dispose();
                svgImageCollection1 = null;

                    components?.Dispose();
                components = null;

               

            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Nodes matched by the last search. Both search paths clear it before collecting, and
        /// ExpandNode is applied to each entry.
        /// </summary>
        private List<TreeListNode> filteringNodes = new List<TreeListNode>();





    }
}
