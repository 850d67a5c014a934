/*
 * A popup container for a lookup edit that hosts a HledacekControl, which is a grid with a
 * toolbar. It sizes the popup from the grid's best-fit content and adds an optional create menu to
 * the toolbar, built from the lookup provider's context-menu items. When the owner edit is
 * assigned, and whenever the embedded control reports results, UpdateSize recalculates the minimum
 * size. The results handler then raises SizeUpdated if it has a search id. The create-menu state
 * is kept in createMenuBarItem and menudefined, and UpdateSize keeps retrying RefreshCreateMenu
 * until a menu has been defined. Toolbar and menu clicks either clear the edit's value or close
 * the popup. Dispose detaches the handlers and disposes the embedded control.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Win.Controls;
using DevExpress.Accessibility;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Win;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Views.Tile;
using DevExpress.XtraLayout.Utils;
using System.ComponentModel;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Torravio.Win.Controls
{
        public class HledacekPopUpControl : PopupContainerControl
        {
            private Form _PopupForm;
            private HledacekControl hledacekcontrol1;
            /// <summary>
            /// Returns null once Dispose has cleared the embedded control.
            /// </summary>
            public GridControl gridControl1 { get { return !(hledacekcontrol1 == null) ? hledacekcontrol1.gridControl1 : null; } }
        public void BeginUpdate()
            {
                hledacekcontrol1.BeginUpdate();
            }
            /// <summary>
            /// When the popup window already exists, the embedded control is undocked and sized to
            /// the window's client area before its update ends. ForceUpdate then applies the
            /// change.
            /// </summary>
            public void EndUpdate()
            {
                IPopupControl owner = OwnerEdit;
                if (owner != null && owner.PopupWindow != null)
                {
                    hledacekcontrol1.Location = new Point(0, 0);
                    hledacekcontrol1.Dock = DockStyle.None;
                    hledacekcontrol1.Size = owner.PopupWindow.ClientSize;
                }
                hledacekcontrol1.EndUpdate();
                ForceUpdate();
            }
            /// <summary>
            /// Becomes true once RefreshCreateMenu finds a qualifying provider. While it is false,
            /// each UpdateSize call made outside an async load tries again.
            /// </summary>
            private bool menudefined;
           
            public GridView Grid
            {
                get { return (hledacekcontrol1 == null) ? null : hledacekcontrol1.gridView1; }
            }
            public BarButtonItem NullButton
            {
                get { return (hledacekcontrol1 == null) ? null : hledacekcontrol1.barButtonItem1; }
            }
            /// <summary>
            /// Does nothing after disposal, because the call uses the null-conditional operator.
            /// </summary>
            public void ApplyFilter(string filter, IAXLookupInfoProvider lip, Guid searchid, bool combo, int topReturnedResults = 200)
            {
                hledacekcontrol1?.ApplyFilter(filter, lip, searchid, combo);
            }
        /// <summary>
        /// Event raised when the control has updated its initial size.
        /// </summary>
        public event SearchResultHandler SizeUpdated;
        /// <summary>
        /// Returns true while an async search/load is in progress in the embedded HledacekControl.
        /// Use this to avoid hiding the popup (e.g. on KeyAction) while the initial size
        /// update is still pending.
        /// </summary>
        public bool IsSearching
        {
            // Also false when the embedded control is null.
            get { return hledacekcontrol1?.IsInAsyncLoading == true; }
        }
        /// <summary>
        /// The designer code creates the embedded control but does not add it, so it is added here.
        /// The grid is made read-only. barButtonItem1 (NullButton) clears the edit's value,
        /// barButtonItem3 closes the popup, and ResultsFound drives resizing.
        /// </summary>
        public HledacekPopUpControl()
            {
                InitializeComponent();
                Controls.Add(hledacekcontrol1);
                Grid.OptionsBehavior.Editable = false;
                Grid.OptionsBehavior.ReadOnly = true;

                hledacekcontrol1.barButtonItem1.ItemClick += barButtonItem1_ItemClick;
                hledacekcontrol1.barButtonItem3.ItemClick += barButtonItem3_ItemClick;
                hledacekcontrol1.ResultsFound += Hledacekcontrol1_ResultsFound;
            }

            public override RepositoryItemPopupContainerEdit PopupContainerProperties

            {
                get
                {
                    var p = base.PopupContainerProperties;

                    // The popup stays open when focus moves elsewhere.
                    p.CloseOnLostFocus = false;
                p.QueryCloseUp += P_QueryCloseUp;
                    return p;
                }
            }

            private void P_QueryCloseUp(object sender, CancelEventArgs e)
            {
            }

        private void Hledacekcontrol1_ResultsFound(Guid? guid)
        {
            // MinimumSize is refreshed on every results event, including those without a search
            // id. SizeUpdated is raised only when an id is present.
            MinimumSize = UpdateSize(OwnerEdit);
            if (!guid.HasValue) return;
            SizeUpdated?.Invoke(guid);
        }
        /// <summary>
        /// Returns the data object of the first selected row, or null when no row is selected or
        /// the control is disposed.
        /// </summary>
        public object SelectedValue
            {
                get
                {
                    if (hledacekcontrol1 != null)
                    {
                        var selectedRows = hledacekcontrol1.gridView1.GetSelectedRows();

                        if (selectedRows.Length > 0)
                            return Grid.GetRow(selectedRows[0]);
                    }
                    return null;
                }
            }

            /// <summary>
            /// Returns the row object at handle 0 whenever the grid has at least one row, and null
            /// otherwise.
            /// </summary>
            public object OnlyOneValue
            {
                get
                {
                    if (hledacekcontrol1 != null)
                        if (Grid.RowCount>0)
                            return Grid.GetRow(0);
                     return null;
                }
            }

            private void barButtonItem3_ItemClick(object sender, ItemClickEventArgs e)
            {
                if (OwnerEdit != null) OwnerEdit.ClosePopup();
            }

            private void barButtonItem1_ItemClick(object sender, ItemClickEventArgs e)
            {
                // Clears the value only when the owner is an AXHledacekEdit whose properties are
                // an AXRepositoryItemHledacek. In every other case it does nothing.
                if (OwnerEdit is AXHledacekEdit edit)
                    if ((edit.Properties as AXRepositoryItemHledacek) is { } props)
                        props.Value = null;
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    // Assigning null through the PopupForm setter detaches its VisibleChanged and
                    // Load handlers.
                    PopupForm = null; // deregister events
                    if (hledacekcontrol1 != null)
                    {
                        // Runs before hledacekcontrol1 is disposed, because it reads that
                        // control's bar3 links.
                        RemoveCreateMenu();

                        hledacekcontrol1.barButtonItem1.ItemClick -= barButtonItem1_ItemClick;
                        hledacekcontrol1.barButtonItem3.ItemClick -= barButtonItem3_ItemClick;
                        hledacekcontrol1.Dispose();
                    }

                    hledacekcontrol1 = null;
                }
                base.Dispose(disposing);
            }
        /// <summary>
        /// A create menu is built only when the owner's lookup provider implements IAXInteractive
        /// and its DataType derives from XPBaseObject. In every other case UpdateMenu(null) removes
        /// any existing create menu and menudefined is reset.
        /// </summary>
        internal void RefreshCreateMenu(PopupContainerEdit owner)
        {
             var lip = (owner as AXHledacekEdit)?.PropertiesHledacek.LookupInfoProvider;
            if (lip is IAXInteractive hledacek && lip.DataType!=null && lip.DataType.IsSubclassOf(typeof(XPBaseObject)))
            {              
                    UpdateMenu(hledacek);
                menudefined = true;
            }
                else          
                    {
                UpdateMenu(null);
                menudefined = false;
            }
           
            
        }
        
        /// <summary>
        /// Returns Size.Empty after disposal. Otherwise it starts from the embedded control's
        /// minimum size. When no async load is running, the width becomes the largest of that
        /// width, the grid's best width and 300, and the grid's height is added. For example, a
        /// minimum size of 250x80 and a grid size of 420x176 give 420x256. A grid width of 200
        /// would give a width of 300.
        /// </summary>
        internal Size UpdateSize(PopupContainerEdit owner)
        {
            ForceUpdate();
            if (hledacekcontrol1!=null)
            { 
            var s = hledacekcontrol1.GetMinSize();
            if (!hledacekcontrol1.IsInAsyncLoading)
                {
                    
                var size=GetFormsize();
                    int minwdth = 300;
                    s = new Size(Math.Max(Math.Max(s.Width, size.Width),minwdth) , s.Height + size.Height);
                }
                // The create menu is retried here only when no async load is running.
                if (!menudefined)
                {
                    if (hledacekcontrol1?.IsInAsyncLoading != true)
                        RefreshCreateMenu(owner);
                }

                return s;
            }
            return Size.Empty;
        }
            /// <summary>
            /// The setter moves the VisibleChanged and Load subscriptions from the old form to the
            /// new one, so a form never keeps handlers after being replaced.
            /// </summary>
            public Form PopupForm
            {
                get { return _PopupForm; }
                set
                {
                    if (_PopupForm != null)
                    {
                        _PopupForm.VisibleChanged -= _PopupForm_VisibleChanged;
                        _PopupForm.Load -= _PopupForm_Load;
                    }
                    _PopupForm = value;
                    if (_PopupForm != null)
                    {
                        _PopupForm.VisibleChanged += _PopupForm_VisibleChanged;
                        _PopupForm.Load += _PopupForm_Load;
                    }
                }
            }

            private void _PopupForm_Load(object sender, EventArgs e)
            {
            }

            private void _PopupForm_VisibleChanged(object sender, EventArgs e)
            {
            }

            protected override void OnParentChanged(EventArgs e)
            {
                base.OnParentChanged(e);

            }
            protected override void SetOwnerEdit(PopupContainerEdit ownerEdit)
            {
                base.SetOwnerEdit(ownerEdit);
                // Called for its side effects, ForceUpdate and the create-menu refresh. The
                // returned size is not used here.
                UpdateSize(ownerEdit);
            }

            /// <summary>
            /// A non-null hledacek also sets the clear button's image and translated caption. With
            /// several create items, they are wrapped in a new AXMenu built from the first item's
            /// Form. A single item that is itself an AXMenu has its children hooked. Any other
            /// single item is hooked directly. In each case a click closes the popup.
            /// </summary>
            public void UpdateMenu(IAXInteractive hledacek)
            {
                if (hledacekcontrol1 == null)
                    return;
                BarItem menuitem = null;
                if (hledacek != null)
                {
                    NullButton.Glyph = Supervisor.GetSmallImage("Empty_Set");
                    NullButton.Caption = SupervisorCore.Translate("Vymazat");

                    var contextMenuItems = AXBehaviour.GetContextMenuInfo(hledacek)?.GetCreateMenuItems()?.ToList();
                    if (contextMenuItems != null && contextMenuItems.Count > 0)
                    {
                      AXMenuItem createMenu;
                        if (contextMenuItems.Count > 1)
                        {
                        createMenu = new AXMenu(contextMenuItems[0].Form, null);
                        foreach (AXMenuItem item in contextMenuItems)
                            {
                                item.Clicked += M_Clicked; ;
                                (createMenu as AXMenu).Items.Add(item);
                            }
                        }
                        else
                        {
                        createMenu = contextMenuItems[0];
                        var asmenu= createMenu as AXMenu;
                        if (asmenu!=null)
                        {
                                foreach (AXMenuItem item in asmenu.Items)
                            {
                                    item.Clicked += M_Clicked; 
                                  
                                }

                        }
                        else
                        {
                        createMenu.Clicked+=M_Clicked;
                        }

                        }                        
                        // Turns the menu model into a toolbar BarItem with the "Add" image.
                        menuitem = hledacekcontrol1.GetMenuItem(createMenu,Supervisor.GetSmallImage("Add"));
                    }
                }
                // The previous menu is always removed, so a provider that no longer qualifies also
                // loses its create menu.
                RemoveCreateMenu();
                if (menuitem != null)
                {
                    menuitem.PaintStyle = BarItemPaintStyle.CaptionGlyph;
                    // Inserted at index 1, after the first toolbar link, or at index 0 on an empty
                    // bar. BeginGroup draws a separator before it.
                    var item =hledacekcontrol1.bar3.ItemLinks.Insert(Math.Min(1, hledacekcontrol1.bar3.ItemLinks.Count), menuitem);
                    item.BeginGroup = true;

                    this.createMenuBarItem = menuitem;
                }
            }

            /// <summary>
            /// Removes only the first link that points to the stored item, then disposes the item
            /// with its submenus and clears the field, so calling this a second time does nothing.
            /// </summary>
            private void RemoveCreateMenu()
            {
                if (createMenuBarItem == null)
                    return;

                BarItemLinkCollection linksCollection = hledacekcontrol1.bar3.ItemLinks;
                for (int i = 0; i < linksCollection.Count; i++)
                {
                    if (linksCollection[i].Item == createMenuBarItem)
                    {
                        linksCollection.RemoveAt(i);
                        break;
                    }
                }
                DisposeMenuItem(createMenuBarItem);
                createMenuBarItem = null;
            }

            /// <summary>
            /// For submenus, the child items are copied into an array first, so the loop does not
            /// enumerate the link collection while items are being disposed. Children are disposed
            /// before the parent.
            /// </summary>
            private static void DisposeMenuItem(BarItem item)
            {

                if (item is BarSubItem submenu)
                {
                    foreach (var subitem in submenu.ItemLinks.Cast<BarItemLink>().Select(link => link.Item).ToArray())
                    {
                        DisposeMenuItem(subitem);
                    }
                }
                
                item.Dispose();
            }
            private BarItem createMenuBarItem;

            private void M_Clicked(object sender, EventArgs e)
            {
                OwnerEdit?.ClosePopup();
            }

            /// <summary>
            /// The width is the indicator width, plus 20 px scaled by DPI (20 at 96 dpi, 30 at
            /// 144), plus the best width of each visible column. Non-autofill columns are fixed to
            /// their best width by setting MinWidth and MaxWidth to the same value. The height is
            /// the minimum data row height multiplied by the row count.
            /// </summary>
            public static Size CalcBestSizeOfGrid(GridView view)
            {
                GridViewInfo viewInfo = (GridViewInfo)view.GetViewInfo();

                int columnWidth = viewInfo.ViewRects.IndicatorWidth + Convert.ToInt32(view.GridControl.DeviceDpi / 96.0 * 20);
                foreach (GridColumn col in view.Columns)
                {
                    if (col.VisibleIndex < 0) continue;
                    if (col != view.AutoFillColumn)
                    {
                        int forcebestwidth = col.GetBestWidth();
                        col.MaxWidth = forcebestwidth; col.MinWidth = forcebestwidth;
                    }
                    columnWidth += viewInfo.CalcColumnBestWidth(col);
                }

             var gridData = view.GridControl.DataSource;
            bool isLazyLoading = gridData is XPView;
            var notLoadedCollection = gridData as XPView;
            
            // The row count comes from the XPView count, otherwise from an ICollection data
            // source, otherwise from DataRowCount. For example, 30 list rows with a 22 px row
            // height are capped to 12 rows, giving 264 px. An XPView source is not capped.
            int rowCount = notLoadedCollection?.Count??
                ((gridData as System.Collections.ICollection)?.Count ?? view.DataRowCount);

            // limit to max 12 rows
            if (!isLazyLoading && rowCount > 0) rowCount = Math.Min(rowCount, 12);
                int rowHeight = viewInfo.ActualDataRowMinRowHeight * rowCount;
                return new Size(columnWidth, Math.Max(0, rowHeight));
            }

            private static int GetGroupRowCount(GridView view)
            {
                for (int i = -1; i >= int.MinValue; i--)
                {
                    if (!view.IsValidRowHandle(i))
                        return -(i + 1);
                }
                return 0;
            }


            /// <summary>
            /// Forces initialization, a data refresh and a layout pass so that the view info is
            /// current before CalcBestSizeOfGrid measures it. It then switches to cell focus
            /// without focused-cell highlighting.
            /// </summary>
            private GridView ForceInit()
            {
                
                Grid.OptionsView.ColumnAutoWidth = true;
                Grid.GridControl.ForceInitialize();
                gridControl1.RefreshDataSource();
                GridView viewFast = Grid;
                viewFast.LayoutChanged();
                viewFast.GridControl.PerformLayout();
                Grid.FocusRectStyle = DrawFocusRectStyle.CellFocus;
                Grid.OptionsSelection.EnableAppearanceFocusedCell = false;
                return viewFast;

            }

            internal Size GetFormsize()
            {
                        
                var size = CalcBestSizeOfGrid(ForceInit());

                // The width never drops below the toolbar menu's minimum width.
                size = new Size(Math.Max(size.Width, nulltextwidth), size.Height);
               
                
                return size;
            }

            private void InitializeComponent()
            {
                hledacekcontrol1 = new HledacekControl();
                ((ISupportInitialize)this).BeginInit();
                SuspendLayout();
                hledacekcontrol1.Dock = DockStyle.Fill;
                hledacekcontrol1.Location = new Point(0, 0);
                hledacekcontrol1.Margin = new System.Windows.Forms.Padding(0);
                hledacekcontrol1.Name = "hledacekcontrol1";
                hledacekcontrol1.Size = new Size(280, 377);
                hledacekcontrol1.TabIndex = 0;
                Margin = new System.Windows.Forms.Padding(0);
                ((ISupportInitialize)this).EndInit();
                ResumeLayout(false);
            }

            /// <summary>
            /// Falls back to 20 once the embedded control has been disposed. nulltextwidth falls
            /// back to 100 in the same case.
            /// </summary>
            public int nulltextheight
            {
                get { return (hledacekcontrol1 != null) ? hledacekcontrol1.MenuMinSize.Height : 20; }
            }

            public int nulltextwidth
            {
                get { return (hledacekcontrol1 != null) ? hledacekcontrol1.MenuMinSize.Width : 100; }
            }

            /// <summary>
            /// Write-only. It shows or hides the grid's layout item.
            /// </summary>
            public bool GridVisible
            {
                set
                {
                    if (value)
                    {
                        hledacekcontrol1.Grid.Visibility = LayoutVisibility.Always;
                        return;
                    }
                    hledacekcontrol1.Grid.Visibility = LayoutVisibility.Never;
                }
            }

            private void gridControl1_Enter(object sender, EventArgs e)
            {
                Grid.ScrollStyle = ScrollStyleFlags.LiveVertScroll;
            }
        }
}
