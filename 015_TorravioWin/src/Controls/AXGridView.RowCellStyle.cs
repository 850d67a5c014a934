/*
 * Connects a DevExpress grid view to its AXView through event handlers. The handlers style cells
 * by value and by format rule, keep checkbox selection inside one group, decide whether an editor
 * may open from row and column rights, and react to list changes by re-sorting and focusing
 * inserted rows. They share instance flags such as isDataBeingUpdated, areKeysUsedToScroll,
 * navigatingGrid and newAddedRowObject, along with the AXView.ToBeFocused tuple. When an item is
 * added, the list-change handler defers AfterInserted, which sets the focus and then defers again
 * to clear ToBeFocused and open the editor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Win.Properties;
using DevExpress.Data;
using DevExpress.Data.Helpers;
using DevExpress.Data.Filtering;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Menu;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.Handler;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.Drawing;
using DevExpress.XtraGrid.Views.Grid.Handler;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Views.WinExplorer;
using DevExpress.XtraPrinting;
using DevExpress.XtraRichEdit.Model;
using DevExpress.XtraEditors.Popup;
using Font = System.Drawing.Font;
using HorzAlignment = DevExpress.Utils.HorzAlignment;
using MethodInvoker = System.Windows.Forms.MethodInvoker;
using Size = System.Drawing.Size;
using VertAlignment = DevExpress.Utils.VertAlignment;
using DevExpress.Xpo;

namespace Torravio.Win.Controls
{
    public partial class AXGridView : GridView, IAXActiveEditorProvider
    {
        /// <summary>
        /// Colors a cell in two passes. The first pass applies the AXView's value-based scheme and
        /// bold flag. The second runs only for the focused row: it re-evaluates every appearance
        /// format rule for the cell and, on a match, blends the rule's back color with the
        /// focused-row color.
        /// </summary>
        private void AXGridView_RowCellStyle(object sender, RowCellStyleEventArgs e)
        {
            if (!testspeed)
            {
                

                // Assumes AXView is an AXColumnsView, because the cast throws otherwise.
                // GetCellColor returns a nullable value, so a null result skips all value-based
                // styling.
                var coloringStyle = ((AXColumnsView)AXView)
                    .GetCellColor(e.CellValue);

                if (coloringStyle is not null)
                {
                    if(coloringStyle?.CellScheme is not null)
                    {
                        FormatPredefinedAppearance appearance = null;

                        // Each scheme maps to a named predefined appearance for the view's look
                        // and feel. Any other scheme value leaves appearance null, and the cell
                        // colors stay untouched.
                        switch (coloringStyle?.CellScheme)
                        {
                            case AXColumnsView.AXGridCellColorSchemeEnum.Scheme1:
                                appearance = FormatPredefinedAppearances.Default.Find(LookAndFeel, "Red Fill, Red Text");
                                break;
                            case AXColumnsView.AXGridCellColorSchemeEnum.Scheme2:
                                appearance = FormatPredefinedAppearances.Default.Find(LookAndFeel, "Green Fill, Green Text");
                                break;
                            case AXColumnsView.AXGridCellColorSchemeEnum.Scheme3:
                                appearance = FormatPredefinedAppearances.Default.Find(LookAndFeel, "Yellow Fill, Yellow Text");
                                break;
                        }
                        if(appearance is not null)
                        {
                            e.Appearance.BackColor = appearance.Appearance.BackColor;
                            e.Appearance.ForeColor = appearance.Appearance.ForeColor;
                        }
                    }

                    if (coloringStyle.Value.Bold)
                    {
                        // FontStyleDelta adds bold on top of the cell's existing font instead of
                        // replacing it.
                        e.Appearance.FontStyleDelta = FontStyle.Bold;
                    }
                }

                if (FocusedRowHandle == e.RowHandle)
                {
                    // Only rules whose Rule is an appearance rule are considered. The grid's own
                    // focused-row painting is not changed; this loop writes the blended colors
                    // into the event's appearance.
                    foreach (var rule in FormatRules.Where(x => x.Rule is FormatConditionRuleAppearanceBase))
                    {
                        
                        // The rule's target column is ColumnApplyTo when set, otherwise Column.
                        // Matching is by Name, and row-wide rules match every cell.
                        var ruleColumn = rule.ColumnApplyTo ?? rule.Column;
                        if (ruleColumn?.Name == e.Column?.Name || rule.ApplyToRow)
                        {
                            // Value providers are created lazily, one per rule, and cached in
                            // _formatRuleProviders so they are reused across cells and repaints.
                            if (!_formatRuleProviders.TryGetValue(rule, out var provider))
                            {
                                provider = new GridFormatRuleValueProvider(rule, this);
                                _formatRuleProviders[rule] = provider;
                            }

                            object val = e.CellValue;
                            // When the rule targets the whole row or a different column, the
                            // tested value comes from rule.Column on the same row, not from the
                            // cell being painted.
                            if (rule.ApplyToRow || rule.ColumnApplyTo != null)
                                val = GetRowCellValue(e.RowHandle, rule.Column);
                            provider.SetData(val, GetDataSourceRowIndex(e.RowHandle));

                            if (rule.IsFit(provider))
                            {
                                // Each blend below is 90% rule color and 10% focused-row color,
                                // computed with integer division. Example: rule (255,0,0) with
                                // focused (0,120,215) gives R=(2295+0)/10=229, G=120/10=12,
                                // B=215/10=21, so (229,12,21).
                                var backColor = Appearance.FocusedRow.GetBackColor();

                                if (((FormatConditionRuleAppearanceBase)rule.Rule).PredefinedName is { } predefName &&
                                    !string.IsNullOrWhiteSpace(predefName))
                                {
                                    // A named predefined appearance is resolved with
                                    // UserLookAndFeel.Default. It is used only if it has a back
                                    // color, and its fore color is copied only when not empty.
                                    var formatPredefinedAppearance =
                                        new FormatPredefinedAppearances().Find(UserLookAndFeel.Default,
                                            predefName);

                                    if (formatPredefinedAppearance is not null &&
                                        formatPredefinedAppearance.Appearance.BackColor != Color.Empty)
                                    {
                                        var color = formatPredefinedAppearance.Appearance.BackColor;
                                        var fColor = formatPredefinedAppearance.Appearance.ForeColor;
                                        var result = Color.FromArgb((color.R * 9 + backColor.R) / 10,
                                            (color.G * 9 + backColor.G) / 10, (color.B * 9 + backColor.B) / 10);
                                        e.Appearance.BackColor = result;
                                        if (fColor != Color.Empty)
                                            e.Appearance.ForeColor = fColor;
                                    }
                                }
                                else
                                {
                                    // Without a predefined name, the rule's own Appearance is
                                    // used. An empty back color skips the rule, but when a back
                                    // color exists, the fore color is copied even if empty.
                                    var color = ((FormatConditionRuleAppearanceBase)rule.Rule).Appearance.BackColor;
                                    if (color != Color.Empty)
                                    {
                                        var result = Color.FromArgb((color.R * 9 + backColor.R) / 10,
                                            (color.G * 9 + backColor.G) / 10, (color.B * 9 + backColor.B) / 10);
                                        e.Appearance.BackColor = result;
                                        e.Appearance.ForeColor = ((FormatConditionRuleAppearanceBase)rule.Rule).Appearance.ForeColor;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }






        // zdvojenej kliknutie na checkboxek
        private void AXGridView_RowClick(object sender, RowClickEventArgs e)
        {
            // A double click on the row indicator or on the checkbox selector toggles that row's
            // selection. Double clicks elsewhere are ignored here.
            if (e.Clicks == 2)
            {
                GridHitInfo info = CalcHitInfo(e.Location);
                if (info.HitTest == GridHitTest.RowIndicator || IsCheckboxSelectorHitInfo(info))
                {
                    if (IsRowSelected(info.RowHandle))
                    {
                        UnselectRow(info.RowHandle);
                    }
                    else
                    {
                        SelectRow(info.RowHandle);
                    }
                }
            }
        }

        private void AXGridView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Runs only when a row is added to the selection in checkbox mode with
            // OnlyOneSelectedGroup set.
            if ((AXView?.OnlyOneSelectedGroup ?? false) && OptionsSelection.MultiSelectMode == GridMultiSelectMode.CheckBoxRowSelect &&
                e.Action == CollectionChangeAction.Add)
            {
                // ak sa pokusam selektovat grup row - nech mame len grup row
                if (!IsGroupRow(e.ControllerRow))
                {
                    // A data row was selected, so selected data rows under a different parent
                    // group are unselected and their groups collapsed. BeginUpdate and EndUpdate
                    // batch the changes into one repaint.
                    BeginUpdate();
                    foreach (int rh in GetSelectedRows())
                    {
                        if (!IsGroupRow(rh) && DataController.GetParentRowHandle(e.ControllerRow) != DataController.GetParentRowHandle(rh))
                        {
                            UnselectRow(rh);
                            CollapseGroupRow(DataController.GetParentRowHandle(rh));
                        }
                    }
                    EndUpdate();
                }
                else
                {
                    // A group row was selected, so selected data rows whose direct parent is not
                    // that group are unselected, and the chosen group is expanded.
                    BeginUpdate();
                    foreach (int rh in GetSelectedRows())
                    {
                        if (!IsGroupRow(rh) && e.ControllerRow != DataController.GetParentRowHandle(rh))
                        {
                            UnselectRow(rh);
                        }
                    }

                    ExpandGroupRow(e.ControllerRow);
                    EndUpdate();
                }
            }

            // Selection notifications are held back while keys scroll the grid or data is loading.
            // focusedrowtimer_Tick raises them once keyboard scrolling stops.
            if (AXView != null && !areKeysUsedToScroll && AXView.Form.IsDataLoadingCounter == 0 && !isLoading)
                OnSelectedChanged();
        }

        /// <summary>
        /// Cancels editor activation according to AXView rights. The early returns for the delete
        /// column and for new rows skip the reset of lastclickedtextbox at the end.
        /// </summary>
        private void AXGridView_ShowingEditor(object sender, CancelEventArgs e)
        {
            UpdateAXViewFocusedObject(null);

            // A hand cursor over the grid always cancels editing.
            if (Cursor.Current == Cursors.Hand)
            {
                e.Cancel = true;
                return;
            }

            if (sender is ColumnView)
            {
                ColumnView gridView = (ColumnView)sender;

                var col = gridView.FocusedColumn;

                // For the delete column, a new persistent object needs the NewRow right; any other
                // row needs DeleteAny.
                if (col.FieldName == "DeleteColumn")
                {
                    var row = gridView.GetFocusedRow();
                    if (row is IAXPersistentObject && ((IAXPersistentObject)row).IsNew)
                    {
                        e.Cancel = !AXView.GetObjectRight(RightEnum.NewRow, row);
                    }
                    else
                    {
                        e.Cancel = !AXView.GetObjectRight(RightEnum.DeleteAny, (gridView.GetFocusedRow()));
                    }
                    return;
                }

                if (col is AXGridColumn)
                {
                    var axcol = (AXGridColumn)col;

                    var row = gridView.GetFocusedRow();
                    // For a new row, the view must grant NewRow. If only this column denies it,
                    // focus moves to another column that allows editing, so the user is not stuck
                    // on a locked cell.
                    if (row is IAXPersistentObject && ((IAXPersistentObject)row).IsNew)
                    {
                        if (!AXView.GetObjectRight(RightEnum.NewRow, row))
                        {
                            e.Cancel = true;
                        }
                        else if (!axcol.AXColumn.GetRight(RightEnum.NewRow, row))
                        {
                            e.Cancel = true;
                            FocusFirstEditableColumnForNewRow(axcol, row);
                        }
                        return;
                    }
                    else 
                    {
                        // Existing rows need the column's EditAny right.
                        e.Cancel = !((AXGridColumn)col).AXColumn.GetRight(RightEnum.EditAny, gridView.GetFocusedRow());
                    }
                }
            }

            lastclickedtextbox = null;
        }

        /// <summary>
        /// Moves focus to the next editable column in a new row. Candidates must be visible,
        /// editable and allow NewRow on this column. Columns right of the current one come first,
        /// then the ones it wraps to on the left, each in VisibleIndex order. Example: with the
        /// current column at 2 and candidates at 0, 3 and 5, the order is 3, 5, 0.
        /// </summary>
        private void FocusFirstEditableColumnForNewRow(AXGridColumn currentColumn, object row)
        {
            if (navigatingGrid || row == null)
            {
                return;
            }

            // A null current column gives -1. Every visible column then gets sort key 0 and is
            // ordered only by index.
            int currentVisibleIndex = currentColumn?.VisibleIndex ?? -1;
            List<AXGridColumn> columns = this.VisibleColumns
                .OfType<AXGridColumn>()
                .Where(x => x != currentColumn
                            && !x.ReadOnly
                            && x.OptionsColumn.AllowEdit
                            && x.AXColumn.GetRight(RightEnum.NewRow, row))
                .OrderBy(x => x.VisibleIndex <= currentVisibleIndex ? 1 : 0)
                .ThenBy(x => x.VisibleIndex)
                .ToList();

            AXGridColumn nextColumn = columns.FirstOrDefault();
            if (nextColumn == null)
            {
                return;
            }

            // navigatingGrid stays true until the deferred focus change finishes, so a
            // ShowingEditor raised by ActivateEditor returns early here instead of scheduling
            // another jump. The finally block clears it even if activation throws.
            navigatingGrid = true;
            GridControl.BeginInvoke(new MethodInvoker(() =>
            {
                try
                {
                    FocusedColumn = nextColumn;
                    ActivateEditor(ViewInfo.GetGridCellInfo(FocusedRowHandle, nextColumn));
                    ActiveEditor?.SelectAll();
                }
                finally
                {
                    navigatingGrid = false;
                }
            }));
        }

        /// <summary>
        /// An unbound AXGridColumn marked Editable Always gets a writable editor, and the rest of
        /// the handler is skipped.
        /// </summary>
        private void AXGridView_ShownEditor(object sender, EventArgs e)
        {
            GridColumn col = FocusedColumn;
            
            if (AXView != null && col.UnboundType != UnboundColumnType.Bound && col is AXGridColumn && ((AXGridColumn)col).AXColumn.Editable == AlwaysNeverEnum.Always)
            {
                if (ActiveEditor != null)
                    ActiveEditor.Properties.ReadOnly = false;

                return;
            }

            if (ActiveEditor is AXHledacekEdit)
            {
                ((AXHledacekEdit)ActiveEditor).lastSetValueString = null;
            }

            // Memo editors get a TextChanged handler that resizes the row while typing.
            if (ActiveEditor is MemoEdit)
            {
                ((MemoEdit)ActiveEditor).TextChanged += AXGridView_TextChanged;
            }
        }

        /// <summary>
        /// Sets the memo editor's height to 60 and asks the grid to recalculate the focused row's
        /// auto height.
        /// </summary>
        private void AXGridView_TextChanged(object sender, EventArgs e)
        {
            MemoEditViewInfo vi = ((MemoEdit)sender).GetViewInfo() as MemoEditViewInfo;
            GraphicsCache cache = new GraphicsCache(((MemoEdit)sender).CreateGraphics());

            int height = ((IHeightAdaptable)vi).CalcHeight(cache, vi.MaskBoxRect.Width);
            ObjectInfoArgs info = new ObjectInfoArgs();
            info.Bounds = new Rectangle(0, 0, vi.ClientRect.Width, height);
            vi.BorderPainter.CalcBoundsByClientRectangle(info);
            cache.Dispose();

            ((MemoEdit)sender).Height = 60;
            UpdateRowAutoHeight(FocusedRowHandle);
        }

        /// <summary>
        /// Records the focused data row and whether it was selected before sorting reorders rows.
        /// Non-data rows record null.
        /// </summary>
        private void AXGridView_StartSorting(object sender, EventArgs e)
        {
            sortingFocusedRow = IsDataRow(FocusedRowHandle) ? GetFocusedRow() : null;
            sortingFocusedRowWasSelected = sortingFocusedRow != null && IsRowSelected(FocusedRowHandle);

            // For AsyncListWrapper sources with AXViewRecord rows, the record's Oid is also kept
            // in sortingindex.
            if (DataSource is AsyncListWrapper)
                if (sortingFocusedRow is AXViewRecord)
                    sortingindex = ((AXViewRecord)sortingFocusedRow).Oid;
        }

        /// <summary>
        /// The column cache is invalidated for every change. Reset rebuilds from all AXView
        /// columns, Add and Remove pass only the changed items, and other actions only invalidate
        /// the cache.
        /// </summary>
        private void Columns_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            InvalidateAXColumnCache();

            if (e.Action == NotifyCollectionChangedAction.Reset) // clear
            {
                AddColumns(AXView.Columns);
            }

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                AddColumns(e.NewItems);
            }


            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                RemoveColumns(e.OldItems);
            }
        }

        private void CopyClick(object sender, EventArgs e)
        {
            CopyToClipboard();
        }

        /// <summary>
        /// Does work only in master-detail setups where the level node has children. Each row
        /// handle from 0 to RowCount-1 gets its expanded state set to AXView.AutoExpandGroups.
        /// </summary>
        private void ExpandDetailRows()
        {
            
            if (AXView != null)
            {
                GridLevelNode glm = GetLevelNode();
                if (glm != null && glm.HasChildren)
                {
                    for (int i = 0; i < RowCount; i++)
                    {
                        SetMasterRowExpanded(i, AXView.AutoExpandGroups);
                    }
                }
            }
        }

        /// <summary>
        /// Each edit restarts the auto-filter timer, so filtering waits for a pause in typing.
        /// </summary>
        private void FindEdit_EditValueChanged(object sender, EventArgs e)
        {
            StartAutoFilterTimer();
        }

        private void FindEdit_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter applies the find text immediately and marks the key handled so the grid does
            // not process it.
            if (e.KeyCode == Keys.Enter)
            {
                e.Handled = true;
                ApplyAXFindText();
            }
        }

        /// <summary>
        /// Works as a one-shot timer. It ends the keyboard-scroll phase and raises the focused and
        /// selected notifications that SelectionChanged held back.
        /// </summary>
        private void focusedrowtimer_Tick(object sender, EventArgs e)
        {
            focusedrowtimer.Stop();
            areKeysUsedToScroll = false;
            OnFocusedChanged();
            OnSelectedChanged();
        }

        /// <summary>
        /// Without a FieldName on AXView but with a level node, the column is returned as is.
        /// Otherwise this view's column with the same FieldName is returned. The result is null if
        /// none is found or it is not an AXGridColumn.
        /// </summary>
        private AXGridColumn GetColumn(GridColumn column)
        {
            if (string.IsNullOrWhiteSpace(AXView.FieldName) && GetLevelNode()!=null)
                return column as AXGridColumn;
            foreach (GridColumn col in Columns)
            {
                if (col.FieldName == column.FieldName)
                    return col as AXGridColumn;
            }
            return null;
        }


        private void GridControl_LostFocus(object sender, EventArgs e)
        {
            if (movingTimer != null)
                movingTimer.Enabled = false;
            // If a focus change is still pending from keyboard scrolling, the focused object is
            // synchronized now, before focus leaves the grid.
            if (areKeysUsedToScroll || ((focusedrowtimer != null && focusedrowtimer.Enabled)))
            {
                SynchronizeFocusedObjectBeforeAction();
            }
        }

        private void GridControl_SizeChanged(object sender, EventArgs e)
        {
            if (AXView != null && GridControl.Visible)
            {
                // Example: with MinMaxChangingPoint 400, a width of 399 sets IsInMinView and a
                // width of 400 clears it. Hidden grids are not re-evaluated.
                IsInMinView = GridControl.Width < AXView.MinMaxChangingPoint;
            }
        }

        private void GridControl_VisibleChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Read-only view of isDataBeingUpdated. It is true while ItemAdded re-applies sorting, so
        /// the list changes that sort raises are ignored.
        /// </summary>
        private bool isDataUpdated
        {
            get { return isDataBeingUpdated; }
        }

        // used to focus a cell that is set in AXView (ay ottom level windows)
        // or to focus the first row and cell after creating new row- useful when page with grid was already loaded
        private void AfterInserted(object data)
        {
            // Repeated calls with the same object are ignored, so each inserted row is handled
            // once.
            if (lastinserteddata != data)
            {
                lastinserteddata = data;

                isrowinserting = true;
                var nd = AXView?.GetFirsColumn();
                // The target field is ToBeFocused.Item2 or, failing that, the first column's
                // NextFieldName. Only visible AXGridColumns qualify.
                var col = Columns.Where(x => x is AXGridColumn).Cast<AXGridColumn>().FirstOrDefault(x => x.VisibleIndex >= 0 && x.AXColumn.FieldName == (AXView?.ToBeFocused.Item2 ?? nd?.NextFieldName));

                
                // The fallback is the leftmost visible column that is not read-only. Hidden
                // columns have a negative VisibleIndex and are filtered out.
                if (col == null)
                    FocusedColumn = this
                        .Columns.OrderBy(x => x.VisibleIndex)
                        .FirstOrDefault(x => x.VisibleIndex >= 0 && !x.ReadOnly);
                else
                    FocusedColumn = col;

                // FindRow returns a negative handle when the object is not in the view; in that
                // case the row focus is left as it is.
                if (AXView?.ToBeFocused.Item1 is not null)
                {
                    var handle = FindRow(AXView.ToBeFocused.Item1);
                    if (handle >= 0)
                    {
                        FocusedRowHandle = handle;
                    }
                }

                // Clearing ToBeFocused is deferred until after current processing. Until then,
                // InternalSetTopRowIndex keeps pinning scrolling to Item3.
                GridControl.BeginInvoke((MethodInvoker)
                    delegate
                    {
                        if (AXView != null)
                            AXView.ToBeFocused = (null, null, null);
                        ShowEditor();
                    });

                // isrowinserting is true only during the synchronous part. The deferred ShowEditor
                // runs after it is reset.
                isrowinserting = false;
                rowinserted = true;
            }
        }

        /// <summary>
        /// Ensure that grid control will move with vertical scrollbar to the specific row meny times
        /// The row is set in AXView
        /// </summary>
        /// <param name="newTopRowIndex"></param>
        protected override void InternalSetTopRowIndex(int newTopRowIndex)
        {
            // While ToBeFocused.Item3 is set, every top-row request is replaced by that row's
            // visible index. If the row is not found, the request is dropped rather than applied.
            if (AXView?.ToBeFocused.Item3 is not null)
            {
                var ii = FindRow(AXView.ToBeFocused.Item3);
                if (ii >= 0)
                    base.InternalSetTopRowIndex(GetVisibleIndex(ii));
                return;
            }

            base.InternalSetTopRowIndex(newTopRowIndex);
        }

        private void iList_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Changes are ignored while the grid is hidden or while this view is re-sorting.
            if (GridControl?.Visible == true && !isDataUpdated)
            {
                // only reset row - data from adress for one row its prakticaly refresh of one row
                if (e.ListChangedType == ListChangedType.Reset)
                {
                    ExpandDetailRows();
                    RestorePosition();
                    OnFocusedChanged();
                }

                if (e.ListChangedType == ListChangedType.ItemAdded)
                {
                    // The flag is set around ApplySort so any ListChanged it raises returns early.
                    // newAddedRowObject is captured only if unset and the index is inside the
                    // list.
                    isDataBeingUpdated = true;
                    if (Sorted)
                    {
                        if (newAddedRowObject == null && AXDataSource is IList list &&
                            e.NewIndex >= 0 && e.NewIndex < list.Count)
                        {
                            newAddedRowObject = list[e.NewIndex];
                        }

                        (AXDataSource as IBindingList)?.ApplySort(SortPropertyDescriptor, ListSortDirection.Ascending);
                    }

                    isDataBeingUpdated = false;

                    if (GridControl?.IsHandleCreated == true)
                    {
                        // AfterInserted is queued rather than called directly. It receives the row
                        // now at list source index e.NewIndex, looked up after the sort above.
                        GridControl.BeginInvoke((MethodInvoker)delegate
                        {
                            AfterInserted(DataController.GetRowByListSourceIndex(e.NewIndex));
                        });
                    }
                }

                // Toolbar state and column widths are refreshed after every handled change, not
                // only for Reset and ItemAdded.
                UpdateToolbar();
                BestFit();
            }
        }

        // put on an invoke so the sort can take place before the first row is showed in data
        private void iList_Loaded(object sender, EventArgs e)
        {
            // Exits unless the sender is an AXView and the grid is alive with a created handle.
            if (sender is not Torravio.Framework.AXView view
                || GridControl?.IsDisposed != false || GridControl?.IsHandleCreated != true)
            {
                return;
            }

            if (DataSource is not Torravio.Framework.AXView)
            {
                return;
            }

            // The load generation is captured now. If another load starts before the callback
            // runs, the mismatch turns the stale callback into a no-op.
            var generation = view.LoadGeneration;
            if (GridControl.InvokeRequired)
            {
                GridControl.BeginInvoke((Action)(() => ApplyLoadedSortAndRestore()));
                return;
            }

            ApplyLoadedSortAndRestore();

            void ApplyLoadedSortAndRestore()
            {
                if (generation != view.LoadGeneration)
                {
                    return;
                }

                // Rechecks the grid, because it may have been disposed or hidden before the
                // deferred callback ran.
                if (GridControl == null || GridControl.IsDisposed || !GridControl.IsHandleCreated || !GridControl.Visible)
                {
                    return;
                }

                view.PerformDeferredLocalOrder();
            }
        }

        /// <summary>
        /// Registers two SVG icons, keyed "edit" and "delete", in svgImageCollection1. The
        /// ISupportInitialize Begin/End pairs bracket the setup.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            svgImageCollection1 = new SvgImageCollection(components);
            ((ISupportInitialize)svgImageCollection1).BeginInit();
            ((ISupportInitialize)this).BeginInit();
            svgImageCollection1.Add("edit", "image://svgimages/icon builder/actions_edit.svg");
            svgImageCollection1.Add("delete", "image://svgimages/scheduling/delete.svg");
            ((ISupportInitialize)svgImageCollection1).EndInit();
            ((ISupportInitialize)this).EndInit();
        }


        /// <summary>
        /// Does nothing unless given an AXGridView. Any pending edit in the focused view is posted
        /// before a row is added.
        /// </summary>
        internal static void InsertRowIn(object view)
        {
            if (view is AXGridView)
            {
                var gridview = (AXGridView)view;
                // For a bindable list that allows new items, AXView.InsertRow adds the row. The
                // focused handle is then stored in newAddedRow, and the grid refreshes and scrolls
                // down.
                if (gridview.DataSource is IBindingList && ((IBindingList)gridview.DataSource).AllowNew)
                {
                    (gridview.GridControl.FocusedView as AXGridView)?.PostEditor(true);
                    gridview.AXView.InsertRow();
                    
                    gridview.newAddedRow = gridview.FocusedRowHandle;
                    gridview.GridControl.Refresh();
                    gridview.Scroller.OnVScroll(10000000);
                }

                // grid is showing all items in the DataSource, so we need to allow add new row directly to the DataSource
                if (gridview.AXView.Viewer?.DataSource == null)
                {
                    if (gridview.DataSource is IList list && list.GetType().IsGenericType)
                    {
                        (gridview.GridControl.FocusedView as AXGridView)?.PostEditor(true);
                        // For List<T>, this is T. AXDataObject types are constructed with the
                        // form's session, and other types need a parameterless constructor.
                        var underlyingType = list.GetType().GetGenericArguments().FirstOrDefault();
                        if (typeof(AXDataObject).IsAssignableFrom(underlyingType))
                        {
                            list.Add(Activator.CreateInstance(underlyingType, gridview.AXView.Form.DataSpace.Session));
                        }
                        else
                        {
                            list.Add(Activator.CreateInstance(underlyingType));
                        }
                        gridview.RefreshData();
                        // Moving to the last row makes the new item the focused row, which is then
                        // recorded as the new row's handle and object.
                        gridview.MoveLast();
                        gridview.newAddedRow = gridview.FocusedRowHandle;
                        gridview.newAddedRowObject = gridview.GetFocusedRow();
                        gridview.GridControl.Refresh();
                        gridview.Scroller.OnVScroll(10000000);
                    }
                }
            }
        }

        private static void setfirstvisiblecolumnafterinserted(AXGridView gridView)
        {
        }

        /// <summary>
        /// Works as a one-shot timer. It shows a beacon for the focused data object at movingPoint,
        /// converted to screen coordinates.
        /// </summary>
        private void movingTimer_Tick(object sender, EventArgs e)
        {
            movingTimer.Enabled = false;
            GetFocusedRow();
            AXView.Form.ShowBeacon(AXView, GridControl.PointToScreen(movingPoint), AXView.FocusedDataObject);
        }
    }
}
