/*
 * Hosts one data view for an AXViewerControl model (a grid, pivot, calendar, tree or custom grid)
 * under two toolbars that carry the caption, the model's action buttons, quick-access named-filter
 * buttons, a filter drop-down with a checkable filter tree, and a full-text search box. Assigning
 * ViewerControl subscribes to the model and runs UpdateControl, which creates the inner view for
 * the current ViewerControlType on first need, shows it, hides the others, and then rebuilds the
 * filter items and toolbar links through UpdateFiltersEx. The local DataSource follows the model,
 * and its FilterChanged event re-runs UpdateToolBar. NastavTlacitkoFiltr refreshes the pressed
 * state of the filter buttons and the filtered-data label when the control becomes visible, when
 * filters change and when the popup closes. A stack panel holding a progress indicator and a
 * cancel button is laid over the view by ShowLoading and removed by HideLoading.
 */
#pragma warning disable 108

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Controls;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraPivotGrid;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Win.Interfaces;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList.Nodes.Operations;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Columns;
using System.Drawing;
using DevExpress.Data;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTab;
using DevExpress.XtraWaitForm;
using System.Threading.Tasks;

namespace Torravio.Win.Controls
{
    public partial class AXViewerControlWin : XtraUserControl, IAXReadOnly, IAXControl
    {
        /// <summary>
        /// Backing field for LayoutItem. Its AXLayout is handed to a new grid in UpdateControl, and
        /// its Owner and Parent decide which colors UpdateToolbarColors uses.
        /// </summary>
        private AXLayoutItemControl _LayoutItem;

        /// <summary>
        /// Bar items rebuilt by UpdateFilters: one for each quick-access named filter, in Order,
        /// followed by barButtonItemFilter. UdelejNecoSFiltry walks this list, UpdateToolBar links
        /// its items into barAkci, and NastavTlacitkoFiltr sets their Down or Checked state.
        /// </summary>
        private List<BarItem> Filtry = new List<BarItem>();

        /// <summary>
        /// Text passed to ApplyFindFilter by buttonEdit1_Properties_ButtonClick.
        /// </summary>
        string findtext;

        /// <summary>
        /// Builds only the designer controls. With no ViewerControl attached, no model events are
        /// wired and UpdateControl does not run until ViewerControl is assigned.
        /// </summary>
        public AXViewerControlWin()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Suspends layout only. Each call must be paired with EndDataUpdate, or layout stays
        /// suspended.
        /// </summary>
        public void BeginDataUpdate()
        {
            SuspendLayout();
        }

        /// <summary>
        /// Resumes the layout suspended by BeginDataUpdate and performs any layout that was held
        /// back.
        /// </summary>
        public void EndDataUpdate()
        {
            ResumeLayout();
        }

        /// <summary>
        /// Main constructor. It wires the model, the filter tree and the look-and-feel, and runs
        /// the first UpdateControl through the ViewerControl setter.
        /// </summary>
        public AXViewerControlWin(AXLayoutItemControl layoutItem, AXViewerControl dataField)
        {
            // The whole setup runs with layout suspended, so the control is laid out once, by
            // ResumeLayout(true) at the end.
            SuspendLayout();


            InitializeComponent();
            // LayoutItem has to be assigned before ViewerControl. The ViewerControl setter calls
            // UpdateControl, which reads LayoutItem.AXLayout when it creates a grid.
            LayoutItem = layoutItem;
            ViewerControl = dataField;



            // Used for lazy loading: the model is loaded the first time the control becomes
            // visible.
            this.VisibleChanged += new EventHandler(AXGridControlAdv_VisibleChanged);
            // On disposal, clearing ViewerControl runs the setter's detach branch, which removes
            // every model and form handler.
            this.Disposed += AXViewerControlWin_Disposed;

            barManager1.AllowGlyphSkinning = SupervisorWin.AllowGlyphSkinning;
            simpleLabelItem1.ImageOptions.ImageUri = new DevExpress.Utils.DxImageUri("dashboards/crossdatasourcefiltering");

            layoutControl1.AutoScroll = false;
            layoutControl1.OptionsFocus.EnableAutoTabOrder = false;
            layoutControl1.OptionsFocus.AllowFocusControlOnActivatedTabPage = false;
            layoutControl1.OptionsFocus.AllowFocusGroups = false;
            layoutControl1.OptionsFocus.AllowFocusControlOnLabelClick = false;

            // UserLookAndFeel.Default is static, so this subscription holds a reference to the
            // control. Dispose removes it again.
            UserLookAndFeel.Default.StyleChanged += Default_StyleChanged;
            // After the user drags a filter node to a new place, the Order values are renumbered
            // so the toolbar buttons follow the new order.
            filerTreeList.AfterDropNode += FilerTreeList_AfterDropNode;

            // When the popup container is moved into its popup form, UpdatePopup runs again so the
            // filter tree is bound and sized for the button that opened it.
            popupControlContainer1.ParentChanged += PopupControlContainer1_ParentChanged;

            // Runs after LayoutItem and ViewerControl are set, because both are used to decide
            // between tab colors and plain control colors.
            UpdateToolbarColors();

            ResumeLayout(true);
        }

        private void PopupControlContainer1_ParentChanged(object sender, EventArgs e)
        {
            UpdatePopup();
        }

        /// <summary>
        /// Renumbers the top-level nodes in their visual order. Only nodes whose record is an
        /// AXNamedFilter take a number. Example: nodes A, a string group, B give A.Order = 0 and
        /// B.Order = 1. Child nodes are not renumbered. The BeginUpdate/EndUpdate pair on the bound
        /// filter groups the changes, and UpdateFiltersEx then rebuilds the toolbar, where
        /// UpdateFilters sorts the buttons by Order.
        /// </summary>
        private void FilerTreeList_AfterDropNode(object sender, AfterDropNodeEventArgs e)
        {
            // Depends on filerTreeList.Filter being non-null. The tree only has nodes to drag
            // after UpdateFiltersEx or UpdatePopup has bound it to a filter.
            filerTreeList.Filter.BeginUpdate();
            var counter = 0;
            foreach (DevExpress.XtraTreeList.Nodes.TreeListNode node in filerTreeList.Nodes)
            {
                var filter = filerTreeList.GetDataRecordByNode(node);
                if (filter is AXNamedFilter namedFilter)
                {
                    namedFilter.Order = counter;
                    counter++;
                }
            }
            filerTreeList.Filter.EndUpdate();
            UpdateFiltersEx();
        }

        /// <summary>
        /// The bar item under the pointer at the last mouse press on a CustomBarControl, or null if
        /// the press missed every link. barControl_MouseMove starts a drag with it.
        /// </summary>
        private BarItem droppedItem;

        /// <summary>
        /// Every drag over the bar is accepted, with the Copy effect.
        /// </summary>
        private void BarControl_DragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }

        /// <summary>
        /// Starts a drag of droppedItem as soon as the pointer moves with the left button held. No
        /// distance threshold is applied before DoDragDrop.
        /// </summary>
        private void barControl_MouseMove(object sender, MouseEventArgs e)
        {
            if ((e.Button == MouseButtons.Left) && (droppedItem != null))
            {
                Size dragSize = SystemInformation.DragSize;
                Rectangle dragBoxFromMouseDown = new Rectangle(new Point(e.X - (dragSize.Width / 2), e.Y - (dragSize.Height / 2)), dragSize);
                DoDragDrop(droppedItem, DragDropEffects.Copy);
            }
        }

        /// <summary>
        /// The sender must be a CustomBarControl. The client-relative mouse position is converted
        /// to screen coordinates before GetLinkByPoint, and a miss resets droppedItem so no stale
        /// item gets dragged.
        /// </summary>
        private void barControl_MouseDown(object sender, MouseEventArgs e)
        {
            var link = (sender as CustomBarControl).GetLinkByPoint((sender as CustomBarControl).PointToScreen(e.Location));
            if (link != null)
            {
                droppedItem = link.Item;
            }
            else
            {
                droppedItem = null;
            }
        }


        protected override void OnParentVisibleChanged(EventArgs e)
        {
            base.OnParentVisibleChanged(e);
        }

        /// <summary>
        /// Set to true by AfterShown.
        /// </summary>
        public bool IsShown { get; set; }

        protected override void SetVisibleCore(bool value)
        {
            base.SetVisibleCore(value);



        }


        /// <summary>
        /// Uses tab colors when the control sits inside another surface: the model's form has a
        /// ParentForm, the layout item's owner is parented to an XtraTabPage, or the layout item is
        /// in a tabbed group. Otherwise the Control and ControlText colors are used. The bar font
        /// and skin are then refreshed, and this method runs again on every global style change.
        /// </summary>
        void UpdateToolbarColors()
        {
            // The null-conditional chains make a missing link count as not nested, so the else
            // branch is taken.
            if (AXComponent?.Form?.ParentForm != null || LayoutItem?.Owner?.Parent is XtraTabPage || LayoutItem?.Parent?
                    .ParentTabbedGroup != null)
            {
                barAndDockingController1.AppearancesBar.Dock.BackColor =
                    SupervisorWin.TabBackColor;
                barAndDockingController1.AppearancesBar.BarAppearance.Normal.ForeColor =
                    SupervisorWin.TabForeColor;
            }
            else
            {
                barAndDockingController1.AppearancesBar.Dock.BackColor = Supervisor.GetColorByName("Control");
                barAndDockingController1.AppearancesBar.BarAppearance.Normal.ForeColor =
                    Supervisor.GetColorByName("ControlText");
            }

            barManager1.Controller.AppearancesBar.ItemsFont = Supervisor.DefaultFont;
            // The bar controller keeps its own LookAndFeel, so it is copied from the global
            // default here to stay in step with skin changes.
            barManager1.Controller.LookAndFeel.SkinName = UserLookAndFeel.Default.SkinName;
        }

        void Default_StyleChanged(object sender, EventArgs e)
        {
            UpdateToolbarColors();
        }

        void AXViewerControlWin_GotFocus(object sender, EventArgs e)
        {
        }


        public AXLayoutItemControl LayoutItem
        {
            get { return _LayoutItem; }
            set { _LayoutItem = value; }
        }

        AXViewerControl _ViewerControl;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        /// <summary>
        /// Exposes the model as a general AXDataComponent. The setter ignores any value that is not
        /// an AXViewerControl, including null, so ViewerControl cannot be detached through this
        /// property.
        /// </summary>
        public AXDataComponent AXComponent
        {
            get
            {
                return ViewerControl;
            }
            set
            {
                if (value is AXViewerControl)
                {
                    ViewerControl = (AXViewerControl)value;

                }
            }
        }

        /// <summary>
        /// Forwards the shown notification to every inner view created so far, whether or not it is
        /// the visible one.
        /// </summary>
        public virtual void AfterShown()
        {
            IsShown = true;
            if (Grid != null)
            {
                Grid.AfterSiteShown();
            }
            if (Calendar != null)
            {
                Calendar.AfterSiteShown();
            }
            if (Pivot != null)
            {
                Pivot.AfterSiteShown();
            }
        }

        /// <summary>
        /// Runs the ViewerControl setter's detach path, so the model and its form stop calling into
        /// a disposed control.
        /// </summary>
        void AXViewerControlWin_Disposed(object sender, EventArgs e)
        {
            if (ViewerControl != null)
            {
                ViewerControl = null;
            }
        }

        /// <summary>
        /// Attaches or detaches the model. Assigning the same instance returns early, which keeps
        /// each handler subscribed once.
        /// </summary>
        public AXViewerControl ViewerControl
        {
            get
            {
                return _ViewerControl;
            }
            set
            {
                if (_ViewerControl == value)
                {
                    return;
                }
                // Detaches the old model first. Creating a fresh delegate still removes the
                // handler, because delegates compare equal by target and method. DataSource = null
                // also removes the FilterChanged handler.
                if (_ViewerControl != null)
                {
                    _ViewerControl.BeforeSerialization -= new EventHandler(value_BeforeSerialization);
                    _ViewerControl.ObjectChanged -= new IAXObjectChangedHandler(value_PropertyChanged);
                    // Both the detach and the attach path require the model's Form to be non-null.
                    _ViewerControl.Form.OnAfterReload -= new EventHandler(DataSpace_Reloaded);
                    _ViewerControl.DataSourceChanged -= _ViewerControl_DataSourceChanged;
                    _ViewerControl.CategorizedChanged -= _ViewerControl_CategorizedChanged;
                    _ViewerControl.Form.BeforeHiding -= Form_BeforeHiding;
                    DataSource = null;

                }

                _ViewerControl = value;

                if (_ViewerControl != null)
                {
                    _ViewerControl.BeforeSerialization += new EventHandler(value_BeforeSerialization);
                    _ViewerControl.ObjectChanged += new IAXObjectChangedHandler(value_PropertyChanged);
                    _ViewerControl.Form.OnAfterReload += new EventHandler(DataSpace_Reloaded);
                    _ViewerControl.DataSourceChanged += _ViewerControl_DataSourceChanged;
                    _ViewerControl.CategorizedChanged += _ViewerControl_CategorizedChanged;
                    _ViewerControl.Form.BeforeHiding += Form_BeforeHiding;
                    // DataSource must be set before UpdateControl, because UpdateFiltersEx and
                    // NastavTlacitkoFiltr read it.
                    DataSource = _ViewerControl.DataSource;


                    // Builds or reuses the inner view for the model's type, then checks
                    // categorization on the grid if it is visible.
                    UpdateControl();
                    CheckCategorization();
                }
            }
        }

        private void Form_BeforeHiding(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Keeps the local DataSource, and with it the FilterChanged subscription, pointed at the
        /// model's current data source.
        /// </summary>
        void _ViewerControl_DataSourceChanged(object sender, EventArgs e)
        {
            if (ViewerControl != null)
            {
                DataSource = ViewerControl.DataSource;
            }
        }

        void _ViewerControl_CategorizedChanged(object sender, EventArgs e)
        {
            CheckCategorization();
        }

        /// <summary>
        /// Forwarded only when a grid exists and is visible. Hidden grids are not notified.
        /// </summary>
        void CheckCategorization()
        {
            if (Grid != null && Grid.Visible)
            {
                Grid.CategorizedChanged();
            }
        }

        void DataSpace_Reloaded(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// CategorizeView runs only while the model's category panel is enabled.
        /// </summary>
        void value_DataChanged(object sender, EventArgs e)
        {
            if (ViewerControl.CategoryVisible)
            {
                CategorizeView();
            }
        }

        void ReloadCategories()
        {

        }


        AXGridControl _Grid;

        /// <summary>
        /// The setter only stores the reference. UpdateControl is what adds the grid to Controls
        /// and shows it.
        /// </summary>
        public AXGridControl Grid
        {
            get
            {
                return _Grid;
            }
            set
            {
                if (_Grid == value)
                {
                    return;
                }
                _Grid = value;
            }
        }

        /// <summary>
        /// Returns true when there is no grid or when the focused view is not an AXGridView.
        /// Otherwise the answer comes from that view.
        /// </summary>
        internal bool SynchronizeFocusedObjectBeforeAction()
        {
            AXGridView view = Grid?.FocusedView as AXGridView;
            return view == null || view.SynchronizeFocusedObjectBeforeAction();
        }

        AXPivotGrid _Pivot;

        public AXPivotGrid Pivot
        {
            get
            {
                return _Pivot;
            }
            set
            {
                if (_Pivot == value)
                {
                    return;
                }
                _Pivot = value;
            }
        }


        AXSchedulerControl _Calendar;

        public AXSchedulerControl Calendar
        {
            get
            {
                return _Calendar;
            }
            set
            {
                if (_Calendar == value)
                {
                    return;
                }
                _Calendar = value;
            }
        }

        AXTreeList _Tree;

        public AXTreeList Tree
        {
            get
            {
                return _Tree;
            }
            set
            {
                if (_Tree == value)
                {
                    return;
                }
                _Tree = value;

            }
        }

        /// <summary>
        /// Filled by UpdateControl from SupervisorWin.GetCustomGrid for the Custom view type. It
        /// can stay null.
        /// </summary>
        public IAXCustomGrid CustomGrid
        {
            get
            {
                return customGrid;
            }
            set
            {
                customGrid = value;
            }
        }

        IAXCustomGrid customGrid;

        /// <summary>
        /// Shown or hidden by UpdateControl according to CategoryVisible, and disposed in Dispose.
        /// Both places check it for null first.
        /// </summary>
        DevExpress.XtraEditors.PanelControl _CategoryTree;

        public DevExpress.XtraEditors.PanelControl CategoryTree
        {
            get
            {
                return _CategoryTree;
            }
        }
        AXTreeList CategoryTreeList;

        void SetCategoryDataSource()
        {
        }

        void CallBackLoadPersons(ICollection[] result, Exception ex)
        {

        }

        void CategoryTreeList_AfterCollapse(object sender, NodeEventArgs e)
        {
        }

        void CategoryTreeList_AfterExpand(object sender, NodeEventArgs e)
        {
        }

        /// <summary>
        /// Auto width is switched off so each column reports its own width. The widths are summed,
        /// 30 and the horizontal padding are added, and auto width is switched back on. Example:
        /// columns of 120 and 80 with padding 2 and 2 give a panel width of 120 + 80 + 30 + 4 =
        /// 234.
        /// </summary>
        void RecalculateTreeListSize()
        {
            CategoryTreeList.OptionsView.AutoWidth = false;

            int vypocet = 0;
            foreach (TreeListColumn column in CategoryTreeList.Columns)
            {
                vypocet += column.Width;
            }

            CategoryTree.Width = vypocet + 30 + CategoryTreeList.Padding.Left + CategoryTreeList.Padding.Right;


            CategoryTreeList.OptionsView.AutoWidth = true;
        }

        /// <summary>
        /// Grid must already exist, because the grid is refreshed whenever the focused category
        /// changes.
        /// </summary>
        void CategoryTreeList_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            Grid.AXUpdate();
        }

        /// <summary>
        /// The color is read from the current skin on every access, so a skin change takes effect
        /// at once. The value is an "R,G,B" string; for example, Color (51, 102, 204) becomes
        /// "51,102,204".
        /// </summary>
        public static string HtmlHighlightTextColor
        {
            get
            {
                return GetRGBColor(CommonSkins.GetSkin(UserLookAndFeel.Default).Colors.GetColor("HighlightText"));
            }
        }

        public static string HtmlControlTextColor
        {
            get
            {
                return GetRGBColor(CommonSkins.GetSkin(UserLookAndFeel.Default).Colors.GetColor("ControlText"));
            }
        }

        public static string HtmlControlTextColor2
        {
            get
            {
                return GetRGBColor(CommonSkins.GetSkin(UserLookAndFeel.Default).Colors.GetColor("WindowText"));
            }
        }

        /// <summary>
        /// Formats only the red, green and blue channels as comma-separated decimals. The alpha
        /// channel is dropped.
        /// </summary>
        static string GetRGBColor(Color color)
        {
            return string.Format("{0},{1},{2}", color.R, color.G, color.B);
        }

        /// <summary>
        /// A focused, editable control gets the HighlightText color. Otherwise the skin named in
        /// AllowControlTextColor gets WindowText and every other skin gets ControlText. Example:
        /// focused = true with ReadOnly = true falls through to the skin check.
        /// </summary>
        string GetHtmlTextColor(bool focused)
        {
            if (focused && !ReadOnly)
            {
                return HtmlHighlightTextColor;
            }
            if (!AllowControlTextColor)
            {
                return HtmlControlTextColor2;
            }
            return HtmlControlTextColor;
        }

        /// <summary>
        /// False only when the active skin name matches this one exact string.
        /// </summary>
        static bool AllowControlTextColor
        {
            get { return UserLookAndFeel.Default.ActiveSkinName != "Glass Oceans"; }
        }

        void CategoryTreeList_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
        }

        void treelist_AfterCheckNode(object sender, NodeEventArgs e)
        {
            CategorizeView();
        }

        void CategorizeView()
        {
        }

        void UpdateCategoryUnboudColumn()
        {
        }

        void aXGridView_CustomUnboundColumnData(object sender, DevExpress.XtraGrid.Views.Base.CustomColumnDataEventArgs e)
        {
        }

        /// <summary>
        /// Returns a list with zero or one key: the key of the focused category record if it is an
        /// IAXPersistentObject, otherwise an empty list.
        /// </summary>
        IList FocusedCategoryKeys
        {
            get
            {
                ArrayList keys = new ArrayList();
                object element = CategoryTreeList.GetDataRecordByNode(CategoryTreeList.FocusedNode);
                if (element is IAXPersistentObject)
                {
                    keys.Add(((IAXPersistentObject)element).GetKey());
                }
                return keys;
            }
        }

        /// <summary>
        /// BeginInvoke defers the work until the current message has been processed, so the focus
        /// change is not undone by the event that caused it. Focus moves only when the model is
        /// read-only.
        /// </summary>
        void DejFocusNaFulltext()
        {
            BeginInvoke(new System.Windows.Forms.MethodInvoker(() =>
            {
                if (ViewerControl.ReadOnly)
                {
                    // The search item has a link on each toolbar and UpdateToolBar keeps only one
                    // of them visible, so the first visible link is the one to focus.
                    barEditItemFullText.Links.FirstOrDefault(x => x.Visible)?.Focus();

                    // Ustavime kurzor na konec textu
                    if (barManager1.ActiveEditor is SearchControl activeEditor)
                    {
                        activeEditor.SelectionStart = activeEditor.Text.Length;
                    }
                }
            }));
        }

        /// <summary>
        /// On becoming visible, loads the model once if needed, then refreshes the filter buttons.
        /// NastavTlacitkoFiltr does nothing while the control is hidden, so this is the point where
        /// the state catches up.
        /// </summary>
        void AXGridControlAdv_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible)
            {
                if (ViewerControl != null && !ViewerControl.IsLoaded)
                {
                    ViewerControl.LoadIfNeeded();
                }

                NastavTlacitkoFiltr();
            }
        }

        /// <summary>
        /// Builds a bar item from a menu model, recursing into submenus. A clickable AXMenu becomes
        /// a drop-down AXMenuButtonItem whose PopupMenu holds its children. A non-clickable AXMenu
        /// becomes a BarSubItem whose children are built with includeCaption true. A leaf becomes
        /// an AXMenuButtonItem. In every case the initializer sets Caption from GetCaption, which
        /// replaces the caption passed to the constructor.
        /// </summary>
        public DevExpress.XtraBars.BarItem GetMenuItem(Torravio.Framework.Application.AXMenuItem item,
            bool includeCaption = false)
        {
            BarItem foundItem;


            if (item is AXMenu menu)
            {
                if (menu.IsClickable)
                {
                    AXMenuButtonItem barSubItem =
                        new AXMenuButtonItem(barManager1, item.GetCaption())
                        {
                            AXMenuItem = item,
                            Glyph = item.SmallImage,
                            Enabled = item.Enabled,
                            Caption = item.GetCaption(),
                            PaintStyle = BarItemPaintStyle.CaptionGlyph
                        };
                    barSubItem.ButtonStyle = BarButtonStyle.DropDown;
                    barSubItem.Enabled = item.Enabled;
                    // Only the clickable-menu branch maps the model's Visible flag to the item's
                    // visibility. The other branches leave the default.
                    barSubItem.Visibility = item.Visible ? BarItemVisibility.Always : BarItemVisibility.Never;

                    // Each call creates a new PopupMenu, so rebuilding the toolbar creates new
                    // child items as well.
                    var popup = new DevExpress.XtraBars.PopupMenu();
                    barSubItem.DropDownControl = popup;

                    foreach (var childItem in menu.Items)
                    {
                        popup.AddItem(GetMenuItem(childItem));
                    }

                    foundItem = barSubItem;
                }
                else
                {
                    var barSubItem = new BarSubItem(barManager1, includeCaption ? menu.GetCaption() : null)
                    {
                        Glyph = item.SmallImage,
                        PaintStyle = BarItemPaintStyle.CaptionGlyph,
                        Enabled = item.Enabled,
                        Caption = item.GetCaption(),
                        Hint = item.GetHint() ?? string.Empty
                    };
                    foreach (var childItem in menu.Items)
                    {
                        barSubItem.AddItem(GetMenuItem(childItem, true));
                    }

                    foundItem = barSubItem;
                }
            }
            else
            {
                if (includeCaption)
                {
                    foundItem = new AXMenuButtonItem(barManager1, item.Caption)
                    {
                        AXMenuItem = item,
                        Glyph = item.SmallImage,
                        Enabled = item.Enabled,
                        Caption = item.GetCaption(),
                        PaintStyle = BarItemPaintStyle.CaptionGlyph
                    };
                }
                else
                {
                    foundItem = new AXMenuButtonItem(barManager1, null)
                    {
                        AXMenuItem = item,
                        Glyph = item.SmallImage,
                        Enabled = item.Enabled,
                        Caption = item.GetCaption(),
                        PaintStyle = BarItemPaintStyle.CaptionGlyph
                    };
                }
            }

            // When SVG images are enabled, the image URI derived from ImageName is set for every
            // kind of item, on top of the Glyph set above.
            if (SupervisorWin.UseSVGImages)
            {
                foundItem.ImageOptions.ImageUri = new DevExpress.Utils.DxImageUri(item.ImageName?.ToSvgUri());
            }

            return foundItem;
        }


        /// <summary>
        /// Raises FocusedRowChanged with the original sender. Nothing happens when there are no
        /// subscribers.
        /// </summary>
        public virtual void OnFocusedRowChanged(object sender, EventArgs e)
        {
            if (FocusedRowChanged != null)
                FocusedRowChanged(sender, e);
        }

        public event EventHandler FocusedRowChanged;

        public void SetDataSource()
        {
            if (Grid != null)
            {
                Grid.SetDataSource();
            }
        }

        public Control Control
        {
            get
            {
                return this;
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
        }

        /// <summary>
        /// Upper-cases the model caption and appends the focused grid view's row count when there
        /// is one. Example: "Orders" with 42 rows gives "ORDERS (42)". Without a grid the result is
        /// "ORDERS", and if the caption is null as well, string concatenation gives an empty
        /// caption.
        /// </summary>
        void UpdateCaption()
        {
            int? count = Grid?.FocusedView?.DataRowCount;
            barStaticItemNazevTabulky.Caption = ViewerControl?.GetCaption()?.ToUpper() +
                                                (count != null ? string.Format(" ({0})", count) : null);
        }

        /// <summary>
        /// Makes the inner view match ViewerControlType. The first time a type is needed, or when
        /// forceCreateNew is set, its control is created, docked to fill and added to Controls.
        /// That view is bound to the model's matching sub-object and shown, the other views are
        /// hidden, and then the filters and toolbar are rebuilt.
        /// </summary>
        private void UpdateControl(bool forceCreateNew = false)
        {
            if (ViewerControl != null)
            {
                // Enlarges the caption font by 2 points over the bar's default.
                barStaticItemNazevTabulky.ItemAppearance.Normal.FontSizeDelta = 2;

                string caption = ViewerControl?.GetCaption();
                if (caption != null)
                {
                    barStaticItemNazevTabulky.Caption = caption.ToUpper();

                    // An explicit ImageName on the model takes precedence over the image from the
                    // member metadata. The glyph appears only when one of them is set and the
                    // caption is non-null.
                    var imagename = ViewerControl?.ImageName ?? ViewerControl?.MemberMetadata?.GetImageName();
                    if (imagename != null)
                    {
                        barStaticItemNazevTabulky.ImageOptions.ImageUri = imagename.ToSvgUri();
                        barStaticItemNazevTabulky.PaintStyle = BarItemPaintStyle.CaptionGlyph;
                    }
                }

                barStaticItemPopisFiltru.ItemAppearance.Normal.FontSizeDelta = 2;

                if (ViewerControl.ViewerControlType == AXViewerControlType.Grid)
                {
                    if (Grid == null || forceCreateNew)
                    {
                        // LayoutItem must be non-null here. Sharing barManager1 as the MenuManager
                        // keeps the grid's menus in the same manager as the toolbars.
                        Grid = new AXGridControl(ViewerControl.Grid)
                        {
                            AXLayout = LayoutItem.AXLayout,
                            TabStop = false,
                            MenuManager = barManager1,
                            ShowOnlyPredefinedDetails = true,
                            Dock = DockStyle.Fill
                        };
                        // Control returns this, so the grid is added to this control's Controls.
                        Control.Controls.Add(Grid);
                        // A docked control brought to the front is docked last, so the fill view
                        // takes the space left over by the bar dock controls instead of sitting
                        // under them.
                        Grid.BringToFront();
                    }
                    if (Calendar != null) Calendar.Visible = false;
                    if (Tree != null) Tree.Visible = false;
                    if (Pivot != null) Pivot.Visible = false;


                    Grid.Visible = true;
                    // Rebinding on every call means a reused grid picks up a replaced
                    // ViewerControl.Grid model.
                    Grid.DataField = ViewerControl.Grid;
                }

                if (ViewerControl.ViewerControlType == AXViewerControlType.Pivot)
                {
                    if (Pivot == null || forceCreateNew)
                    {
                        Pivot = new AXPivotGrid()
                        {
                            MenuManager = barManager1,
                            Dock = DockStyle.Fill
                        };


                        this.Controls.Add(Pivot);

                        Pivot.BringToFront();
                    }
                    if (Calendar != null) Calendar.Visible = false;
                    if (Tree != null) Tree.Visible = false;

                    if (Grid != null) Grid.Visible = false;

                    Pivot.Visible = true;

                    Pivot.PivotControl = ViewerControl.Pivot;
                }

                if (ViewerControl.ViewerControlType == AXViewerControlType.Calendar)
                {
                    if (Calendar == null || forceCreateNew)
                    {
                        Calendar = new AXSchedulerControl();
                        Calendar.Scheduler.MenuManager = barManager1;
                        Calendar.Name = "schedulerControl1";
                        Calendar.Dock = DockStyle.Fill;
                        Control.Controls.Add(Calendar);
                        // The calendar's own bar manager shares this control's controller, so its
                        // bars get the same appearance settings.
                        Calendar.barManager1.Controller = barAndDockingController1;

                        Calendar.BringToFront();
                    }
                    Calendar.CalendarControl = ViewerControl.Calendar;
                    if (Grid != null) Grid.Visible = false;
                    if (Tree != null) Tree.Visible = false;
                    if (Pivot != null) Pivot.Visible = false;

                    Calendar.Visible = true;
                }

                if (ViewerControl.ViewerControlType == AXViewerControlType.Tree)
                {
                    if (Tree == null || forceCreateNew)
                    {
                        Tree = new AXTreeList();
                        Tree.MenuManager = barManager1;
                        Tree.Dock = DockStyle.Fill;
                        Tree.SendToBack();
                        Control.Controls.Add(Tree);
                        Tree.BringToFront();
                    }
                    // The tree is rebound to the model's Tree on every call, whether it was just
                    // created or reused.
                    Tree.AXView = ViewerControl.Tree;
                    if (Calendar != null) Calendar.Visible = false;
                    if (Grid != null) Grid.Visible = false;
                    if (Pivot != null) Pivot.Visible = false;


                    Tree.Visible = true;
                }

                if (ViewerControl.ViewerControlType == AXViewerControlType.Custom)
                {
                    if (CustomGrid == null || forceCreateNew)
                    {
                        CustomGrid = SupervisorWin.GetCustomGrid(ViewerControl.CustomGridTypeName);
                        if (CustomGrid != null)
                        {
                            CustomGrid.MenuManager = barManager1;
                            CustomGrid.Control.Dock = DockStyle.Fill;
                            CustomGrid.Control.SendToBack();
                            Control.Controls.Add(CustomGrid.Control);
                            CustomGrid.Control.BringToFront();
                        }
                    }
                    // If GetCustomGrid returns null, CustomGrid stays null and no custom view is shown.
                    if (CustomGrid != null) CustomGrid.View = ViewerControl.FocusedView;
                    if (Calendar != null) Calendar.Visible = false;
                    if (Grid != null) Grid.Visible = false;
                    if (Pivot != null) Pivot.Visible = false;


                    if (Grid != null) Grid.Visible = false;

                    if (CustomGrid != null) CustomGrid.Control.Visible = true;
                }

                // Applies the model's category setting to the category panel, if one exists.
                if (ViewerControl.CategoryVisible)
                {
                    if (_CategoryTree != null) CategoryTree.Visible = true;
                }
                else
                {
                    if (_CategoryTree != null) CategoryTree.Visible = false;
                }

                // Runs after the view is chosen, because UpdateToolBar connects the search box to
                // whichever view matches the type.
                UpdateFiltersEx();
            }
        }

        /// <summary>
        /// Rebuilds the filter items and toolbars, then rebinds the filter tree. The filter button
        /// is a drop-down only when there are at least two user filters. A null anywhere in the
        /// chain makes the comparison false, which gives Default. Example: with one user filter the
        /// style is Default, and clicking the button opens the filter form through
        /// barButtonItemFilter_ItemClick.
        /// </summary>
        public void UpdateFiltersEx()
        {
            barButtonItemFilter.ButtonStyle = ViewerControl?.DataSource?.Filters?.UserFilters?.Count() >= 2
                ? BarButtonStyle.DropDown
                : BarButtonStyle.Default;

            SuspendLayout();

            // UpdateFilters must run before UpdateToolBar, because UpdateToolBar inserts the items
            // in Filtry into barAkci. The Begin/End pair redraws both bars once.
            BeginToolbarUpdate();
            UpdateFilters();
            UpdateToolBar();
            EndToolbarUpdate();

            // Setting the data source to null first makes the tree rebuild its nodes even when the
            // filter object is unchanged.
            filerTreeList.DataSource = null;
            filerTreeList.DataSource = filerTreeList.Filter;

            ResumeLayout();

        }
        /// <summary>
        /// Calls the action on each item in Filtry in list order. An empty list does nothing.
        /// </summary>
        public void UdelejNecoSFiltry(Action<BarItem> neco)
        {
            foreach (var filtry in Filtry)
            {
                neco.Invoke(filtry);
            }
        }

        /// <summary>
        /// Must be followed by EndToolbarUpdate, which ends the update on both bars in the same
        /// order.
        /// </summary>
        void BeginToolbarUpdate()
        {
            barAkci.BeginUpdate();
            barBezAkci.BeginUpdate();
        }

        void EndToolbarUpdate()
        {
            barAkci.EndUpdate();
            barBezAkci.EndUpdate();
        }

        /// <summary>
        /// Rebuilds barAkci and applies the visibility flags. With onlyreadonly set, only the
        /// caption and the action links are refreshed, and the search client, link visibility and
        /// filter state are left as they are. Without it, ViewerControl must be non-null, because
        /// it is dereferenced right away.
        /// </summary>
        public void UpdateToolBar(bool onlyreadonly = false)
        {
            barManager1.ForceLinkCreate();

            UpdateCaption();


            if (!onlyreadonly)
            {
                // When both the caption and the action bar are hidden, the filter button aligns
                // left and becomes the leading item on barBezAkci.
                barButtonItemFilter.Alignment = (!ViewerControl.ShowCaption && !ViewerControl.ShowToolBar) ? BarItemLinkAlignment.Left : BarItemLinkAlignment.Right;
                if (!ViewerControl.ShowFullText)
                {
                    // Clearing the client disconnects the search box. Otherwise the client is the
                    // view matching the type, provided it exists. Pivot has no branch, so the
                    // Client is left as it was.
                    repositoryItemSearchControl1.Client = null;
                }
                else
                {
                    if (ViewerControl.ViewerControlType == AXViewerControlType.Tree && Tree != null)
                        repositoryItemSearchControl1.Client = Tree;
                    if (ViewerControl.ViewerControlType == AXViewerControlType.Grid && Grid != null)
                        repositoryItemSearchControl1.Client = Grid;
                    if (ViewerControl.ViewerControlType == AXViewerControlType.Calendar && Calendar != null)
                        repositoryItemSearchControl1.Client = Calendar;

                    // A custom grid is connected only when it implements ISearchControlClient.
                    if (ViewerControl.ViewerControlType == AXViewerControlType.Custom && CustomGrid is ISearchControlClient)
                        repositoryItemSearchControl1.Client = (ISearchControlClient)CustomGrid;
                }


            }

            if (ViewerControl != null && ViewerControl.FocusedView != null)
            {
                List<BarItemLink> links = new List<BarItemLink>();

                // ClearLinks also removes the links of the search item and the filter items. They
                // are added again below.
                barAkci.ClearLinks();
                if (ViewerControl.ShowToolBar)
                {
                    foreach (var item in ViewerControl.GetContextMenu().Items)
                    {
                        // Bit test on the flags: the item is placed on the bar when the Bar flag
                        // is set, whatever other show-mode flags it has.
                        if ((item.ShowMode & AXMenuItem.MenuShowModeEnum.Bar) == AXMenuItem.MenuShowModeEnum.Bar)
                        {
                            var newitem = GetMenuItem(item);
                            if (SupervisorWin.UseSVGImages)
                            {
                                newitem.ImageOptions.ImageUri = new DevExpress.Utils.DxImageUri(item.ImageName?.ToSvgUri());
                            }
                            else
                            {
                                newitem.Glyph = item.SmallImage;
                            }
                            // Each action link starts a new group, so a separator is drawn before
                            // it.
                            barAkci.AddItem(newitem).BeginGroup = true;
                        }
                    }
                }

                if (!onlyreadonly)
                {
                    // The search item is added after the actions, and the filter items are then
                    // inserted in front of it, so it ends up last.
                    barAkci.AddItem(barEditItemFullText);

                    barEditItemFullText.Visibility =
                        ViewerControl.ShowFullText ? BarItemVisibility.Always : BarItemVisibility.OnlyInCustomizing;
                    barAkci.Visible = ViewerControl.ShowToolBar;
                    // The caption bar is shown when the caption is on, or when there is no action
                    // bar and the filter or search still needs a bar. Example: ShowCaption false,
                    // ShowToolBar false and ShowFilter true leave barBezAkci visible.
                    barBezAkci.Visible = ViewerControl.ShowCaption || ((!ViewerControl.ShowToolBar) && (ViewerControl.ShowFilter || ViewerControl.ShowFullText));

                    BarItemLink filterLink = null;

                    // Finds the search link so the filter items can be inserted in front of it. If
                    // there is none they are appended.
                    foreach (BarItemLink link in barAkci.ItemLinks)
                    {
                        if (link.Item == barEditItemFullText)
                        {
                            filterLink = link;
                            break;
                        }
                    }

                    // Each insert goes just in front of the search link, so the list order is
                    // kept. Example: F1, F2 and the filter button give F1 F2 Filter Search. These
                    // items also have links on barBezAkci, because one BarItem can be linked on
                    // several bars.
                    UdelejNecoSFiltry(x =>
                    {
                        var linku = filterLink == null ? barAkci.AddItem(x) : barAkci.InsertItem(filterLink, x);
                        linku.Visible = true;
                        linku.BeginGroup = true;
                    });

                    UdelejNecoSFiltry(x =>
                    {
                        x.Visibility = ViewerControl.ShowFilter
                            ? BarItemVisibility.Always
                            : BarItemVisibility.OnlyInCustomizing;
                    });

                    barStaticItemPopisFiltru.Visibility =
                        ViewerControl.ShowFilter ? BarItemVisibility.Always : BarItemVisibility.OnlyInCustomizing;

                    barStaticItemNazevTabulky.Visibility =
                        ViewerControl.ShowCaption ? BarItemVisibility.Always : BarItemVisibility.OnlyInCustomizing;

                    // The filter items are enabled only while the model's form is read-only.
                    if (ViewerControl.ShowFilter)
                    {
                        NastavTlacitkoFiltr();
                        UdelejNecoSFiltry(x =>
                        {
                            x.Enabled = ViewerControl.Form.ReadOnly;
                        });
                    }

                    // The search box is shown on exactly one bar, the action bar when it is
                    // visible and the caption bar otherwise. It is shown on neither when full text
                    // is off.
                    foreach (BarItemLink link in barEditItemFullText.Links)
                    {
                        if (ViewerControl.ShowFullText)
                        {
                            if (link.Bar == barBezAkci)
                            {
                                link.Visible = !barAkci.Visible;
                            }

                            if (link.Bar == barAkci)
                            {
                                link.Visible = barAkci.Visible;
                            }
                        }
                        else
                        {
                            link.Visible = false;
                        }
                    }

                    // Uses the same one-bar rule as the search box, but does not depend on
                    // ShowFilter.
                    foreach (BarItemLink link in barButtonItemFilter.Links)
                    {
                        if (link.Bar == barBezAkci)
                        {
                            link.Visible = !barAkci.Visible;
                        }

                        if (link.Bar == barAkci)
                        {
                            link.Visible = barAkci.Visible;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the FilterChanged handler from the old source before replacing it. There is no
        /// equality check, so assigning the same instance unsubscribes and subscribes again and
        /// still ends with one handler. A non-null source must have non-null Filters.
        /// </summary>
        public IAXDataSource DataSource
        {
            get
            {
                return _DataSource;
            }
            set
            {
                if (_DataSource != null)
                {
                    _DataSource.Filters.FilterChanged -= Filters_FilterChanged;
                }
                _DataSource = value;
                if (_DataSource != null)
                {
                    _DataSource.Filters.FilterChanged += Filters_FilterChanged;
                    NastavTlacitkoFiltr();
                }
            }
        }

        /// <summary>
        /// Any filter change triggers a full toolbar rebuild, which also refreshes the filter
        /// button state when ShowFilter is on.
        /// </summary>
        void Filters_FilterChanged(object sender, EventArgs e)
        {
            UpdateToolBar();
        }

        IAXDataSource _DataSource;

        /// <summary>
        /// Rebuilds Filtry and the named-filter links on barBezAkci. Old links are found through
        /// the AXNamedFilter in their item's Tag and removed. For each quick-access user filter, in
        /// ascending Order, a button is created and inserted in front of the main filter button.
        /// Their links on barAkci are cleared by UpdateToolBar instead. With no DataSource, Filtry
        /// stays empty.
        /// </summary>
        public void UpdateFilters()
        {
            barManager1.ForceLinkCreate();

            Filtry.Clear();
            // Iterates over a copy, because removing links from the live collection while
            // enumerating it would break the enumeration.
            var ii = barBezAkci.ItemLinks.ToList();
            foreach (var filter in ii)
            {
                if (filter.Item.Tag is AXNamedFilter)
                {
                    barBezAkci.ItemLinks.Remove(filter);
                }
            }




            if (DataSource != null)
            {
                // Only the first inserted filter has no group separator. Every later one starts a
                // group.
                bool first = true;
                BarItemLink filterLink = null;

                foreach (BarItemLink link in barBezAkci.ItemLinks)
                {
                    if (link.Item == barButtonItemFilter)
                    {
                        filterLink = link;
                        break;
                    }
                }


                foreach (var filter in DataSource.Filters.UserFilters.Filters.OrderBy(x => x.Order))
                {
                    if (filter.IsQuickAccess)
                    {
                        BarItem item;
                        // A filter without sub-filters becomes a simple check toggle. A filter
                        // with sub-filters becomes a check drop-down that opens the same popup,
                        // where UpdatePopup narrows the tree to that filter through the item's
                        // Tag.
                        if (filter.Filters.Count == 0)
                        {
                            item = new BarCheckItem()
                            {
                                PaintStyle = BarItemPaintStyle.CaptionGlyph,
                                Caption = filter.GetCaption()?.ToUpper(),
                                Tag = filter,
                                Alignment = BarItemLinkAlignment.Right,
                                Checked = filter.Active
                            };
                            item.ItemClick += item_ItemClick;
                        }
                        else
                        {
                            item = new BarButtonItem()
                            {
                                PaintStyle = BarItemPaintStyle.CaptionGlyph,
                                ButtonStyle = BarButtonStyle.CheckDropDown,
                                ActAsDropDown = true,
                                AllowDrawArrow = true,
                                Caption = filter.GetCaption()?.ToUpper(),
                                Tag = filter,
                                Alignment = BarItemLinkAlignment.Right,
                                DropDownControl = popupControlContainer1
                            };
                        }

                        if (SupervisorWin.UseSVGImages)
                        {
                            item.ImageOptions.ImageUri = new DevExpress.Utils.DxImageUri(filter.ImageName?.ToSvgUri());
                        }
                        else
                        {
                            item.Glyph = filter.SmallImage;
                        }

                        Filtry.Add(item);
                        var filterlinku = filterLink == null ? barBezAkci.AddItem(item) : barBezAkci.InsertItem(filterLink, item);
                        filterlinku.BeginGroup = !first;
                        first = false;
                    }
                }
                // The main filter button is added last, so NastavTlacitkoFiltr updates its pressed
                // state along with the named filters.
                Filtry.Add(barButtonItemFilter);
            }
        }

        /// <summary>
        /// The click has already toggled Checked, and that value is copied into filter.Active
        /// inside the parent's BeginUpdate/EndUpdate. A filter without a Parent is not changed, so
        /// only the button's check state flips.
        /// </summary>
        void item_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (e.Item is BarCheckItem && e.Item.Tag is AXNamedFilter filter)
            {
                if (filter.Parent != null)
                {
                    filter.Parent.BeginUpdate();

                    var sss = ((BarCheckItem)e.Item).Checked;
                    filter.Active = sss;

                    filter.Parent.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Refreshes the filter buttons and the filter label. It does nothing without a DataSource
        /// or while the control is hidden. Captions of filtered columns are joined with commas; for
        /// example, filters on Name and City give "Name, City". Named-filter buttons are pressed
        /// when their filter IsActiveAndNotNull. The main button is pressed when any serializable
        /// user filter is active.
        /// </summary>
        internal void NastavTlacitkoFiltr()
        {
            if (DataSource != null && Visible)
            {
                string filtrovanysloupec = null;
                // Columns are read only when the main view is an AXGridView and the grid is
                // visible.
                if ((Grid != null) && Grid.Visible && (Grid.MainView is AXGridView))
                {
                    foreach (DevExpress.XtraGrid.Columns.GridColumn sloupec in ((DevExpress.XtraGrid.Views.Grid.GridView)Grid.MainView).Columns)
                    {
                        if (!String.IsNullOrWhiteSpace(sloupec.FilterInfo.FilterString))
                            filtrovanysloupec += (filtrovanysloupec == null ? "" : ", ") + sloupec.Caption;
                    }
                }
                if ((Pivot != null) && Pivot.Visible)
                {
                    // The list is restarted, so when a visible pivot exists its fields replace the
                    // grid's column list.
                    filtrovanysloupec = null;
                    AXPivotGrid pivotgrid = (AXPivotGrid)Pivot;
                    foreach (PivotGridField loopVar in pivotgrid.Fields)
                    {
                        PivotGridField sloupec = loopVar;
                        if (sloupec.FilterValues.HasFilter && !sloupec.FilterValues.IsEmpty)
                        {
                            filtrovanysloupec += (filtrovanysloupec == null ? "" : ", ") + sloupec.Caption;
                        }
                    }
                }
                // The whole joined list is translated as one string. It can still be null when no
                // column is filtered.
                filtrovanysloupec = Torravio.Framework.SupervisorCore.Translate(filtrovanysloupec);
                foreach (var filter in Filtry)
                {
                    var down = filter.Tag is AXNamedFilter
                        ? ((AXNamedFilter)filter.Tag).IsActiveAndNotNull
                        : DataSource.Filters.UserFilters.Filters.Any(x => x.CanBeSerialized && x.IsActiveAndNotNull);

                    if (filter is BarButtonItem)
                    {
                        ((BarButtonItem)filter).Down = down;
                    }

                    if (filter is BarCheckItem)
                    {
                        ((BarCheckItem)filter).Checked = down;
                    }
                }


                // With no combined user filter and no column filter, the plain icon is shown and
                // the label is hidden. Otherwise the label is shown in the Critical color and
                // bold, with a tooltip.
                if ((DataSource.Filters.UserFilters.Filter == null) & (filtrovanysloupec == null))
                {
                    barButtonItemFilter.ImageOptions.ImageUri = new DevExpress.Utils.DxImageUri("dashboards/ignoremasterfilters");
                    barStaticItemPopisFiltru.Visibility = DevExpress.XtraBars.BarItemVisibility.OnlyInCustomizing;
                }
                else
                {
                    barStaticItemPopisFiltru.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                    barButtonItemFilter.ImageOptions.ImageUri = new DevExpress.Utils.DxImageUri("dashboards/singlemasterfilter");

                    string slouceneFiltry = DataSource.Filters.UserFilters.ToString();
                    barStaticItemPopisFiltru.Caption = Torravio.Framework.SupervisorCore.Translate("DATA JSOU FILTROVÁNA!");
                    barStaticItemPopisFiltru.ItemAppearance.Normal.ForeColor = Torravio.Framework.Supervisor.GetColorByName("Critical");
                    barStaticItemPopisFiltru.ItemAppearance.Normal.FontStyleDelta = FontStyle.Bold;

                    // The tooltip gets a named-filter section only when the user filters have
                    // non-blank text, and a column section only when a column list exists. Both
                    // can be missing, which leaves the tooltip empty.
                    DevExpress.Utils.SuperToolTip st = new DevExpress.Utils.SuperToolTip();
                    var filtrystring = DataSource.Filters.UserFilters.ToString();
                    if (!string.IsNullOrWhiteSpace(filtrystring))
                    {
                        var stt1 = new DevExpress.Utils.ToolTipTitleItem();
                        stt1.Text = Torravio.Framework.SupervisorCore.Translate("Pojmenované filtry");
                        st.Items.Add(stt1);

                        var stt2 = new DevExpress.Utils.ToolTipItem();
                        stt2.Text = filtrystring;
                        stt2.ImageOptions.ImageUri = new DevExpress.Utils.DxImageUri("spreadsheet/sort&filter");
                        st.Items.Add(stt2);
                    }
                    if (!string.IsNullOrWhiteSpace(filtrovanysloupec))
                    {
                        DevExpress.Utils.ToolTipTitleItem title = new DevExpress.Utils.ToolTipTitleItem();
                        title.Text = Torravio.Framework.SupervisorCore.Translate("Filtrované sloupce tabulky");
                        st.Items.Add(title);

                        var stt2 = new DevExpress.Utils.ToolTipItem();
                        stt2.Text = filtrovanysloupec;
                        stt2.ImageOptions.ImageUri = new DevExpress.Utils.DxImageUri("dashboards/filterquery");
                        st.Items.Add(stt2);
                    }
                    barStaticItemPopisFiltru.SuperTip = st;

                }
            }
        }

        /// <summary>
        /// Binds the filter tree to the button that opened the popup. A named-filter button shows
        /// that filter, with state images hidden. Any other button shows all user filters, with
        /// state images that toggle quick access in filerTreeList_MouseDown. Check marks and size
        /// are updated only once the popup form exists.
        /// </summary>
        void UpdatePopup()
        {
            // State images are visible by default and hidden again below for a named-filter
            // button.
            filerTreeList.AreStatesVisible = true;
            if (popupControlContainer1.Activator is BarButtonItemLink)
            {
                BarButtonItem item = ((BarButtonItemLink)popupControlContainer1.Activator).Item;
                if (item != null)
                {
                    if (item.Tag is AXNamedFilter)
                    {
                        filerTreeList.Filter = (AXNamedFilter)item.Tag;
                        filerTreeList.AreStatesVisible = false;
                    }
                    else
                    {
                        filerTreeList.Filter = ViewerControl?.DataSource?.Filters?.UserFilters;
                    }
                }
            }

            if (popupControlContainer1.IPopup?.PopupForm != null)
            {
                filerTreeList.ForceInitialize();
                UpdateCheckeListBox();
                SetPopupSize();
            }
        }

        void popupControlContainer1_Popup(object sender, EventArgs e)
        {
            UpdatePopup();
        }

        void dropDownButton1_Click(object sender, EventArgs e)
        {

        }

        void barButtonItem1_ItemClick_3(object sender, ItemClickEventArgs e)
        {

        }

        /// <summary>
        /// DataSource must be non-null, because it is dereferenced without a check.
        /// </summary>
        protected AXNamedFilter Filter
        {
            get
            {
                return DataSource.Filters.UserFilters;
            }
        }

        /// <summary>
        /// Runs TreeListUpdateteTreelistCheckedOperation over all filter tree nodes.
        /// </summary>
        void UpdateCheckeListBox()
        {
            filerTreeList.NodesIterator.DoOperation(new TreeListUpdateteTreelistCheckedOperation());
        }


        /// <summary>
        /// Writes the tree state into the filters by running TreeListUpdateteFiltersOperation over
        /// all nodes, inside one BeginUpdate/EndUpdate on the user filters. It does nothing when
        /// there are no user filters.
        /// </summary>
        public void ApplyFilter()
        {
            if (Filter != null)
            {
                Filter.BeginUpdate();
                filerTreeList.NodesIterator.DoOperation(new TreeListUpdateteFiltersOperation());
                Filter.EndUpdate();
            }
        }

        void simpleButton1_Click(object sender, EventArgs e)
        {
            ApplyFilter();
            popupControlContainer1.HidePopup();
        }
        /// <summary>
        /// A ReadOnly change falls through to the later checks. CategoryVisible or
        /// ViewerControlType causes a full UpdateControl, which rebuilds the toolbar too, and then
        /// returns. The toolbar flags and the caption cause only UpdateToolBar. A reset matches
        /// every name, so it updates ReadOnly and then runs UpdateControl.
        /// </summary>
        void value_PropertyChanged(object sender, IAXObjectChangedEventArgs e)
        {

            if (e.IsResetOrPropertyName("ReadOnly"))
            {
                ReadOnly = ViewerControl.ReadOnly;
            }
            if (e.IsResetOrPropertyName("CategoryVisible", "ViewerControlType"))
            {
                UpdateControl();
                return;
            }
            if (e.IsResetOrPropertyName("ShowToolBar", "ShowFilter", "ShowFullText", "ShowCaption", "Caption"))
            {
                UpdateToolBar();
                return;
            }

        }

        /// <summary>
        /// In a read-only model with a search link, focus goes to the first search link. Otherwise
        /// the jump is forwarded to the grid and the tree, for whichever exist.
        /// </summary>
        public void OnJumpedAtMe()
        {
            if (ViewerControl.ReadOnly && barEditItemFullText.Links.Count > 0)
            {
                barEditItemFullText.Links[0].Focus();
                return;
            }

            if (Grid != null)
            {
                Grid.OnJumpedAtMe();
            }
            if (Tree != null)
            {
                Tree.OnJumpedAtMe();
            }
        }

        /// <summary>
        /// Nullable backing field. ReadOnly reads false until a value has been assigned.
        /// </summary>
        bool? _ReadOnly;

        /// <summary>
        /// The value is pushed to the inner views that exist at the moment of the set. For the
        /// category tree, read-only mode uses the Control color for the unfocused selection and
        /// turns off the focused cell and row highlight.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return _ReadOnly.GetValueOrDefault();
            }
            set
            {
                if (Grid != null)
                {
                    Grid.ReadOnly = value;
                }
                if (Calendar != null)
                {
                    Calendar.ReadOnly = value;
                }
                if (Tree != null)
                {
                    Tree.ReadOnly = value;
                }
                _ReadOnly = value;
                if (CategoryTreeList != null)
                {
                    System.Drawing.Color highlightcolor = DevExpress.Skins.CommonSkins
                        .GetSkin(UserLookAndFeel.Default).Colors.GetColor("Highlight");
                    System.Drawing.Color controlcolor = DevExpress.Skins.CommonSkins
                        .GetSkin(UserLookAndFeel.Default).Colors.GetColor("Control");
                    if (ReadOnly)
                    {
                        CategoryTreeList.Appearance.HideSelectionRow.BackColor = controlcolor;
                    }
                    else
                    {
                        CategoryTreeList.Appearance.HideSelectionRow.BackColor = highlightcolor;
                    }
                    CategoryTreeList.OptionsSelection.EnableAppearanceFocusedCell = !ReadOnly;
                    CategoryTreeList.OptionsSelection.EnableAppearanceFocusedRow = !ReadOnly;
                }
                UpdateCategoryUnboudColumn();
            }
        }

        void value_BeforeSerialization(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Each of these toolbar handlers acts only when the focused grid view is an AXGridView.
        /// Otherwise it does nothing.
        /// </summary>
        void barButtonItem1_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (Grid != null && Grid.FocusedView is AXGridView)
            {
                ((AXGridView)Grid.FocusedView).AddNewRow();
            }
        }

        void barButtonItem2_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (Grid != null && Grid.FocusedView is AXGridView)
            {
                ((AXGridView)Grid.FocusedView).DeleteSelectedRows();
            }
        }

        void barButtonItem3_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (Grid != null && Grid.FocusedView is AXGridView)
            {
                ((AXGridView)Grid.FocusedView).MoveFirst();
            }
        }

        void barButtonItem4_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (Grid != null && Grid.FocusedView is AXGridView)
            {
                ((AXGridView)Grid.FocusedView).MovePrev();
            }
        }

        void barButtonItem5_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (Grid != null && Grid.FocusedView is AXGridView)
            {
                ((AXGridView)Grid.FocusedView).MoveNext();
            }
        }

        void barButtonItem6_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (Grid != null && Grid.FocusedView is AXGridView)
            {
                ((AXGridView)Grid.FocusedView).MoveLast();
            }
        }

        void AXGridControlAdv_Load(object sender, EventArgs e)
        {
        }

        void barButtonItem1_ItemClick_1(object sender, ItemClickEventArgs e)
        {

        }

        void barButtonItem2_ItemClick_1(object sender, ItemClickEventArgs e)
        {
        }

        /// <summary>
        /// Toggles the find panel on the model's focused view. ViewerControl must be non-null.
        /// </summary>
        void barButtonItemFind_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (ViewerControl.FocusedView != null)
            {
                ViewerControl.FocusedView.ShowFindPanel = !ViewerControl.FocusedView.ShowFindPanel;
            }
        }

        /// <summary>
        /// Toggles the sort direction of the focused column. A column that is not ascending,
        /// whether unsorted or descending, becomes ascending, and an ascending column becomes
        /// descending. Example: unsorted, then ascending, then descending, then ascending.
        /// </summary>
        void barButtonItemSort_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (Grid != null && Grid.FocusedView is AXGridView)
            {
                DevExpress.XtraGrid.Columns.GridColumn col = ((AXGridView)Grid.FocusedView).FocusedColumn;
                if (col != null)
                {
                    if (col.SortOrder != ColumnSortOrder.Ascending)
                    {
                        col.SortOrder = ColumnSortOrder.Ascending;
                    }
                    else
                    {
                        col.SortOrder = ColumnSortOrder.Descending;
                    }
                }
            }
        }

        void barButtonItemAutofit_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (Grid != null && Grid.FocusedView is AXGridView)
            {
                ((AXGridView)Grid.FocusedView).ShowCustomization();
            }
        }


        void barButtonItemPrint_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (Grid != null && Grid.FocusedView is AXGridView)
            {
                ((AXGridView)Grid.FocusedView).ShowRibbonPrintPreview();
            }
        }

        void barEditItem1_ItemClick(object sender, ItemClickEventArgs e)
        {

        }

        /// <summary>
        /// Applies findtext to the grid's main view or to the tree, depending on the model type.
        /// </summary>
        private void buttonEdit1_Properties_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            if (ViewerControl.ViewerControlType == AXViewerControlType.Grid)
            {

                if (Grid != null && Grid.MainView is AXGridView)
                {
                    ((AXGridView)Grid.MainView).ApplyFindFilter(findtext);
                }
            }
            if (ViewerControl.ViewerControlType == AXViewerControlType.Tree)
            {
                if (Tree != null)
                {
                    Tree.ApplyFindFilter(findtext);
                }
            }
        }

        /// <summary>
        /// These handlers call the model's focused view directly, so ViewerControl and its
        /// FocusedView must be non-null.
        /// </summary>
        void barButtonItem2_ItemClick_2(object sender, ItemClickEventArgs e)
        {
            ViewerControl.FocusedView.InsertRow();
        }

        void barButtonItem1_ItemClick_2(object sender, ItemClickEventArgs e)
        {
            ViewerControl.FocusedView.DeleteRow();
        }

        void barButtonItem6_ItemClick_1(object sender, ItemClickEventArgs e)
        {
            ViewerControl.FocusedView.ShowFindPanel = true;
        }

        void barButtonItem4_ItemClick_1(object sender, ItemClickEventArgs e)
        {
            ViewerControl.FocusedView.ShowGroupPanel = true;
        }

        void barButtonItem5_ItemClick_1(object sender, ItemClickEventArgs e)
        {
            if (Grid != null && Grid.FocusedView is GridView)
            {
                ((GridView)Grid.FocusedView).ShowCustomization();
            }
        }

        /// <summary>
        /// Acts only for the Grid type with an AXGridView main view. Passing null clears the find
        /// filter.
        /// </summary>
        public void ClearSearch()
        {
            if (ViewerControl.ViewerControlType == AXViewerControlType.Grid)
            {

                if (Grid != null && Grid.MainView is AXGridView)
                {
                    ((AXGridView)Grid.MainView).ApplyFindFilter(null);
                }
            }
        }

        /// <summary>
        /// Grid type only. For the other view types the text is ignored.
        /// </summary>
        public void Search(string text)
        {
            if (ViewerControl.ViewerControlType == AXViewerControlType.Grid)
            {

                if (Grid != null && Grid.MainView is AXGridView)
                {
                    ((AXGridView)Grid.MainView).ApplyFindFilter(text);
                }
            }
        }

        /// <summary>
        /// Forces link creation so the toolbar links exist before any code enumerates them.
        /// </summary>
        void AXViewerControlWin_Load(object sender, EventArgs e)
        {
            barManager1.ForceLinkCreate();
        }

        void dropDownButton1_Click_1(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Closes the popup, then opens the filter form for the current data source, passing this
        /// control.
        /// </summary>
        void simpleButton2_Click(object sender, EventArgs e)
        {
            popupControlContainer1.HidePopup();
            SupervisorWin.RunFilterForm(DataSource, this);
        }

        void barEditItem2_ItemPress(object sender, ItemClickEventArgs e)
        {

        }

        void repositoryItemSearchControl1_KeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// base.OnVisibleChanged raises VisibleChanged first, so AXGridControlAdv_VisibleChanged
        /// has already run when the look-up focus is set here.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible)
            {
                if (ViewerControl?.ActAsLookUp ?? false) { DejFocusNaFulltext(); }

            }
        }

        /// <summary>
        /// Moves focus from the search box into the view. The active search editor is validated
        /// first, so its pending text is committed before focus leaves it. The grid branch needs a
        /// visible grid with at least one row. For look-up models with focusfirst false, focus goes
        /// back to the search box instead.
        /// </summary>
        internal void ActivateGrid(bool focusfirst = true)
        {
            if (barManager1.ActiveEditor is SearchControl)
            {
                ((SearchControl)barManager1.ActiveEditor).DoValidate();
            }
            // Grid.FocusedView must be non-null when the grid is visible.
            if (Grid != null && Grid.Visible && Grid.FocusedView.DataRowCount > 0)
            {
                if (!focusfirst)
                {
                    if (ViewerControl?.ActAsLookUp ?? false)
                    {
                        DejFocusNaFulltext();
                        return;
                    }

                }

                ((BarSelectionInfo)typeof(BarManager).GetProperty("SelectionInfo", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(barManager1, null))
                    .Clear();

                // Selects row 0 only when nothing is selected, so an existing selection is kept.
                if (focusfirst && Grid.FocusedView is AXGridView && ((AXGridView)Grid.FocusedView).SelectedRowsCount == 0)
                {
                    ((AXGridView)Grid.FocusedView).SelectRow(0);
                }
                Grid.Focus();
                return;
            }
            // When there is no grid to focus, the tree and the calendar are each focused if they
            // are visible.
            if (Tree != null && Tree.Visible)
            {
                Tree.Focus();
            }
            if (Calendar != null && Calendar.Visible)
            {
                Calendar.Focus();
            }
        }

        /// <summary>
        /// Down in the search editor, with its popup closed, moves into the view and is marked
        /// handled. Escape is passed to the form by name and not handled, so the editor still
        /// receives it.
        /// </summary>
        void barManager1_EditorKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Down)
            {
                if (barManager1.ActiveEditor is SearchControl && !((SearchControl)barManager1.ActiveEditor).IsPopupOpen)
                {
                    ActivateGrid();
                    e.Handled = true;
                }
            }
            if (e.KeyCode == Keys.Escape)
            {
                ViewerControl.Form.KeyPressed("Escape");
            }
        }

        /// <summary>
        /// Handler wired to the Apply button. The filter is applied before the popup is hidden, so
        /// an exception from HidePopup is only logged, and the filter change stays.
        /// </summary>
        void simpleButton1_Click_1(object sender, EventArgs e)
        {
            ApplyFilter();
            try
            {
                popupControlContainer1.HidePopup();
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex);
            }
        }

        /// <summary>
        /// After a node expands, the checked-state operation runs again and the popup is resized to
        /// fit the larger tree.
        /// </summary>
        void axCategoryTreeList1_AfterExpand(object sender, NodeEventArgs e)
        {
            filerTreeList.NodesIterator.DoOperation(new TreeListUpdateteTreelistCheckedOperation());
            SetPopupSize();

        }

        /// <summary>
        /// Sizes the popup to the tree's content. The tree size comes from
        /// TreeListCalculateSizeOperation, plus the button row and the header label. The height is
        /// capped at the space between the popup's top and the bottom of the working area. The
        /// width is at least the layout's minimum. Example: tree 300×250, buttons 32, label 17
        /// gives 299 + 10 = 309. With the top at y = 600 and the working area ending at 1040, the
        /// height is min(440, 309) = 309.
        /// </summary>
        void SetPopupSize()
        {
            var popup = popupControlContainer1.IPopup?.PopupForm;
            if (popup != null)
            {
                var calculateOperation = new TreeListCalculateSizeOperation();
                filerTreeList.NodesIterator.DoOperation(calculateOperation);
                var size = calculateOperation.Size;
                size.Height += layoutControlGroup1.MinSize.Height + simpleLabelItem1.Height;
                Point points = popupControlContainer1.PointToScreen(new Point(0, 0));
                var rect = Screen.GetWorkingArea(this);
                var popupheight = Math.Min(rect.Y + rect.Height - points.Y, size.Height + 10);
                var popupwidth = Math.Max(size.Width + 10, layoutControl1.Root.MinSize.Width);

                popupControlContainer1.Height = popupheight;

                popupControlContainer1.Width = popupwidth;

                popup.Width = popupwidth;
                popup.Height = popupheight;

            }
        }

        void filerTreeList_BeforeExpand(object sender, BeforeExpandEventArgs e)
        {

        }

        void filerTreeList_BeforeCollapse(object sender, BeforeCollapseEventArgs e)
        {

        }

        /// <summary>
        /// Shrinks the popup to fit the smaller tree after a collapse.
        /// </summary>
        void filerTreeList_AfterCollapse(object sender, NodeEventArgs e)
        {
            SetPopupSize();
        }

        /// <summary>
        /// Enter in a bar editor is swallowed and refocuses the search box. The refocus happens
        /// only in read-only models, because DejFocusNaFulltext checks that.
        /// </summary>
        void barManager1_EditorKeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                DejFocusNaFulltext();
                e.Handled = true;
            }
        }

        void barManager1_EditorKeyDown_1(object sender, KeyEventArgs e)
        {
        }

        void barManager1_ItemPress(object sender, ItemClickEventArgs e)
        {
        }

        /// <summary>
        /// Marks Down as a key the search editor needs, so it reaches the editor's key handling and
        /// barManager1_EditorKeyDown instead of being used for bar navigation.
        /// </summary>
        void repositoryItemSearchControl1_QueryProcessKey(object sender, QueryProcessKeyEventArgs e)
        {
            if (e.KeyData == Keys.Down)
            {
                e.IsNeededKey = true;
            }
        }

        void barCheckItem1_CheckedChanged(object sender, ItemClickEventArgs e)
        {

        }

        /// <summary>
        /// Opens the filter form only in Default style, which UpdateFiltersEx sets for fewer than
        /// two user filters. In DropDown style the button acts as a drop-down and opens the popup.
        /// </summary>
        private void barButtonItemFilter_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (barButtonItemFilter.ButtonStyle == BarButtonStyle.Default)
            {
                SupervisorWin.RunFilterForm(DataSource, this);
            }
        }

        /// <summary>
        /// When the popup closes, the button and label state are refreshed, because the user may
        /// have changed filters in it.
        /// </summary>
        private void popupControlContainer1_VisibleChanged(object sender, EventArgs e)
        {
            if (!popupControlContainer1.Visible)
            {
                NastavTlacitkoFiltr();
            }
        }

        private void barButtonItemFilter_CheckedChanged(object sender, ItemClickEventArgs e)
        {

        }

        private void simpleButton2_Click_1(object sender, EventArgs e)
        {
            popupControlContainer1?.HidePopup();
            SupervisorWin.RunFilterForm(DataSource, this);
        }

        private void barButtonItemFilter_ItemClick_1(object sender, ItemClickEventArgs e)
        {

        }

        /// <summary>
        /// Inserts a row into every view that exists, not only the visible one. The grid insert is
        /// wrapped in BeginUpdate/EndUpdate and then scrolled so the focused row is in view.
        /// </summary>
        public void InsertRow()
        {
            if (Grid != null && Grid.FocusedView is AXGridView)
            {
                var view = ((AXGridView)Grid.FocusedView);
                Grid.BeginUpdate();
                view.AXView?.InsertRow();
                Grid.EndUpdate();
                view.MakeRowVisible(view.FocusedRowHandle);
            }
            if (Tree != null)
            {
                Tree?.AXView?.InsertRow();
            }
            if (Calendar != null)
            {
                Calendar?.CalendarControl?.InsertRow();
            }
        }

        /// <summary>
        /// Grid only. The search is skipped when the focused view is not an AXGridView.
        /// </summary>
        public void FindData(IAXDataDescription data)
        {
            if (Grid != null)
            {
                (Grid.FocusedView as AXGridView)?.FindData(data);
            }
        }

        void barButtonItem1_ItemClick_4(object sender, ItemClickEventArgs e)
        {

        }

        /// <summary>
        /// Re-centers the loading panel after a resize. updateloadingsize does nothing while the
        /// panel is hidden.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            updateloadingsize();
        }

        private void simpleButton3_Click(object sender, EventArgs e)
        {
            popupControlContainer1.HidePopup();
            SupervisorWin.RunFilterForm(DataSource, this);
        }

        /// <summary>
        /// Re-entrancy guard. Setting node.Checked below raises AfterCheckNode again, and while
        /// this flag is set those nested calls do nothing.
        /// </summary>
        bool isfilterchecking = false;

        /// <summary>
        /// When the checked node's record is a string, every leaf among that node's siblings is
        /// given its check state: the parent's children, or the root nodes if it is top-level.
        /// Nodes with children are not changed. Example: checking a root-level string node checks
        /// every root node that has no children.
        /// </summary>
        private void filerTreeList_AfterCheckNode(object sender, NodeEventArgs e)
        {
            if (!isfilterchecking)
            {
                isfilterchecking = true;
                if (filerTreeList.GetDataRecordByNode(e.Node) is string)
                {
                    IEnumerable<TreeListNode> nodes = filerTreeList.Nodes.Cast<TreeListNode>();
                    if (e.Node.ParentNode != null) nodes = e.Node.ParentNode.Nodes.Cast<TreeListNode>();
                    foreach (var node in nodes)
                    {
                        if (!node.HasChildren)
                        {
                            node.Checked = e.Node.Checked;
                        }
                    }
                }

                isfilterchecking = false;
            }
        }

        /// <summary>
        /// A click on a state image toggles the filter's quick-access flag and rebuilds the
        /// toolbar, so its button appears or disappears. State images are shown only when the popup
        /// was opened from the main filter button.
        /// </summary>
        private void filerTreeList_MouseDown(object sender, MouseEventArgs e)
        {
            var hitinfo = filerTreeList.CalcHitInfo(e.Location);
            if (hitinfo.HitInfoType == HitInfoType.StateImage)
            {
                if (filerTreeList.GetDataRecordByNode(hitinfo.Node) is AXNamedFilter filter)
                {
                    filter.IsQuickAccess = !filter.IsQuickAccess;
                    filerTreeList.RefreshNode(hitinfo.Node);
                    UpdateFiltersEx();
                }
            }
        }

        /// <summary>
        /// The most recently requested loading state. The delayed steps in ShowLoading check it
        /// after each wait, so a HideLoading before the delay ends keeps the panel from appearing.
        /// </summary>
        bool loadingVisible = false;

        /// <summary>
        /// Without a window handle, or while disposing, only the flag is set. Otherwise the work is
        /// posted to the UI thread, where the awaits resume. Timeline: called at 0 ms, the panel
        /// appears at 1000 ms if still loading, and when cancellable the cancel button appears
        /// about 10 seconds later. If the panel is already visible there is no first delay.
        /// </summary>
        public void ShowLoading(bool canellable = true)
        {
            var delay = 1000;
            loadingVisible = true;
            if (IsHandleCreated && !Disposing)
            {

                BeginInvoke(new Action(async () =>
                {

                    if (!stackPanel1.Visible)
                    {
                        await Task.Delay(delay);
                    }
                    if (loadingVisible)
                    {
                        simpleButton3.Visible = false;
                        updateloadingsize(true);
                        stackPanel1.BringToFront();

                        stackPanel1.Visible = true;
                        if (canellable)
                        {
                            await Task.Delay(10000);
                            if (loadingVisible)
                            {
                                updateloadingsize(true);
                                simpleButton3.Visible = true;
                            }

                        }

                    }

                }));
            }
        }

        /// <summary>
        /// Centers the panel over the grid, or over this control when there is no grid, using
        /// integer division. Example: grid at 0,49 sized 943×493 and a panel of 139×82 give x = 0 +
        /// 471 − 69 = 402 and y = 49 + 246 − 41 = 254.
        /// </summary>
        void updateloadingsize(bool force = false)
        {
            if (force || stackPanel1.Visible)
            {

                var control = Grid as Control ?? this;
                stackPanel1.Size = stackPanel1.CalcBestSize();
                stackPanel1.Location = new Point(Convert.ToInt32(control.Left + (control.Width / 2) - (stackPanel1.Width / 2)),
                    Convert.ToInt32(control.Top + (control.Height / 2) - (stackPanel1.Height / 2)));
            }
        }

        /// <summary>
        /// The flag is cleared at once, so pending ShowLoading steps stop. The panel itself is
        /// hidden 500 ms later on the UI thread.
        /// </summary>
        public void HideLoading()
        {
            loadingVisible = false;
            if (IsHandleCreated)
            {

                BeginInvoke(new Action(async () =>
                {
                    await Task.Delay(500);
                    stackPanel1.Visible = false;
                }));
            }
        }

        public void BeginUpdate()
        {
        }

        public void EndUpdate()
        {
        }

        private void simpleButton3_Click_1(object sender, EventArgs e)
        {
            var sss = Grid?.DataSource as AXViewAsync;
            sss?.Cancel();
        }

        /// <summary>
        /// Handler wired to the cancel button. It acts only when the grid's data source is an
        /// AXViewAsync: it cancels the source and the grid view, then hides the loading panel.
        /// Otherwise the click does nothing.
        /// </summary>
        private void simpleButton3_Click_2(object sender, EventArgs e)
        {
            var sss = Grid?.DataSource as AXViewAsync;
            if (sss != null)
            {
                sss.Cancel();
                (Grid.MainView as AXGridView)?.Cancel();
                HideLoading();
            }
        }

        /// <summary>
        /// The inner views are only dereferenced here. As child controls they are disposed by
        /// base.Dispose. The category tree and panel are disposed explicitly. Clearing
        /// ViewerControl and DataSource removes the model and filter handlers, the static
        /// StyleChanged handler is removed, and the designer components are disposed before the
        /// base call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_Pivot != null)
                {
                    _Pivot = null;
                }
                if (_Tree != null)
                {
                    _Tree = null;
                }
                if (_Calendar != null)
                {
                    _Calendar = null;
                }
                if (_Grid != null)
                {
                    _Grid = null;
                }
                if (CategoryTreeList != null)
                {
                    CategoryTreeList.Dispose();
                    CategoryTreeList = null;
                }
                if (_CategoryTree != null)
                {
                    _CategoryTree.Dispose();
                    _CategoryTree = null;
                }
                if (ViewerControl != null)
                {
                    ViewerControl = null;
                }
                DataSource = null;

                UserLookAndFeel.Default.StyleChanged -= Default_StyleChanged;

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

    }
}
