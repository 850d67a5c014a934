// Stand-in for DevExpress.XtraGrid.Views.Grid.GridView (DevExpress isn't served): the overridable hooks
// and the further settings and events of the view that the code uses; the hooks do the plain default.
using DevExpress.Utils;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data.Filtering;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Views.Grid
{
    public partial class GridView
    {
        public event RowClickEventHandler RowClick;
        public event RowCellClickEventHandler RowCellClick;
        public event RowCellCustomDrawEventHandler CustomDrawCell;
        public event RowCellStyleEventHandler RowCellStyle;
        public event PopupMenuShowingEventHandler PopupMenuShowing;
        public event KeyEventHandler KeyDown;
        public event RowObjectCustomDrawEventHandler CustomDrawRowPreview;
        public event RowObjectCustomDrawEventHandler CustomDrawGroupRow;
        public event CustomRowCellEditEventHandler CustomRowCellEdit;
        public event RowHeightEventHandler MeasurePreviewHeight;
        public event RowHeightEventHandler CalcRowHeight;
        public event RowIndicatorCustomDrawEventHandler CustomDrawRowIndicator;
        public event MasterRowGetRelationCountEventHandler MasterRowGetRelationCount;
        public event ColumnHeaderCustomDrawEventHandler CustomDrawColumnHeader;
        public event CalcPreviewTextEventHandler CalcPreviewText;
        public event XtraEditors.Controls.ConvertEditValueEventHandler CustomFilterDisplayText;
        public event Data.CustomSummaryEventHandler CustomSummaryCalculate;
        public event RowEventHandler GroupRowExpanded;
        public event RowAllowEventHandler GroupRowExpanding;
        public event RowAllowEventHandler BeforeLeaveRow;
        public event CustomMasterRowEventHandler MasterRowExpanded;
        public event CustomMasterRowEventHandler MasterRowCollapsed;
        public event MasterRowCanExpandEventHandler MasterRowExpanding;
        public event MasterRowGetLevelDefaultViewEventHandler MasterRowGetLevelDefaultView;
        public event RowStyleEventHandler RowStyle;
        public event EventHandler TopRowChanged;

        internal override void ApplyViewOptions(DataGridView grid)
        {
            grid.RowHeadersVisible = OptionsView.ShowIndicator;
            grid.ColumnHeadersVisible = OptionsView.ShowColumnHeaders;
            grid.AutoSizeColumnsMode = OptionsView.ColumnAutoWidth ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
            if (RowHeight > 0) grid.RowTemplate.Height = RowHeight;
            // Borders stay single while either line option is anything but False, so only both set
            // to False removes them. DevExpress shows the horizontal and vertical lines
            // independently of each other.
            grid.CellBorderStyle = OptionsView.ShowHorizontalLines != DefaultBoolean.False || OptionsView.ShowVerticalLines != DefaultBoolean.False ? DataGridViewCellBorderStyle.Single : DataGridViewCellBorderStyle.None;
        }

        /// <summary>The repository item that edits the cell, as the handlers choose it.</summary>
        internal XtraEditors.Repository.RepositoryItem RaiseCustomRowCellEdit(int rowHandle, GridColumn column, XtraEditors.Repository.RepositoryItem item)
        {
            var e = new CustomRowCellEditEventArgs(rowHandle, column, item);
            CustomRowCellEdit?.Invoke(this, e);
            return e.RepositoryItem;
        }

        internal bool RaiseBeforeLeaveRow(int rowHandle)
        {
            if (BeforeLeaveRow == null) return true;
            var e = new RowAllowEventArgs(rowHandle, true);
            BeforeLeaveRow(this, e);
            return e.Allow;
        }

        internal override void ApplyRowStyle(int rowHandle, DataGridViewCellStyle style)
        {
            // Only the back and fore colors that handlers set reach the row here, and a font they
            // set is dropped. DevExpress applies the whole appearance a RowStyle handler sets.
            if (RowStyle == null) return;
            var app = new Utils.AppearanceObject();
            RowStyle(this, new RowStyleEventArgs(rowHandle, app));
            if (!app.BackColor.IsEmpty) style.BackColor = app.BackColor;
            if (!app.ForeColor.IsEmpty) style.ForeColor = app.ForeColor;
        }

        /// <summary>The view of a master row's detail (details aren't shown here).</summary>
        public BaseView GetVisibleDetailView(int rowHandle) => null;

        public string ChildGridLevelName { get; set; }

        /// <summary>
        /// Does nothing here because rows are flat. In DevExpress it expands the group row.
        /// </summary>
        public void ExpandGroupRow(int rowHandle) { }

        public GridScroller Scroller => new GridScroller(this);
        public event Utils.FilterPopupExcelQueryFilterCriteriaEventHandler FilterPopupExcelQueryFilterCriteria;
        public event Utils.FilterPopupExcelParseFilterCriteriaEventHandler FilterPopupExcelParseFilterCriteria;
        public event Utils.FilterPopupExcelDataEventHandler FilterPopupExcelData;

        /// <summary>
        /// A right click at the point of the grid control: PopupMenuShowing with the menu of what was clicked (a row's
        /// menu is the handlers' own, a column header's starts empty), then the menu shown there.
        /// </summary>
        internal void ShowGridMenu(Point point)
        {
            var hit = CalcHitInfo(point);
            var type = hit.InRow ? GridMenuType.Row : hit.HitTest == DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitTest.Column ? GridMenuType.Column : GridMenuType.User;
            // A column header's menu starts with no items here, whereas DevExpress fills it with
            // its standard commands. It is shown only if handlers add items. A hit on anything
            // other than a row or a column header gets the User type.
            var e = new PopupMenuShowingEventArgs(type, type == GridMenuType.Column ? new Menu.GridViewMenu(this) : null, hit, point);
            PopupMenuShowing?.Invoke(this, e);
            if (e.Allow && e.Menu != null && e.Menu.Items.Count > 0)
                e.Menu.ShowPopup(GridControl, point);
        }

        internal void RaiseRowClick(RowClickEventArgs e) => RowClick?.Invoke(this, e);
        internal void RaiseRowCellClick(RowCellClickEventArgs e) => RowCellClick?.Invoke(this, e);
        internal void RaiseKeyDown(KeyEventArgs e) => KeyDown?.Invoke(this, e);

        internal override bool RaiseCustomDrawCell(Graphics g, Rectangle bounds, int rowHandle, GridColumn column, object value, string text)
        {
            if (CustomDrawCell == null) return false;
            using (var cache = new Utils.Drawing.GraphicsCache(g))
            {
                // The handler receives a new, empty appearance rather than the cell's current one,
                // which DevExpress passes, so reading e.Appearance here gives no existing colors
                // or font.
                var e = new RowCellCustomDrawEventArgs(cache, bounds, new Utils.AppearanceObject(), rowHandle, column, value, text);
                CustomDrawCell(this, e);
                return e.Handled;
            }
        }

        internal override void ApplyCellStyle(int rowHandle, GridColumn column, DataGridViewCellStyle style)
        {
            if (RowCellStyle == null) return;
            var app = new Utils.AppearanceObject();
            RowCellStyle(this, new RowCellStyleEventArgs(rowHandle, column, app));
            if (!app.BackColor.IsEmpty) style.BackColor = app.BackColor;
            if (!app.ForeColor.IsEmpty) style.ForeColor = app.ForeColor;
            if (app.Font != null) style.Font = app.Font;
        }

        public GridViewAppearances Appearance { get; } = new GridViewAppearances();

        /// <summary>
        /// This is the same object as Appearance, so it holds only what code has set. DevExpress's
        /// PaintAppearance mixes in the look-and-feel defaults.
        /// </summary>
        public GridViewAppearances PaintAppearance => Appearance;

        public GridOptionsDetail OptionsDetail { get; } = new GridOptionsDetail();

        public GridOptionsFilter OptionsFilter { get; } = new GridOptionsFilter();

        public GridOptionsPrint OptionsPrint { get; } = new GridOptionsPrint();

        public GridOptionsHint OptionsHint { get; } = new GridOptionsHint();

        public GridOptionsLayout OptionsLayout { get; } = new GridOptionsLayout();

        public XtraEditors.Controls.BorderStyles BorderStyle { get; set; }

        public Utils.DrawFocusRectStyle FocusRectStyle { get; set; }

        public ScrollStyleFlags ScrollStyle { get; set; }

        public string PreviewFieldName { get; set; } = "";

        public int PreviewLineCount { get; set; } = -1;

        public string NewItemRowText { get; set; } = "";

        public string GroupFormat { get; set; } = "{0}: [#image]{1} {2}";

        public int DetailHeight { get; set; } = 350;

        public int DetailVerticalIndent { get; set; }

        public int GroupRowHeight { get; set; } = -1;

        public virtual int FixedLineWidth { get; set; } = 2;

        public int TopRowPixel { get; set; }

        public GridColumn AutoFillColumn { get; set; }

        public bool LoadingPanelVisible { get; set; }

        /// <summary>
        /// This follows only OptionsFind.AlwaysVisible. In DevExpress it is also true when the user
        /// opens the find panel.
        /// </summary>
        public bool IsFindPanelVisible => OptionsFind.AlwaysVisible;

        public bool IsServerMode => false;

        public virtual bool IsSizingState => false;

        /// <summary>
        /// Always 0 because rows are never grouped here. In DevExpress it is the number of columns
        /// the view is grouped by.
        /// </summary>
        public int GroupCount => 0;

        public GridColumnReadOnlyCollection GroupedColumns => new GridColumnReadOnlyCollection(Enumerable.Empty<GridColumn>());

        public object GetGroupRowValue(int rowHandle, GridColumn column) => null;

        public int GetRowLevel(int rowHandle) => 0;

        /// <summary>
        /// A handle and its visible index are the same number here, which holds only for flat rows.
        /// For example, 3 gives 3, and a handle that is not valid gives InvalidRowHandle
        /// (GetVisibleIndex gives -1).
        /// </summary>
        public int GetVisibleRowHandle(int rowVisibleIndex) => IsValidRowHandle(rowVisibleIndex) ? rowVisibleIndex : GridControl.InvalidRowHandle;

        public int GetVisibleIndex(int rowHandle) => IsValidRowHandle(rowHandle) ? rowHandle : -1;

        /// <summary>
        /// Returns the handle unchanged. In DevExpress it gives the handle of a data row inside the
        /// group.
        /// </summary>
        public int GetDataRowHandleByGroupRowHandle(int groupRowHandle) => groupRowHandle;

        public GridLevelNode GetLevelNode() => null;

        /// <summary>
        /// Opens nothing here, and CreateCustomizationForm is not called from it. In DevExpress
        /// this opens the column chooser.
        /// </summary>
        public void ShowCustomization() { }

        public void Export(XtraPrinting.ExportTarget target, string filePath) => XtraPrinting.GridExport.Export(this, target, filePath);

        public void Focus() => GridControl?.Host.Focus();

        protected virtual string ViewName => "GridView";

        protected virtual bool CanShowColumn(GridColumn column) => true;

        protected virtual void ApplyFindFilterCore(string filter) => ApplyFindFilter(filter);

        protected virtual CriteriaOperator ConvertGridFilterToDataFilter(CriteriaOperator criteria) => criteria;

        protected virtual void UpdateDataControllerFilter(CriteriaOperator criteria) => SetRowFilter(ConvertGridFilterToDataFilter(criteria));

        protected virtual Controls.FindControl CreateFindPanel(object findPanelProperties) => new Controls.FindControl(this, findPanelProperties);

        protected virtual GridColumn GetNearestCanFocusedColumn(GridColumn col, int delta, bool allowChangeFocusedRow, KeyEventArgs e) => GetNearestCanFocusedColumn(col, delta);

        protected virtual void DoAfterMoveFocusedRowColumn(Keys byKey, int prevFocusedHandle, GridColumn prevFocusedColumn) { }

        protected virtual string GetRowPreviewDisplayTextCore(int dataSourceRowIndex, int rowHandle) =>
            string.IsNullOrEmpty(PreviewFieldName) ? "" : Convert.ToString(GetRowCellValue(rowHandle, PreviewFieldName));

        protected virtual Utils.ToolTipControlInfo GetToolTipObjectInfo(Point p) => null;

        protected virtual void OnActiveEditor_ValueChanged(object sender, EventArgs e) { }

        protected virtual void OnActiveEditor_ValueChanging(object sender, XtraEditors.Controls.ChangingEventArgs e) { }

        protected virtual void OnCurrentControllerRowObjectChanged(Data.CurrentRowChangedEventArgs e) { }

        protected virtual void OnHScroll(object sender, EventArgs e) { }

        protected virtual void OnVertScroll(object sender, ScrollEventArgs e) { }

        protected virtual CriteriaOperator CreateAutoFilterCriterion(GridColumn column, AutoFilterCondition condition, object _value, string strVal)
        {
            if (_value == null && string.IsNullOrEmpty(strVal)) return null;
            // Any condition other than Equals on a string value becomes StartsWith. For example,
            // Contains with "ab" gives StartsWith(field, "ab"), where DevExpress builds each
            // condition's own operator. A null value with empty text gives no criterion.
            return condition == AutoFilterCondition.Equals || !(_value is string)
                ? (CriteriaOperator)new BinaryOperator(column.FieldName, _value)
                : new FunctionOperator(FunctionOperatorType.StartsWith, new OperandProperty(column.FieldName), new OperandValue(strVal));
        }

        protected virtual AutoFilterCondition ResolveAutoFilterCondition(GridColumn column) =>
            column.OptionsFilter.AutoFilterCondition == AutoFilterCondition.Default ? AutoFilterCondition.BeginsWith : column.OptionsFilter.AutoFilterCondition;

        protected virtual bool IsAllowImmediateUpdateAutoFilter(GridColumn column) => true;

        protected virtual string GetFilterDisplayTextByColumn(GridColumn column, object val) => column?.FormatValue(val) ?? Convert.ToString(val);

        public virtual void ApplyColumnsFilter() => Rebuild();

        protected virtual Customization.CustomizationForm CreateCustomizationForm() => new Customization.CustomizationForm(this);

        protected virtual void OnDataControllerError(string lastError) { }

        protected virtual void OnDataController_VisibleRowCountChanged(object sender, EventArgs e) { }

        protected virtual void OnAsyncOperationBegin() { }

        /// <summary>An operation of the async list server the grid is bound to began (true) or ended (false).</summary>
        internal void RaiseAsyncOperation(bool begin)
        {
            if (begin) OnAsyncOperationBegin();
            else OnAsyncOperationEnd();
        }

        protected virtual void OnAsyncOperationEnd() { }

        protected virtual void OnVisibleIndexesChanged() { }

        protected virtual void OnEndUpdate() { }

        protected virtual void InternalSetTopRowIndex(int newTopRowIndex) => TopRowIndex = newTopRowIndex;

        /// <summary>
        /// DataGridView.CancelEdit cancels only the current cell's edit, while DevExpress discards
        /// every change made to the focused row.
        /// </summary>
        public virtual void CancelUpdateCurrentRow() => GridControl?.Host.CancelEdit();

        public virtual void CopyToClipboard()
        {
            var lines = GetSelectedRows().Select(h => string.Join("\t", VisibleColumns.Select(c => GetRowCellDisplayText(h, c))));
            string text = string.Join(Environment.NewLine, lines);
            if (text.Length > 0) Clipboard.SetText(text);
        }

        protected virtual bool IsAllowPixelScrollingAutoRowHeight => false;

        protected virtual bool IsAllowPixelScrollingByDefault => false;

        protected virtual bool IsAllowPixelScrollingPreview => false;

        protected virtual Filtering.Provider.GridExcelFilteringUIViewModelProvider CreateProvider() => new Filtering.Provider.GridExcelFilteringUIViewModelProvider(this);
    }

    /// <summary>Scrolls the shown grid.</summary>
    public class GridScroller
    {
        private readonly GridView view;
        internal GridScroller(GridView view) { this.view = view; }

        public void OnVScroll(int position)
        {
            var host = view.GridControl?.Host;
            if (host == null || host.RowCount == 0) return;
            host.FirstDisplayedScrollingRowIndex = Math.Max(0, Math.Min(host.RowCount - 1, position));
        }
    }

    [Flags]
    public enum ScrollStyleFlags { None = 0, LiveVertScroll = 1, LiveHorzScroll = 2 }

    public class GridViewAppearances
    {
        public Utils.AppearanceObject Row { get; } = new Utils.AppearanceObject();
        public Utils.AppearanceObject EvenRow { get; } = new Utils.AppearanceObject();
        public Utils.AppearanceObject FocusedRow { get; } = new Utils.AppearanceObject();
        public Utils.AppearanceObject FocusedCell { get; } = new Utils.AppearanceObject();
        public Utils.AppearanceObject SelectedRow { get; } = new Utils.AppearanceObject();
        public Utils.AppearanceObject HeaderPanel { get; } = new Utils.AppearanceObject();
        public Utils.AppearanceObject Preview { get; } = new Utils.AppearanceObject();
        public Utils.AppearanceObject Empty { get; } = new Utils.AppearanceObject();
        public Utils.AppearanceObject ViewCaption { get; } = new Utils.AppearanceObject();
    }
}
