/*
 * Binds the grid view to its data source and keeps edit permissions, requested fields, the loading
 * overlay and the focus and scroll position consistent while data loads asynchronously. Assigning
 * AXDataSource detaches handlers from the previous source, registers column filters and load
 * handlers on a new AXView, wraps it in AXViewAsync when the form has no parent form, then applies
 * read-only rules, column widths and focus. When a keyed load starts, View_IsLoadingChanged saves
 * the position, shows the overlay and opens a batch update; OnAsyncOperationEnd closes it,
 * restores focus and selection, and finishes in a posted callback followed by a one-shot idle
 * handler. The flags isLoading, isPositionLocked, disableleavingrow and isDataBeingUpdated carry
 * state between these steps, and AXBeginUpdate/AXEndUpdate keep at most one of their own
 * BeginUpdate calls open.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data;
using DevExpress.Data.Helpers;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.Utils.Svg;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Menu;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace Torravio.Win.Controls
{
    public partial class AXGridView : DevExpress.XtraGrid.Views.Grid.GridView, IAXActiveEditorProvider
    {
        /// <summary>
        /// Derives edit, add, delete, search, sort and filter-row options for the given view from
        /// ReadOnly, the viewer mode and each column's Editable setting; any view that is not a
        /// ColumnView is left untouched.
        /// </summary>
        public void UpdateReadOnly(DevExpress.XtraGrid.Views.Base.BaseView view)
        {
            bool isReadOnly = ReadOnly;
            if (!(view is DevExpress.XtraGrid.Views.Base.ColumnView))
            {
                return;
            }
            DevExpress.XtraGrid.Views.Base.ColumnView columnview = (DevExpress.XtraGrid.Views.Base.ColumnView)view;
            UpdateDeleteColumn(columnview);
            UpdateInfoColumn(columnview);
            UpdateEditColumn(columnview);
            // The info column is added only after the delete, info and edit columns have been
            // refreshed, and only when the control asks for it.
            if (((AXColumnsView)AXView).ShowInfoColumn)
            {
                AddInfoColumn(columnview);
            }
            // Report mode forces read-only behaviour whatever the ReadOnly property says.
            if (((AXColumnsView)AXView).Viewer.ViewerMode == AXViewerControl.ViewerModeEnum.Report)
            {
                isReadOnly = true;
            }
            // The view is treated as editable when not read-only, or when a visible category
            // column exists, so that column stays usable in read-only mode.
            bool hasEditableColumn = !isReadOnly;
            if ((categoryColumn != null) && categoryColumn.Visible)
            {
                hasEditableColumn = true;
            }
            foreach (DevExpress.XtraGrid.Columns.GridColumn column in columnview.Columns)
            {
                if (column is AXGridColumn)
                {
                    AXGridColumn viewColumn = (AXGridColumn)column;
                    // In read-only mode a column is editable only when marked Always, and one such
                    // column keeps the whole view unlocked; otherwise every column except those
                    // marked Never is editable. Example: read-only with one Always column gives
                    // that column AllowEdit true, hasEditableColumn true, and
                    // OptionsBehavior.ReadOnly false.
                    if (isReadOnly)
                    {
                        column.OptionsColumn.AllowEdit = viewColumn.AXColumn.Editable == AlwaysNeverEnum.Always;
                        if (viewColumn.AXColumn.Editable == AlwaysNeverEnum.Always)
                        {
                            hasEditableColumn = true;
                        }
                    }
                    else
                    {
                        column.OptionsColumn.AllowEdit = viewColumn.AXColumn.Editable != AlwaysNeverEnum.Never;
                    }
                }
                // Rich text columns and the delete column stay editable in every mode, overriding
                // the per-column result above.
                if ((column.ColumnEdit is RepositoryItemRichTextEdit) || (column.FieldName == "DeleteColumn"))
                {
                    column.OptionsColumn.AllowEdit = true;
                }
            }
            // Example: read-only, with no Always column and no visible category column, leaves
            // hasEditableColumn false, so both this view and the base view are locked.
            columnview.OptionsBehavior.ReadOnly = !hasEditableColumn && (isReadOnly || !((AXColumnsView)AXView).EnableEditData);
            base.OptionsBehavior.ReadOnly = !hasEditableColumn && (isReadOnly || !((AXColumnsView)AXView).EnableEditData);
            // These add and delete settings are provisional; for a GridView they are overwritten
            // below once EnableNewData and EnableDeleteData are taken into account.
            columnview.OptionsBehavior.AllowAddRows = (!isReadOnly).ToDefaultBoolean();
            base.OptionsBehavior.AllowAddRows = (!isReadOnly).ToDefaultBoolean();
            columnview.OptionsBehavior.AllowDeleteRows = (!isReadOnly).ToDefaultBoolean();
            if (columnview is DevExpress.XtraGrid.Views.Grid.GridView)
            {
                DevExpress.XtraGrid.Views.Grid.GridView gridview = (DevExpress.XtraGrid.Views.Grid.GridView)columnview;
                // Incremental search is switched on only in read-only mode.
                gridview.OptionsBehavior.AllowIncrementalSearch = isReadOnly;
                bool allowNew = !isReadOnly && ((AXColumnsView)AXView).EnableNewData;
                bool allowDelete = !isReadOnly && ((AXColumnsView)AXView).EnableDeleteData;
                base.OptionsBehavior.AllowAddRows = allowNew.ToDefaultBoolean();
                // The new-item row is shown at the bottom only when adding is allowed; otherwise
                // it is hidden on both this view and the given view.
                base.OptionsView.NewItemRowPosition = (allowNew ? NewItemRowPosition.Bottom : NewItemRowPosition.None);
                columnview.OptionsBehavior.AllowAddRows = allowNew.ToDefaultBoolean();
                gridview.OptionsView.NewItemRowPosition = (allowNew ? NewItemRowPosition.Bottom : NewItemRowPosition.None);
                columnview.OptionsBehavior.AllowDeleteRows = allowDelete.ToDefaultBoolean();
                base.OptionsDetail.ShowEmbeddedDetailIndent = DefaultBoolean.True;
                // The auto-filter row is hidden whenever the new-item row is shown; otherwise it
                // follows the control's own setting.
                if (allowNew)
                {
                    gridview.OptionsView.ShowAutoFilterRow = false;
                }
                else
                {
                    gridview.OptionsView.ShowAutoFilterRow = ((AXColumnsView)AXView).ShowAutoFilterRow;
                }
                // For a sorted view, header sorting is allowed only in read-only mode.
                if (Sorted)
                {
                    base.OptionsCustomization.AllowSort = isReadOnly;
                }
            }
        }

        /// <summary>
        /// Marks as visible, in the data view's properties, every field the grid uses: both field
        /// names of each shown or summary column, the fields of format rules, and the preview
        /// field. When no view is passed, the control's Data is used if it is an AXView. It then
        /// sets the preview indent and, when forced, reloads.
        /// </summary>
        public void UpdateVisibleColumns(AXView view = null, bool force = false)
        {
            if ((view == null) && (((AXColumnsView)AXView).Data is AXView))
            {
                view = (AXView)((AXColumnsView)AXView).Data;
            }
            if (view != null)
            {
                foreach (AXGridColumn gridColumn in GetAXColumns())
                {
                    if ((gridColumn.VisibleIndex >= 0) || gridColumn.Visible || (gridColumn.AXColumn.FetchMode == ColumnsViewModeEnum.Summary))
                    {
                        view.Properties.SetVisible(gridColumn.AXColumn.FieldName, true, force);
                        view.Properties.SetVisible(gridColumn.AXColumn.FieldName2, true, force);
                    }
                }
                foreach (DevExpress.XtraGrid.GridFormatRule formatRule in FormatRules)
                {
                    // A format rule with no column passes a null field name.
                    view.Properties.SetVisible(formatRule.Column?.FieldName, true, force);
                }
                view.Properties.SetVisible(((AXColumnsView)AXView).PreviewFieldName, true, force);
            }
            if (base.OptionsView.ShowPreview)
            {
                // The preview indent starts at 5; when the first visible column is an image column
                // it takes that column's width instead, plus the checkbox selector width. Example:
                // image column width 40 and selector width 20 give 60.
                int previewIndent = 5;
                AXGridColumn gridColumn = VisibleColumns.FirstOrDefault() as AXGridColumn;
                if (gridColumn?.AXColumn is DataTypeImageDataColumn)
                {
                    previewIndent = gridColumn.Width;
                }
                if (ShowCheckBoxes)
                {
                    previewIndent += base.OptionsSelection.CheckBoxSelectorColumnWidth;
                }
                PreviewIndent = previewIndent;
            }
            // Forcing refreshes the control's view and reloads the form data only when a form is
            // attached and the data is an AXView.
            if (force && (AXView?.Form != null))
            {
                AXView.UpdateViewIfNeeded();
                if (((AXColumnsView)AXView)?.Data is AXView)
                {
                    AXView.Form.ReloadData(false);
                }
            }
        }

        public int ImageIncludedSpacing { get; set; }

        /// <summary>
        /// Each change in the visible row count re-runs best fit unless the view is being disposed.
        /// </summary>
        protected override void OnDataController_VisibleRowCountChanged(object sender, EventArgs e)
        {
            base.OnDataController_VisibleRowCountChanged(sender, e);
            if (!IsDisposing)
            {
                BestFit();
            }
        }

        private void BestFit()
        {
            if (BestAutoWidth)
            {
                // At most 50 rows are measured. Example: 1,200 visible rows measure 50; 12 rows
                // measure 12.
                base.OptionsView.BestFitMaxRowCount = Math.Min(50, base.DataController.VisibleCount);
                BestFitColumns();
            }
        }

        private void AXGridView_EndSorting1(object sender, EventArgs e)
        {
            BestFit();
        }

        /// <summary>
        /// The getter returns the grid control's data source directly, which may be an AXViewAsync
        /// wrapper rather than the assigned view.
        /// </summary>
        public object AXDataSource
        {
            get
            {
                return base.GridControl.DataSource;
            }
            set
            {
                // Re-assigning the current source does nothing, so handlers are not detached and
                // attached again.
                if (base.GridControl.DataSource == value)
                {
                    return;
                }
                if (value != null)
                {
                    // A non-null value opens an update batch on the grid control that is closed
                    // after setup below; assigning null opens none.
                    base.GridControl.BeginUpdate();
                }
                // The list-change handler is removed from the outgoing source before it is
                // replaced.
                if (base.GridControl.DataSource is IBindingList)
                {
                    ((IBindingList)base.GridControl.DataSource).ListChanged -= new ListChangedEventHandler(iList_ListChanged);
                }
                // The outgoing source can be an AXView or an AXViewAsync wrapping one; in either
                // case the view-level handlers are removed from the inner view.
                if ((((base.GridControl.DataSource as AXView) ?? (base.GridControl.DataSource as AXViewAsync)?.View) is AXView oldView) && (oldView != null))
                {
                    oldView.Loaded -= new EventHandler(iList_Loaded);
                    oldView.ListChanged -= new ListChangedEventHandler(iList_Loaded);
                    oldView.IsLoadingChanged -= new EventHandler(View_IsLoadingChanged);
                    oldView.RefreshRequested -= new EventHandler(View_RefreshRequested);
                }
                // On a disposing or disposed grid control, the setter stops after detaching and
                // binds nothing new.
                if (base.GridControl.IsDisposed || base.GridControl.Disposing)
                {
                    return;
                }
                if (value is AXView newView)
                {
                    // The view's ListChanged is routed to iList_Loaded, and its loading and
                    // refresh notifications drive the overlay and position logic below.
                    newView.ListChanged += new ListChangedEventHandler(iList_Loaded);
                    newView.IsLoadingChanged += new EventHandler(View_IsLoadingChanged);
                    newView.RefreshRequested += new EventHandler(View_RefreshRequested);
                    base.ScrollStyle = ScrollStyleFlags.LiveHorzScroll;
                    UpdateVisibleColumns();
                    // The column filter map is rebuilt from scratch. Each key is a column's
                    // FieldName and its value is the ColumnFilterFieldName when one is set, or the
                    // FieldName otherwise, together with the sort order; when two columns share a
                    // field, the first one wins. Example: a column on "Name" with filter field
                    // "NameSort" adds Name → (NameSort, order).
                    newView.ColumnFilters.Clear();
                    foreach (AXGridColumn item in GetAXColumns().Where(x => x.AXColumn?.FieldName != null))
                    {
                        string filterFieldName = item.AXColumn.FieldName;
                        if (!string.IsNullOrWhiteSpace(item.AXColumn.ColumnFilterFieldName))
                        {
                            filterFieldName = item.AXColumn.ColumnFilterFieldName;
                        }
                        if (!newView.ColumnFilters.ContainsKey(item.AXColumn.FieldName))
                        {
                            newView.ColumnFilters.Add(item.AXColumn.FieldName, (filterFieldName, item.AXColumn.ColumnFilterSortOrder));
                        }
                    }
                    // When the control's form has no parent form, the view is wrapped in
                    // AXViewAsync and the wrapper becomes the grid's data source; otherwise the
                    // view is bound directly.
                    if (AXView.Form.ParentForm == null)
                    {
                        value = new AXViewAsync(newView);
                    }
                }
                base.GridControl.DataSource = value;
                if (value != null)
                {
                    UpdateFindColumns();
                    // ListChanged is hooked on whichever object was actually bound, the wrapper or
                    // the view, when that object is an IBindingList.
                    if (base.GridControl.DataSource is IBindingList)
                    {
                        ((IBindingList)base.GridControl.DataSource).ListChanged += new ListChangedEventHandler(iList_ListChanged);
                    }
                    foreach (AXGridColumn aXColumn in GetAXColumns())
                    {
                        // AutoWidth columns are pinned to their best width by setting the minimum
                        // and maximum width to the same value, so they cannot be resized.
                        if (aXColumn.AXColumn.AutoWidth)
                        {
                            int bestWidth = aXColumn.GetBestWidth();
                            aXColumn.MaxWidth = bestWidth;
                            aXColumn.MinWidth = bestWidth;
                        }
                    }
                    // Read-only rules are reapplied after binding, once the columns and data are
                    // in place.
                    UpdateReadOnly(this);
                    // A pending key lookup moves focus to the row whose key property equals the
                    // requested key, then selects that row.
                    if (((AXColumnsView)AXView)?.Viewer?.KeyLookupRequest != null)
                    {
                        if (((AXColumnsView)AXView)?.MemberMetadata?.KeyProperty?.Name != null)
                        {
                            base.FocusedRowHandle = LocateByValue(((AXColumnsView)AXView).MemberMetadata.KeyProperty.Name, ((AXColumnsView)AXView).Viewer.KeyLookupRequest);
                            SelectFocusedRowCore();
                        }
                    }
                    // In lookup mode, focus goes to the first row, and a list data source also
                    // makes its first object the focused one.
                    if (((AXColumnsView)AXView).Viewer.ActAsLookUp)
                    {
                        MoveFirst();
                        if (((AXColumnsView)AXView).DataSource is AXListDataSource)
                        {
                            ((AXListDataSource)((AXDataComponent)((AXColumnsView)AXView).Viewer).DataSource).SetFocusedObjectFirstFromCollection();
                        }
                    }
                    // A value queued for searching before the data arrived is located now that the
                    // data is bound.
                    if (datatobefoundafterloaded != null)
                    {
                        FindData(datatobefoundafterloaded);
                    }
                    if (value != null)
                    {
                        base.GridControl.EndUpdate();
                    }
                    // Best fit runs after the update batch has closed.
                    BestFit();
                }
            }
        }

        /// <summary>
        /// The refresh is posted to the UI thread and is dropped when the grid control has no
        /// handle. It happens only when the data is bound through an AsyncListWrapper over an
        /// AXView; the position is locked first so the refresh does not move focus.
        /// </summary>
        private void View_RefreshRequested(object sender, EventArgs e)
        {
            if (base.GridControl?.IsHandleCreated == true)
            {
                base.GridControl.BeginInvoke((Action)delegate
                {
                    if (DataSource is AsyncListWrapper asyncListWrapper && ((AXColumnsView)AXView).Data is AXView)
                    {
                        isPositionLocked = true;
                        asyncListWrapper.Server.Refresh();
                    }
                });
            }
        }

        /// <summary>
        /// The flag passed to ShowLoading is true only when the data view has no views running.
        /// </summary>
        private void showloading()
        {
            if (((AXColumnsView)AXView)?.Data is AXView src && base.GridControl?.Parent is AXViewerControlWin aXViewerControlWin)
            {
                aXViewerControlWin.ShowLoading(src.ViewsRunning.Count == 0);
            }
        }

        /// <summary>
        /// The overlay is hidden through BeginInvoke, which can be called from any thread but needs
        /// a created handle.
        /// </summary>
        private void hideloading()
        {
            if (((AXColumnsView)AXView)?.Data is AXView && base.GridControl?.Parent is AXViewerControlWin aXViewerControlWin && aXViewerControlWin.IsHandleCreated)
            {
                aXViewerControlWin.BeginInvoke((Action)delegate
                {
                    aXViewerControlWin.HideLoading();
                });
            }
        }

        /// <summary>
        /// Acts only on loads flagged asyncKeysLoading. A load start seen on the UI thread is
        /// handled inline. Any other notification, whether the load has ended or the call came from
        /// another thread, is posted, and the posted callback rechecks both flags; so the end of a
        /// load does nothing here and is handled in OnAsyncOperationEnd.
        /// </summary>
        private void View_IsLoadingChanged(object sender, EventArgs e)
        {
            if ((sender is AXView loadingView) && (base.GridControl?.IsHandleCreated ?? false))
            {
                if (!loadingView.asyncKeysLoading)
                {
                    return;
                }
                if (loadingView.IsLoading && !base.GridControl.InvokeRequired)
                {
                    loadingGuid = Guid.NewGuid();
                    showloading();
                    disableleavingrow = true;
                    // Load start: the position is saved and the wanted index set to the pending
                    // sort key, or 0. Selection is cleared, the position locked and a batch
                    // opened, and isLoading set so OnAsyncOperationEnd restores focus afterwards.
                    SavePosition();
                    if (((AXColumnsView)AXView).Data is AXView dataView)
                    {
                        dataView.WantedIndex = ((!sortingindex.HasValue) ? 0 : sortingindex.Value);
                    }
                    ((AXColumnsView)AXView).SelectedObjects = new object[0];
                    isPositionLocked = true;
                    AXBeginUpdate();
                    isLoading = true;
                }
                else
                {
                    base.GridControl.BeginInvoke((Action)delegate
                    {
                        loadingGuid = Guid.NewGuid();
                        if (loadingView.asyncKeysLoading)
                        {
                            if (loadingView.IsLoading)
                            {
                                showloading();
                                disableleavingrow = true;
                                SavePosition();
                                if (((AXColumnsView)AXView).Data is AXView dataView)
                                {
                                    dataView.WantedIndex = ((!sortingindex.HasValue) ? 0 : sortingindex.Value);
                                }
                                ((AXColumnsView)AXView).SelectedObjects = new object[0];
                                isPositionLocked = true;
                                AXBeginUpdate();
                                isLoading = true;
                            }
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Closes the data update batch, then posts a layout refresh that runs only while the data
        /// is an AXView.
        /// </summary>
        private void enddataloading()
        {
            AXEndUpdate();
            base.GridControl.BeginInvoke((Action)delegate
            {
                if (((AXColumnsView)AXView).Data is AXView)
                {
                    base.LayoutChanged();
                }
            });
        }

        /// <summary>
        /// Let's say you have 500 records, changing order to 500 will make the grid go back and forth all the records looking for data that's not loaded.
        /// this function saves the topMostRow so that when the loading has completed, the view will go back to that position.
        /// </summary>
        protected override void OnAsyncOperationBegin()
        {
            // Records the position only for operations outside a keyed load and when no restore is
            // already pending; a restore is scheduled only when scrolled past the first row.
            // Example: TopRowIndex 0 schedules nothing.
            if (!isLoading && !restoreAsyncScrollPosition)
            {
                asyncTopRowIndex = TopRowIndex;
                asyncTopRowPixel = TopRowPixel;
                restoreAsyncScrollPosition = asyncTopRowIndex > 0;
            }
            base.OnAsyncOperationBegin();
        }

        /// <summary>
        /// After a keyed load (isLoading) this restores focus and selection; otherwise it restores
        /// the scroll position saved in OnAsyncOperationBegin.
        /// </summary>
        protected override void OnAsyncOperationEnd()
        {
            base.OnAsyncOperationEnd();
            if (start.HasValue)
            {
                start = null;
            }
            // Without a handle the method stops here, and the loading flags stay as they are.
            if (!(base.GridControl?.IsHandleCreated ?? false))
            {
                return;
            }
            if (isLoading)
            {
                int generation;
                isLoading = false;
                restoreAsyncScrollPosition = false;
                asyncTopRowIndex = -1;
                asyncTopRowPixel = -1;
                object data = ((AXColumnsView)AXView)?.Data;
                if ((data is AXView src) && (src != null))
                {
                    // The load generation is captured so deferred callbacks can tell when newer
                    // data or a newer load has replaced this one, and then skip.
                    generation = src.LoadGeneration;
                    hideloading();
                    // With a pending sort key, the target row comes from the key through
                    // IListServer; otherwise it is the saved focused handle's source index.
                    // Out-of-range values fall back to row 0, or -1 when empty. Example: Count 10
                    // and index 15 give 0; Count 0 gives -1.
                    int rowIndex = ((!sortingindex.HasValue) ? base.DataController.GetListSourceRowIndex(focusedhandle) : ((IListServer)src).GetRowIndexByKey(sortingindex.Value));
                    sortingindex = null;
                    if (rowIndex < 0 || rowIndex >= src.Count)
                    {
                        rowIndex = ((src.Count <= 0) ? -1 : 0);
                    }
                    disableleavingrow = false;
                    // DoNotLoad stays true only for the duration of AXEndUpdate and is reset in
                    // the finally block even if that call throws.
                    src.DoNotLoad = true;
                    try
                    {
                        AXEndUpdate();
                    }
                    finally
                    {
                        src.DoNotLoad = false;
                    }
                    // int.MinValue is used as the focused handle when there are no rows.
                    focusedhandle = ((rowIndex >= 0) ? base.GetRowHandle(rowIndex) : int.MinValue);
                    ClearSelection();
                    base.FocusedRowHandle = focusedhandle;
                    // Keeps the data controller's current index in step with the newly focused
                    // row.
                    base.DataController.CurrentListSourceIndex = base.DataController.GetListSourceRowIndex(base.FocusedRowHandle);
                    SelectRow(focusedhandle);
                    base.MakeRowVisible(focusedhandle);
                    // The source index of the top visible row is passed back to the data view
                    // after focusing.
                    int visibleIndex = AXGridRowIndices.SourceIndexAtVisibleRow(this, base.TopRowIndex);
                    if (visibleIndex >= 0)
                    {
                        src.ReloadTopRowIndex(visibleIndex);
                    }
                    // Leaving the row stays blocked until the idle handler below clears the flag.
                    disableleavingrow = true;
                    // Two-stage deferral: the posted callback unlocks the position and registers a
                    // one-shot idle handler, which removes itself first. Both stages recheck that
                    // the grid is alive and the data and generation are unchanged. The handler
                    // then raises focus and selection changes, refreshes layout, reselects unless
                    // in checkbox-select mode, scrolls the row into view and clears the locks.
                    base.GridControl.BeginInvoke((Action)delegate
                    {
                        if (!(base.GridControl?.IsDisposed ?? true) && !(((AXColumnsView)AXView)?.Data != src || generation != src.LoadGeneration))
                        {
                            isPositionLocked = false;
                            EventHandler idleHandler = null;
                            idleHandler = delegate
                            {
                                Application.Idle -= idleHandler;
                                if (!(base.GridControl?.IsDisposed ?? true) && !(((AXColumnsView)AXView)?.Data != src || generation != src.LoadGeneration))
                                {
                                    OnFocusedChanged();
                                    OnSelectedChanged();
                                    base.LayoutChanged();
                                    if (IsDataRow(base.FocusedRowHandle))
                                    {
                                        if (base.OptionsSelection.MultiSelectMode != GridMultiSelectMode.CheckBoxRowSelect)
                                        {
                                            SelectRow(base.FocusedRowHandle);
                                        }
                                        base.MakeRowVisible(base.FocusedRowHandle);
                                    }
                                    isPositionLocked = false;
                                    disableleavingrow = false;
                                }
                            };
                            Application.Idle += idleHandler;
                        }
                    });
                    return;
                }
            }
            else if (restoreAsyncScrollPosition)
            {
                // The saved values are copied to locals and the fields cleared before posting, so
                // a new OnAsyncOperationBegin can record a fresh position.
                AXView scrollSource = ((AXColumnsView)AXView)?.Data as AXView;
                int scrollGeneration = scrollSource?.LoadGeneration ?? -1;
                int savedTopRowIndex = asyncTopRowIndex;
                int savedTopRowPixel = asyncTopRowPixel;
                restoreAsyncScrollPosition = false;
                asyncTopRowIndex = -1;
                asyncTopRowPixel = -1;
                base.GridControl.BeginInvoke((Action)delegate
                {
                    // Restores only for the same data and generation when rows exist and the grid
                    // still sits at the top; a grid already scrolled elsewhere is left as it is.
                    // The index is clamped. Example: saved 500 with RowCount 120 gives 119. The
                    // pixel offset applies only when it was recorded.
                    if (!(base.GridControl?.IsDisposed ?? true) && savedTopRowIndex >= 0 && base.RowCount > 0 && ((AXColumnsView)AXView)?.Data == scrollSource && (scrollSource?.LoadGeneration ?? -1) == scrollGeneration)
                    {
                        if (base.TopRowIndex != 0)
                        {
                            return;
                        }
                        int restoredTopRowIndex = Math.Min(savedTopRowIndex, base.RowCount - 1);
                        base.TopRowIndex = restoredTopRowIndex;
                        if (savedTopRowPixel >= 0)
                        {
                            base.TopRowPixel = savedTopRowPixel;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Abandons a load over AXView data: it closes the batch, hides the overlay and clears
        /// every loading flag, so no focus restore follows.
        /// </summary>
        public void Cancel()
        {
            if (((AXColumnsView)AXView)?.Data is AXView src)
            {
                AXEndUpdate();
                hideloading();
                isLoading = false;
                isPositionLocked = false;
                disableleavingrow = false;
                src.DoNotLoad = false;
            }
        }

        protected override void OnVisibleIndexesChanged()
        {
            base.OnVisibleIndexesChanged();
        }

        /// <summary>
        /// Detail views whose source view is an AXGridView return the source's control, so all
        /// clones share it; the setter stores the value on this instance only.
        /// </summary>
        public AXGridViewControl AXView
        {
            get
            {
                if (this.SourceView is AXGridView sourceGridView)
                {
                    return sourceGridView.AXView;
                }
                return _AXView;
            }
            set
            {
                // Switching controls detaches every handler from the old one first. With the new
                // one, the columns are rebuilt inside an update batch with IsBeingUpdated set,
                // handlers are attached, and a focused-column change with no previous column is
                // raised.
                if (_AXView != value)
                {
                    if (_AXView != null)
                    {
                        ((ObservableCollection<AXColumnBase>)((AXColumnsView)_AXView).Columns).CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(Columns_CollectionChanged);
                        ((AXColumnsView)_AXView).ShowReportRequested -= new EventHandler(_AXView_ShowReportRequested);
                        ((AXColumnsView)_AXView).Navigated -= new AXColumnsView.NavigateEventHandler(value_Navigated);
                        ((AXSerializable)_AXView).ObjectChanged -= new IAXObjectChangedHandler(value_ObjectChanged);
                        ((AXSerializable)_AXView).BeforeSerialization -= new EventHandler(_AXView_BeforeSerialization);
                        ((AXColumnsView)_AXView).AfterDataInserted -= new AXColumnsView.GridViewerDataManipulationEventHandler(_AXView_AfterDataInserted);
                        ((AXSerializable)_AXView).Form.DataLoaded -= new EventHandler(Form_DataLoaded);
                        ((AXSerializable)_AXView).Form.OnSuspendLayout -= new AXForm.SuspendLayoutHandler(Form_OnSuspendLayout);
                        ((AXSerializable)_AXView).Form.OnResumeLayout -= new EventHandler(Form_OnResumeLayout);
                        ((AXColumnsView)_AXView).LoadSelectedObjects -= new EventHandler(_AXView_LoadSelectedObjects);
                    }
                    // Assigning null only detaches; nothing is rebuilt.
                    _AXView = value;
                    if (_AXView != null)
                    {
                        InvalidateAXColumnCache();
                        IsBeingUpdated = true;
                        base.BeginUpdate();
                        UpdateColumnsFromDataField();
                        UpdateControl(null);
                        ((ObservableCollection<AXColumnBase>)((AXColumnsView)_AXView).Columns).CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(Columns_CollectionChanged);
                        ((AXColumnsView)_AXView).ShowReportRequested += new EventHandler(_AXView_ShowReportRequested);
                        ((AXColumnsView)_AXView).Navigated += new AXColumnsView.NavigateEventHandler(value_Navigated);
                        ((AXSerializable)_AXView).ObjectChanged += new IAXObjectChangedHandler(value_ObjectChanged);
                        ((AXSerializable)_AXView).BeforeSerialization += new EventHandler(_AXView_BeforeSerialization);
                        ((AXColumnsView)_AXView).AfterDataInserted += new AXColumnsView.GridViewerDataManipulationEventHandler(_AXView_AfterDataInserted);
                        ((AXSerializable)_AXView).Form.DataLoaded += new EventHandler(Form_DataLoaded);
                        ((AXSerializable)_AXView).Form.OnSuspendLayout += new AXForm.SuspendLayoutHandler(Form_OnSuspendLayout);
                        ((AXSerializable)_AXView).Form.OnResumeLayout += new EventHandler(Form_OnResumeLayout);
                        ((AXColumnsView)_AXView).LoadSelectedObjects += new EventHandler(_AXView_LoadSelectedObjects);
                        base.EndUpdate();
                        AXGridView_FocusedColumnChanged(this, new FocusedColumnChangedEventArgs(null, FocusedColumn));
                        IsBeingUpdated = false;
                    }
                }
            }
        }

        /// <summary>
        /// True while the AXView setter rebuilds columns and attaches handlers.
        /// </summary>
        public bool IsBeingUpdated { get; set; }

        public override void BeginUpdate()
        {
            base.BeginUpdate();
        }

        protected override void OnEndUpdate()
        {
            base.OnEndUpdate();
        }

        private void Form_OnResumeLayout(object sender, EventArgs e)
        {
            AXEndUpdate();
        }

        /// <summary>
        /// Together with AXBeginUpdate, uses isDataBeingUpdated so that repeated calls from layout
        /// suspension, loading and Cancel open at most one BeginUpdate and close it once. Example:
        /// a layout suspend followed by a load start opens one batch; OnAsyncOperationEnd closes
        /// it, and the later resume does nothing.
        /// </summary>
        public void AXEndUpdate()
        {
            if (isDataBeingUpdated)
            {
                isDataBeingUpdated = false;
                base.EndUpdate();
            }
        }

        public void AXBeginUpdate()
        {
            if (!isDataBeingUpdated)
            {
                isDataBeingUpdated = true;
                base.BeginUpdate();
            }
        }

        private void Form_OnSuspendLayout(object sender, AXForm.AXFormSuspendLayoutEventArgs e)
        {
            AXBeginUpdate();
        }

        private void _AXView_LoadSelectedObjects(object sender, EventArgs e)
        {
            OnSelectedChanged();
        }

        private void Form_DataLoaded(object sender, EventArgs e)
        {
            OnSelectedChanged();
        }

        /// <summary>
        /// After an insert, the open editor is validated first, then focus moves to the row holding
        /// the inserted object.
        /// </summary>
        private void _AXView_AfterDataInserted(object sender, AXColumnsView.GridViewerDataManipulationEventArgs e)
        {
            this.ValidateEditor();
            int index = base.DataController.FindRowByRowValue(e.Data, -1);
            base.FocusedRowHandle = index;
        }

        /// <summary>
        /// The timer is created on first access, and its Tick handler is attached once.
        /// </summary>
        public Timer DoubleClickTimer
        {
            get
            {
                if (_DoubleClickTimer == null)
                {
                    _DoubleClickTimer = new Timer();
                    _DoubleClickTimer.Tick += new EventHandler(_DoubleClickTimer_Tick);
                }
                return _DoubleClickTimer;
            }
        }

        /// <summary>
        /// The getter always reports 0, while the setter still passes the value to the base class.
        /// </summary>
        public override int FixedLineWidth
        {
            get
            {
                return 0;
            }
            set
            {
                base.FixedLineWidth = value;
            }
        }

        public bool IsInMinView
        {
            get
            {
                return _IsInMinView;
            }
            set
            {
            }
        }

        /// <summary>
        /// An unset value reads as true. The setter skips a value equal to one already set, but the
        /// first assignment always applies, even true. Example: unset, then set to true, runs the
        /// update because HasValue is false.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                if (!_ReadOnly.HasValue)
                {
                    return true;
                }
                return _ReadOnly.Value;
            }
            set
            {
                bool? readOnly = _ReadOnly;
                var newValue = value;
                if (readOnly.GetValueOrDefault() == newValue && readOnly.HasValue)
                {
                    return;
                }
                _ReadOnly = value;
                // With no control or no field name, the rules apply to this view. Otherwise they
                // apply to each view in the grid control whose LevelName matches this view's
                // relation name.
                if ((AXView == null) || string.IsNullOrWhiteSpace(((AXColumnsView)AXView).FieldName))
                {
                    UpdateReadOnly(this);
                    return;
                }
                GridLevelNode levelNode = base.GetLevelNode();
                foreach (DevExpress.XtraGrid.Views.Base.BaseView item in base.GridControl.Views)
                {
                    if ((levelNode != null) && (item.LevelName == levelNode.RelationName))
                    {
                        UpdateReadOnly((DevExpress.XtraGrid.Views.Base.ColumnView)item);
                    }
                }
            }
        }
    }
}
