/*
 * Keeps a DevExpress grid view in step with its bound AXView model and turns user actions in the
 * grid into model changes. Menu clicks are matched by caption to change view, viewer and column
 * settings inside one BeginUpdate/EndUpdate pair, while UpdateControl works the other way, copying
 * model properties into grid options when the model raises ObjectChanged. Focus and selection
 * changes push the focused row and selected records back to AXView. During keyboard scrolling a
 * 250 ms timer defers that push, and the settingfocused and areKeysUsedToScroll flags guard it.
 * The remaining members handle the hypertext cursor and tooltip, row deletion, quoting of find
 * text and the optional category column.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Graphics;
using Torravio.Win.Classes;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Data.Linq.Helpers;
using DevExpress.Spreadsheet;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Controls;
using DevExpress.XtraGrid.Menu;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraVerticalGrid.Events;

namespace Torravio.Win.Controls
{
	public partial class AXGridView : GridView, IAXActiveEditorProvider
	{
		/// <summary>
		/// Every caption is tested in its own if rather than an else chain, so a click runs only
		/// the branches whose caption equals the item's text. A sender that is not a DXMenuItem
		/// changes nothing beyond the update pair.
		/// </summary>
		private void NastaveniClick(object sender, EventArgs e)
		{
			// Pairing BeginUpdate with EndUpdate in finally makes the grid redraw once after all
			// changes, and it still does so if a dialog or a file load throws.
			BeginUpdate();
			try
			{
			if (sender is DXMenuItem)
			{
				DXMenuItem dXMenuItem = (DXMenuItem)sender;
				// The two preset captions set six flags at once. The first hides the borders, the
				// auto filter row, the group panel and the viewer's full-text, filter and caption.
				// The second shows the filter row and those viewer parts but keeps the borders and
				// group panel hidden.
				if (dXMenuItem.Caption == "vnořená tabulka")
				{
					AXView.ShowBorders = false;
					AXView.ShowAutoFilterRow = false;
					AXView.ShowGroupPanel = false;
					AXView.Viewer.ShowFullText = false;
					AXView.Viewer.ShowFilter = false;
					AXView.Viewer.ShowCaption = false;
				}
				if (dXMenuItem.Caption == "kniha")
				{
					AXView.ShowBorders = false;
					AXView.ShowAutoFilterRow = true;
					AXView.ShowGroupPanel = false;
					AXView.Viewer.ShowFullText = true;
					AXView.Viewer.ShowFilter = true;
					AXView.Viewer.ShowCaption = true;
				}
				if (dXMenuItem.Caption == "Nastavení")
				{
					((SupervisorWin)SupervisorCore.PlatformSuperVisor).ShowSettingForm(AXView);
				}
				// Each of these captions flips one boolean on the view or its viewer, so choosing
				// the same item twice brings back the earlier value.
				if (dXMenuItem.Caption == "Zobrazovat okraje")
				{
					AXView.ShowBorders = !AXView.ShowBorders;
				}
				if (dXMenuItem.Caption == "Automatická šířka sloupců")
				{
					AXView.AutoColumnsWidth = !AXView.AutoColumnsWidth;
				}
				if (dXMenuItem.Caption == "Zobrazovat hlavičku sloupců")
				{
					AXView.ShowHeaders = !AXView.ShowHeaders;
				}
				if (dXMenuItem.Caption == "Zobrazovat navigační sloupec")
				{
					AXView.ShowIndentColumn = !AXView.ShowIndentColumn;
				}
				if (dXMenuItem.Caption == "Zobrazovat patičku")
				{
					AXView.ShowFooter = !AXView.ShowFooter;
				}
				if (dXMenuItem.Caption == "Použivat výchozí řazení")
				{
					AXView.UseDefaultSorting = !AXView.UseDefaultSorting;
				}
				if (dXMenuItem.Caption == "Zobrazovat nástrojovou lištu")
				{
					AXView.Viewer.ShowToolBar = !AXView.Viewer.ShowToolBar;
				}
				if (dXMenuItem.Caption == "Zobrazovat název")
				{
					AXView.Viewer.ShowCaption = !AXView.Viewer.ShowCaption;
				}
				if (dXMenuItem.Caption == "Zobrazovat filtr")
				{
					AXView.Viewer.ShowFilter = !AXView.Viewer.ShowFilter;
				}
				if (dXMenuItem.Caption == "Zobrazovat hledáček")
				{
					AXView.Viewer.ShowFullText = !AXView.Viewer.ShowFullText;
				}
				if (dXMenuItem.Caption == "Zablokovat pozici při aktualizaci")
				{
					AXView.LockFocusedObjectOnUpdate = !AXView.LockFocusedObjectOnUpdate;
				}
				// Column items act only when the clicked column is an AXGridColumn. Their changes
				// go to the model column between BeginUpdate and EndUpdate(true), so several
				// property writes are batched.
				if (ClickedColumn is AXGridColumn)
				{
					AXGridColumn aXGridColumn = (AXGridColumn)ClickedColumn;
					aXGridColumn.AXColumn.BeginUpdate();
					// Toggling hypertext also pins the width. Width, MinWidth and MaxWidth all
					// take the grid column's current width, so a 120 px column gets 120/120/120.
					if (dXMenuItem.Caption == "Je hypertext")
					{
						aXGridColumn.AXColumn.IsHypertext = !aXGridColumn.AXColumn.IsHypertext;
						aXGridColumn.AXColumn.Width = aXGridColumn.Width;
						aXGridColumn.AXColumn.MinWidth = aXGridColumn.Width;
						aXGridColumn.AXColumn.MaxWidth = aXGridColumn.Width;
					}
					// Each of the four width captions copies the current visible index and width
					// into the model, then chooses which bound equals the width and writes 0 to
					// the bound that is not pinned. For example, an 80 px column with the
					// max-width caption gets Min 0 and Max 80.
					if (dXMenuItem.Caption == "Fixovat šířku")
					{
						aXGridColumn.AXColumn.ColumnIndex = aXGridColumn.VisibleIndex;
						aXGridColumn.AXColumn.Width = aXGridColumn.Width;
						aXGridColumn.AXColumn.MinWidth = aXGridColumn.Width;
						aXGridColumn.AXColumn.MaxWidth = aXGridColumn.Width;
					}
					if (dXMenuItem.Caption == "Fixovat max. šířku")
					{
						aXGridColumn.AXColumn.ColumnIndex = aXGridColumn.VisibleIndex;
						aXGridColumn.AXColumn.Width = aXGridColumn.Width;
						aXGridColumn.AXColumn.MinWidth = 0;
						aXGridColumn.AXColumn.MaxWidth = aXGridColumn.Width;
					}
					if (dXMenuItem.Caption == "Fixovat min. šířku")
					{
						aXGridColumn.AXColumn.ColumnIndex = aXGridColumn.VisibleIndex;
						aXGridColumn.AXColumn.Width = aXGridColumn.Width;
						aXGridColumn.AXColumn.MinWidth = aXGridColumn.Width;
						aXGridColumn.AXColumn.MaxWidth = 0;
					}
					if (dXMenuItem.Caption == "Volná šířka")
					{
						aXGridColumn.AXColumn.ColumnIndex = aXGridColumn.VisibleIndex;
						aXGridColumn.AXColumn.Width = aXGridColumn.Width;
						aXGridColumn.AXColumn.MinWidth = 0;
						aXGridColumn.AXColumn.MaxWidth = 0;
					}
					// Each alignment caption writes a single VAlignment or HAlignment value and
					// leaves the other axis as it was.
					if (dXMenuItem.Caption == "Zarovnání vertikální nahoru")
					{
						aXGridColumn.AXColumn.VAlignment = VertAlignment.Top;
					}
					if (dXMenuItem.Caption == "Zarovnání vertikální výchozí")
					{
						aXGridColumn.AXColumn.VAlignment = VertAlignment.Default;
					}
					if (dXMenuItem.Caption == "Zarovnání horizontální výchozí")
					{
						aXGridColumn.AXColumn.HAlignment = HorzAlignment.Default;
					}
					if (dXMenuItem.Caption == "Zarovnání vertikální do středu")
					{
						aXGridColumn.AXColumn.VAlignment = VertAlignment.Center;
					}
					if (dXMenuItem.Caption == "Zarovnání vertikální dolů")
					{
						aXGridColumn.AXColumn.VAlignment = VertAlignment.Bottom;
					}
					if (dXMenuItem.Caption == "Zarovnání horizontální do středu")
					{
						aXGridColumn.AXColumn.HAlignment = HorzAlignment.Center;
					}
					if (dXMenuItem.Caption == "Zarovnání horizontální vlevo")
					{
						aXGridColumn.AXColumn.HAlignment = HorzAlignment.Near;
					}
					if (dXMenuItem.Caption == "Zarovnání horizontální vpravo")
					{
						aXGridColumn.AXColumn.HAlignment = HorzAlignment.Far;
					}
					aXGridColumn.AXColumn.EndUpdate(true);
				}
				// These three captions pick one of the three ViewerModeEnum values for the viewer.
				if (dXMenuItem.Caption == "Tabulka ke čtení")
				{
					AXView.Viewer.ViewerMode = AXViewerControl.ViewerModeEnum.ReadOnly;
				}
				if (dXMenuItem.Caption == "Editovatelná tabulka")
				{
					AXView.Viewer.ViewerMode = AXViewerControl.ViewerModeEnum.Editable;
				}
				if (dXMenuItem.Caption == "Editovatelná tabulka v detailním náhledu")
				{
					AXView.Viewer.ViewerMode = AXViewerControl.ViewerModeEnum.Detailing;
				}
				// The server-mode toggle needs an AXListDataSource. With any other data source the
				// click has no effect.
				if (dXMenuItem.Caption == "Serverový mód" && AXView.Viewer.DataSource is AXListDataSource)
				{
					((AXListDataSource)AXView.Viewer.DataSource).EnableServerMode = !((AXListDataSource)AXView.Viewer.DataSource).EnableServerMode;
				}
				// Import replaces the view's whole XML settings with the chosen file. Load is
				// called afterwards so the newly read settings are applied to the view.
				if (dXMenuItem.Caption == "Import nastavení")
				{
					using (OpenFileDialog openFileDialog = new OpenFileDialog())
					{
						openFileDialog.Filter = "Soubor nastavení úlohy systému NetKlasik (*.xml)|*.xml";
						if (openFileDialog.ShowDialog() == DialogResult.OK && AXView != null)
						{
							AXView.XMLSerialization = System.Xml.Linq.XElement.Load(openFileDialog.FileName);
							AXView.Load();
						}
					}
				}
				// Export saves the current XML settings with DisableFormatting, so the file has no
				// indentation.
				if (dXMenuItem.Caption == "Export nastavení")
				{
					using (SaveFileDialog saveFileDialog = new SaveFileDialog())
					{
						saveFileDialog.Filter = "Soubor nastavení úlohy systému NetKlasik (*.xml)|*.xml";
						if (saveFileDialog.ShowDialog() == DialogResult.OK)
						{
							AXView.XMLSerialization.Save(saveFileDialog.FileName, System.Xml.Linq.SaveOptions.DisableFormatting);
						}
					}
				}
			}
			}
			finally
			{
				EndUpdate();
			}
		}

		/// <summary>
		/// Pushes the grid's focused row to the model. settingfocused guards against re-entry: if
		/// the update makes the grid report a focus change again, the nested call does nothing. The
		/// call is skipped entirely while areKeysUsedToScroll is set.
		/// </summary>
		private void OnFocusedChanged()
		{
			if (!settingfocused && !areKeysUsedToScroll)
			{
				settingfocused = true;
				UpdateAXViewFocusedObject(null);
				settingfocused = false;
			}
		}

		/// <summary>
		/// While keys are scrolling, each row change restarts a 250 ms timer instead of syncing the
		/// model. Stop followed by Start resets the countdown, so the tick comes only 250 ms after
		/// the last row change. The timer is created once and reused, and the editor is closed so
		/// it does not stay open on a row that was only passed over.
		/// </summary>
		private void OnRowChanged()
		{
			if (areKeysUsedToScroll)
			{
				if (focusedrowtimer == null)
				{
					focusedrowtimer = new Timer();
					focusedrowtimer.Interval = 250;
					focusedrowtimer.Tick += focusedrowtimer_Tick;
				}
				focusedrowtimer.Stop();
				focusedrowtimer.Start();
				CloseEditor();
			}
			else
			{
				OnFocusedChanged();
			}
		}

		/// <summary>
		/// Returns false without syncing while the model or the grid is loading, or when the
		/// focused data row no longer matches the model's current row according to
		/// AXGridRowIndices. rEditEdit_Click then skips its action. Otherwise it ends any pending
		/// keyboard deferral, syncs focus right away and, if a deferral was pending, also syncs the
		/// selection, because the stopped timer will not tick for it.
		/// </summary>
		internal bool SynchronizeFocusedObjectBeforeAction()
		{
			// The source from AXGridRowIndices is preferred, with the view's Data cast to AXView
			// as the fallback. If both are null, no check is made and the sync goes ahead.
			AXView obj = AXGridRowIndices.GetSource(this) ?? AXView?.Data as AXView;
			if (obj != null && (obj.IsLoading || isLoading || (IsDataRow(FocusedRowHandle) && !AXGridRowIndices.IsCurrentRow(obj, GetFocusedRow(), GetDataSourceRowIndex(FocusedRowHandle)))))
			{
				return false;
			}
			// The pending state is read before the timer is stopped and the flag is cleared,
			// because both of those steps erase it.
			bool flag = areKeysUsedToScroll || focusedrowtimer?.Enabled == true;
			focusedrowtimer?.Stop();
			areKeysUsedToScroll = false;
			OnFocusedChanged();
			if (flag)
			{
				OnSelectedChanged();
			}
			return true;
		}

		/// <summary>
		/// Builds SelectedObjects from the selected row handles, skipping negative handles. When
		/// Data is an AXView, each row maps through DataController to its list-source index, so
		/// sorting and grouping do not change which record is taken. The loaded record is used if
		/// there is one; otherwise a UrceniDat is built from the class type and key, and a row with
		/// neither is dropped. Any other data source gives the raw GetRow object. Nothing is done
		/// while the position is locked.
		/// </summary>
		private void OnSelectedChanged()
		{
			if (isPositionLocked)
			{
				return;
			}
			int[] selectedRows = GetSelectedRows();
			ArrayList arrayList = new ArrayList();
			int[] array = selectedRows;
			foreach (int num in array)
			{
				if (num >= 0)
				{
					AXView aXView = AXView.Data as AXView;
					if (aXView != null)
					{
						int listSourceRowIndex = DataController.GetListSourceRowIndex(num);
						AXViewRecord item = aXView.GetItem(listSourceRowIndex);
						if (item != null)
						{
							arrayList.Add(item);
							continue;
						}
						int? key = aXView.GetKey(listSourceRowIndex);
						if (key.HasValue && aXView.ObjectClassInfo != null)
						{
							arrayList.Add(new UrceniDat(aXView.ObjectClassInfo.ClassType, key));
						}
					}
					else
					{
						arrayList.Add(GetRow(num));
					}
				}
			}
			if (AXView != null)
			{
				AXView.SelectedObjects = arrayList;
			}
			// The summary is refreshed only in checkbox selection mode.
			if (OptionsSelection.MultiSelectMode == GridMultiSelectMode.CheckBoxRowSelect)
			{
				UpdateSummary();
			}
		}

		/// <summary>
		/// Printing requires export permission; without it a message box is shown instead.
		/// </summary>
		private void PrintClick(object sender, EventArgs e)
		{
			if (SupervisorCore.CanBeDataExported)
			{
				printtable();
			}
			else
			{
				SupervisorCore.ShowDialogMessage("Nemáte oprávnění k exportu dat", "", SupervisorCore.AXDialogButtons.Ok);
			}
		}

		/// <summary>
		/// Works on the grid's focused view, which may be a nested view. It syncs the focused
		/// object first, saves the position, and wraps DeleteRow in BeginUpdate and
		/// BeginDataUpdate. If no data rows remain, focus is set to -1 (no row) before the data
		/// update ends. The position is then restored and focus synced again. restoreNewRow runs
		/// even when no row was focused.
		/// </summary>
		private void rDeleteEdit_ButtonPressed(object sender, ButtonPressedEventArgs e)
		{
			if (GridControl.FocusedView is GridView)
			{
				AXGridView aXGridView = (AXGridView)GridControl.FocusedView;
				if (aXGridView.FocusedRowHandle >= 0)
				{
					UpdateAXViewFocusedObject();
					aXGridView.BeginUpdate();
					SavePosition(aXGridView);
					aXGridView.BeginDataUpdate();
					// Depending on areKeysUsedToScroll, this either restarts the scroll timer or
					// syncs focus before the delete.
					OnRowChanged();
					if (AXView != null)
					{
						AXView.DeleteRow();
					}
					aXGridView.CloseEditor();
					if (aXGridView.DataRowCount == 0)
					{
						aXGridView.FocusedRowHandle = -1;
					}
					aXGridView.EndDataUpdate();
					aXGridView.EndUpdate();
					RestorePosition(aXGridView);
					OnFocusedChanged();
				}
			}
			restoreNewRow();
		}

		private void rEditEdit_Click(object sender, EventArgs e)
		{
			if (AXView != null && SynchronizeFocusedObjectBeforeAction())
			{
				AXView.DoubleClick();
			}
		}

		/// <summary>
		/// -1 and null are the values that mean no newly added row is pending.
		/// </summary>
		private void restoreNewRow()
		{
			UpdateReadOnly(this);
			newAddedRow = -1;
			newAddedRowObject = null;
		}

		/// <summary>
		/// The category column is created only once, and only when visible is requested and
		/// SelectCheckBoxes is on; later calls just show or hide it. It is pinned to the left,
		/// exactly 50 px wide, and is an unbound boolean column named categorization. Hiding it
		/// keeps it in Columns.
		/// </summary>
		private void SetCategoryColumn(bool visible)
		{
			if (visible && AXView.SelectCheckBoxes && categoryColumn == null)
			{
				categoryColumn = new GridColumn();
				categoryColumn.VisibleIndex = 0;
				categoryColumn.Fixed = FixedStyle.Left;
				categoryColumn.Caption = "Zařazen do kategorie";
				categoryColumn.Image = Torravio.Graphics.Images.ConvertToGrayscale(Supervisor.SmallImages["DocumentMap"]);
				categoryColumn.ImageAlignment = StringAlignment.Center;
				categoryColumn.UnboundType = UnboundColumnType.Boolean;
				categoryColumn.FieldName = "categorization";
				categoryColumn.Name = "categorization";
				categoryColumn.MaxWidth = 50;
				categoryColumn.MinWidth = 50;
				FixedLineWidth = 1;
				Columns.Add(categoryColumn);
			}
			if (categoryColumn != null)
			{
				categoryColumn.Visible = visible;
				categoryColumn.OptionsColumn.AllowEdit = true;
				categoryColumn.OptionsColumn.ReadOnly = false;
				UpdateReadOnly(GridControl.FocusedView);
			}
		}

		/// <summary>
		/// Clears the hover state, then looks for the mouse over a hyperlink cell with a value in a
		/// data row. It measures the displayed text and places a rectangle for it inside the cell
		/// according to the horizontal alignment. The hand cursor appears only inside that
		/// rectangle, and only when the style is Always or the last key pressed was LControlKey; in
		/// every other case the cursor is reset to Default.
		/// </summary>
		internal void SetHand()
		{
			movedOverHypertext = null;
			movedOverColumn = null;
			if (ismouseover)
			{
				Point position = Cursor.Position;
				Point point = GridControl.PointToClient(position);
				GridHitInfo gridHitInfo = CalcHitInfo(point);
				AXGridColumn aXGridColumn = gridHitInfo.Column as AXGridColumn;
				if (aXGridColumn != null && aXGridColumn.IsHyperlink && gridHitInfo.RowHandle >= 0)
				{
					GridCellInfo gridCellInfo = base.ViewInfo.GetGridCellInfo(gridHitInfo.RowHandle, gridHitInfo.Column);
					if (gridCellInfo?.CellValue != null)
					{
						Size size = TextRenderer.MeasureText(GetRowCellDisplayText(gridHitInfo.RowHandle, gridHitInfo.Column), GridControl.Font);
						Rectangle bounds = AXExtensions.PlaceIntoRectangle(size, gridCellInfo.Bounds, gridCellInfo.Appearance.TextOptions.HAlignment);
						// When the text leaves less than 10 px of slack, the rectangle loses 10 px
						// of width, and Inflate(-2,-2) then removes 4 more. For example, a 100 px
						// cell with 95 px of text gives 85 and then 81.
						if (gridCellInfo.Bounds.Width - size.Width < 10)
						{
							bounds = new Rectangle(bounds.Location, new Size(bounds.Width - 10, bounds.Height));
						}
						bounds.Inflate(-2, -2);
						if (bounds.Contains(point))
						{
							movedOverHypertext = bounds;
							movedOverColumn = aXGridColumn;
						}
					}
				}
				if (movedOverHypertext.HasValue && movedOverHypertext.Value.Contains(point) && (GetHypertextStyle(movedOverColumn) == HypertextStyleEnum.Always || Keyboard.LastPressedKey == Keys.LControlKey))
				{
					GridControl.Cursor = Cursors.Hand;
					GridControl.ToolTipController?.HideHint();
					return;
				}
			}
			GridControl.Cursor = Cursors.Default;
		}

		/// <summary>
		/// The interval is read from OptionsFind.FindDelay on every start. Stop followed by Start
		/// restarts the countdown, so the tick comes only after a pause in typing.
		/// </summary>
		private void StartAutoFilterTimer()
		{
			if (autoFilterTimer == null)
			{
				autoFilterTimer = new Timer();
				autoFilterTimer.Tick += autoFilterTimer_Tick;
			}
			autoFilterTimer.Stop();
			autoFilterTimer.Enabled = true;
			autoFilterTimer.Interval = base.OptionsFind.FindDelay;
			autoFilterTimer.Start();
		}

		/// <summary>
		/// Adds the hypertext tooltip only when the cursor is not already a hand, no other tooltip
		/// info is set, and a hovered hypertext rectangle and column are known.
		/// </summary>
		private void ToolTipController_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
		{
			if (GridControl.Cursor != Cursors.Hand && e.Info == null && movedOverHypertext.HasValue && movedOverColumn != null)
			{
				e.Info = new ToolTipControlInfo();
				e.Info.Object = movedOverColumn;
				e.Info.Text = HyperTextHelper.HypertextTooltip;
			}
		}

		public bool BestAutoWidth => AXView.AutoColumnsWidth;

		/// <summary>
		/// A null argument is replaced by an Assigned event before the property checks run. Pixel
		/// scrolling is set to False on every call and turned back on only when the preview font
		/// size delta is negative. The edit, info and delete column branches use IsPropertyChanged,
		/// unlike the others.
		/// </summary>
		private void UpdateControl(IAXObjectChangedEventArgs e = null)
		{
			BeginUpdate();
			if (e == null)
			{
				e = new IAXObjectChangedEventArgs(null, IAXObjectChangedReasonEnum.Assigned);
			}
			base.OptionsBehavior.AllowPixelScrolling = DefaultBoolean.False;
			if (e.IsResetOrPropertyName("PreviewFontStyleDelta"))
			{
				base.Appearance.Preview.FontStyleDelta = AXView.PreviewFontStyleDelta;
			}
			if (e.IsResetOrPropertyName("PreviewFontSizeDelta"))
			{
				base.Appearance.Preview.FontSizeDelta = AXView.PreviewFontSizeDelta;
				if (AXView.PreviewFontSizeDelta < 0)
				{
					base.OptionsBehavior.AllowPixelScrolling = DefaultBoolean.True;
				}
			}
			if (e.IsResetOrPropertyName("AutoColumnsWidth"))
			{
				base.OptionsView.ColumnAutoWidth = false;
			}
			if (e.IsResetOrPropertyName("AutoExpandGroups"))
			{
				base.OptionsBehavior.AutoExpandAllGroups = AXView.AutoExpandGroups;
			}
			if (e.IsResetOrPropertyName("SummaryInGroupRow"))
			{
				if (AXView.SummaryInGroupRow)
				{
					base.OptionsBehavior.AlignGroupSummaryInGroupRow = DefaultBoolean.True;
				}
				else
				{
					base.OptionsView.GroupFooterShowMode = GroupFooterShowMode.Hidden;
				}
			}
			if (e.IsResetOrPropertyName("Criteria"))
			{
				base.ActiveFilterCriteria = AXView.Criteria;
			}
			if (e.IsResetOrPropertyName("ShowHeaders"))
			{
				base.OptionsView.ShowColumnHeaders = AXView.ShowHeaders;
			}
			if (e.IsResetOrPropertyName("ShowAutoFilterRow"))
			{
				// The auto filter row is always shown when the viewer acts as a lookup, whatever
				// the model's own setting.
				base.OptionsView.ShowAutoFilterRow = AXView.Viewer.ActAsLookUp || AXView.ShowAutoFilterRow;
			}
			if (e.IsResetOrPropertyName("ShowGroupPanel"))
			{
				base.OptionsView.ShowGroupPanel = AXView.ShowGroupPanel;
			}
			if (e.IsResetOrPropertyName("ShowIndentColumn"))
			{
				base.OptionsView.ShowIndicator = AXView.ShowIndentColumn;
			}
			if (e.IsResetOrPropertyName("ShowBorders"))
			{
				base.BorderStyle = (AXView.ShowBorders ? BorderStyles.Default : BorderStyles.NoBorder);
			}
			if (e.IsResetOrPropertyName("ShowHorzLines"))
			{
				base.OptionsView.ShowHorizontalLines = AXExtensionsCore.ToDefaultBoolean(AXView.ShowHorzLines);
			}
			if (e.IsResetOrPropertyName("ShowVertLines"))
			{
				base.OptionsView.ShowVerticalLines = DefaultBoolean.False;
			}
			if (e.IsResetOrPropertyName("ShowFiltersRow"))
			{
				base.OptionsView.ShowFilterPanelMode = (AXView.ShowFiltersRow ? ShowFilterPanelMode.Default : ShowFilterPanelMode.Never);
			}
			if (e.IsResetOrPropertyName("SelectCheckBoxes"))
			{
				ShowCheckBoxes = AXView.SelectCheckBoxes;
			}
			if (e.IsResetOrPropertyName("ShowGroupedColumns"))
			{
				base.OptionsView.ShowGroupedColumns = AXView.ShowGroupedColumns;
			}
			if (e.IsResetOrPropertyName("ShowFooter"))
			{
				base.OptionsView.ShowFooter = AXView.ShowFooter;
			}
			if (e.IsPropertyChanged("ShowEditColumn"))
			{
				UpdateEditColumn(this);
			}
			if (e.IsPropertyChanged("ShowInfoColumn"))
			{
				UpdateInfoColumn(this);
			}
			if (e.IsPropertyChanged("ShowDeleteColumn"))
			{
				UpdateDeleteColumn(this);
			}
			// The preview is set up only for a non-blank field name. A PreviewLineCount of 0 means
			// the line count is worked out automatically.
			if (e.IsResetOrPropertyName("PreviewFieldName") && !string.IsNullOrWhiteSpace(AXView.PreviewFieldName))
			{
				base.OptionsView.ShowPreview = true;
				if (AXView.PreviewLineCount == 0)
				{
					base.OptionsView.AutoCalcPreviewLineCount = true;
				}
				else
				{
					base.OptionsView.AutoCalcPreviewLineCount = false;
					base.PreviewLineCount = AXView.PreviewLineCount;
				}
				base.PreviewFieldName = AXView.PreviewFieldName;
				base.OptionsView.ShowPreviewRowLines = AXExtensionsCore.ToDefaultBoolean(true);
			}
			// The choice between the two formats decides whether the {0} prefix appears in group
			// rows.
			if (e.IsResetOrPropertyName("ShowCaptionWhenGrouped"))
			{
				if (AXView.ShowCaptionWhenGrouped)
				{
					GroupFormat = "{0}: [#image]{1} {2}";
				}
				else
				{
					GroupFormat = "[#image]{1} {2}";
				}
			}
			base.OptionsFilter.AllowMultiSelectInCheckedFilterPopup = true;
			EndUpdate();
		}

		/// <summary>
		/// In server mode the find columns are the non-null server field names joined with
		/// semicolons, each followed by one, e.g. "A;B;". If there are none the value is null.
		/// Outside server mode the setting is left as it is.
		/// </summary>
		private void UpdateFindColumns()
		{
			if (base.IsServerMode)
			{
				string text = null;
				foreach (AXGridColumn aXColumn in GetAXColumns())
				{
					if (aXColumn.FullTextOnServerFieldName != null)
					{
						text = text + aXColumn.FullTextOnServerFieldName + ";";
					}
				}
				base.OptionsFind.FindFilterColumns = text;
			}
		}

		/// <summary>
		/// Columns grouped by DateYear display only the year. Each model group summary is added to
		/// GroupSummary, with AXTimeSpanFormatter used for TimeSpan columns, and the summary name
		/// is kept in Tag.
		/// </summary>
		private void UpdateGroupSummaries()
		{
			foreach (AXGridColumn aXColumn in GetAXColumns())
			{
				if (aXColumn.GroupInterval == ColumnGroupInterval.DateYear)
				{
					aXColumn.GroupFormat.FormatType = FormatType.DateTime;
					aXColumn.GroupFormat.FormatString = "yyyy";
				}
				foreach (AXColumnSummary columnSummary in aXColumn.AXColumn.GroupSummary)
				{
					GridGroupSummaryItem gridGroupSummaryItem = ((aXColumn.AXColumn.DataType != typeof(TimeSpan)) ? GroupSummary.Add(columnSummary.SummaryType, aXColumn.FieldName, null, columnSummary.GetMask()) : GroupSummary.Add(columnSummary.SummaryType, aXColumn.FieldName, null, columnSummary.GetMask(), new AXTimeSpanFormatter()));
					gridGroupSummaryItem.ShowInGroupColumnFooterName = columnSummary.ShowInColumnName;
					gridGroupSummaryItem.ShowInGroupColumnFooter = aXColumn;
					gridGroupSummaryItem.Tag = columnSummary.Name;
				}
			}
		}

		/// <summary>
		/// Navigator values other than these four are ignored.
		/// </summary>
		private void value_Navigated(object sender, NavigateTypeEnum navType)
		{
			switch (navType)
			{
			case NavigateTypeEnum.First:
				MoveFirst();
				break;
			case NavigateTypeEnum.Previous:
				MovePrev();
				break;
			case NavigateTypeEnum.Next:
				MoveNext();
				break;
			case NavigateTypeEnum.Last:
				MoveLast();
				break;
			}
		}

		private void value_ObjectChanged(object sender, IAXObjectChangedEventArgs e)
		{
			UpdateControl(e);
		}

		private Form form => GridControl.FindForm();

		/// <summary>
		/// Each access creates a new Graphics object, which the caller must dispose.
		/// </summary>
		private System.Drawing.Graphics Graphics => GridControl.CreateGraphics();

		/// <summary>
		/// Is false whenever the grid is not on a form.
		/// </summary>
		private bool ismouseover
		{
			get
			{
				Point position = Cursor.Position;
				if (form != null && GridControl != null)
				{
					return GridControl.Bounds.Contains(PointToClient(position));
				}
				return false;
			}
		}

		private Nullable<Rectangle> movedOverHypertext
		{
			get
			{
				return _movedOverHypertext;
			}
			set
			{
				_movedOverHypertext = value;
			}
		}

		/// <summary>
		/// Wraps the find text in double quotes unless it already starts or ends with one: abc
		/// becomes "abc" and "abc becomes "abc". An empty string stays empty and null is passed
		/// through unchanged.
		/// </summary>
		protected void ApplyAXFindText()
		{
			if (newFindControl != null)
			{
				string text = newFindControl.FindEdit.Text;
				if (text != null)
				{
					if (text.Length > 0 && text[0] != '"')
					{
						text = $"{'"'}{text}";
					}
					int num = text.Length;
					if (num > 0 && text[num - 1] != '"')
					{
						text = $"{text}{'"'}";
					}
				}
				ApplyFindFilterCore(text);
			}
		}

		/// <summary>
		/// After the base filter is applied, focus moves to the first row, except while the view is
		/// being disposed.
		/// </summary>
		protected override void ApplyFindFilterCore(string filter)
		{
			base.ApplyFindFilterCore(filter);
			if (!IsDisposing)
			{
				MoveFirst();
			}
		}

		protected override CriteriaOperator ConvertGridFilterToDataFilter(CriteriaOperator criteria)
		{
			return base.ConvertGridFilterToDataFilter(criteria);
		}
	}
}
