/*
 * Extends the grid view with a lazily rebuilt lookup of its AX columns by field name, export of
 * the bound data to an xlsx file, printing, and several timer and edit handlers. The report
 * request handler checks export permission and then either exports or prints. Export queries the
 * database again through an XPView built from the visible bound columns, the grid's sort order and
 * the combined view and grid filter, with unresolvable property paths removed. When a filter is
 * active, the fetched rows are reordered to match the grid's visible order through a map from
 * object key to row position. Callers must call InvalidateAXColumnCache when columns change,
 * because GetAXColumnsByFieldName reuses its dictionary until that flag is set.
 */
using DevExpress.Data.Filtering;
using DevExpress.Export.Xl;
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Controls;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraSplashScreen;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using static Torravio.Framework.AXExtensionsCore;
using static Torravio.Framework.SupervisorCore;
using Type = System.Type;

namespace Torravio.Win.Controls
{
    public partial class AXGridView : GridView, IAXActiveEditorProvider
    {
        public System.Nullable<int> baseIndicatorWidth = default(System.Nullable<int>);
        /// <summary>
        /// Set elsewhere; the first value change in the active editor clears it.
        /// </summary>
        private bool rowinserted = false;

        /// <summary>
        /// The flag is cleared before the base handler runs, so a row-inserted mark lasts only
        /// until the user's first edit of a value.
        /// </summary>
        protected override void OnActiveEditor_ValueChanging(object sender, ChangingEventArgs e)
        {
            if (rowinserted)
            {
                rowinserted = false;
            }

            base.OnActiveEditor_ValueChanging(sender, e);
        }

        private bool ctrlpressed
        {
            get
            {
                // True when the hovered column's hypertext style is Always, or when Control is the
                // only modifier held; Ctrl+Shift gives false, because ModifierKeys must equal
                // Keys.Control exactly.
                return GetHypertextStyle(movedOverColumn) == HypertextStyleEnum.Always || System.Windows.Forms.Control.ModifierKeys == Keys.Control;
            }
        }

        private Torravio.Framework.Application.AXGridViewControl _AXView;
        /// <summary>
        /// Cache used by GetAXColumnByFieldName; it starts dirty, so the first lookup builds it.
        /// </summary>
        private Dictionary<string, AXGridColumn> axColumnsByFieldName;
        private bool axColumnsByFieldNameDirty = true;
        public Func<int, string, string, string> GroupRowDisplayTextProvider;
        private System.Windows.Forms.Timer _DoubleClickTimer;
        private bool _IsInMinView = false;

        private SvgImageCollection svgImageCollection1;

        private int detailindeicatorwidth = 6;
        private System.Nullable<Rectangle> _movedOverHypertext = default(Rectangle?);
        private System.Nullable<bool> _ReadOnly = default(bool?);
        private bool _ShowCheckBoxes = false;
        private System.Windows.Forms.Timer autoFilterTimer;
        private Dictionary<int, Color> UsedColors = new Dictionary<int, Color>();
        private GridColumn categoryColumn;
        private GridColumn ClickedColumn;
        private IContainer components;
        private readonly Dictionary<GridFormatRule, GridFormatRuleValueProvider> _formatRuleProviders = new Dictionary<GridFormatRule, GridFormatRuleValueProvider>();
        private System.Windows.Forms.Timer focusedrowtimer;
        private bool isPositionLocked;
        private bool iscategorized = false;
        private System.Nullable<int> lastclickedrow = default(int?);
        private GridColumn movedOverColumn;
        private System.Drawing.Point movingPoint;
        private System.Windows.Forms.Timer movingTimer;
        private FindControl newFindControl;
        private object sortingFocusedRow;
        private bool sortingFocusedRowWasSelected;
        private System.Nullable<int> sortingindex = default(int?);
        private Stopwatch stopwatch = new Stopwatch();
        private Dictionary<int, Dictionary<string, string>> TooltipCache = new Dictionary<int, Dictionary<string, string>>();
        private bool testspeed;
        private int extraIndicatorWidth;

        private Dictionary<object, object> customsummaryvalues = new Dictionary<object, object>();

        private RepositoryItemComboBox rFieldNameEditor;

        private bool sorted = false;
        private TextEdit lastclickedtextbox;

        private int asyncTopRowIndex = -1;
        private int asyncTopRowPixel = -1;
        private Dictionary<int, RepositoryItemButtonEdit> deleteeditors = new Dictionary<int, RepositoryItemButtonEdit>();
        private bool discard = false;
        private int focusedhandle = -1;
        private bool GenerateAXFindPanel = true;
        private int indicatorwidth;
        private System.Guid loadingGuid = new System.Guid();
        private bool checkboxpressed;
        private object lastinserteddata;
        private bool isrowinserting = false;
        private bool disableleavingrow = false;
        private bool isLoading = false;
        private int listsourceindex = -1;
        private bool navigatingGrid = false;
        private int newAddedRow = -1;
        private PropertyDescriptor SortPropertyDescriptor;
        private System.Nullable<DateTime> start = default(System.Nullable<DateTime>);
        private Dictionary<int, string> RowPreviewCache = new Dictionary<int, string>();
        private bool restoreAsyncScrollPosition;
        private bool changiglayout;
        private int toprow = -1;
        private int toprowpixel = -1;
        private bool isDataBeingUpdated;

        /// <summary>
        /// Static, so every AXGridView in the process shares this one value.
        /// </summary>
        private static bool isEvenOddColorized = false;
        private System.Nullable<Rectangle> addpridattext = default(System.Nullable<Rectangle>);
        private bool areKeysUsedToScroll = false;
        private bool buttonorkeypressed;
        private object newAddedRowObject;
        private RepositoryItemButtonEdit rEditEdit;
        private bool settingfocused;

        /// <summary>
        /// Both constructors run Init, so a view gets the same setup with or without an owner grid.
        /// </summary>
        public AXGridView() : base()
        {
            this.Init();
        }

        public AXGridView(DevExpress.XtraGrid.GridControl ownerGrid) : base(ownerGrid)
        {
            this.Init();
        }

        private void InvalidateAXColumnCache()
        {
            // Only marks the cache; the rebuild waits until the next lookup, so many column
            // changes in a row cost a single rebuild.
            axColumnsByFieldNameDirty = true;
        }

        private Dictionary<string, AXGridColumn> GetAXColumnsByFieldName()
        {
            // Rebuilds when it is marked dirty or has never been built.
            if ((axColumnsByFieldNameDirty || (axColumnsByFieldName == null)))
            {
                // Blank field names are skipped. For duplicates the first column in GetAXColumns
                // order wins, because GroupBy keeps source order; two columns with field "Name"
                // map to the earlier one, and ToDictionary cannot throw on duplicate keys.
                axColumnsByFieldName = GetAXColumns()
                    .Where(x => (!string.IsNullOrWhiteSpace(x.FieldName)))
                    .GroupBy(x => x.FieldName)
                    .ToDictionary(x => x.Key, x => x.First());
                axColumnsByFieldNameDirty = false;
            }
            return axColumnsByFieldName;
        }

        private Torravio.Framework.IAXDataDescription datatobefoundafterloaded;

        private AXGridColumn GetAXColumnByFieldName(string fieldName)
        {
            AXGridColumn result;
            // Returns null for a blank name, and also for an unknown one, because TryGetValue
            // leaves result at null.
            if (string.IsNullOrWhiteSpace(fieldName))
                return null;
            GetAXColumnsByFieldName().TryGetValue(fieldName, out result);
            return result;
        }

        private void _AXView_BeforeSerialization(object sender, EventArgs e)
        {
            OnBeforeSerialization();
        }

        /// <summary>
        /// Uses the grid's own exporter, so the file holds what the view displays rather than data
        /// queried again.
        /// </summary>
        private void Export2ExcelTable()
        {
            string fileName = null;
            try
            {
                _ = DevExpress.Export.Xl.XlExport.CreateExporter(DevExpress.Export.Xl.XlDocumentFormat.Xlsx);
                var fbd = new SaveFileDialog
                {
                    Filter = "excel files (*.xlsx)|*.xlsx",
                    AddExtension = true,
                };
                using (fbd)
                {
                    // fileName is set only after Export returns, so the open prompt appears only
                    // for an export that did not throw.
                    if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        base.Export(DevExpress.XtraPrinting.ExportTarget.Xlsx, fbd.FileName);
                        fileName = fbd.FileName;
                    }
                    // Closes a visible splash wait form before the question is shown.
                    if (SplashScreenManager.Default != null && SplashScreenManager.Default.IsSplashFormVisible) SplashScreenManager.CloseDefaultWaitForm();
                    if (fileName != null && ShowDialogMessage("Přejete si vyexportovaný soubor otevřít?", "", Torravio.Framework.SupervisorCore.AXDialogButtons.YesNo) == Framework.SupervisorCore.AXDialogResultEnum.OK)
                    {
                        // UseShellExecute opens the file with the application the shell associates
                        // with .xlsx, not as an executable.
                        Process.Start(new ProcessStartInfo(fileName)
                        {
                            UseShellExecute = true
                        });
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are logged as CRITICAL. HideWaitForm below runs after both success and
                // a handled failure.
                ShowException(e, Torravio.Framework.LogSeverityEnum.CRITICAL, null);
            }
            HideWaitForm();
        }

        /// <summary>
        /// Builds the workbook from a new database query over the view's class instead of from grid
        /// cells. Nothing happens unless AXView is an AXColumnsView whose data source holds an
        /// AXView.
        /// </summary>
        private void ExportToExcelView()
        {
            string keyPropertyName = null;
            bool keyPropertyAdded = false;
            Dictionary<int, int> filteredRowOrder = null;
            if ((AXView as Torravio.Framework.Application.AXColumnsView)?.DataSource?.Data is Torravio.Framework.AXView v)
            {
                string fileName = null;
                // Computed before the query. It is null when neither the view nor the grid has a
                // filter, and then the query's own sort order is kept.
                filteredRowOrder = GetFilteredExportRowOrder(v);
                keyPropertyName = v.ObjectClassInfo.KeyProperty?.Name;
                // Only visible bound columns are exported; unbound columns have no database field
                // to select.
                var exportfields = this.VisibleColumns.OfType<AXGridColumn>().Where(x => x.AXColumn.UnboundType == DevExpress.Data.UnboundColumnType.Bound).ToList();
                // Local map, separate from the cached field, so the extra keys added below affect
                // only this export.
                var axColumnsByFieldName = GetAXColumns().Where(x => !string.IsNullOrWhiteSpace(x.FieldName))
                    .GroupBy(x => x.FieldName)
                    .ToDictionary(x => x.Key, x => x.First());
                using (var s = GetSession())
                {
                    using (XPView view = new XPView(s, v.ObjectClassInfo))
                    {
                        // The grid's active filter is combined with the view's criteria, and any
                        // part that names an unresolvable property is removed first.
                        view.Criteria = SanitizeCriteriaForExport(v.Criteria & ActiveFilterCriteria, v.ObjectClassInfo);
                        foreach (AXGridColumn col in exportfields)
                        {
                            var prop = GetExportViewProperty(v, col.FieldName);
                            // As the view's own loading does, a simple member that is neither persistent
                            // nor aliased is left out: the database cannot select it.
                            var member = prop?.Property is OperandProperty operand && operand.PropertyName?.Contains(".") == false ? v.ObjectClassInfo.FindMember(operand.PropertyName) : null;
                            // Properties on related objects (dotted paths) and computed
                            // expressions pass; a simple member is included only when it is
                            // persistent or aliased.
                            if (prop != null && (member == null || member.IsPersistent || member.IsAliased))
                            {
                                view.Properties.Add(new ViewProperty(prop.Name, prop.Sorting, prop.Property, prop.Group, true));
                                // Its sheet column takes the grid column's caption and format, also
                                // where the property's name differs from the column's field name.
                                if (!axColumnsByFieldName.ContainsKey(prop.Name))
                                    axColumnsByFieldName.Add(prop.Name, col);
                            }
                        }
                        // Sort properties are added in the grid's SortIndex order, so the first
                        // sorted column is the primary database sort.
                        foreach (AXGridColumn col in SortedColumns.OrderBy(x => x.SortIndex))
                        {
                            // Columns with no sort order and columns whose UnboundDataType is set
                            // are skipped.
                            if (!((col.SortOrder == DevExpress.Data.ColumnSortOrder.None) || (col.UnboundDataType != null)))
                            {
                                string sortPropertyPath = NormalizeExportPropertyPath(col.FieldName);
                                // A sort path that does not resolve against the class metadata is
                                // dropped, so the query does not fail on it.
                                if (IsValidExportPropertyPath(v.ObjectClassInfo, sortPropertyPath))
                                {
                                    view.Sorting.Add(new SortProperty(new OperandProperty(sortPropertyPath), (col.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending ? DevExpress.Xpo.DB.SortingDirection.Ascending : DevExpress.Xpo.DB.SortingDirection.Descending)));
                                }
                            }
                        }

                        // The key is fetched only when rows must be reordered and no visible
                        // column already supplies it; keyPropertyAdded records that it must stay
                        // out of the sheet.
                        if (filteredRowOrder != null && !string.IsNullOrWhiteSpace(keyPropertyName) && !view.Properties.OfType<ViewProperty>().Any(x => x.Name == keyPropertyName))
                        {
                            view.Properties.Add(new ViewProperty(keyPropertyName, DevExpress.Xpo.SortDirection.None, keyPropertyName, false, true));
                            keyPropertyAdded = true;
                        }

                        // With no exportable properties no dialog is shown and no file is written.
                        if ((view.Properties.Count > 0))
                        {
                            try
                            {
                                var exporter = DevExpress.Export.Xl.XlExport.CreateExporter(DevExpress.Export.Xl.XlDocumentFormat.Xlsx);
                                var fbd = new SaveFileDialog
                                {
                                    Filter = "excel files (*.xlsx)|*.xlsx",
                                    AddExtension = true,
                                };
                                using (fbd)
                                {
                                    if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                                    {
                                        ShowWaitWindow("načítám data ...");
                                        using (var file1 = new FileStream(fbd.FileName, FileMode.Create, FileAccess.ReadWrite))
                                        {
                                            fileName = fbd.FileName;
                                            using (var ax =
                                                exporter.CreateDocument(file1))
                                            {
                                                // Every fetched property except an added key. A key
                                                // the user has as a visible column stays in the
                                                // sheet.
                                                var sheetexportfields = view.Properties.OfType<ViewProperty>().Where(x => x.Fetch && (!keyPropertyAdded || x.Name != keyPropertyName)).ToList();
                                                using (var xlSheet = ax.CreateSheet())
                                                {
                                                    xlSheet.Name = "torravio export";
                                                    foreach (var onecol in sheetexportfields)
                                                    {
                                                        AXGridColumn axcol;
                                                        // Each property is matched to the grid column it
                                                        // was added for, so every data column has its
                                                        // width, format and header cell.
                                                        if (axColumnsByFieldName.TryGetValue(onecol.Name, out axcol))
                                                        {
                                                            using (var xlColumn = xlSheet.CreateColumn())
                                                            {
                                                                // Width is capped at 500 pixels; a best width of 720
                                                                // becomes 500, and one of 140 stays 140.
                                                                xlColumn.WidthInPixels = Math.Min(500, axcol.GetBestWidth());
                                                                string fmt = axcol.AXColumn.Mask;
                                                                bool isdate = axcol.AXColumn.DataType.ToBaseTypeIfNullable() == typeof(DateTime);
                                                                // A DateTime or DateTime? column without a mask gets
                                                                // a day.month.year format; ToBaseTypeIfNullable
                                                                // makes the nullable type count as a date.
                                                                if (isdate && fmt == null)
                                                                {
                                                                    fmt = "dd.MM.yyyy";
                                                                }
                                                                xlColumn.Formatting = DevExpress.Export.Xl.XlCellFormatting.FromNetFormat(fmt, isdate);
                                                            }
                                                        }
                                                    }
                                                    // Header row: one caption per property, written in
                                                    // the same order as the column formats and data
                                                    // cells, so all three line up.
                                                    using (var xlRow = xlSheet.CreateRow())
                                                    {
                                                        foreach (var onecol in sheetexportfields)
                                                        {
                                                            AXGridColumn axcol;
                                                            if (axColumnsByFieldName.TryGetValue(onecol.Name, out axcol))
                                                            {
                                                                using (var xlCell = xlRow.CreateCell())
                                                                {
                                                                    xlCell.Value = axcol.Caption;
                                                                }
                                                            }
                                                        }
                                                    }
                                                    var cnt = 0;
                                                    // Progress is rows written over view.Count. Row 50
                                                    // of 200 gives 0.25, shown as "25%". With no rows
                                                    // the loop does not run, so the division by zero
                                                    // never happens.
                                                    var max = view.Count;
                                                    IEnumerable<ViewRecord> rows = view.Cast<ViewRecord>();
                                                    if (filteredRowOrder != null && !string.IsNullOrWhiteSpace(keyPropertyName))
                                                    {
                                                        // Rows take the grid's visible order. Rows whose key
                                                        // is not in the map get int.MaxValue and go last,
                                                        // and because OrderBy is stable they keep the
                                                        // database sort among themselves.
                                                        rows = rows.OrderBy(x => GetFilteredExportRowOrder(x, keyPropertyName, filteredRowOrder));
                                                    }
                                                    foreach (var i in rows)
                                                    {
                                                        try
                                                        {
                                                            cnt = cnt + 1;
                                                            var percent = Convert.ToDouble(cnt) / Convert.ToDouble(max);
                                                            var pr = $"{Convert.ToInt32(percent * 100)}%";
                                                            ShowWaitWindow("vytvářím excel ...", pr);
                                                            using (var xlRow = xlSheet.CreateRow())
                                                            {
                                                                foreach (var col in sheetexportfields)
                                                                {
                                                                    using (var cell = xlRow.CreateCell())
                                                                    {
                                                                        var val = i[col.Name];
                                                                        // A DateTime goes in as a date value, so the
                                                                        // column's date formatting applies to it; other
                                                                        // values go through FromObject.
                                                                        if (val is DateTime d)
                                                                        {
                                                                            cell.Value = new XlVariantValue() { DateTimeValue = d };
                                                                        }
                                                                        else
                                                                        {
                                                                            cell.Value = XlVariantValue.FromObject(val);
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            ShowException(ex, Torravio.Framework.LogSeverityEnum.CRITICAL, null);
                                                            // A failing row is logged and the method returns at
                                                            // once, so the open prompt below is not reached.
                                                            return;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        if (SplashScreenManager.Default != null && SplashScreenManager.Default.IsSplashFormVisible) SplashScreenManager.CloseDefaultWaitForm();
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                ShowException(e, Torravio.Framework.LogSeverityEnum.CRITICAL, null);
                            }
                            HideWaitForm();
                        }
                    }
                }
                // The question is asked only when a file was created.
                if (fileName != null)
                {
                    if (ShowDialogMessage("Přejete si vyexportovaný soubor otevřít?", "", Torravio.Framework.SupervisorCore.AXDialogButtons.YesNo)
                        == Framework.SupervisorCore.AXDialogResultEnum.OK)
                    {
                        Process.Start(new ProcessStartInfo(fileName)
                        {
                            UseShellExecute = true
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Maps each visible data row's object key to its position in the grid. Returns null when
        /// neither the view criteria nor the grid filter is set.
        /// </summary>
        private Dictionary<int, int> GetFilteredExportRowOrder(Torravio.Framework.AXView view)
        {
            if (view == null || (Equals(view.Criteria, null) && Equals(ActiveFilterCriteria, null)))
            {
                return null;
            }

            var result = new Dictionary<int, int>();

            // The counter is passed to GetVisibleRowHandle as a visible index and converted to a
            // row handle.
            for (int rowHandle = 0; rowHandle < this.RowCount; rowHandle++)
            {
                int visibleRowHandle = this.GetVisibleRowHandle(rowHandle);
                // Group rows, the new item row and invalid handles carry no record and are
                // skipped.
                if (visibleRowHandle < 0 || this.IsGroupRow(visibleRowHandle) || this.IsNewItemRow(visibleRowHandle))
                {
                    continue;
                }

                int? oid = null;
                // The key comes first from the view record at the row's list source index, then
                // from the view's key lookup, and last from the row object itself.
                int listSourceRowIndex = this.DataController.GetListSourceRowIndex(visibleRowHandle);

                if (listSourceRowIndex >= 0)
                {
                    Torravio.Framework.AXViewRecord item = view.GetItem(listSourceRowIndex);
                    oid = item?.Oid ?? view.GetKey(listSourceRowIndex);
                }

                if (!oid.HasValue)
                {
                    var rowEntity = this.GetRow(visibleRowHandle) as Torravio.Framework.AXViewRecord;
                    if (rowEntity != null)
                    {
                        oid = rowEntity.Oid;
                    }
                }

                // Only the first occurrence of a key counts, and positions are dense. Visible keys
                // 17, 5, 17, 9 give {17:0, 5:1, 9:2}.
                if (oid.HasValue && !result.ContainsKey(oid.Value))
                {
                    result.Add(oid.Value, result.Count);
                }
            }

            // An empty map becomes null, so the export keeps the database order.
            return result.Count == 0 ? null : result;
        }

        private int GetFilteredExportRowOrder(DevExpress.Xpo.ViewRecord row, string keyPropertyName, Dictionary<int, int> rowOrder)
        {
            if (rowOrder != null)
            {
                // Only an int key that is found in the map gives a position. A missing, null or
                // non-int key falls through to int.MaxValue, which sorts the row last.
                if (row?[keyPropertyName] is int oid && rowOrder.TryGetValue(oid, out int order))
                {
                    return order;
                }
            }

            return int.MaxValue;
        }

        private DevExpress.Xpo.ViewProperty GetExportViewProperty(Torravio.Framework.AXView view, string fieldName)
        {
            if (view?.Properties == null || string.IsNullOrWhiteSpace(fieldName))
            {
                return null;
            }

            // Tries the field name as is, then with the "!Key" and "!" markers removed.
            // "Customer!Key" falls back to "Customer".
            return view.Properties[fieldName] ?? view.Properties[fieldName.Replace("!Key", "").Replace("!", "")];
        }

        private DevExpress.Data.Filtering.CriteriaOperator SanitizeCriteriaForExport(DevExpress.Data.Filtering.CriteriaOperator criteria, DevExpress.Xpo.Metadata.XPClassInfo classInfo)
        {
            // Works recursively. Only group nodes are rebuilt; any other node is kept whole or
            // dropped whole.
            if (criteria is null)
            {
                return null;
            }

            if (criteria is GroupOperator grp)
            {
                // Each operand is cleaned separately. A group left with a single operand collapses
                // to that operand instead of a one-item group.
                var operands = grp.Operands.Select(x => SanitizeCriteriaForExport(x, classInfo)).ToArray();
                if (operands.Length == 0)
                {
                    return null;
                }

                if (operands.Length == 1)
                {
                    return operands[0];
                }

                return new GroupOperator(grp.OperatorType, operands);
            }

            // A non-group node with any unresolvable property anywhere inside it is dropped
            // entirely, not trimmed.
            if (!IsCriteriaValidForExport(criteria, classInfo))
            {
                return null;
            }

            return criteria;
        }

        /// <summary>
        /// Walks property, unary, binary, between, in and function nodes. Null and every other node
        /// type (constant values, for example) count as valid, so only property references can make
        /// a criterion fail.
        /// </summary>
        private bool IsCriteriaValidForExport(DevExpress.Data.Filtering.CriteriaOperator criteria, DevExpress.Xpo.Metadata.XPClassInfo classInfo)
        {
            if (criteria is null)
            {
                return true;
            }

            if (criteria is OperandProperty op)
            {
                return IsValidExportPropertyPath(classInfo, op.PropertyName);
            }

            if (criteria is UnaryOperator un)
            {
                return IsCriteriaValidForExport(un.Operand, classInfo);
            }

            if (criteria is BinaryOperator bin)
            {
                return IsCriteriaValidForExport(bin.LeftOperand, classInfo) && IsCriteriaValidForExport(bin.RightOperand, classInfo);
            }

            if (criteria is BetweenOperator bet)
            {
                return IsCriteriaValidForExport(bet.TestExpression, classInfo) && IsCriteriaValidForExport(bet.BeginExpression, classInfo) && IsCriteriaValidForExport(bet.EndExpression, classInfo);
            }

            if (criteria is InOperator inOp)
            {
                return IsCriteriaValidForExport(inOp.LeftOperand, classInfo) && inOp.Operands.All(x => IsCriteriaValidForExport(x, classInfo));
            }

            if (criteria is FunctionOperator fn)
            {
                return fn.Operands.All(x => IsCriteriaValidForExport(x, classInfo));
            }

            return true;
        }

        private bool IsValidExportPropertyPath(DevExpress.Xpo.Metadata.XPClassInfo classInfo, string propertyPath)
        {
            if (classInfo == null || string.IsNullOrWhiteSpace(propertyPath))
            {
                return false;
            }

            propertyPath = NormalizeExportPropertyPath(propertyPath);
            if (string.IsNullOrWhiteSpace(propertyPath))
            {
                return false;
            }

            // A direct member resolves at once. Otherwise ParsePath handles dotted paths through
            // references, such as "Customer.Name", and throws when a segment does not resolve;
            // that exception becomes false.
            if (classInfo.FindMember(propertyPath) != null)
            {
                return true;
            }

            try
            {
                classInfo.ParsePath(propertyPath);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private string NormalizeExportPropertyPath(string propertyPath)
        {
            if (string.IsNullOrWhiteSpace(propertyPath))
            {
                return propertyPath;
            }

            // "Customer!Key" becomes "Customer", and "Owner!" becomes "Owner". Null or blank input
            // is returned unchanged.
            return propertyPath.Replace("!Key", "").Replace("!", "");
        }

        /// <summary>
        /// Cancel aborts; No prints all filtered and sorted rows; any other answer prints only the
        /// selected rows.
        /// </summary>
        private void printtable()
        {
            var response = ShowDialogMessage("Tisknout pouze vybrané řádky?", "Dotaz", Torravio.Framework.SupervisorCore.AXDialogButtons.AllYesNoCancel);
            if ((response != Torravio.Framework.SupervisorCore.AXDialogResultEnum.Cancel))
            {
                // v stays null when the data is not an AXView; the print still runs, but without
                // the row preload or the loading suspension.
                var v = ((Torravio.Framework.Application.AXColumnsView)AXView).Data as Torravio.Framework.AXView;
                try
                {
                    // Reset first so a previous selected-only setting does not carry over to a No
                    // answer.
                    this.OptionsPrint.PrintSelectedRowsOnly = false;
                    if (response == Torravio.Framework.SupervisorCore.AXDialogResultEnum.No)
                    {
                        if ((v != null))
                        {
                            // Called on No so that all filtered rows are available to the print
                            // before the preview builds.
                            this.DataController.GetAllFilteredAndSortedRows();
                        }
                    }
                    else
                    {
                        this.OptionsPrint.PrintSelectedRowsOnly = true;
                    }

                    if ((v != null))
                    {
                        // Async loading stays suspended while the preview is built. It is resumed
                        // below, outside the try, so a failed preview also restores it.
                        v.AsyncLoadingSuspended = true;
                    }

                    GridControl.ShowRibbonPrintPreview();
                }
                catch (Exception ex)
                {
                    Torravio.Framework.SupervisorCore.ShowException(ex, Torravio.Framework.LogSeverityEnum.CRITICAL, null);
                }
                if ((v != null))
                {
                    v.AsyncLoadingSuspended = false;
                }
            }
        }

        private void _AXView_ShowReportRequested(object sender, EventArgs e)
        {
            if (Torravio.Framework.SupervisorCore.CanBeDataExported)
            {
                // Only DoWorkEventArgs whose Argument is boolean true selects the Excel export;
                // any other arguments select printing.
                if (e is DoWorkEventArgs dw && dw.Argument is bool b && b)
                {
                    this.ExportToExcelView();
                }
                else
                {
                    printtable();
                }
            }
            else
            {
                ShowDialogMessage("Nemáte oprávnění k exportu dat");
            }
        }


        private void _DoubleClickTimer_Tick(object sender, EventArgs e)
        {
            // Forgets the last clicked row once the interval passes, so a later click starts
            // fresh, and stops the timer so it fires only once per start.
            lastclickedrow = null;
            DoubleClickTimer.Stop();
        }

        private void autoFilterTimer_Tick(object sender, EventArgs e)
        {
            // Stopped before applying, so each start of the timer applies the find text only once.
            autoFilterTimer.Stop();
            ApplyAXFindText();
        }


        private void AXGridView_CellValueChanged(object sender, CellValueChangedEventArgs e)
{
    // Editing a cell of the newly added row moves the new item row to the bottom.
    if (e.RowHandle == newAddedRow)
    {
        this.OptionsView.NewItemRowPosition = NewItemRowPosition.Bottom;  
    }
    // Column widths are refitted after every cell value change, whichever row was edited.
    BestFit();
}
private void AXGridView_ColumnFilterChanged(object sender, EventArgs e)
{
    // Brings the form holding the grid to the front after a filter change; for a grid with no form
    // the null checks make this do nothing.
    GridControl?.FindForm()?.Activate();
}
    }
}
