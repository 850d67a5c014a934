/*
 * Supplies the grid's per-cell editors, moves unbound column values between cells and the AX
 * column model, and reacts to focus, sorting, key, mouse and master-detail events. The editor
 * handler caches some repository items in fields (deleteeditors, rEditEdit, rFieldNameEditor) and
 * builds the others on each request. Focus changes are reported to AXView through callbacks posted
 * with BeginInvoke, and the shared discard flag decides whether a queued row-change callback still
 * runs. Key and mouse handlers set flags such as buttonorkeypressed and lastclickedrow that later
 * focus events read. Double clicks are detected by timing two left clicks on the same row with a
 * stopwatch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Utils;
using DevExpress.Utils.Svg;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Container;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Filtering;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace Torravio.Win.Controls
{
	public partial class AXGridView : GridView, IAXActiveEditorProvider
	{
		/// <summary>
		/// The delete and edit-column branches assign an editor but do not return, so for an
		/// AXGridColumn the checks further down can still replace that editor.
		/// </summary>
		private void AXGridView_CustomRowCellEdit(object sender, CustomRowCellEditEventArgs e)
		{
			if (e.RepositoryItem is RepositoryItemMemoEdit && IsFilterRow(e.RowHandle))
			{
				e.RepositoryItem = new RepositoryItemTextEdit();
				return;
			}
			if (AXView != null && e.Column.FieldName == "DeleteColumn" && e.RowHandle > -1)
			{
				// There is one delete editor per row handle, built once and then reused, so asking
				// again for row 3 returns the same instance with a single ButtonClick
				// subscription.
				if (!deleteeditors.TryGetValue(e.RowHandle, out var value))
				{
					value = new RepositoryItemButtonEdit();
					value.ButtonsStyle = BorderStyles.UltraFlat;
					value.Appearance.BackColor = Color.Transparent;
					value.UseParentBackground = true;
					value.Appearance.Options.UseBackColor = true;
					value.TextEditStyle = TextEditStyles.DisableTextEditor;
					// Only the first default button is restyled; an editor with no buttons skips
					// the glyph setup.
					if (value.Buttons.Count > 0)
					{
						value.Buttons[0].Kind = ButtonPredefines.Glyph;
						value.Buttons[0].Appearance.BackColor = Color.Transparent;
						value.Buttons[0].Appearance.Options.UseBackColor = true;
						value.Buttons[0].ImageOptions.ImageUri = new DxImageUri(SvgImagesHelper.ToSvgUri("delete"));
						value.Buttons[0].ImageOptions.SvgImageSize = new Size(16, 16);
					}
					value.ButtonClick += rDeleteEdit_ButtonPressed;
					deleteeditors.Add(e.RowHandle, value);
				}
				e.RepositoryItem = value;
			}
			if (AXView != null && e.Column is AXGridColumn aXGridColumn && aXGridColumn.AXColumn is AxButtonColumn axButtonColumn && e.RowHandle > -1)
			{
				// When the cell already holds a value, the editor the grid proposed is kept.
				if (GetRowCellValue(e.RowHandle, aXGridColumn) != null)
				{
					return;
				}
				RepositoryItemButtonEdit repositoryItemButtonEdit = new RepositoryItemButtonEdit();
				repositoryItemButtonEdit.Buttons.Clear();
				// Buttons appear in the order these calls add them, which matters because
				// Button_ButtonClick branches on Button.Index.
				addGoodbuton(axButtonColumn, repositoryItemButtonEdit);
				addBadbuton(axButtonColumn, repositoryItemButtonEdit);
				repositoryItemButtonEdit.ButtonsStyle = BorderStyles.UltraFlat;
				repositoryItemButtonEdit.TextEditStyle = TextEditStyles.DisableTextEditor;
				repositoryItemButtonEdit.ButtonClick += Button_ButtonClick;
				// AllowEdit is turned on so the cell's editor, and with it the buttons, can be
				// activated.
				e.Column.OptionsColumn.AllowEdit = true;
				e.RepositoryItem = repositoryItemButtonEdit;
				return;
			}
			else if (AXView != null && e.Column.FieldName == "EditColumn" && e.RowHandle > -1)
			{
				// Unlike the delete editors, a single edit editor is built lazily and shared by
				// all rows.
				if (rEditEdit == null)
				{
					rEditEdit = new RepositoryItemButtonEdit();
					rEditEdit.ButtonsStyle = BorderStyles.UltraFlat;
					rEditEdit.Appearance.BackColor = Color.Transparent;
					rEditEdit.UseParentBackground = true;
					rEditEdit.Appearance.Options.UseBackColor = true;
					rEditEdit.TextEditStyle = TextEditStyles.DisableTextEditor;
					if (rEditEdit.Buttons.Count > 0)
					{
						((RepositoryItemTextEdit)rEditEdit).AllowGlyphSkinning = DefaultBoolean.False;
						rEditEdit.Buttons[0].Kind = ButtonPredefines.Glyph;
						rEditEdit.Buttons[0].Appearance.BackColor = Color.Transparent;
						rEditEdit.Buttons[0].Appearance.Options.UseBackColor = true;
						rEditEdit.Buttons[0].ImageOptions.SvgImage = svgImageCollection1["edit"];
						rEditEdit.Buttons[0].ImageOptions.SvgImageSize = new Size(16, 16);
					}
					((RepositoryItem)rEditEdit).Click += rEditEdit_Click;
				}
				e.RepositoryItem = rEditEdit;
			}
			// The remaining branches need AX column metadata, so a plain GridColumn keeps whatever
			// was chosen above.
			if (!(e.Column is AXGridColumn))
			{
				return;
			}
			AXGridColumn aXGridColumn2 = (AXGridColumn)e.Column;
			if (aXGridColumn2.AXColumn is AXFieldNameColumn aXFieldNameColumn)
			{
				object row = GetRow(e.RowHandle);
				// The row's value at ClassInfoProviderFieldName must be a Type, and its class info
				// is resolved through the view's session chain; a null anywhere in that chain
				// falls through to the later checks.
				if (row is AXDataObject && ((AXDataObject)row).GetValue(aXFieldNameColumn.ClassInfoProviderFieldName) is Type classType)
				{
					XPClassInfo classInfo = ((AXColumnsView)AXView)?.Viewer?.Form?.DataSpace?.Session?.GetClassInfo(classType);
					if (classInfo != null)
					{
						if (rFieldNameEditor == null)
						{
							rFieldNameEditor = new RepositoryItemComboBox();
						}
						// The shared combo is refilled on every request so it lists the current
						// row's class: only members with AXBindableAttribute, sorted by name. For
						// example, bindable Name and Amount plus a non-bindable Id give Amount,
						// Name.
						rFieldNameEditor.Items.Clear();
						foreach (string item in from x in classInfo.Members
							where x.HasAttribute(typeof(AXBindableAttribute))
							orderby x.Name
							select x.Name)
						{
							rFieldNameEditor.Items.Add(item);
						}
						e.RepositoryItem = rFieldNameEditor;
						return;
					}
				}
			}
			if (aXGridColumn2.AXColumn is AXCriteriaColumn && !(e.RepositoryItem is AXRepositoryFilterEditor))
			{
				// The first filter editor already registered on the grid is reused whatever the
				// row's class. A new one is created and registered only when none exists and the
				// row's class resolves, so later rows pick it up.
				AXRepositoryFilterEditor aXRepositoryFilterEditor = ((EditorContainer)base.GridControl).RepositoryItems.OfType<AXRepositoryFilterEditor>().FirstOrDefault();
				if (aXRepositoryFilterEditor != null)
				{
					e.RepositoryItem = aXRepositoryFilterEditor;
					return;
				}
				AXCriteriaColumn aXCriteriaColumn = (AXCriteriaColumn)aXGridColumn2.AXColumn;
				object row2 = GetRow(e.RowHandle);
				if (row2 is AXDataObject && ((AXDataObject)row2).GetValue(aXCriteriaColumn.ClassInfoProviderFieldName) is Type classType2 && ((AXColumnsView)AXView)?.Viewer?.Form?.DataSpace?.Session?.GetClassInfo(classType2) != null)
				{
					AXRepositoryFilterEditor aXRepositoryFilterEditor2 = new AXRepositoryFilterEditor();
					aXRepositoryFilterEditor2.ActiveEditorProvider = this;
					e.RepositoryItem = aXRepositoryFilterEditor2;
					((EditorContainer)base.GridControl).RepositoryItems.Add(aXRepositoryFilterEditor2);
					return;
				}
			}
			if (aXGridColumn2.AXColumn is AXExpressionColumn)
			{
				AXExpressionColumn aXExpressionColumn = (AXExpressionColumn)aXGridColumn2.AXColumn;
				object row3 = GetRow(e.RowHandle);
				if (row3 is AXDataObject && ((AXDataObject)row3).GetValue(aXExpressionColumn.ClassInfoProviderFieldName) is Type classType3)
				{
					XPClassInfo classInfo3 = ((AXColumnsView)AXView)?.Viewer?.Form?.DataSpace?.Session?.GetClassInfo(classType3);
					if (classInfo3 != null)
					{
						// Expression editors are created per request and bound to this row's class
						// info, with this view as provider.
						AXExpressionEditRepository aXExpressionEditRepository = new AXExpressionEditRepository();
						aXExpressionEditRepository.Provider = this;
						aXExpressionEditRepository.ClassInfo = classInfo3;
						e.RepositoryItem = aXExpressionEditRepository;
						return;
					}
				}
			}
			if (aXGridColumn2.AXColumn is AXTaskColumn)
			{
				// A new combo is built each time, listing SupervisorCore.Proxy.Tasks values
				// ordered by their string form.
				RepositoryItemComboBox repositoryItemComboBox = new RepositoryItemComboBox();
				foreach (AXFormTask item2 in from x in SupervisorCore.Proxy.Tasks.Values
					orderby x.ToString()
					select x)
				{
					repositoryItemComboBox.Items.Add(item2);
				}
				e.RepositoryItem = repositoryItemComboBox;
			}
			else
			{
				// The read-only editor replaces the proposed one only when the view is ReadOnly
				// and the column's ReadOnlyEdit differs from its ColumnEdit.
				if (!ReadOnly || !(aXGridColumn2.ReadOnlyEdit != aXGridColumn2.ColumnEdit))
				{
					return;
				}
				e.RepositoryItem = aXGridColumn2.ReadOnlyEdit;
			}
		}

		private void Button_ButtonClick(object sender, ButtonPressedEventArgs e)
		{
			// The button's Tag carries the column. Index 1 sets the column Tag to a new non-null
			// object and any other index clears it, so Tag reflects the clicked button when
			// OpenLink runs.
			if (e.Button.Tag is AXColumnBase aXColumnBase)
			{
				if (e.Button.Index == 1)
				{
					aXColumnBase.Tag = new object();
				}
				else
				{
					aXColumnBase.Tag = null;
				}
				aXColumnBase.OpenLink();
			}
		}

		private void AXGridView_CustomUnboundColumnData(object sender, CustomColumnDataEventArgs e)
		{
			// For the category column, reading asks the viewer for membership, and writing casts
			// the value to bool and adds the row to the category or removes it.
			if (e.Column == categoryColumn)
			{
				if (e.IsGetData)
				{
					e.Value = AXView.Viewer.IsInCategory(e.Row);
				}
				if (e.IsSetData)
				{
					if ((bool)e.Value)
					{
						AXView.Viewer.AddIntoCategory(e.Row);
					}
					else
					{
						AXView.Viewer.RemoveFromCategory(e.Row);
					}
				}
			}
			if (!(e.Column is AXGridColumn { AXColumn: var aXColumn } aXGridColumn))
			{
				return;
			}
			// A sparkline column turns the string stored under its FieldName into graph values.
			// The branch below may still overwrite this if the column is also unbound and always
			// editable.
			if (e.IsGetData && aXColumn is AXSparkLineColumn && !string.IsNullOrWhiteSpace(aXColumn.FieldName) && e.Row is IAXDataDescription aXDataObject && aXDataObject.GetValue(aXColumn.FieldName, (string)null) is string value)
			{
				e.Value = value.ToGraphValues();
			}
			// Only unbound columns that are always editable delegate reads and writes to the
			// column's GetUnboundData and SetUnboundData.
			if (aXColumn.UnboundType != DevExpress.Data.UnboundColumnType.Bound && aXColumn.Editable == AlwaysNeverEnum.Always)
			{
				if (e.IsGetData)
				{
					e.Value = aXColumn.GetUnboundData(e.Row);
				}
				if (e.IsSetData)
				{
					aXColumn.SetUnboundData(e.Row, e.Value);
				}
			}
		}

		private void AXGridView_EndSorting(object sender, EventArgs e)
		{
			// The saved row and its selection flag are cleared before use, so a later EndSorting
			// does not restore stale state.
			object obj = sortingFocusedRow;
			bool flag = sortingFocusedRowWasSelected;
			sortingFocusedRow = null;
			sortingFocusedRowWasSelected = false;
			if (obj == null)
			{
				return;
			}
			// The row object is looked up again because sorting changes handles. When it is not
			// found (negative handle), focus is left as the sort put it.
			int num = FindRow(obj);
			if (num >= 0)
			{
				base.FocusedRowHandle = num;
				if (flag)
				{
					SelectRow(num);
				}
				MakeRowVisible(num);
			}
		}

		private void AXGridView_FocusedColumnChanged(object sender, FocusedColumnChangedEventArgs e)
		{
			if (AXView != null && this.FocusedColumn != null)
			{
				// For example, "Customer!Key" becomes "Customer" and "Amount!" becomes "Amount".
				// "!Key" is removed first, because removing "!" first would leave "CustomerKey".
				AXView.FocusedColumn = this.FocusedColumn.FieldName.Replace("!Key", "").Replace("!", "");
			}
			// The delete column never keeps focus. navigatingGrid is raised while focus is sent
			// back, since that assignment raises this event again.
			if (e.FocusedColumn != null && e.FocusedColumn.FieldName == "DeleteColumn")
			{
				navigatingGrid = true;
				this.FocusedColumn = e.PrevFocusedColumn;
				navigatingGrid = false;
			}
			if (IsNewItemRow(base.FocusedRowHandle))
			{
				UpdateColumnsSorting();
			}
			// The editor opens automatically only for a created handle, an editable view, a
			// focused row handle above 0, and a column the user may edit on this row. It is posted
			// so it runs after the focus change completes, and its text is then selected.
			if (((Control)base.GridControl).IsHandleCreated && !base.OptionsBehavior.ReadOnly && base.FocusedRowHandle > 0 && e.FocusedColumn is AXGridColumn { AXColumn: var aXColumn } aXGridColumn && !e.FocusedColumn.OptionsColumn.ReadOnly && aXColumn.GetRight(RightEnum.Edit, GetFocusedRow()))
			{
				((Control)base.GridControl).BeginInvoke((System.Windows.Forms.MethodInvoker)delegate
				{
					ActivateEditor(ViewInfo.GetGridCellInfo(base.FocusedRowHandle, this.FocusedColumn));
					base.ActiveEditor?.SelectAll();
				});
			}
			if (sender is GridView c)
			{
				// discard is set before posting. If a row-change callback (posted with
				// discardIfNeeded) was queued before this one, it runs first, sees discard, and is
				// skipped, so only this callback notifies; this callback then clears discard.
				discard = true;
				RaiseFocusedCellChanged(c.GridControl, c.FocusedRowHandle, e.FocusedColumn?.FieldName);
			}
		}

		private void RaiseFocusedCellChanged(Control control, int rowHandle, string fieldName, bool discardIfNeeded = false)
		{
			if (control?.IsHandleCreated == true)
			{
				control.BeginInvoke((System.Windows.Forms.MethodInvoker)delegate
				{
					FocusedCellChanged(rowHandle, fieldName, discardIfNeeded);
				});
			}
		}

		private void FocusedCellChanged(int rowHandle, string fieldName, bool discardIfNeeded)
		{
			// The row comes from the handle passed in, while the cell value is read from the
			// current focused row and column when the callback runs.
			if (!discardIfNeeded || !discard)
			{
				discard = false;
				if (base.FocusedRowHandle >= 0 && this.FocusedColumn != null)
				{
					AXView?.DoAfterMoveFocusedRowColumn(GetRow(rowHandle), GetRowCellValue(base.FocusedRowHandle, this.FocusedColumn), this.FocusedColumn.FieldName);
				}
			}
		}

		private void AXGridView_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
		{
			// Tracking of the newly added row ends once focus moves to a different row.
			if (newAddedRowObject != null && e.PrevFocusedRowHandle != e.FocusedRowHandle)
			{
				newAddedRow = -1;
				newAddedRowObject = null;
			}
			// Handle -2147483647 gets InsertRowIn instead of OnRowChanged, and only when a key set
			// buttonorkeypressed. The flag is reset afterwards so a later focus change made by
			// code does not insert.
			if (sender is GridView && ((GridView)sender).FocusedRowHandle != -2147483647)
			{
				OnRowChanged();
			}
			if (sender is GridView && ((GridView)sender).FocusedRowHandle == -2147483647 && buttonorkeypressed)
			{
				InsertRowIn(sender);
			}
			buttonorkeypressed = false;
			if (sender is GridView c)
			{
				RaiseFocusedCellChanged(c.GridControl, e.FocusedRowHandle, c.FocusedColumn?.FieldName, discardIfNeeded: true);
			}
		}

		private void AXGridView_KeyDown(object sender, KeyEventArgs e)
		{
			disableleavingrow = false;
			// Enter on row handle -2147483646 is swallowed.
			if (base.FocusedRowHandle == -2147483646 && e.KeyCode == Keys.Return)
			{
				e.Handled = true;
				return;
			}
			if (sender != this)
			{
				return;
			}
			if (e.Control && e.KeyCode == Keys.F)
			{
				(((Control)(GridControl as AXGridControl)).Parent as AXViewerControlWin)?.OnJumpedAtMe();
			}
			if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
			{
				areKeysUsedToScroll = true;
			}
			// Any key on this view marks the next FocusedRowChanged as caused by the user.
			buttonorkeypressed = true;
			if (AXView == null)
			{
				return;
			}
			((AXSerializable)AXView).Form.HideBeacon();
			if (e.KeyCode == Keys.Return)
			{
				// In read-only lookup mode, Enter picks the focused row: it syncs AXView, raises a
				// selection change and triggers DoubleClick, except inside an always-editable
				// column.
				if (((AXSerializable)AXView).Form.ReadOnly && ((AXColumnsView)AXView).Viewer.ActAsLookUp)
				{
					if (this.FocusedColumn is AXGridColumn aXGridColumn && aXGridColumn.AXColumn.Editable == AlwaysNeverEnum.Always && e.KeyCode == Keys.Return)
					{
						return;
					}
					object focusedRow = GetFocusedRow();
					UpdateAXViewFocusedObject(focusedRow);
					OnSelectedChanged();
					AXView.DoubleClick();
					e.Handled = true;
					return;
				}
				else if (((AXColumnsView)AXView).ViewerMode == AXViewerControl.ViewerModeEnum.Explore)
				{
					doubleclick();
					return;
				}
				else if (base.ActiveEditor == null)
				{
					this.FocusedColumn = GetNearestCanFocusedColumn(this.FocusedColumn, 1, false, new KeyEventArgs(Keys.Enter));
					e.Handled = true;
				}
				else if (this.FocusedColumn?.SortIndex >= 0)
				{
					object focusedRow2 = GetFocusedRow();
					PostEditor(true);
					RefreshData();
					base.FocusedRowHandle = FindRow(focusedRow2);
					ShowEditor();
				}
			}
			if (!((Control)base.GridControl).Focused)
			{
				return;
			}
			// Unmodified keys whose name starts with "F" (such as F5), or Ctrl with any key other
			// than Ctrl itself, are passed to the context menu as shortcuts.
			if ((e.Modifiers == Keys.None && (e.KeyData.ToString()?.StartsWith("F") ?? false)) || (e.Control && e.KeyCode != Keys.ControlKey))
			{
				PressShortCut((AXMenuItem)((AXColumnsView)AXView).GetContextMenu(), e.KeyCode, e.Control);
			}
		}

		private void AXGridView_KeyUp(object sender, KeyEventArgs e)
		{
		}

		private void AXGridView_MasterRowExpanded(object sender, CustomMasterRowEventArgs e)
		{
			// The base indicator width is cached on the first expansion, so widening by
			// detailindeicatorwidth does not compound over repeated expansions.
			if (indicatorwidth == 0)
			{
				indicatorwidth = base.ViewInfo.ViewRects.IndicatorWidth;
			}
			if (IsAnyDetails)
			{
				IndicatorWidth = indicatorwidth + detailindeicatorwidth;
			}
		}

		private void AXGridView_MasterRowExpanding(object sender, MasterRowCanExpandEventArgs e)
		{
			object row = GetRow(e.RowHandle);
			// Rows that are not AXDataObject, or views with one detail or none, keep the grid's
			// defaults.
			if (!(row is AXDataObject) || AXView.Views.Count <= 1)
			{
				return;
			}
			foreach (AXGridViewControl item in AXView.Views)
			{
				// The first child view whose member on this row is a non-empty list hides the tabs
				// and allows only the relation with the same name. When none matches, tabs are
				// shown and every relation may expand.
				object memberValue = ((XPBaseObject)(AXDataObject)row).GetMemberValue(item.FieldName);
				if (memberValue is IList && ((IList)memberValue).Count > 0)
				{
					base.OptionsDetail.ShowDetailTabs = false;
					e.Allow = GetRelationName(e.RowHandle, e.RelationIndex) == item.FieldName;
					return;
				}
			}
			base.OptionsDetail.ShowDetailTabs = true;
			e.Allow = true;
		}

		private void AXGridView_MasterRowGetLevelDefaultView(object sender, MasterRowGetLevelDefaultViewEventArgs e)
		{
		}

		private void AXGridView_MasterRowGetRelationCount(object sender, MasterRowGetRelationCountEventArgs e)
		{
		}

		private void AXGridView_MeasurePreviewHeight(object sender, RowHeightEventArgs e)
		{
			if (!string.IsNullOrWhiteSpace(base.PreviewFieldName))
			{
				foreach (DevExpress.XtraGrid.Columns.GridColumn column in base.Columns)
				{
					if (!(column.FieldName == base.PreviewFieldName))
					{
						continue;
					}
					// Rich text is measured by a temporary view info at the preview width minus
					// PreviewIndent, plus 10 pixels of padding.
					if (column.ColumnEdit is RepositoryItemRichTextEdit)
					{
						base.OptionsView.AutoCalcPreviewLineCount = false;
						using RichTextEditViewInfo richTextEditViewInfo = new RichTextEditViewInfo((RepositoryItemRichTextEdit)column.ColumnEdit);
						string text = GetRowCellValue(e.RowHandle, column) as string;
						richTextEditViewInfo.LoadText(text);
						richTextEditViewInfo.UpdatePaintAppearance();
						e.RowHeight = richTextEditViewInfo.CalcHeight(base.ViewInfo.CalcRowPreviewWidth(e.RowHandle) - PreviewIndent) + 10;
					}
					else
					{
						string text2 = GetRowCellValue(e.RowHandle, column) as string;
						if (!string.IsNullOrWhiteSpace(text2))
						{
							// Plain text uses the preview font plus 10; empty or whitespace text
							// leaves the default height.
							e.RowHeight = TextRenderer.MeasureText(text2, base.Appearance.Preview.Font).Height + 10;
						}
					}
				}
			}
			// Heights above 100 become 50, so 120 gives 50 while 100 stays 100.
			if (e.RowHeight > 100)
			{
				e.RowHeight = 50;
			}
		}

		private void AXGridView_MouseDown(object sender, MouseEventArgs e)
		{
			disableleavingrow = false;
			OnFocusedChanged();
			if (e.Button == MouseButtons.Left)
			{
				// The first left click on a row records it and restarts the stopwatch. A second
				// click on the same row within 400 ms counts as a double click; a slower one
				// restarts timing.
				GridHitInfo gridHitInfo = CalcHitInfo(e.Location);
				if (IsCheckboxSelectorHitInfo(gridHitInfo))
				{
					// A hit on the checkbox selector forgets the last row, so selecting never
					// completes a double click.
					checkboxpressed = true;
					lastclickedrow = null;
				}
				else if (gridHitInfo.InRow && !gridHitInfo.InGroupRow && lastclickedrow != gridHitInfo.RowHandle)
				{
					lastclickedrow = gridHitInfo.RowHandle;
					stopwatch.Reset();
					if (!stopwatch.IsRunning)
					{
						stopwatch.Start();
					}
				}
				else if (gridHitInfo.InRow && !gridHitInfo.InGroupRow && lastclickedrow == gridHitInfo.RowHandle)
				{
					if (stopwatch.IsRunning)
					{
						stopwatch.Stop();
					}
					long elapsedMilliseconds = stopwatch.ElapsedMilliseconds;
					stopwatch.Reset();
					if (elapsedMilliseconds < 400)
					{
						doubleclick();
					}
					else if (!stopwatch.IsRunning)
					{
						stopwatch.Start();
					}
				}
			}
			else
			{
				// Any other mouse button cancels a pending double click.
				lastclickedrow = null;
				stopwatch.Reset();
			}
		}

		private void doubleclick()
		{
			try
			{
				// DoubleClick runs only after the focused object syncs. lastclickedrow is cleared
				// so a third click starts a new pair, and any exception is ignored.
				if (SynchronizeFocusedObjectBeforeAction())
				{
					AXView.DoubleClick();
					lastclickedrow = null;
				}
			}
			catch
			{
			}
		}

		private void AXGridView_MouseLeave(object sender, EventArgs e)
		{
			// Leaving the grid stops movingTimer when one exists.
			if (movingTimer != null)
			{
				movingTimer.Enabled = false;
			}
		}

		public HypertextStyleEnum GetHypertextStyle(DevExpress.XtraGrid.Columns.GridColumn column)
		{
			// A null column gives Nothing, an editable view gives WithControl, and a read-only
			// view gives Always.
			if (column != null)
			{
				if (!ReadOnly)
				{
					return HypertextStyleEnum.WithControl;
				}
				return HypertextStyleEnum.Always;
			}
			return HypertextStyleEnum.Nothing;
		}
	}
}
