/*
 * Configures a DevExpress grid view and wires up its behaviour. Init runs the designer setup,
 * applies view options, hooks grid-control events and subscribes the view's handlers, in that
 * order, and then installs a custom text for group rows. The Excel-style filter popup handlers
 * split joined string cells into separate checkable items. They turn selected items into OR-ed
 * Contains criteria and parse those criteria back into checked items. Other handlers resize the
 * popup's inner controls, report the top row to the bound AXView while grouped, and shade weekend
 * date group rows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Filtering.Internal;
using DevExpress.Utils.Svg;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Filtering;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Filtering;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraLayout.Filtering.Templates;

namespace Torravio.Win.Controls
{
	public partial class AXGridView : GridView, IAXActiveEditorProvider
	{
		/// <summary>
		/// Hides a column when its form reports the underlying AXColumn as sensitive; columns that
		/// are not AXGridColumn fall through to the base rule.
		/// </summary>
		protected override bool CanShowColumn(GridColumn column)
		{
			AXGridColumn aXGridColumn = column as AXGridColumn;
			if (aXGridColumn != null && aXGridColumn.AXColumn.Form.IsSensitive(aXGridColumn.AXColumn))
			{
				return false;
			}
			return base.CanShowColumn(column);
		}

		public void Init()
		{
			InitializeComponent();
			InitOptions();
			InitGridControl();
			InitEventHandlers();
			// The provider returns null, which keeps the default text, for every field except
			// "Zapujcka.NazevOdberatele" and for any group level other than 1. Otherwise it joins
			// "Produkt.Kod Text1" for each qualifying child data row with ", ". For example,
			// children whose Cena is 10, 0 and null give two entries, because only a decimal zero
			// is excluded.
			GroupRowDisplayTextProvider = delegate(int rowHandle, string fieldName, string currentText)
			{
				if (fieldName != "Zapujcka.NazevOdberatele")
				{
					return null;
				}
				if (GetRowLevel(rowHandle) != 1)
				{
					return null;
				}
				List<string> list = new List<string>();
				for (int i = 0; i < GetChildRowCount(rowHandle); i++)
				{
					int childRowHandle = GetChildRowHandle(rowHandle, i);
					// Negative handles are nested group rows, so only data rows are inspected.
					if (childRowHandle >= 0)
					{
						int dataSourceRowIndex = GetDataSourceRowIndex(childRowHandle);
						// Rows with a non-empty PrislusenstviKRadku or a "Produkt.MS.Kod" of "8"
						// are left out of the text.
						if (dataSourceRowIndex < 0 || !string.IsNullOrEmpty(GetListSourceRowCellValue(dataSourceRowIndex, "PrislusenstviKRadku") as string) || GetListSourceRowCellValue(dataSourceRowIndex, "Produkt.MS.Kod") as string == "8")
						{
							continue;
						}
						object listSourceRowCellValue = GetListSourceRowCellValue(dataSourceRowIndex, "Cena");
						if (!(listSourceRowCellValue is decimal))
						{
							string? obj = GetListSourceRowCellValue(dataSourceRowIndex, "Text1") as string;
							string? obj2 = GetListSourceRowCellValue(dataSourceRowIndex, "Produkt.Kod") as string;
							// A row is listed if either part is non-blank, so an entry may have a
							// leading or trailing space.
							if (!string.IsNullOrWhiteSpace(obj2) || !string.IsNullOrWhiteSpace(obj))
							{
								list.Add(obj2 + " " + obj);
							}
							continue;
						}
						decimal num = (decimal)listSourceRowCellValue;
						if (!(num == 0m))
						{
							string? obj = GetListSourceRowCellValue(dataSourceRowIndex, "Text1") as string;
							string? obj2 = GetListSourceRowCellValue(dataSourceRowIndex, "Produkt.Kod") as string;
							if (!string.IsNullOrWhiteSpace(obj2) || !string.IsNullOrWhiteSpace(obj))
							{
								list.Add(obj2 + " " + obj);
							}
						}
					}
				}
				if (list.Count > 0)
				{
					return string.Join(", ", list) ?? "";
				}
				return null;
			};
		}

		/// <summary>
		/// Later assignments override earlier ones. AllowPartialGroups ends False, AutoMoveRowFocus
		/// ends false, and even-row shading ends equal to IsEvenOddColorized.
		/// </summary>
		private void InitOptions()
		{
			base.OptionsBehavior.AllowPartialGroups = DefaultBoolean.True;
			base.OptionsSelection.EnableAppearanceHideSelection = false;
			base.OptionsCustomization.AllowMergedGrouping = DefaultBoolean.True;
			base.OptionsSelection.CheckBoxSelectorColumnWidth = 50;
			base.OptionsBehavior.AutoPopulateColumns = false;
			base.OptionsDetail.AllowExpandEmptyDetails = true;
			base.OptionsBehavior.AutoSelectAllInEditor = true;
			base.OptionsNavigation.AutoFocusNewRow = true;
			SynchronizeClones = false;
			base.OptionsNavigation.AutoMoveRowFocus = true;
			base.OptionsBehavior.ImmediateUpdateRowPosition = false;
			base.NewItemRowText = " ";
			base.OptionsNavigation.EnterMoveNextColumn = true;
			base.OptionsNavigation.AutoMoveRowFocus = false;
			base.OptionsMenu.EnableFooterMenu = true;
			base.OptionsMenu.EnableGroupPanelMenu = true;
			base.OptionsMenu.ShowGroupSummaryEditorItem = true;
			base.OptionsMenu.ShowAddNewSummaryItem = DefaultBoolean.True;
			base.OptionsPrint.ExpandAllDetails = true;
			base.OptionsView.EnableAppearanceEvenRow = true;
			base.OptionsBehavior.CacheValuesOnRowUpdating = CacheRowValuesMode.Disabled;
			base.OptionsView.HeaderFilterButtonShowMode = FilterButtonShowMode.SmartTag;
			base.OptionsBehavior.EditorShowMode = EditorShowMode.MouseDown;
			base.OptionsBehavior.CacheValuesOnRowUpdating = CacheRowValuesMode.Disabled;
			base.DataController.ValuesCacheMode = CacheRowValuesMode.Disabled;
			base.OptionsFilter.AllowMultiSelectInCheckedFilterPopup = true;
			base.OptionsView.ShowPreviewRowLines = DefaultBoolean.False;
			base.OptionsDetail.SmartDetailExpandButtonMode = DetailExpandButtonMode.CheckAllDetails;
			base.OptionsPrint.PrintDetails = true;
			base.OptionsDetail.EnableMasterViewMode = true;
			base.OptionsDetail.ShowDetailTabs = false;
			// Only views with a non-empty ChildGridLevelName lose their border.
			if (ChildGridLevelName != "")
			{
				BorderStyle = BorderStyles.NoBorder;
			}
			base.OptionsMenu.ShowConditionalFormattingItem = true;
			base.OptionsFind.SearchInPreview = true;
			base.OptionsSelection.ShowCheckBoxSelectorChangesSelectionNavigation = true.ToDefaultBoolean();
			base.OptionsSelection.ShowCheckBoxSelectorInColumnHeader = true.ToDefaultBoolean();
			base.OptionsSelection.ShowCheckBoxSelectorInGroupRow = true.ToDefaultBoolean();
			base.OptionsSelection.MultiSelect = true;
			base.OptionsView.EnableAppearanceEvenRow = IsEvenOddColorized;
			base.OptionsHint.ShowCellHints = true;
			// InitGridControl subscribes to this new controller's GetActiveObjectInfo, so
			// InitOptions must run first.
			base.GridControl.ToolTipController = new ToolTipController();
			base.OptionsBehavior.AllowPartialGroups = DefaultBoolean.False;
			base.OptionsFilter.ColumnFilterPopupMode = ColumnFilterPopupMode.Excel;
			base.OptionsCustomization.CustomizationFormSearchBoxVisible = true;
			base.OptionsBehavior.AllowPixelScrolling = DefaultBoolean.True;
		}

		private void InitGridControl()
		{
			base.GridControl.VisibleChanged += GridControl_VisibleChanged;
			base.GridControl.LostFocus += GridControl_LostFocus;
			base.GridControl.SizeChanged += GridControl_SizeChanged;
			base.GridControl.ToolTipController.GetActiveObjectInfo += ToolTipController_GetActiveObjectInfo;
		}

		private void InitEventHandlers()
		{
			CustomDrawGroupRow += AXGridView_CustomDrawGroupRow;
			CustomFilterDisplayText += AXGridView_CustomFilterDisplayText;
			PopupMenuShowing += AXGridView_PopupMenuShowing;
			ShownEditor += AXGridView_ShownEditor;
			CustomColumnDisplayText += AXGridView_CustomColumnDisplayText;
			CustomDrawCell += AXGridView_CustomDrawCell;
			CustomDrawRowPreview += AXGridView_CustomDrawRowPreview;
			ShowingEditor += AXGridView_ShowingEditor;
			RowClick += AXGridView_RowClick;
			RowCellStyle += AXGridView_RowCellStyle;
			RowCellClick += AXGridView_RowCellClick;
			FilterPopupExcelData += AXGridView_FilterPopupExcelData;
			CustomRowCellEdit += AXGridView_CustomRowCellEdit;
			CustomUnboundColumnData += AXGridView_CustomUnboundColumnData;
			TopRowChanged += AXGridView_TopRowChanged;
			PrintInitialize += AXGridView_PrintInitialize;
			MeasurePreviewHeight += AXGridView_MeasurePreviewHeight1;
			FocusedColumnChanged += AXGridView_FocusedColumnChanged;
			ColumnFilterChanged += AXGridView_ColumnFilterChanged;
			SelectionChanged += AXGridView_SelectionChanged;
			FocusedRowChanged += AXGridView_FocusedRowChanged;
			CustomDrawRowIndicator += AXGridView_CustomDrawRowIndicator;
			MouseUp += AXGridView_MouseDown;
			MouseUp += AXGridView_MouseUp;
			MasterRowGetRelationCount += AXGridView_MasterRowGetRelationCount;
			CustomDrawColumnHeader += AXGridView_CustomDrawColumnHeader;
			InvalidRowException += AXGridView_InvalidRowException;
			CalcRowHeight += AXGridView_CalcRowHeight;
			MouseMove += AXGridView_MouseMove;
			MouseLeave += AXGridView_MouseLeave;
			KeyDown += AXGridView_KeyDown;
			KeyUp += AXGridView_KeyUp;
			CellValueChanged += AXGridView_CellValueChanged;
			CustomColumnSort += AXGridView_CustomColumnSort;
			RowUpdated += AXGridView_RowUpdated;
			BeforeLeaveRow += AXGridView_BeforeLeaveRow;
			StartSorting += AXGridView_StartSorting;
			EndSorting += AXGridView_EndSorting;
			RowStyle += AXGridView_RowStyle;
			IsEvenOddColorizedChanged += AXGridView_IsEvenOddColorizedChanged;
			MasterRowExpanded += AXGridView_MasterRowExpanded;
			MasterRowCollapsed += AXGridView_MasterRowCollapsed;
			GroupRowExpanding += AXGridView_GroupRowExpanding;
			GroupRowExpanded += AXGridView_GroupRowExpanded;
			HiddenEditor += AXGridView_HiddenEditor;
			EndSorting += AXGridView_EndSorting1;
			DoubleClick += AXGridView_DoubleClick;
			// This handler and the one added below both handle the same event and run in
			// subscription order. The later one can therefore replace the Contains criteria built
			// here.
			FilterPopupExcelQueryFilterCriteria += AXGridView_FilterPopupExcelQueryFilterCriteria1;
			SubstituteFilter += AXGridView_SubstituteFilter;
			InvalidValueException += AXGridView_InvalidValueException;
			CalcPreviewText += AXGridView_CalcPreviewText;
			CustomSummaryCalculate += AXGridView_CustomSummaryCalculate;
			FilterPopupExcelQueryFilterCriteria += AXGridView_FilterPopupExcelQueryFilterCriteria;
			FilterPopupExcelParseFilterCriteria += AXGridView_FilterPopupExcelParseFilterCriteria;
			FilterPopupExcelData += AXGridView_FilterPopupExcelData;
			RowCountChanged += AXGridView_RowCountChanged;
		}

		/// <summary>
		/// For columns whose cells hold separator-joined strings, each checked value becomes
		/// Contains(path, value), and these are OR-ed. Checking "A" and "B" matches any row whose
		/// joined text contains either value.
		/// </summary>
		private void AXGridView_FilterPopupExcelQueryFilterCriteria1(object sender, FilterPopupExcelQueryFilterCriteriaEventArgs e)
		{
			AXGridColumn aXGridColumn = e.Column as AXGridColumn;
			if (aXGridColumn != null && aXGridColumn.AXColumn.AggregatedStringSeparator != AXColumnBase.AggregatedStringSeparatorEnum.None)
			{
				ICollectionValueViewModel<string> collectionValueViewModel = e.Value as ICollectionValueViewModel<string>;
				OperandProperty property = new OperandProperty(e.Path);
				IEnumerable<FunctionOperator> filterCriteria = from x in collectionValueViewModel.Values
					select new FunctionOperator(FunctionOperatorType.Contains, property, x);
				e.FilterCriteria = CriteriaOperator.Or(filterCriteria);
			}
		}

		/// <summary>
		/// When the bound data is an AXView, the column has a ColumnFilterFieldName and at least
		/// one value is checked, the AXView can supply the whole criteria. It is used only when
		/// getfiltervalues returns true.
		/// </summary>
		private void AXGridView_FilterPopupExcelQueryFilterCriteria(object sender, FilterPopupExcelQueryFilterCriteriaEventArgs e)
		{
			AXGridColumn aXGridColumn = e.Column as AXGridColumn;
			if (aXGridColumn != null && (AXView as AXGridViewControl)?.Data is AXView aXView && aXGridColumn.AXColumn.ColumnFilterFieldName != null && e.Value is CollectionValueBox<string> collectionValueBox && collectionValueBox.Values != null && collectionValueBox.Values.Any() && aXView.getfiltervalues(e.Column.FieldName, collectionValueBox.Values.ToArray(), out CriteriaOperator filterexpression))
			{
				e.FilterCriteria = filterexpression;
			}
		}

		/// <summary>
		/// Reverses the criteria built for aggregated columns. A single Contains restores its
		/// second operand as the checked value, and an OR group restores the second operand of each
		/// Contains it holds.
		/// </summary>
		private void OnFilterPopupExcelParseFilterCriteria(object? sender, FilterPopupExcelParseFilterCriteriaEventArgs? e)
		{
			if (e.FilterCriteria is FunctionOperator posAggregate)
			{
				e.SetValue(((OperandValue)posAggregate.Operands[1]).Value);
			}
			if (e.FilterCriteria is GroupOperator groupOperator)
			{
				IEnumerable<object> enumerable = from x in groupOperator.Operands.OfType<FunctionOperator>()
					select ((OperandValue)x.Operands[1]).Value;
				e.SetValues(enumerable.ToArray());
			}
		}

		private void AXGridView_FilterPopupExcelParseFilterCriteria(object sender, FilterPopupExcelParseFilterCriteriaEventArgs e)
		{
			AXGridColumn aXGridColumn = e.Column as AXGridColumn;
			if (aXGridColumn != null && aXGridColumn.AXColumn.AggregatedStringSeparator != AXColumnBase.AggregatedStringSeparatorEnum.None)
			{
				OnFilterPopupExcelParseFilterCriteria(sender, e);
			}
		}

		/// <summary>
		/// Takes the first open Excel filter popup form, gives it the grid's form as owner if it
		/// has none, and stretches its inner filter controls to the form size before the items are
		/// filled.
		/// </summary>
		private void AXGridView_FilterPopupExcelData(object sender, FilterPopupExcelDataEventArgs e)
		{
			ExcelFilterPopupContainerForm? excelFilterPopupContainerForm = System.Windows.Forms.Application.OpenForms.OfType<ExcelFilterPopupContainerForm>().FirstOrDefault();
			if (excelFilterPopupContainerForm != null)
			{
				if (excelFilterPopupContainerForm.Owner == null)
				{
					excelFilterPopupContainerForm.Owner = base.GridControl?.FindForm();
				}
				AdjustChildren(excelFilterPopupContainerForm, excelFilterPopupContainerForm.Size);
				excelFilterPopupContainerForm.PerformLayout();
				excelFilterPopupContainerForm.Refresh();
				excelFilterPopupContainerForm.Invalidate();
			}
			AXGridColumn aXGridColumn = e.Column as AXGridColumn;
			if (aXGridColumn != null && aXGridColumn.AXColumn.AggregatedStringSeparator != AXColumnBase.AggregatedStringSeparatorEnum.None)
			{
				// Maps the column's separator setting to the string used to split cell values; any
				// other setting leaves the popup data unchanged.
				switch (aXGridColumn.AXColumn.AggregatedStringSeparator)
				{
				case AXColumnBase.AggregatedStringSeparatorEnum.Comma:
					OnFilterPopupExcelData(sender, e, ",");
					break;
				case AXColumnBase.AggregatedStringSeparatorEnum.Semic:
					OnFilterPopupExcelData(sender, e, ";");
					break;
				case AXColumnBase.AggregatedStringSeparatorEnum.NewLine:
					OnFilterPopupExcelData(sender, e, "\n");
					break;
				}
			}
		}

		/// <summary>
		/// Resizes the filter controls to the popup container's size. BeginUpdate and EndUpdate
		/// wrap the relayout so it shows as one repaint.
		/// </summary>
		private void PopupForm_Resize(object sender, EventArgs e)
		{
			if (!(sender is ExcelFilterPopupContainerForm excelFilterPopupContainerForm))
			{
				return;
			}
			if (!(excelFilterPopupContainerForm.Controls.OfType<PopupContainerControl>().FirstOrDefault() is PopupContainerControl popupContainerControl))
			{
				return;
			}
			excelFilterPopupContainerForm.BeginUpdate();
			AdjustChildren(popupContainerControl, popupContainerControl.Size);
			excelFilterPopupContainerForm.PerformLayout();
			excelFilterPopupContainerForm.Refresh();
			excelFilterPopupContainerForm.Invalidate();
			excelFilterPopupContainerForm.EndUpdate();
		}

		/// <summary>
		/// Walks the whole control tree recursively. Each listed filter template type has its
		/// minimum size cleared and is sized 20 pixels narrower and 50 pixels shorter than the
		/// given outer size, so a 400x300 popup gives 380x250. Every match is sized from the same
		/// outer size, not from its parent.
		/// </summary>
		private void AdjustChildren(Control xtraControl, Size size)
		{
			foreach (Control item in xtraControl.Controls.OfType<Control>())
			{
				if (item != null)
				{
					if (item.GetType() == typeof(ExcelFilterTabControl) || item.GetType() == typeof(ExcelFilterTabPage) || item.GetType() == typeof(ExcelFilterContainerControl) || item.GetType() == typeof(LayoutTemplateSelectorContainer) || item.GetType() == typeof(DevExpress.XtraLayout.Filtering.Templates.Range.DefaultTemplate) || item.GetType() == typeof(DevExpress.XtraLayout.Filtering.Templates.DateTimeRange.DateTreeTemplate) || item.GetType() == typeof(DevExpress.XtraLayout.Filtering.Templates.Lookup.SearchListTemplate))
					{
						item.MinimumSize = new Size(0, 0);
						item.Size = new Size(size.Width - 20, size.Height - 50);
					}
					AdjustChildren(item, size);
				}
			}
		}

		/// <summary>
		/// Splits each non-null cell by the separator, trims each piece and keeps one copy of each,
		/// then replaces the popup items with them in sorted order. For example, "b, a" and "a,c"
		/// with a comma become a, b, c. A piece of only spaces survives the split and becomes an
		/// empty string after trimming.
		/// </summary>
		private void OnFilterPopupExcelData(object sender, FilterPopupExcelDataEventArgs e, string separator)
		{
			HashSet<string> hashSet = new HashSet<string>();
			for (int i = 0; i < e.Values.Length; i++)
			{
				if (e.Values[i] != null)
				{
					string[] array = ((string)e.Values[i]).Split(new string[1] { separator }, StringSplitOptions.RemoveEmptyEntries);
					for (int j = 0; j < array.Length; j++)
					{
						hashSet.Add(array[j].Trim());
					}
				}
			}
			e.ClearData();
			foreach (string item in hashSet.OrderBy((string x) => x).Distinct())
			{
				// Each item's value and display text are the same piece.
				e.AddData(item, item, false);
			}
		}

		/// <summary>
		/// Acts only while grouped and bound to an AXView. It passes the source index of the top
		/// visible row to the view, then schedules one LayoutChanged 100 ms later on the UI thread.
		/// </summary>
		private void AXGridView_TopRowChanged(object sender, EventArgs e)
		{
			if ((AXView as AXGridViewControl).Data is AXView aXView && base.GroupCount > 0)
			{
				// While a deferred relayout is pending, further top-row changes are ignored, so
				// the relayout cannot trigger a loop of reloads.
				if (changiglayout)
				{
					return;
				}
				int num = AXGridRowIndices.SourceIndexAtVisibleRow(this, base.TopRowIndex);
				// A negative index means no source row sits at the top, so the view is not told.
				if (num >= 0)
				{
					aXView.ReloadTopRowIndex(num);
				}
				if (base.FocusedRowHandle > -1000000)
				{
					changiglayout = true;
					if (base.GridControl.IsHandleCreated)
					{
						base.GridControl.BeginInvoke(new Action(async delegate
						{
							await Task.Delay(100);
							LayoutChanged();
							changiglayout = false;
						}));
					}
				}
			}
		}

		/// <summary>
		/// After a group expands, its first data row's source index is passed to the AXView; a
		/// negative data handle means nothing is reported.
		/// </summary>
		private void AXGridView_GroupRowExpanded(object sender, RowEventArgs e)
		{
			if (((AXView as AXGridViewControl)?.Data is AXView aXView))
			{
				int dataRowHandleByGroupRowHandle = GetDataRowHandleByGroupRowHandle(e.RowHandle);
				if (dataRowHandleByGroupRowHandle >= 0)
				{
					aXView.ReloadTopRowIndex(AXGridRowIndices.SourceIndexAtHandle(this, dataRowHandleByGroupRowHandle));
				}
			}
		}

		private void AXGridView_BeforeLeaveRow(object sender, RowAllowEventArgs e)
		{
			// While disableleavingrow is set, focus cannot move off the current row.
			e.Allow = !disableleavingrow;
		}

		private void AXGridView_RowCountChanged(object? sender, EventArgs? e)
		{
			UpdateToolbar();
		}

		private void AXGridView_RowStyle(object sender, RowStyleEventArgs e)
		{
			// Applies only to group rows whose first DateTime group value, across all grouped
			// columns, falls on Saturday or Sunday. Such rows take the skin's "Accent Paint Light"
			// colour. If the palette or colour is missing, or the value is DateTime.MinValue, the
			// default appearance stays.
			if (sender is GridView gridView && gridView.IsGroupRow(e.RowHandle) && gridView.GroupedColumns.Select((GridColumn x) => gridView.GetGroupRowValue(e.RowHandle, x)).OfType<DateTime>().FirstOrDefault() is DateTime dateTime && dateTime != DateTime.MinValue && (dateTime.DayOfWeek == DayOfWeek.Saturday || dateTime.DayOfWeek == DayOfWeek.Sunday) && (CommonSkins.GetSkin(UserLookAndFeel.Default)?.SvgPalettes[Skin.DefaultSkinPaletteName])?.Colors.FirstOrDefault((SvgColor x) => x.Name == "Accent Paint Light") is SvgColor svgColor)
			{
				e.Appearance.BackColor = svgColor.Value;
			}
		}

		private void AXGridView_IsEvenOddColorizedChanged(object sender, EventArgs e)
		{
			// Even-row shading is turned on only when the view has no grouping.
			base.OptionsView.EnableAppearanceEvenRow = base.GroupCount == 0 && IsEvenOddColorized;
		}

		private void AXGridView_CustomFilterDisplayText(object sender, ConvertEditValueEventArgs e)
		{
		}
	}
}
