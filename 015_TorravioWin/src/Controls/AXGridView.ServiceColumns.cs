/*
 * Part of the AXGridView grid view that manages the built-in unbound service columns (delete, edit
 * and info), switches row selection between plain and checkbox modes, and locates and focuses a
 * given data object in the loaded rows. Each Update*Column method reads flags from AXView and then
 * calls the matching Add or Remove method, which checks by field name so repeated calls never add
 * a column twice. FindData stores its request in datatobefoundafterloaded when no data source is
 * loaded yet or the position is locked, so a later load can retry it. The file also adjusts row
 * height for DPI, suppresses grid lines under preview rows and rewrites Contains filters into
 * fulltext criteria.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Torravio.Framework.Application;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.XtraBars.Docking2010.Views.WindowsUI;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Controls;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.Drawing;
using DevExpress.XtraGrid.Views.Grid.Handler;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraLayout;
using DevExpress.XtraPivotGrid.Data;
using DevExpress.XtraPrinting;
using DevExpress.XtraSpreadsheet.Commands;
using DevExpress.XtraVerticalGrid.Events;
using System.Drawing.Imaging;
using System.Xml.Linq;
using Torravio.Framework;
using DevExpress.Data.Filtering.Exceptions;
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using System.Windows.Forms.VisualStyles;
using System.ComponentModel;
using Torravio.Framework.Core;

namespace Torravio.Win.Controls
{
    public partial class AXGridView : GridView, IAXActiveEditorProvider
    {
        private static readonly string[] separators = new string[] { ",", " ", Environment.NewLine };
        public static event EventHandler IsEvenOddColorizedChanged;

        /// <summary>
        /// Shared by every instance; the setter raises IsEvenOddColorizedChanged with a null sender
        /// on each assignment, even when the value is unchanged.
        /// </summary>
        public static bool IsEvenOddColorized
        {
            get { return isEvenOddColorized; }
            set { isEvenOddColorized = value; IsEvenOddColorizedChanged?.Invoke(null, new EventArgs());  }
        }

        /// <summary>
        /// Looked up once by reflection on the non-public instance method declared on
        /// RepositoryItemButtonEdit; GetMethod returns null if no such method exists.
        /// </summary>
        private static readonly System.Reflection.MethodInfo PerformClickMethod = typeof(RepositoryItemButtonEdit).GetMethod("RaiseButtonClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);

        public bool ShowCheckBoxes
        {
            get => _ShowCheckBoxes;
            set
            {
                _ShowCheckBoxes = value;
                // In the uncategorized case the value picks the multi-select mode and the summary
                // behaviour; otherwise selection stays RowSelect and the value drives the category
                // column.
                if (iscategorized == false)
                {
                    if (value)
                    {
                        // Checkbox selection is used only when AXView.SelectCheckBoxes is set;
                        // otherwise true still leaves plain row selection.
                        OptionsSelection.MultiSelectMode = AXView.SelectCheckBoxes ? GridMultiSelectMode.CheckBoxRowSelect : GridMultiSelectMode.RowSelect;

                        foreach (GridColumn c in Columns)
                        {
                            if (c.Summary.Any())
                            {
                                // Columns that have summaries switch to Custom so
                                // UpdateTotalSummary can recompute totals through the custom
                                // summary path.
                                c.SummaryItem.SummaryType = SummaryItemType.Custom;
                            }
                        }
                        UpdateTotalSummary();
                    }
                    else
                    {
                        OptionsSelection.MultiSelectMode = GridMultiSelectMode.RowSelect;

                        foreach (var c in GetAXColumns())
                        {
                            // Turning checkboxes off lets each AX column rebuild its own summary
                            // settings, replacing the Custom type set above.
                            c.UpdateSummary();
                        }
                    }
                }
                else
                {
                    OptionsSelection.MultiSelectMode = GridMultiSelectMode.RowSelect;
                    // This branch runs whenever iscategorized is not false, so the category column
                    // is shown only when value is true and iscategorized also equals true.
                    SetCategoryColumn(value && iscategorized == true);
                }
            }
        }

        private void UpdateDeleteColumn(ColumnView columnsView)
        {
            // The delete column is added only when the view is editable, AXView exists, deleting
            // or adding data is enabled and the viewer is in Normal or Numerals mode; every other
            // combination removes it.
            if (!ReadOnly && AXView != null && (AXView.EnableDeleteData || AXView.EnableNewData))
            {
                if (AXView.Viewer.ViewerMode == AXViewerControl.ViewerModeEnum.Normal || AXView.Viewer.ViewerMode == AXViewerControl.ViewerModeEnum.Numerals)
                {
                    AddDeleteColumn(columnsView);
                    return;
                }
            }

            RemoveDeleteColumn(columnsView);
        }

        public void AddDeleteColumn(ColumnView view)
        {
            // The lookup by field name makes adding idempotent, so calling this on every refresh
            // never creates duplicates.
            var col = view.Columns.ColumnByFieldName("DeleteColumn");
            if (col == null)
            {
                // DeleteColumn builds a new GridColumn on each read, so every add attaches a fresh
                // instance.
                col = DeleteColumn;
                view.Columns.Add(col);
                col.Visible = true;
            }
        }
        public void RemoveDeleteColumn(ColumnView view)
        {
            var col = view.Columns.ColumnByFieldName("DeleteColumn");
            if (col != null)
            {
                view.Columns.Remove(col);
            }
        }

        /// <summary>
        /// MinWidth and MaxWidth are both 20, which fixes the width; sorting, filtering, hiding and
        /// tab stops are disabled, but focus stays allowed so its button can be clicked.
        /// </summary>
        private GridColumn DeleteColumn
        {
            get
            {
                var col = new GridColumn();
                col.Fixed = FixedStyle.Right;
                col.MinWidth = 20;
                col.MaxWidth = 20;
                col.OptionsColumn.AllowSort = DefaultBoolean.False;
                col.OptionsColumn.AllowShowHide = false;
                col.OptionsColumn.TabStop = false;
                col.OptionsFilter.AllowFilter = false;
                col.OptionsColumn.AllowFocus = true;
                col.VisibleIndex = 1;
                col.UnboundType = DevExpress.Data.UnboundColumnType.Object;
                col.FieldName = "DeleteColumn";
                col.Caption = " ";

                col.ShowButtonMode = ShowButtonModeEnum.ShowAlways;
                return col;
            }
        }

        private void UpdateEditColumn(ColumnView columnsView)
        {
            if (AXView.ShowEditColumn)
            {
                AddEditColumn(columnsView);
                return;
            }

            // When ShowEditColumn is false the column is removed; removing is a no-op if it was
            // never added.
            RemoveEditColumn(columnsView);
        }

        public void AddEditColumn(ColumnView view)
        {
            var col = view.Columns.ColumnByFieldName("EditColumn");
            if (col == null)
            {
                col = EditColumn;
                view.Columns.Add(col);
                col.Visible = true;
            }
        }
        public void RemoveEditColumn(ColumnView view)
        {
            var col = view.Columns.ColumnByFieldName("EditColumn");
            if (col != null)
            {
                view.Columns.Remove(col);
            }
        }
        private GridColumn EditColumn
        {
            get
            {
                var col = new GridColumn
                {
                    Fixed = FixedStyle.Right,
                    Width = 15,
                    VisibleIndex = 0,
                    UnboundType = DevExpress.Data.UnboundColumnType.Object,
                    FieldName = "EditColumn",
                    Name = "EditColumn",
                    Caption = " ",
                    ShowButtonMode = ShowButtonModeEnum.ShowAlways
                };
                return col;
            }
        }

        private void UpdateInfoColumn(ColumnView columnsView)
        {
            // With no AXView the info column is neither added nor removed and keeps its current
            // state.
            if (AXView != null)
            {
                if (AXView.ShowInfoColumn)
                {
                    AddInfoColumn(columnsView);
                    return;
                }

                RemoveInfoColumn(columnsView);
            }
        }

        public void AddInfoColumn(ColumnView view)
        {
            var col = view.Columns.ColumnByFieldName("InfoColumn");
            if (col == null)
            {
                col = InfoColumn;
                view.Columns.Add(col);
                col.Visible = true;
            }
        }

        /// <summary>
        /// Name reported to the DevExpress grid framework for this view type.
        /// </summary>
        protected override string ViewName => "AXGridView";

        public void RemoveInfoColumn(ColumnView view)
        {
            var col = view.Columns.ColumnByFieldName("InfoColumn");
            if (col != null)
            {
                view.Columns.Remove(col);
            }
        }

        public void FindData(IAXDataDescription data)
        {
            // Invoke runs the lookup synchronously on the grid's UI thread, so rows, focus and
            // selection are changed only there.
            GridControl.Invoke(new MethodInvoker(() =>
            {
                if (DataSource == null)
                {
                    // No data yet: the request is kept so it can be retried once rows are loaded.
                    datatobefoundafterloaded = data;
                    return;
                }

                int? foundRowHandle = null;
                // The keyed path needs an AXView as the row source, taken from the row index
                // helper or from AXView.Data, plus an integer key.
                var view = AXGridRowIndices.GetSource(this) as AXView
                    ?? AXView?.Data as AXView;
                if (view != null && data.Key is int key)
                {
                    // The types must be related in one direction or the other; an unrelated type
                    // ends the search with nothing selected and no pending request stored.
                    if (!view.ObjectClassInfo.ClassType.IsAssignableFrom(data.DataType) &&
                        !data.DataType.IsAssignableFrom(view.ObjectClassInfo.ClassType))
                    {
                        return;
                    }

                    int handle = AXGridRowIndices.HandleForKey(this, view, key);
                    if (IsDataRow(handle)) foundRowHandle = handle;
                }
                else
                {
                    // Fallback linear scan: for example, if data.Key is 42 and the row with handle
                    // 3 has key 42, foundRowHandle becomes 3 and the loop stops. Any row with an
                    // integer key but a different DataType ends the whole search.
                    for (int i = 0; i < DataRowCount; i++)
                    {
                        var rowData = GetRow(i);
                        if (rowData is IAXDataDescription d && d.Key is int && data.Key is int)
                        {
                            if (d.DataType != data.DataType)
                            {
                                return;
                            }
                            if ((int)d.Key == (int)data.Key)
                            {
                                foundRowHandle = i;
                                break;
                            }
                        }
                    }

                    // When no key matched, DevExpress FindRow is tried with the object itself.
                    if (foundRowHandle is null) foundRowHandle = FindRow(data);
                }

                if (foundRowHandle is not null)
                {
                    // While the position is locked the match is not applied; the request stays
                    // pending for a later attempt.
                    if (!isPositionLocked)
                    {
                        ClearSelection();
                        MakeRowVisible(foundRowHandle.Value);
                        FocusedRowHandle = foundRowHandle.Value;
                        SelectRow(foundRowHandle.Value);
                        GridControl.Focus();

                        // If the form names a member to focus, its column is focused and its
                        // editor opened with the text selected, ready to overwrite.
                        if (AXView?.Form?.ObjectMemberToBeFocused != null)
                        {
                            var col = GetAXColumns().FirstOrDefault(x => x.AXColumn?.FieldName == AXView.Form.ObjectMemberToBeFocused);
                            if (col != null)
                            {
                                this.FocusedColumn = col;
                                ActivateEditor(ViewInfo.GetGridCellInfo(foundRowHandle.Value, col));
                                ActiveEditor?.SelectAll();
                            }
                        }

                        // Cleared only after a successful focus; if nothing was found, any earlier
                        // pending request stays as it was.
                        datatobefoundafterloaded = null;
                    }
                    else
                    {
                        datatobefoundafterloaded = data;
                    }
                }
            }));
        }

        internal void RaiseCustomDrawGridLine(CustomDrawLineEventArgs args)
        {
            if (args.CellInfo != null)
            {
                var rowhandle = args.CellInfo.RowHandle;
                // Only rows that actually show preview text are affected; setting Handled skips
                // the default drawing of that row's grid line.
                if (OptionsView.ShowPreview)
                {
                    var obj = GetRow(rowhandle) as IAXDataDescription;
                     
                    if (obj != null && !string.IsNullOrWhiteSpace(obj.GetValue<string>(PreviewFieldName)))
                    {
                        args.Handled = true;
                    }
                }
            }
        }

        private void AXGridView_CalcRowHeight(object sender, RowHeightEventArgs e)
        {
            if (!OptionsView.RowAutoHeight)
            {
                // Adds 3 pixels scaled by DPI relative to 96, e.g. 3 at 96 DPI and 3 × 1.25 =
                // 3.75, rounded to 4, at 120 DPI; auto-height rows keep their computed height.
                e.RowHeight += Convert.ToInt32(3*(GridControl.DeviceDpi / 96.0F));
            }
        }

        internal void UpdateSizes()
        {
            // Only AXGridColumn instances recalculate width; plain service columns keep their
            // fixed sizes.
            foreach (var gridcolumn in Columns.OfType<AXGridColumn>())
            {
                gridcolumn.UpdateWidth();
            }
        }

        private GridColumn InfoColumn
        {
            get
            {
                // Pinned to the left edge, unlike the edit and delete columns, which are pinned to
                // the right.
                var col = new GridColumn
                {
                    Fixed = FixedStyle.Left,
                    Width = 15,
                    VisibleIndex = 0,
                    UnboundType = DevExpress.Data.UnboundColumnType.Object,
                    FieldName = "InfoColumn",
                    Name = "InfoColumn",
                    Caption = " ",
                    ShowButtonMode = ShowButtonModeEnum.ShowAlways
                };
                return col;
            }
        }



        private DevExpress.Data.Filtering.FunctionOperator? df(DevExpress.Data.Filtering.FunctionOperator x)
        {
            // Matches only a Contains function whose first operand is a property and whose last is
            // a value, e.g. Contains([Name], 'abc').
            if (x != null && x is var fo && fo.OperatorType == FunctionOperatorType.Contains && fo.Operands
                    .First() is OperandProperty p && fo.Operands.Last() is OperandValue v)
            {
                var propertyName = p.PropertyName;
                var searchTerm = v.Value?.ToString();
                // Blank search terms or missing member metadata leave the operator unchanged.
                if (!string.IsNullOrWhiteSpace(searchTerm) && AXView.MemberMetadata != null)
                {
                    var fulltext = AXView.MemberMetadata.IsFulltext(propertyName);
                    if (fulltext != null)
                    {
                        // The fulltext criteria replace the Contains call; the as cast yields null
                        // if the helper returns anything other than a FunctionOperator.
                        return AXExtensionsCore.GetFulltextCriteria(searchTerm, fulltext) as FunctionOperator;
                    }
                }
            }

            return x;
        }
    }
}
