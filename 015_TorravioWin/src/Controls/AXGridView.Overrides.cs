/*
 * Extends a DevExpress GridView with grid behaviour driven by the AX view and column objects. A
 * custom find panel can replace the default one. Keyboard navigation asks each AX column for a
 * NavigationDecision and may move to the next row or insert a new one. The navigatingGrid flag
 * stops the focus override from running again while focus changes inside that navigation. Row
 * preview text is cached per data source row, tooltips and enum auto-filters are built from AX
 * column data, and context menus are built from AXMenuItem trees whose submenus are filled only
 * when they open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Controls;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraPrinting;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Win.Classes;
using DevExpress.XtraEditors.Mask;

namespace Torravio.Win.Controls
{
    /// <summary>
    /// Komponenta pro zobrazování XPView jako Grid
    /// </summary>
    public partial class AXGridView : GridView, IAXActiveEditorProvider
    {
        /// <summary>
        /// When GenerateAXFindPanel is set, builds its own FindControl with custom images and a
        /// Czech empty-text prompt, and hooks FindEdit_EditValueChanged and FindEdit_KeyDown to its
        /// edit box. The instance is kept in newFindControl so Dispose can release it; otherwise
        /// the base panel is used.
        /// </summary>
        protected override FindControl CreateFindPanel(object findPanelProperties)
        {
            if (this.GenerateAXFindPanel)
            {
                this.newFindControl = new FindControl(this, findPanelProperties);
                this.newFindControl.FindButton.Image = Supervisor.GetSmallImage("Find");
                this.newFindControl.ClearButton.Image = Supervisor.GetSmallImage("ClearFormatting");
                this.newFindControl.FindEdit.Properties.NullValuePrompt = "zde zadejte hledaný text";
                this.newFindControl.FindEdit.Properties.NullValuePromptShowForEmptyValue = true;
                // With auto-apply off, typing in the find box does not filter by itself; searching
                // is left to the two handlers hooked below.
                this.newFindControl.AllowAutoApply = false;

                this.newFindControl.FindEdit.EditValueChanged += FindEdit_EditValueChanged;
                this.newFindControl.FindEdit.KeyDown += FindEdit_KeyDown;

                return this.newFindControl;
            }
            else
            {
                return base.CreateFindPanel(findPanelProperties);
            }
        }

        /// <summary>
        /// Tears down in a fixed order: deInit, then the AX view, then the owned timers and
        /// editors. Each timer has its Tick handler removed before it is disposed. Each field is
        /// set to null, so a second Dispose call skips what was already released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.deInit();
                this.AXView = null;
                // A detail view leaves AXDataSource in place; only a non-detail view clears it.
                if (!this.IsDetailView)
                    this.AXDataSource = null;

                if (movingTimer != null)
                {
                    movingTimer.Tick -= movingTimer_Tick;
                    movingTimer.Dispose();
                    movingTimer = null;
                }
                if (_DoubleClickTimer != null)
                {
                    _DoubleClickTimer.Tick -= _DoubleClickTimer_Tick;
                    _DoubleClickTimer.Dispose();
                    _DoubleClickTimer = null;
                }
                if (this.newFindControl != null)
                {
                    this.newFindControl.Dispose();
                    this.newFindControl = null;
                }
                
                if (autoFilterTimer != null)
                {
                    autoFilterTimer.Tick -= autoFilterTimer_Tick;
                    autoFilterTimer.Dispose();
                    autoFilterTimer = null;
                }

                if (focusedrowtimer!=null)
                {
                    focusedrowtimer.Dispose();
                    focusedrowtimer = null;
                }

                if (rEditEdit != null)
                {
                    rEditEdit.Dispose();
                    rEditEdit = null;
                }
                this.rFieldNameEditor?.Dispose();
                this.rFieldNameEditor = null;
                this.categoryColumn?.Dispose();
                this.categoryColumn = null;
                this.svgImageCollection1?.Dispose();
                this.svgImageCollection1 = null;
                this.components?.Dispose();
                this.components = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Chooses the column that receives focus on a keyboard move. For Enter, Tab, or while a
        /// row is being inserted in an editable AXView, the AX column's NavigationDecision names
        /// the next field. If that field is visible, its column is returned at once. Otherwise the
        /// method searches in direction delta for a column the user may edit. All other keys go to
        /// the base implementation.
        /// </summary>
        protected override GridColumn GetNearestCanFocusedColumn(GridColumn col, int delta,
            bool allowChangeFocusedRow, KeyEventArgs e)
        {
            // Re-entry guard: while this view is moving focus itself, the requested column is
            // accepted unchanged.
            if (this.navigatingGrid) return col;

            var hint = col;
            if (isrowinserting || e.KeyData == Keys.Enter || e.KeyData == Keys.Tab)
            {
                if (AXView != null && !AXView.ReadOnly)
                {
                    UpdateAXViewFocusedObject();
                    NavigationDecision nd = null;
                    // A column without an AX counterpart starts from the AXView's first-column
                    // decision instead of a per-column one.
                    if (col is AXGridColumn axCol) nd = axCol.AXColumn?.GetNextColumn();
                    else nd = AXView?.GetFirsColumn();
                    if (nd != null)
                    {
                        foreach (GridColumn item in this.VisibleColumns)
                        {
                            if (item is AXGridColumn gridCol && gridCol.AXColumn.FieldName == nd.NextFieldName)
                            {
                                navigatingGrid = true;
                                if (nd.MoveNextRow)
                                {
                                    // The row change is posted with BeginInvoke, so it runs after
                                    // this override has returned the column. On the last data row
                                    // (for example handle 4 of 5 rows) a new row is inserted and
                                    // passed to AfterInserted instead of moving down.
                                    GridControl.BeginInvoke(
                                        new MethodInvoker(() =>
                                        {
                                            if (this.FocusedRowHandle == this.DataRowCount - 1)
                                            {
                                                AfterInserted(AXView?.InsertRow());
                                            }
                                            else
                                            {
                                                this.MoveNext();
                                                this.FocusedColumn = gridCol;
                                            }
                                        })
                                    );
                                }
                                // The flag is cleared before returning, so the posted action later
                                // runs with the guard off.
                                navigatingGrid = false;
                                return item;
                            }
                        }
                    }
                    // Fallback search: steps from the hint in direction delta, skipping any result
                    // equal to a column already visited, so a base call that returns the starting
                    // column does not end the search.
                    GridColumn targetCol = GetNearestCanFocusedColumn(hint, delta);
                    List<GridColumn> visited = new List<GridColumn>() { hint };
                    while (visited.Contains(targetCol))
                        targetCol = GetNearestCanFocusedColumn(targetCol, delta);
                    visited.AddRange(new List<GridColumn>() { hint, targetCol });
                    
                    // A candidate is accepted when it is not ReadOnly, allows editing, and either
                    // is not an AX column or grants the Write right, or the New right on a focused
                    // row that IsNew. Example: from A with delta 1, where B is read-only and C is
                    // writable, B is skipped and C is returned. The loop stops at null or at the
                    // first repeated column.
                    while (targetCol != null
                           && !(!targetCol.ReadOnly && targetCol.OptionsColumn.AllowEdit
                                && (!(targetCol is AXGridColumn xGrid)
                                    || (((this.GetRow(this.FocusedRowHandle) is IAXPersistentObject xObject) 
                                          && xObject.IsNew && xGrid.AXColumn.GetRight(RightEnum.New)) 
                                        || xGrid.AXColumn.GetRight(RightEnum.Write)))))
                    {
                        targetCol = GetNearestCanFocusedColumn(targetCol, delta);
                        if(visited.Contains(targetCol)) break;
                        else visited.Add(targetCol);
                    }
                    return targetCol;
                }
            }
            navigatingGrid = false;
            // When the custom branch did not run, hint still equals col and the base logic
            // decides.
            return hint == col ? base.GetNearestCanFocusedColumn(col, delta, allowChangeFocusedRow, e) : hint;
            
        }

        protected override void DoAfterMoveFocusedRowColumn(Keys byKey, int prevFocusedHandle, GridColumn prevFocusedColumn)
        {
            base.DoAfterMoveFocusedRowColumn(byKey,prevFocusedHandle,prevFocusedColumn);
        }

        /// <summary>
        /// For HTML previews, the text is the row's PreviewFieldName value read through
        /// IAXDataDescription. It is cached by data source row index, and blank values are cached
        /// too. A cached row is never read again, so later edits to that field are not shown until
        /// the cache entry is removed. Rows that do not implement the interface return null and are
        /// not cached.
        /// </summary>
        protected override string GetRowPreviewDisplayTextCore(int dataSourceRowIndex, int rowHandle)
        {
            if (AXView.IsHTMLPreview)
            {
                string data;

                if (RowPreviewCache.TryGetValue(dataSourceRowIndex, out data))
                {
                    return data;
                }


                // The data source index, unlike a row handle, stays the same when the grid is
                // sorted or grouped, so it serves as a stable cache key.
                object source = DataController.GetListSourceRow(dataSourceRowIndex);
                if (source is IAXDataDescription description)
                {
                    string result = description.GetValue<string>(PreviewFieldName);
                    data = result;
                    if (!string.IsNullOrWhiteSpace(result))
                    {
                        RowPreviewCache.Add(dataSourceRowIndex, result);
                    }
                    else
                    {
                        data = result;
                        RowPreviewCache.Add(dataSourceRowIndex, data);
                    }

                    return data;
                }
                else
                {
                    return null;
                }


            }
            else
            {
                return base.GetRowPreviewDisplayTextCore(dataSourceRowIndex, rowHandle);
            }
        }

        /// <summary>
        /// Yields only the columns that are AXGridColumn instances, evaluated lazily over Columns.
        /// </summary>
        public IEnumerable<AXGridColumn> GetAXColumns()
        {
            return this.Columns.OfType<AXGridColumn>();
        }

        /// <summary>
        /// Starts from the base tooltip and adjusts it by hit area. The ColumnButton area of an AX
        /// column shows its caption description. A picture cell shows its image in a SuperToolTip.
        /// A dotted field path shows the related object's ThisString text. Finally, a pointer
        /// inside the hypertext area always gets the hypertext tooltip text.
        /// </summary>
        protected override ToolTipControlInfo GetToolTipObjectInfo(Point p)
        {
            var result = base.GetToolTipObjectInfo(p);
            
            GridHitInfo hitInfo = this.CalcHitInfo(p);          
            if (hitInfo != null)
            {
                if (hitInfo.HitTest == GridHitTest.ColumnButton)
                {
                    if (hitInfo?.Column is AXGridColumn aXGridColumn)
                    {
                        var toolTipText = aXGridColumn.AXColumn?.GetCaptionDestription();
                        // The description replaces the text when there is no base tooltip or when
                        // it differs from the caption. Example: caption "Price" with description
                        // "Price incl. tax" shows the description.
                        if (result == null || toolTipText!=hitInfo.Column.Caption)
                        {
                            if (result == null)
                            {
                                result = new ToolTipControlInfo(toolTipText, toolTipText);                              
                                
                            }
                            result.Text = toolTipText;
                        }
                    }
                }
                if (hitInfo.HitTest == GridHitTest.Column)
                {
                    if (hitInfo.Column.ColumnEdit is RepositoryItemPictureEdit)
                    {
                        // Any base tooltip is replaced by one showing only the image; a non-image
                        // value falls through and keeps the base result.
                        Image img = GetRowCellValue(hitInfo.RowHandle, hitInfo.Column) as Image;
                        if (img != null)
                        {
                            result = new ToolTipControlInfo();
                            result.SuperTip = new SuperToolTip();
                            var toolTip = new ToolTipItem();
                            result.SuperTip.Items.Add(toolTip);                            
                            toolTip.Image = img;

                            return result;
                        }
                    }
                    else
                    {

                        // Only path fields (containing a dot) are handled, except those containing
                        // "GUID" or ending in "ThisString". The value is read at the path produced
                        // by RemoveLastPathMember plus ".ThisString" and is used only when the
                        // base gave no tooltip.
                        if ((hitInfo.Column?.FieldName?.Contains(".") ?? false) && !hitInfo.Column.FieldName.Contains("GUID") && !hitInfo.Column.FieldName.EndsWith("ThisString"))
                        {
                            if (this.GetRow(hitInfo.RowHandle) is IAXDataDescription row)
                            {
                                var ext = row.GetValue<string>(hitInfo.Column.FieldName.RemoveLastPathMember() + ".ThisString");
                                if (ext != null && result == null)
                                {
                                    result = new ToolTipControlInfo();
                                    result.Text = ext;
                                    return result;
                                }

                            }
                        }
                    }
                }
                

            }
                


            // movedOverHypertext holds a rectangle; whenever p lies inside it, the text is
            // overwritten even if an earlier branch set one.
            if (movedOverHypertext != null)
            {
                if (movedOverHypertext.Value.Contains(p))
                {
                    if (result == null)
                    {                        
                        result = new ToolTipControlInfo();                        
                    }
                    result.Text = HyperTextHelper.HypertextTooltip;
                }
            }
            return result;

        }
        /// <summary>
        /// A check box change is posted and the row committed immediately rather than when the
        /// editor closes; BeginUpdate/EndUpdate wrap both calls into one repaint.
        /// </summary>
        protected override void OnActiveEditor_ValueChanged(object sender, EventArgs e)
        {
            base.OnActiveEditor_ValueChanged(sender, e);
            if (this.ActiveEditor is CheckEdit)
            {
                this.BeginUpdate();
                this.PostEditor(true);
                this.UpdateCurrentRow();
                this.EndUpdate();
            }
        }

        /// <summary>
        /// While isPositionLocked is set, row changes from the data controller are ignored
        /// completely, including the OnRowChanged notification.
        /// </summary>
        protected override void OnCurrentControllerRowObjectChanged(CurrentRowChangedEventArgs e)
        {
            if (!isPositionLocked)
            {
                base.OnCurrentControllerRowObjectChanged(e);
                OnRowChanged();
            }
        }

        protected override void OnHScroll(object sender, EventArgs e)
        {
            base.OnHScroll(sender, e);
        }

        protected override void OnVertScroll(object sender, ScrollEventArgs e)
        {
            base.OnVertScroll(sender, e);
        }

        /// <summary>
        /// After the filter changes, the focused object is refreshed. If the filter removed the
        /// focused row and disableleavingrow is not set, focus goes to the first row.
        /// </summary>
        protected override void UpdateDataControllerFilter(CriteriaOperator criteria)
        {
            base.UpdateDataControllerFilter(criteria);
            
            this.UpdateAXViewFocusedObject();
            if (this.GetFocusedRow()==null && !this.disableleavingrow)
            {
                MoveFirst();
            }
        }

        /// <summary>
        /// Acts only when CategorizedBy exists and its Active state differs from the stored
        /// iscategorized. It then swaps the toolbar caption between the selection and assignment
        /// wording. Check boxes are shown only when SelectCheckBoxes is on and the view is
        /// categorized.
        /// </summary>
        internal void CategorizedChanged()
        {
            if (AXView != null)
            {
                if (this.AXView.Viewer.CategorizedBy != null &&
                    iscategorized != this.AXView.Viewer.CategorizedBy.Active)
                {
                    iscategorized = this.AXView.Viewer.CategorizedBy.Active;
                    foreach (AXMenuItem item in AXView.ToolbarMenu)
                    {
                        if (iscategorized && item.Caption == "Výběr zatržením")
                            item.Caption = "Přiřazení zatržením";
                        if (!iscategorized && item.Caption == "Přiřazení zatržením")
                            item.Caption = "Výběr zatržením";
                    }

                    ShowCheckBoxes = AXView.SelectCheckBoxes && iscategorized;
                }
            }
        }

        /// <summary>
        /// Returning false for every column means the auto-filter row never applies a typed value
        /// immediately.
        /// </summary>
        protected override bool IsAllowImmediateUpdateAutoFilter(GridColumn column)
        {
            return false;
        }

        /// <summary>
        /// Does the same NavigationDecision step as the focus override, but synchronously. It moves
        /// or inserts the row first and then sets FocusedColumn with navigatingGrid raised, so the
        /// override accepts the column unchanged. It returns false, leaving focus as it was, when
        /// the decision is null or its field has no visible column.
        /// </summary>
        internal bool MoveNextToNextCell(GridColumn prevFocusedColumn)
        {
            NavigationDecision nd = null;
            if (prevFocusedColumn is AXGridColumn xGrid) nd = xGrid.AXColumn?.GetNextColumn();
            else nd = AXView?.GetFirsColumn();
            if (nd != null)
            {
                foreach (GridColumn item in this.VisibleColumns)
                {
                    if (item is AXGridColumn aXGridCol && aXGridCol.AXColumn.FieldName == nd.NextFieldName)
                    {
                        navigatingGrid = true;
                        if (nd.MoveNextRow)
                        {
                            if (this.FocusedRowHandle == this.DataRowCount - 1)
                            {
                                AfterInserted(AXView?.InsertRow());
                            }
                            else this.MoveNext();
                        }

                        this.FocusedColumn = item;
                        navigatingGrid = false;
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Used only when the previous column is an AX column. It takes the decision from
        /// AXBehaviour.Navigate for the whole view. On the last row it calls InsertRow without
        /// AfterInserted, and it does not raise navigatingGrid.
        /// </summary>
        internal void MoveToFirstCell(GridColumn prevFocusedColumn)
        {
            if (prevFocusedColumn is AXGridColumn)
            {
                NavigationDecision nd = AXBehaviour.Navigate(AXView);
                if (nd != null)
                {
                    foreach (GridColumn item in this.VisibleColumns)
                    {
                        if (item is AXGridColumn aXGridCol && aXGridCol.AXColumn.FieldName == nd.NextFieldName)
                        {
                            if (nd.MoveNextRow)
                            {
                                if (this.FocusedRowHandle == this.DataRowCount - 1)
                                {
                                    AXView?.InsertRow();
                                }
                                else this.MoveNext();
                            }

                            this.FocusedColumn = item;
                            return;
                        }
                    }
                }
            }
        }



        internal void Navigate()
        {
            // Does nothing when no column is focused; the boolean result of the move is not used.
            if (this.FocusedColumn != null)
                MoveNextToNextCell(this.FocusedColumn);
        }

        


        /// <summary>
        /// For enum-typed AX columns, the base criterion is replaced by an In list of enum values
        /// whose names start with the typed text. Both sides are compared in upper case with
        /// diacritics removed. Example: typing "op" over values Open, Opened and Closed gives
        /// In(field, [Open, Opened]). No match gives an empty list.
        /// </summary>
        protected override CriteriaOperator CreateAutoFilterCriterion(GridColumn column,
            AutoFilterCondition condition, object _value, string strVal)
        {           
            CriteriaOperator result= base.CreateAutoFilterCriterion(column, condition, _value, strVal);
            AXGridColumn aXGridColumn = column as AXGridColumn;
            if(aXGridColumn!=null)
            {
                var type = aXGridColumn.AXColumn?.DataType;
                if(type!=null)
                {
                        if (type.IsEnum)
                        {
                            ArrayList newValues = new ArrayList();
                            foreach (var item in type.GetEnumValues())
                            {
                                if (type.GetEnumName(item).ToUpper().RemoveDiacritics().StartsWith(strVal?.ToUpper().RemoveDiacritics()))
                                {                    
                                    newValues.Add(item);
                                }
                            }
                            result = new InOperator(column.FieldName, newValues);
                        }
                    }
            }
            return result;

        }
        /// <summary>
        /// Only a read-only grid whose AXView enables SelectCheckBoxes switches to check box row
        /// selection; otherwise the mode is unchanged.
        /// </summary>
        internal void updatecheckboxes()
        {
            if(this.ReadOnly)
                if (this.AXView.SelectCheckBoxes) this.OptionsSelection.MultiSelectMode = GridMultiSelectMode.CheckBoxRowSelect;
        }

        protected override AutoFilterCondition ResolveAutoFilterCondition(GridColumn column)
        {
            return base.ResolveAutoFilterCondition(column);
        }

        /// <summary>
        /// The body is empty, so calling CancelUpdateCurrentRow on this view has no effect.
        /// </summary>
        public override void CancelUpdateCurrentRow()
        {
        }

        /// <summary>
        /// Copies a single value: the text of a focused group row, or the formatted display text of
        /// the focused cell. Nothing is copied when the cell value or the column is null.
        /// </summary>
        public override void CopyToClipboard()
        {
            if (IsGroupRow(FocusedRowHandle))
            {
                Clipboard.SetText(GetGroupRowDisplayText(FocusedRowHandle));
            }
            else
            {

                if (this.FocusedValue != null && this.FocusedColumn != null)
                {
                    Clipboard.SetText(GetDisplayTextByColumnValue(this.FocusedColumn, this.FocusedValue));
                }
            }

        }

        /// <summary>
        /// ziska aborable ktery je aktualne zobrazen v racku
        /// </summary>
        /// <returns></returns>
        public object GetCurrentDataObject()
        {
            // A view with a non-empty LevelName returns the focused row of whichever view
            // currently has focus in the grid control.
            if (this.LevelName != "")
                return ((AXGridView)this.GridControl.FocusedView).GetFocusedRow();

            // The source comes from AXGridRowIndices or from AXView.Data. With a source, the
            // focused row is returned only when IsCurrentRow confirms it matches the focused data
            // source index. Without one, the data controller's current row is used, and a negative
            // index yields null.
            Torravio.Framework.AXView source = AXGridRowIndices.GetSource(this);

            if (source == null)
                source = AXView?.Data as Torravio.Framework.AXView;
            if (source != null)
            {
                object focusedrow = this.GetFocusedRow();
                if (!AXGridRowIndices.IsCurrentRow(source, focusedrow, this.GetDataSourceRowIndex(this.FocusedRowHandle)))
                    return null;

                return focusedrow;
            }
            else if (this.DataController.CurrentListSourceIndex >= 0)
                return this.DataController.GetRowByListSourceIndex(this.DataController.CurrentListSourceIndex);

            return null;
        }

        public bool Sorted
        {
            // A plain flag, set to true by UpdateColumnsSorting when a sort column is found.
            get { return sorted; }
            set { sorted = value; }
        }

        /// <summary>
        /// Makes the column named by AXView.GetSorting the only sort column, ascending at index 0.
        /// When the column has DataSourceMetadata, SortPropertyDescriptor is taken from that
        /// metadata type's property with the column's field name, and every other AX column loses
        /// its sort index.
        /// </summary>
        private void UpdateColumnsSorting()
        {
            var found = this.GetAXColumnByFieldName(this.AXView.GetSorting());

            if (found != null)
            {
                    this.Sorted = true;
                    found.SortIndex = 0;
                    found.SortOrder = ColumnSortOrder.Ascending;

                    if (found.AXColumn.DataSourceMetadata!=null)
                    {
                        this.SortPropertyDescriptor = TypeDescriptor.GetProperties(found.AXColumn.DataSourceMetadata.DataType)[found.FieldName];
                        if(!this.ReadOnly)
                        {
                            // Inside this branch ReadOnly is false, so user sorting is switched
                            // off for editable grids.
                            this.OptionsCustomization.AllowSort = this.ReadOnly;
                        }

                        foreach (var item in this.GetAXColumns().Where(x => x != found))
                        {
                            item.SortIndex = -1;
                        }
                    }
            }


        }

        #region Editory

        private static void Combo_CustomItemDisplayText(object sender, CustomItemDisplayTextEventArgs e)
        {
            // The item is preferred over the value; an enum is formatted with AXEnumFormatter for
            // its own type, and anything else keeps its default text.
            var enu = ((e.Item ?? e.Value) as System.Enum);

            if (enu != null)
                e.DisplayText = new AXEnumFormatter(enu.GetType()).Format(null, enu, null);
        }






        /// <summary>
        /// The target column is taken from the button's Tag. The memo input box opens with a
        /// minimum height of 250 and the current cell value as its default. The value is written
        /// back only when the box returns a non-null result.
        /// </summary>
        private void NewRepositoryItemMemoEdit_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            DevExpress.XtraGrid.Columns.GridColumn col = e.Button.Tag as DevExpress.XtraGrid.Columns.GridColumn;
            if (col!=null)
            {                
                var args = new XtraInputBoxArgs() {
                    Caption = "Editace víceřádkového textu",
                    Prompt = col.Caption ?? "Hodnota",
                    DefaultButtonIndex = 0};

                args.Editor = new MemoEdit() {MinimumSize = new System.Drawing.Size(0, 250)};
                args.DefaultResponse =  this.GetFocusedRowCellValue(col);

                var res = XtraInputBox.Show(args);
                if (res != null)
                {
                    this.SetFocusedRowCellValue(col, res);
                }
            }
            
        }  
        #endregion Editory

        private void Ri_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            // Expects the editor's Properties.Tag to hold the AXColumnBase whose link is opened.
            if (sender is ButtonEdit)
            {
                ((sender as ButtonEdit).Properties.Tag as AXColumnBase).OpenLink();
            }
        }

        


        /// <summary>
        /// The first click into an editor selects all its text. Later clicks in the same editor
        /// place the caret normally until another editor is clicked.
        /// </summary>
        private void Rte_Click(object sender, EventArgs e)
        {
            if (sender as TextEdit != lastclickedtextbox)
            {
                (sender as TextEdit).SelectAll();
                lastclickedtextbox = sender as TextEdit;
            }
        }

        /// <summary>
        /// Builds the DevExpress items for one AX menu entry and attaches its hint to each of them.
        /// </summary>
        public static DXMenuItem[] GetMenuItem(AXMenuItem item)
        {
            var res = VytvorMenuItem(item);
            NastavHint(res, item);
            return res;
        }
        private static void NastavHint(DXMenuItem[] dxitems, AXMenuItem item)
        {
            string hint = item?.GetHint();
            // No tooltip is added when the hint is null or blank or no items were built; each
            // non-null item gets its own SuperToolTip instance.
            if (string.IsNullOrWhiteSpace(hint) || dxitems == null) return;

            foreach (DXMenuItem menuItem in dxitems)
            {
                if (menuItem != null)
                {
                    SuperToolTip tip = new SuperToolTip();
                    tip.Items.Add(hint);

                    menuItem.SuperTip = tip;
                }
            }
        }

        /// <summary>
        /// Builds the items in one of two styles: SVG mode sets ImageUri from ImageName, the other
        /// mode uses SmallImage. An AXMenu becomes a submenu filled on open, an AXMenuCheckBox
        /// becomes a check item that is checked only when Data is true, and anything else becomes a
        /// plain item.
        /// </summary>
        private static DXMenuItem[] VytvorMenuItem(AXMenuItem item)
        {
            if (SupervisorWin.UseSVGImages)
            {
                if (item is AXMenu menu)
                {
                    List<DXMenuItem> xmenu = new List<DXMenuItem>();
                    // A clickable menu in SVG mode yields two entries: a plain item that runs the
                    // click handler, followed by the submenu.
                    if(menu.IsClickable)
                    {
                        xmenu.Add(new DXMenuItem(item.GetCaption(), item.ClickedHander)
                        {
                            BeginGroup = item.BeginGroup,
                            Shortcut = item.ShortCut.ToEnum<Shortcut>(),
                            Enabled = item.Enabled,
                            ImageOptions = {
                                ImageUri = item.ImageName.ToSvgUri()
                            }
                        });
                    }
                    // The caption is the translated ClickableCaption, or GetCaption when the
                    // translation returns null.
                    DXSubMenuItem smenu = new DXSubMenuItem(SupervisorCore.Translate(menu.ClickableCaption) ?? menu.GetCaption())
                    {
                        Enabled = item.Enabled
                    };
                    smenu.BeforePopup += Submenu_BeforePopup;
                    smenu.Tag = item;
                    // The group separator goes on the plain item when there is one, so it appears
                    // once above the pair.
                    smenu.BeginGroup = !menu.IsClickable && item.BeginGroup;

                    xmenu.Add(smenu);
                    return xmenu.ToArray();
                }
                else if (item is AXMenuCheckBox)
                {
                    return new DXMenuItem[]
                    {
                        new DXMenuCheckItem(item.GetCaption(), (item.Data is bool d) ? d : false, null, item.ClickedHander)
                        {
                            BeginGroup = item.BeginGroup,
                            Shortcut = item.ShortCut.ToEnum<Shortcut>(),
                            Enabled = item.Enabled,
                            ImageOptions =
                            {
                                ImageUri = item.ImageName.ToSvgUri()
                            }
                        }
                    };
                }
                else
                {
                    return new DXMenuItem[]
                    {
                        new DXMenuItem(item.GetCaption(), item.ClickedHander)
                        {
                            BeginGroup = item.BeginGroup,
                            Shortcut = item.ShortCut.ToEnum<Shortcut>(),
                            Enabled = item.Enabled,
                            ImageOptions =
                            {
                                ImageUri = item.ImageName.ToSvgUri()
                            }
                        }
                    };
                }
            }
            else
            {
                if (item is AXMenu menu)
                {
                    // In image mode the shortcut is appended to the caption, for example "Export
                    // (Ctrl+E)".
                    DXSubMenuItem smenu = new DXSubMenuItem(string.IsNullOrWhiteSpace(menu.ShortCut) ? menu.Caption : menu.Caption + " (" + menu.ShortCut + ")")
                    {
                        Image = item.SmallImage,
                        Enabled = item.Enabled
                    };
                    smenu.BeforePopup += Submenu_BeforePopup;
                    smenu.Tag = item;
                    smenu.BeginGroup = item.BeginGroup;
                    return new DXMenuItem[] { smenu };
                }
                else if (item is AXMenuCheckBox)
                {
                    DXMenuCheckItem smenu = new DXMenuCheckItem(item.GetCaption(), (item.Data is bool d) ? d : false, item.SmallImage, item.ClickedHander)
                    {
                        BeginGroup = item.BeginGroup,
                        Shortcut = item.ShortCut.ToEnum<Shortcut>(),
                        Enabled = item.Enabled
                    };

                    return new DXMenuItem[] { smenu };
                }
                else
                {
                    return new DXMenuItem[] { new DXMenuItem(item.GetCaption(), item.ClickedHander, item.SmallImage)
                    {
                        BeginGroup = item.BeginGroup,
                        Shortcut=item.ShortCut.ToEnum<Shortcut>(),
                        Enabled= item.Enabled
                    } };
                }
            }
        }

        private static void Submenu_BeforePopup(object sender, EventArgs e)
        {
            if (sender is DXSubMenuItem)
            {
                DXSubMenuItem item = (DXSubMenuItem)sender;
                if (item.Tag is AXMenu)
                {
                    // The children are built anew on every open.
                    item.Items.Clear();
                    // Each child goes through GetMenuItem, so nested AX menus also become submenus
                    // filled on open, and captions and Enabled states reflect GetItems at that
                    // moment.
                    foreach (var xitem in ((AXMenu)item.Tag).GetItems())
                    {
                        item.Items.AddRange(GetMenuItem(xitem));
                    }
                }

            }
        }
        
    }
}
