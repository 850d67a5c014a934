/*
 * Adds behaviour to a DevExpress grid view that is tied to an AXView model: it copies the live
 * layout back into that model, keeps the user's place in the grid across data reloads, rewrites
 * filters, and sends keys to context-menu items. SavePosition and RestorePosition share the fields
 * toprow, toprowpixel, sortingindex and focusedhandle, plus the isPositionLocked flag. A save
 * should come before the reload and a restore after it. The restore uses those values, resets the
 * scroll fields to -1 and clears the lock. OnBeforeSerialization pushes filter, view options,
 * column state and format rules into AXView so the model can be stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.Utils.Serializing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Filtering.Provider;
using DevExpress.XtraGrid.Menu;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.Customization;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using System.ComponentModel;
using DevExpress.XtraPrinting;
using DevExpress.Drawing.Printing;
using DevExpress.XtraEditors.Repository;
using DevExpress.Xpo;


namespace Torravio.Win.Controls
{
    public partial class AXGridView
        : GridView, IAXActiveEditorProvider
    {
        protected override string GetFilterDisplayTextByColumn(GridColumn column, object val)
        {
            return base.GetFilterDisplayTextByColumn(column, val);
        }

        void AXGridView_PrintInitialize(object sender, PrintInitializeEventArgs e)
        {
            // The printing system is set to A4 paper with the margins warning turned off before
            // any print or export preview is built.
            var ps = e.PrintingSystem as PrintingSystemBase;
            ps.PageSettings.PaperKind = DXPaperKind.A4;
            ps.ShowMarginsWarning = false;
        }

        public override void ApplyColumnsFilter()
        {
            // The wait window stays visible while the base class applies the column filters, which
            // can take time on large data sources.
            SupervisorCore.ShowWaitWindow();
            base.ApplyColumnsFilter();
            SupervisorCore.HideWaitForm();
        }

        /// <summary>
        /// Only summaries on columns whose AXColumn data type is decimal are handled here. Columns
        /// of any other type, or summary items that are not GridSummaryItem, are left to the grid's
        /// default calculation.
        /// </summary>
        void AXGridView_CustomSummaryCalculate(object sender, CustomSummaryEventArgs e)
        {
            var item = e.Item as GridSummaryItem;
            if (item != null)
            {
                var col = GetAXColumnByFieldName(item.FieldName);
                if (col != null)
                {
                    if (col.AXColumn.DataType == typeof(decimal))
                    {
                        CustomSummary<decimal>(col, e);
                    }
                }
            }
        }

        /// <summary>
        /// The grid calls this for each stage of a custom summary (Start, Calculate, Finalize).
        /// Only the Finalize stage produces the shown total, and it works from the current
        /// selection rather than from the values passed in during Calculate.
        /// </summary>
        void CustomSummary<T>(AXGridColumn col, CustomSummaryEventArgs e)
        {
            // One entry is kept per summary item, so a repeated Start for the same item does not
            // add a duplicate key.
            if (e.SummaryProcess == CustomSummaryProcess.Start && !customsummaryvalues.ContainsKey(e.Item))
            {
                customsummaryvalues.Add(e.Item, default(T));
            }

            if (e.SummaryProcess == CustomSummaryProcess.Calculate)
            {

#pragma warning disable CS8605 // Boxing-Konvertierung eines möglicherweise NULL-Werts
                if (e.FieldValue is T && e.FieldValue is T && IsRowSelected(e.RowHandle))
#pragma warning restore CS8605 // Boxing-Konvertierung eines möglicherweise NULL-Werts
                {
                    object x = null;
                    customsummaryvalues[e.Item] = x;
                }
            }

            // The total is the sum over the selected rows only. For example, with two selected
            // rows holding 10.5 and 4.5 in this field the footer shows 15. With no selection it
            // shows 0. Rows that do not implement IAXDataDescription are skipped.
            if (e.SummaryProcess == CustomSummaryProcess.Finalize)
            {
                if (typeof(T) == typeof(decimal))
                {
                    var sum = default(decimal);
                    foreach (var ahandle in this.GetSelectedRows())
                    {
                        var avalue = GetRow(ahandle) as IAXDataDescription;
                        if (avalue != null)
                        {
                            sum += avalue.GetValue<decimal>(col.FieldName);
                        }
                    }
                    e.TotalValue = sum;
                }
            }
        }

        /// <summary>
        /// Preview text may hold HTML, which is converted to plain text for display. A null preview
        /// stays null. In testspeed mode the text is passed through unchanged.
        /// </summary>
        void AXGridView_CalcPreviewText(object sender, CalcPreviewTextEventArgs e)
        {
            if (testspeed)
            {
                return;
            }
            e.PreviewText = e.PreviewText?.ConvertHTMLString2PlainString();
        }

        /// <summary>
        /// These three overrides turn on pixel-based scrolling by default, for rows with automatic
        /// height, and for rows that show previews.
        /// </summary>
        protected override bool IsAllowPixelScrollingAutoRowHeight
        {
            get { return true; }
        }

        protected override bool IsAllowPixelScrollingByDefault
        {
            get { return true; }
        }

        protected override bool IsAllowPixelScrollingPreview
        {
            get { return true; }
        }


        /// <summary>
        /// Supplies the project's own view-model provider for the Excel-style column filter popup
        /// in place of the stock one.
        /// </summary>
        protected override GridExcelFilteringUIViewModelProvider CreateProvider()
        {
            return new AXGridExcelFilteringUIViewModelProvider(this);
        }


        /// <summary>
        /// Hidden columns are synced from AXView inside one Begin/EndUpdate pair, so the layout
        /// refreshes once. This happens before the base class builds the customization form that
        /// lists them.
        /// </summary>
        protected override CustomizationForm CreateCustomizationForm()
        {
            BeginUpdate();
            AXView.UpdateHiddenColumns();
            EndUpdate();
            return base.CreateCustomizationForm();
        }

        /// <summary>
        /// NoAction stops the grid from showing its built-in message box when a cell value or a row
        /// fails validation.
        /// </summary>
        void AXGridView_InvalidValueException(object sender, InvalidValueExceptionEventArgs e)
        {
            e.ExceptionMode = ExceptionMode.NoAction;
        }
        void AXGridView_InvalidRowException(object sender, InvalidRowExceptionEventArgs e)
        {
            e.ExceptionMode = ExceptionMode.NoAction;
        }

        /// <summary>
        /// Every filter the grid applies passes through here. Time parts are removed from date
        /// comparisons, new rows can be kept visible, and full-text operators are rewritten into
        /// the criteria that the field metadata asks for.
        /// </summary>
        void AXGridView_SubstituteFilter(object sender, SubstituteFilterEventArgs e)
        {
            e.Filter = e.Filter.IgnoreTimePart();
            // While the viewer is creating records and the view is editable, the filter is ORed
            // with IsNew = true. A freshly added row then stays visible even when it does not
            // match the user's filter.
            if (AXView?.Viewer.ViewerMode == AXViewerControl.ViewerModeEnum.Create)
            {
                if (AXView?.ReadOnly == false)
                {
                    e.Filter |= new BinaryOperator("IsNew", true);
                }
            }
            // ChangeFilter visits each FunctionOperator in the criteria tree. The lambda returns
            // either a replacement operator or the original, and the first resulting criteria
            // becomes the new filter.
            e.Filter = AXDatalayer.ChangeFilter<FunctionOperator, FunctionOperator>(x =>
           {
               if (x != null)
               {
                   if (x is FunctionOperator fo)
                   {
                       if (fo.OperatorType == FunctionOperatorType.FullTextContains)
                       {
                           if (fo.Operands.First() is OperandProperty op)
                           {
                               if (fo.Operands.Last() is OperandValue val)
                               {
                                   var name = op.PropertyName;
                                   var value = val.Value?.ToString();
                                   // Blank search values and properties that IsFulltext does not
                                   // map to a non-null value keep the original FullTextContains
                                   // operator.
                                   if (!string.IsNullOrWhiteSpace(value))
                                   {
                                       if (AXView.MemberMetadata != null)
                                       {
                                           var norm = AXView.MemberMetadata.IsFulltext(name);
                                           if (norm != null)
                                           {
                                               return value.GetFulltextCriteria(norm) as FunctionOperator;
                                           }
                                       }
                                   }
                               }
                           }
                       }
                   }
               }
               return x;
           }, e.Filter).First();
        }





        void AXGridView_DoubleClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// When the editor closes on the column that drives the primary sort (SortIndex 0), the row
        /// is committed at once. It can then move to its sorted place instead of waiting until
        /// focus leaves the row.
        /// </summary>
        void AXGridView_HiddenEditor(object sender, EventArgs e)
        {
            if (FocusedColumn.SortIndex == 0)
            {
                UpdateCurrentRow();
            }
        }

        void AXGridView_RowUpdated(object sender, RowObjectEventArgs e)
        {
        }

        /// <summary>
        /// Keeps the row held in newAddedRowObject after every other row, whatever the sort. Result
        /// 1 ranks the first object higher and -1 ranks it lower. Handled overrides the default
        /// comparison. When no row is pending, the normal sort applies.
        /// </summary>
        void AXGridView_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            if (newAddedRowObject == null)
            {
                return;
            }
            if (e.RowObject1 == newAddedRowObject)
            {
                e.Result = 1;
                e.Handled = true;
                return;
            }
            if (e.RowObject2 == newAddedRowObject)
            {
                e.Result = -1;
                e.Handled = true;
            }
        }

        void AXGridView_GroupRowExpanding(object sender, RowAllowEventArgs e)
        {
            // In one-open-group mode every group is collapsed, then the parent of the group being
            // opened is expanded again. The event is not cancelled, so only the path down to the
            // requested group stays open.
            if (AXView?.OnlyOneSelectedGroup ?? false)
            {
                var pid = this.DataController.GetParentRowHandle(e.RowHandle);
                CollapseAllGroups();
                this.ExpandGroupRow(pid);
            }
        }

        /// <summary>
        /// Only AXDataObject rows are checked. The row is valid when the value info it reports
        /// carries no error, and that same error text is what the grid shows.
        /// </summary>
        void AXGridView_ValidateRow(object sender, ValidateRowEventArgs e)
        {
            var obj = e.Row;
            if (obj is AXDataObject)
            {
                var tobj = (AXDataObject)obj;
                e.Valid = tobj.Values.GetValueInfo("").Error == null;
                e.ErrorText = tobj.Values.GetValueInfo("").Error;
            }
        }

        void AXGridView_MasterRowCollapsed(object sender, CustomMasterRowEventArgs e)
        {
            // The indicator column was widened while a detail was open. It returns to the stored
            // width only once no master row has details expanded.
            if (!IsAnyDetails)
            {
                IndicatorWidth = indicatorwidth;
            }
        }

        /// <summary>
        /// Detaches every handler this view subscribed, including the static
        /// IsEvenOddColorizedChanged event, which would otherwise keep the view reachable.
        /// GridControl and its ToolTipController must still be assigned, because their events are
        /// detached here too. Each line must match a subscription made elsewhere with the same
        /// handler method.
        /// </summary>
        void deInit()
        {
            AXGridView.IsEvenOddColorizedChanged -= new EventHandler(AXGridView_IsEvenOddColorizedChanged);
            this.PopupMenuShowing -= new PopupMenuShowingEventHandler(this.AXGridView_PopupMenuShowing);
            this.ShownEditor -= new EventHandler(this.AXGridView_ShownEditor);
            this.CustomColumnDisplayText -= new DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventHandler(this.AXGridView_CustomColumnDisplayText);
            this.CustomDrawCell -= new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.AXGridView_CustomDrawCell);
            this.CustomDrawRowPreview -= new DevExpress.XtraGrid.Views.Base.RowObjectCustomDrawEventHandler(this.AXGridView_CustomDrawRowPreview);
            this.GridControl.VisibleChanged -= new EventHandler(this.GridControl_VisibleChanged);
            this.ShowingEditor -= new System.ComponentModel.CancelEventHandler(this.AXGridView_ShowingEditor);
            this.RowClick -= new RowClickEventHandler(this.AXGridView_RowClick);
            this.RowCellStyle -= new RowCellStyleEventHandler(this.AXGridView_RowCellStyle);
            this.RowCellClick -= new RowCellClickEventHandler(this.AXGridView_RowCellClick);
            this.CustomRowCellEdit -= new CustomRowCellEditEventHandler(this.AXGridView_CustomRowCellEdit);
            this.CustomUnboundColumnData -= new DevExpress.XtraGrid.Views.Base.CustomColumnDataEventHandler(this.AXGridView_CustomUnboundColumnData);
            this.MeasurePreviewHeight -= new DevExpress.XtraGrid.Views.Grid.RowHeightEventHandler(this.AXGridView_MeasurePreviewHeight1);
            this.FocusedColumnChanged -= new DevExpress.XtraGrid.Views.Base.FocusedColumnChangedEventHandler(this.AXGridView_FocusedColumnChanged);
            this.ColumnFilterChanged -= new EventHandler(this.AXGridView_ColumnFilterChanged);
            this.SelectionChanged -= new DevExpress.Data.SelectionChangedEventHandler(this.AXGridView_SelectionChanged);
            this.FocusedRowChanged -= new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.AXGridView_FocusedRowChanged);
            this.CustomDrawRowIndicator -= new RowIndicatorCustomDrawEventHandler(this.AXGridView_CustomDrawRowIndicator);
            this.MouseDown -= new MouseEventHandler(this.AXGridView_MouseDown);
            this.MouseUp -= new MouseEventHandler(this.AXGridView_MouseUp);
            this.MasterRowGetRelationCount -= new DevExpress.XtraGrid.Views.Grid.MasterRowGetRelationCountEventHandler(this.AXGridView_MasterRowGetRelationCount);
            this.CalcRowHeight -= new DevExpress.XtraGrid.Views.Grid.RowHeightEventHandler(this.AXGridView_CalcRowHeight);
            this.MouseMove -= new MouseEventHandler(this.AXGridView_MouseMove);
            this.MouseLeave -= new EventHandler(this.AXGridView_MouseLeave);
            this.KeyDown -= new KeyEventHandler(this.AXGridView_KeyDown);
            this.KeyUp -= new KeyEventHandler(this.AXGridView_KeyUp);
            this.CellValueChanged -= new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.AXGridView_CellValueChanged);
            this.CustomColumnSort -= new CustomColumnSortEventHandler(this.AXGridView_CustomColumnSort);
            this.RowUpdated -= new DevExpress.XtraGrid.Views.Base.RowObjectEventHandler(this.AXGridView_RowUpdated);
            this.GridControl.LostFocus -= new EventHandler(this.GridControl_LostFocus);
            this.GridControl.SizeChanged -= new EventHandler(this.GridControl_SizeChanged);
            this.StartSorting -= new EventHandler(this.AXGridView_StartSorting);
            this.EndSorting -= new EventHandler(this.AXGridView_EndSorting);
            this.GridControl.ToolTipController.GetActiveObjectInfo -= this.ToolTipController_GetActiveObjectInfo;
            this.CustomDrawGroupRow -= new RowObjectCustomDrawEventHandler(this.AXGridView_CustomDrawGroupRow);
        }

        void AXGridView_MeasurePreviewHeight1(object sender, RowHeightEventArgs e)
        {
        }

        public override void RefreshData()
        {
            base.RefreshData();
        }
        protected override void OnDataControllerError(string lastError)
        {
            base.OnDataControllerError(lastError);
        }

        /// <summary>
        /// Outside edit mode every key may act as a shortcut. While an editor is active only F1 to
        /// F12 pass, so Keys.F5 is accepted and Keys.Delete is not, leaving normal keys to the
        /// editor.
        /// </summary>
        public bool IsKeyValidShortCut(Keys key)
        {
            return !IsEditing || (key >= Keys.F1 && key <= Keys.F12);
        }

        public override void LayoutChanged()
        {
            base.LayoutChanged();
            if (testspeed == true)
            {
                return;
            }
        }

        /// <summary>
        /// Copies the live grid state back into the AXView model so it can be stored. Column width,
        /// order, grouping, sorting, filter, view options and conditional formats are all written
        /// to the model objects.
        /// </summary>
        public void OnBeforeSerialization()
        {
            var stableview = (GridView)this;
            // For a view bound to a detail relation, the layout is read from the GridView whose
            // LevelName matches this level's relation name. That view is the clone the user
            // actually sees. Otherwise this view is used.
            if (!string.IsNullOrWhiteSpace(AXView?.FieldName) && GetLevelNode() != null)
            {
                foreach (BaseView item in GridControl.Views)
                {
                    if (item is GridView)
                    {
                        var detailview = (GridView)item;
                        var relationname = GetLevelNode().RelationName;
                        if (detailview.LevelName == relationname)
                        {
                            stableview = detailview;
                            break;
                        }
                    }
                }
            }
            // StoreAllOptions makes the grid's own layout serialization include every column
            // option, not only the changed ones.
            OptionsLayout.Columns.StoreAllOptions = true;
            if (AXView != null)
            {
                var wasminview = IsInMinView;

                // Min view is switched off while the state is read, so the values captured are
                // those of the normal layout. The flag is restored at the end of this block.
                IsInMinView = false;
                AXView.Criteria = stableview.ActiveFilterCriteria;
                AXView.ShowHeaders = (stableview).OptionsView.ShowColumnHeaders;
                AXView.ShowAutoFilterRow = (stableview).OptionsView.ShowAutoFilterRow;
                AXView.ShowGroupPanel = (stableview).OptionsView.ShowGroupPanel;
                // Any border style whose enum value is above NoBorder counts as a visible border.
                AXView.ShowBorders = (uint)stableview.BorderStyle > (uint)DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
                AXView.ShowIndentColumn = (stableview).OptionsView.ShowIndicator;
                AXView.ShowHorzLines = (stableview).OptionsView.ShowHorizontalLines != DevExpress.Utils.DefaultBoolean.False;
                AXView.ShowVertLines = (stableview).OptionsView.ShowVerticalLines != DevExpress.Utils.DefaultBoolean.False;
                AXView.ShowFindPanel = stableview.IsFindPanelVisible;
                AXView.ShowGroupedColumns = (stableview).OptionsView.ShowGroupedColumns;
                // Caption-when-grouped is inferred from whether the group row format still
                // contains the {0} placeholder for the column caption.
                AXView.ShowCaptionWhenGrouped = (stableview).GroupFormat.Contains("{0}");
                AXView.ShowFooter = (stableview).OptionsView.ShowFooter;

                foreach (GridColumn ocolumn in Columns)
                {
                    if (ocolumn is AXGridColumn)
                    {
                        var col = (AXGridColumn)ocolumn;
                        var visiblecolumn = ocolumn;
                        // When the layout comes from a detail clone, the matching clone column is
                        // found by FieldName and its state is read instead of this view's own
                        // column.
                        if (stableview != this)
                        {
                            foreach (GridColumn view in stableview.Columns)
                            {
                                if (view.FieldName == ocolumn.FieldName)
                                {
                                    visiblecolumn = view;
                                    break;
                                }
                            }
                        }
                        col.AXColumn.BeginUpdate();
                        col.AXColumn.ColumnIndex = visiblecolumn.VisibleIndex;
                        // Widths are stored at 96 DPI so they do not depend on the screen. At 144
                        // DPI, a column 150 pixels wide is stored as 96 / 144 × 150 = 100.
                        var temp = 96d / Convert.ToDouble(GridControl.DeviceDpi);
                        col.AXColumn.Width = Convert.ToInt32(temp * visiblecolumn.Width);
                        col.AXColumn.Visible = visiblecolumn.Visible;
                        col.AXColumn.GroupInterval = visiblecolumn.GroupInterval;
                        col.AXColumn.GroupIndex = visiblecolumn.GroupIndex;
                        // Sort order and sort position go into one signed number, with the sign
                        // for the direction and the magnitude for the position plus one. Ascending
                        // with SortIndex 0 gives 1. Descending with SortIndex 2 gives -3. An
                        // unsorted, ungrouped column (both indexes -1) gives 0. Grouped columns
                        // use the GroupIndex when it is larger.
                        col.AXColumn.SortIndex = (visiblecolumn.SortOrder == ColumnSortOrder.Ascending ? 1 : -1) *
                                                 Math.Abs(Math.Max(visiblecolumn.SortIndex, visiblecolumn.GroupIndex) + 1);
                        // Bound columns store no expression, so only unbound columns keep their
                        // UnboundExpression in the model.
                        col.AXColumn.UnboundExpression = visiblecolumn.UnboundType == UnboundColumnType.Bound
                            ? null
                            : visiblecolumn.UnboundExpression;
                        col.AXColumn.ColumnAutoFilterCondition = visiblecolumn.OptionsFilter.AutoFilterCondition;
                        StoreColumnSummaries(col);
                        col.AXColumn.EndUpdate(false);
                    }
                }
                // The model's columns are sorted again after their indexes changed above.
                AXView.Columns.Sort();

            // Format rules are rebuilt from scratch on every save, one AXConditionalFormatting per
            // grid format rule.
            AXView.Formats.Clear();
            foreach (var item in FormatRules)
            {
                // A rule without a name gets a new GUID as its name, because the name is also the
                // key used to load and store its model object.
                if (string.IsNullOrWhiteSpace(item.Name))
                {
                    item.Name = Guid.NewGuid().ToString();
                }
                var format = new AXConditionalFormatting(AXView.Form, item.Name);
                format.Load();
                var serializer = new XmlXtraSerializer();
                using (var stream = new System.IO.MemoryStream())
                {
                    // Each rule is written with the DevExpress XML serializer under the root name
                    // torravio. The related columns are kept by name, so they can be found again
                    // when the layout is loaded.
                    serializer.SerializeObject(item, stream, "torravio");
                    format.Layout = stream.ToXml();
                    if (item.Column != null)
                    {
                        format.ColumnName = item.Column.Name;
                    }
                    if (item.ColumnApplyTo != null)
                    {
                        format.ApplyToColumnName = item.ColumnApplyTo.Name;
                    }
                }
                AXView.Formats.Add(format);
            }
                IsInMinView = wasminview;
            }
        }

        /// <summary>
        /// Opens the hyperlink under the mouse only while Ctrl is held and the cursor lies inside
        /// the hypertext area recorded by the mouse-move handling. Returns true when a link was
        /// opened, and false in every other case.
        /// </summary>
        public bool OpenLink()
        {
            var pt = this.PointToClient(Cursor.Position);
            if (ctrlpressed)
            {
                if (movedOverHypertext.HasValue)
                {
                    if (movedOverHypertext.Value.Contains(pt))
                    {
                        var hit = CalcHitInfo(pt);
                        AXGridColumn axcol = null;
                        // In a detail clone the cell's column is not an AXGridColumn. The matching
                        // column is looked up by FieldName in the source view that holds the AX
                        // columns.
                        if (SourceView is AXGridView)
                        {
                            if (hit.Column != null)
                            {
                                axcol = ((AXGridView)SourceView).GetAXColumnByFieldName(hit.Column.FieldName);
                            }
                        }
                        else if (hit.Column is AXGridColumn)
                        {
                            axcol = (AXGridColumn)hit.Column;
                        }
                        if (hit != null)
                        {
                            if (axcol != null)
                            {
                                if (axcol.IsHyperlink)
                                {
                                    // The clicked row is focused and pushed to AXView as the
                                    // focused object before both OpenLink overloads run. Link
                                    // actions that read the focused object then see the clicked
                                    // row.
                                    FocusedRowHandle = CalcHitInfo(pt)?.RowHandle ?? FocusedRowHandle;
                                    var obj = GetRow(hit.RowHandle);
                                    this.UpdateAXViewFocusedObject(obj);
                                    axcol.AXColumn.OpenLink();
                                    axcol.AXColumn.OpenLink(obj);
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Sends a key to the view's context menu, starting at its root item.
        /// </summary>
        public void PressShortCut(Keys key)
        {
            PressShortCut((AXMenuItem) AXView.GetContextMenu(), key);
        }

        /// <summary>
        /// Walks the menu tree depth-first and clicks every enabled item whose shortcut parses to
        /// the key. It does not stop after the first match. F11 is never dispatched, and keys
        /// rejected by IsKeyValidShortCut stop the walk before it starts.
        /// </summary>
        public void PressShortCut(AXMenuItem item, Keys key, bool control = false)
        {
            if (key == Keys.F11)
            {
                return;
            }
            if (!IsKeyValidShortCut(key))
            {
                return;
            }

            if (item == null)
            {
                return;
            }

            if (item is AXMenu)
            {
                foreach (AXMenuItem subitem in ((AXMenu) item).Items)
                {
                    PressShortCut(subitem, key, control);
                }
            }
            else
            {
                var shortcut = item.ShortCut;
                // With control set, only shortcuts written with a CTRL+ prefix take part. The
                // prefix is removed before comparing, so CTRL+D with key D matches.
                if (control)
                {
                    if (item.ShortCut?.StartsWith("CTRL+") == true)
                    {
                        shortcut = shortcut?.Replace("CTRL+", "");
                    }
                    else
                    {
                        return;
                    }
                }
                if (item.Enabled && shortcut.ToEnum<Keys>() == key)
                {
                    // The focused object is synced first. When that sync reports failure, this
                    // item is not clicked.
                    if (!SynchronizeFocusedObjectBeforeAction())
                    {
                        return;
                    }

                    item.Click();
                }
            }
        }

        /// <summary>
        /// Finds the grid column whose AXColumn is the first matching AXColumnBase in the list and
        /// removes it. The method returns right after that removal, so one call removes at most one
        /// column.
        /// </summary>
        public void RemoveColumns(IList columns)
        {
            foreach (object item in columns)
            {
                if (item is AXColumnBase)
                {
                    var column = (AXColumnBase) item;
                    foreach (GridColumn gcitem in Columns)
                    {
                        if (gcitem is AXGridColumn)
                        {
                            var agcitem = (AXGridColumn) gcitem;
                            if (agcitem.AXColumn == column)
                            {
                                Columns.Remove(agcitem);
                                return;
                            }
                        }
                    }
                }
            }
        }

        public void RestorePosition()
        {
            RestorePosition(this);
        }

        /// <summary>
        /// Puts back the position captured by SavePosition after a reload. A pending search in
        /// datatobefoundafterloaded takes priority. Otherwise the position is restored only when
        /// AXView.LockFocusedObjectOnUpdate is set.
        /// </summary>
        public void RestorePosition(AXGridView view)
        {
            if (view != null)
            {
                if (AXView != null)
                {
                    if (datatobefoundafterloaded != null)
                    {
                        FindData(datatobefoundafterloaded);
                    }
                    else
                    {
                        if (AXView.LockFocusedObjectOnUpdate)
                        {
                            // sortingindex holds the focused record's Oid. It is turned back into
                            // a row handle through the server-mode list, because handles from
                            // before the reload may point at different rows. A key that is no
                            // longer found keeps the old handle.
                            if (sortingindex > 0)
                            {
                                var view1 = AXView.Data as AXView;
                                if (view1 != null)
                                {
                                    var rowindex = ((IListServer) view1).GetRowIndexByKey(sortingindex);
                                    if (rowindex >= 0)
                                    {
                                        focusedhandle = GetRowHandle(rowindex);
                                    }
                                    sortingindex = null;
                                }
                            }
                            // In checkbox selection mode, selection stands for the checked rows,
                            // so the focused row is not selected there. Any selection made by the
                            // steps below is cleared again at the end.
                            if (OptionsSelection.MultiSelectMode != GridMultiSelectMode.CheckBoxRowSelect && focusedhandle >= 0)
                            {
                                view.SelectRow(focusedhandle);
                            }
                            if (focusedhandle >= 0)
                            {
                                view.FocusedRowHandle = focusedhandle;
                            }
                            // The top row and pixel offset are reapplied only while the focused
                            // row is visible. MakeRowVisible then scrolls it into view if needed.
                            if (view.IsRowVisible(focusedhandle) == RowVisibleState.Visible)
                            {
                                if (toprow > 0)
                                {
                                    view.TopRowIndex = toprow;
                                }
                                if (toprowpixel > 0)
                                {
                                    view.TopRowPixel = toprowpixel;
                                }
                            }
                            if (focusedhandle >= 0)
                            {
                                view.MakeRowVisible(focusedhandle);
                            }
                            if (OptionsSelection.MultiSelectMode == GridMultiSelectMode.CheckBoxRowSelect)
                            {
                                ClearSelection();
                            }
                            // The scroll values are reset so a later restore without a new save
                            // does not reapply them.
                            toprow = -1;
                            toprowpixel = -1;
                        }
                    }
                  
                    // The lock is released whether or not a position was restored. A still-pending
                    // search is run again once the lock is clear.
                    isPositionLocked = false;
                    if (this.datatobefoundafterloaded != null)
                    {
                        FindData(this.datatobefoundafterloaded);
                    }
                }
            }
        }

        /// <summary>
        /// Records the scroll position, the focused record's Oid and the focused handle, and locks
        /// the position until RestorePosition runs. Negative values are not stored, so a group row,
        /// whose handle is negative, keeps the previous handle.
        /// </summary>
        public void SavePosition()
        {
            isPositionLocked = true;
            if (TopRowIndex >= 0)
            {
                toprow = TopRowIndex;
            }
            if (TopRowPixel >= 0)
            {
                toprowpixel = TopRowPixel;
            }
            var row = GetFocusedRow() as AXViewRecord;
            if (row != null)
            {
                sortingindex = row.Oid;
            }
            if (FocusedRowHandle >= 0)
            {
                focusedhandle = FocusedRowHandle;
            }
        }

        /// <summary>
        /// Unlike the overload without arguments, this one reads the scroll position from the given
        /// view but the focused record from this view, and it does not update focusedhandle.
        /// </summary>
        public void SavePosition(AXGridView view)
        {
            if (view != null)
            {
                if (AXView != null)
                {
                    isPositionLocked = true;
                    if (view.TopRowIndex >= 0)
                    {
                        toprow = view.TopRowIndex;
                    }
                    if (view.TopRowPixel >= 0)
                    {
                        toprowpixel = view.TopRowPixel;
                    }
                    var row = GetFocusedRow() as AXViewRecord;
                    if (row != null)
                    {
                        sortingindex = row.Oid;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the value into the focused row's object under the field of the focused column.
        /// Nothing happens unless both are AX types.
        /// </summary>
        public void SetCurrentDataObject(object value)
        {
            var obj = GetFocusedRow();
            if (obj is AXDataObject && FocusedColumn is AXGridColumn)
            {
                var dobj = (AXDataObject)obj;
                dobj.SetValue(((AXGridColumn)FocusedColumn).AXColumn.FieldName, value);
            }
        }

        /// <summary>
        /// Focuses the first object accepted by picker. The current object is tested first and only
        /// synced to AXView. Otherwise the data source is scanned in list order, and the index of
        /// the first match becomes the current list source index. When nothing matches, focus is
        /// unchanged.
        /// </summary>
        public void SetFocusedObject(Func<object, bool> picker, object obj = null)
        {
            if (picker.Invoke(GetCurrentDataObject()))
            {
                this.UpdateAXViewFocusedObject();
                return;
            }
            if (DataController.DataSource is IEnumerable)
            {
                var index = 0;
                foreach (object item in DataController.DataSource)
                {
                    if (picker.Invoke(item))
                    {
                        DataController.CurrentListSourceIndex = index;
                        listsourceindex = index;
                        OnFocusedChanged();
                        return;
                    }
                    index++;
                }
            }
        }

        /// <summary>
        /// In a detail view bound to an XPO collection, the parent view first sets its focused
        /// object to the master row. AXView then sees the parent's focus change before this view's
        /// object is set. Without data, the current row's object is used.
        /// </summary>
        public void UpdateAXViewFocusedObject(object data = null)
        {
            if (AXView != null && AXView.Viewer.Data != null)
            {
                if (ParentView is AXGridView && DataSource is XPBaseCollection)
                {
                    ((AXGridView) ParentView).UpdateAXViewFocusedObject(ParentInfo.MasterRow.ParentRow);
                }
                var obj = data ?? GetCurrentDataObject();

                AXView.FocusedObject = obj;
                this.UpdateToolbar();
            }
        }

        /// <summary>
        /// Refreshes the toolbar only when the grid sits directly in an AXViewerControlWin.
        /// </summary>
        void UpdateToolbar()
        {
            if ((GridControl?.Parent as AXViewerControlWin) != null)
            {
                ((AXViewerControlWin)GridControl.Parent).UpdateToolBar(false);
            }
        }

        /// <summary>
        /// The column cache is invalidated first so later lookups see the new set. AXView's columns
        /// are sorted before AddColumns rebuilds the grid columns from them.
        /// </summary>
        public void UpdateColumnsFromDataField()
        {
            this.InvalidateAXColumnCache();
            AXView?.Columns.Sort();
            if (AXView != null)
            {
                this.AddColumns(AXView.Columns, true);
            }
        }
    }
}
