/*
 * Wraps pivot grid fields so that each takes its caption, data binding, formats, summaries and
 * filter options from an attached AXPivotField, and re-applies them whenever that column raises a
 * Refresh change. The AXColumn setter moves the change subscription to the new column and calls
 * UpdateControl, which has separate paths for OLAP and non-OLAP fields. Fields placed in the
 * filter area are kept in caption order: an AreaIndex assignment there renumbers every filter-area
 * field instead of storing the requested index. MyFilterValues rewrites filter changes so that the
 * shorter of the included or excluded value lists is stored.
 */
namespace Torravio.Win.Controls {
	using System;
	using System.Collections.Generic;
	using global::Torravio.Framework;
	using global::Torravio.Framework.Application;
    using global::Torravio.Win.Classes;
	using DevExpress.Data;
	using DevExpress.Utils;
	using DevExpress.XtraPivotGrid.Data;
	using DevExpress.XtraPivotGrid;
	using System.Linq;

	/// <summary>
	/// Represents the data that is used to create a pivot table field.
	/// </summary>
	public class AXPivotGridField : PivotGridField {
		/// <summary>
		/// Cached expand state; the Expanded setter also pushes it to the grid by expanding or
		/// collapsing every value.
		/// </summary>
		bool _Expanded;
		AXPivotField _AXColumn;
		/// <summary>
		/// Set on a field while setorder writes its index, so that its AreaIndex setter stores the
		/// value directly instead of starting another renumbering.
		/// </summary>
		private bool sorting;
		private Dictionary<PivotGridField, int> order = new Dictionary<PivotGridField, int>();
		/// <summary>
		/// Initializes a new instance of the <see cref="AXPivotGridField"/> class.
		/// </summary>
		public AXPivotGridField() {
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="AXPivotGridField"/> class.
		/// </summary>
		/// <param name="data">A <see cref="PivotGridData"/> object that represents the business object used as a PivotGrid&#39;s data source.</param>
		public AXPivotGridField(PivotGridData data) : base(data) {
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="AXPivotGridField"/> class.
		/// </summary>
		/// <param name="fieldName">A <see cref="string"/> value that specifies the name of the field.</param>
		/// <param name="area">The area in which the field is placed.</param>
        public AXPivotGridField(string fieldName, PivotArea area) : base(fieldName, area) {
		}

        /// <summary>
        /// Gives filter-area fields consecutive indices sorted by caption, e.g. captions Region,
        /// Customer, Date become Customer 0, Date 1, Region 2. Every filter-area field must be an
        /// AXPivotGridField, or the cast throws.
        /// </summary>
        void setorder() {
            // The update lock, together with the sorting flag, sends each nested AreaIndex
            // assignment down the plain base path.
            PivotGrid.BeginUpdate();
            try {
                var x = 0;
                foreach (var item in PivotGrid.Fields.Cast<PivotGridField>().Where(x => x.Area == PivotArea.FilterArea).OrderBy(x => x.Caption).ToList()) {
                    ((AXPivotGridField)item).sorting = true;
                    try {
                        item.AreaIndex = x;
                    }
                    finally {
                        ((AXPivotGridField)item).sorting = false;
                    }
                    x++;
                }
            }
            finally {
                PivotGrid.EndUpdate();
            }
        }

        /// <summary>
        /// Outside the filter area, or while the grid is locked or not yet attached, the value is
        /// stored as given; otherwise the requested index is ignored and the caption order is
        /// rebuilt.
        /// </summary>
        public override int AreaIndex {
            get => base.AreaIndex;
            set {
                if (Area == PivotArea.FilterArea && !sorting && PivotGrid != null && !PivotGrid.IsUpdateLocked) {
                    setorder();
                }
                else {
                    base.AreaIndex = value;
                }
            }
        }

        /// <summary>
        /// Blanks are shown only when no filter values are selected; the result is always false.
        /// </summary>
        public bool AdjustFilter() {
            if (FilterValues.Count > 0) {
                FilterValues.ShowBlanks = false;
            }
            else {
                FilterValues.ShowBlanks = true;
            }

            return false;
        }

        /// <summary>
        /// Gets or sets the AXColumn.
        /// </summary>
        public AXPivotField AXColumn {
			get {
				return _AXColumn;
			}
			// The handler is detached from the old column before the field is reattached, so a
			// replaced column no longer refreshes this field; assigning null detaches without
			// calling UpdateControl.
			set {
				if (_AXColumn == value)
					return;
				if (_AXColumn != null)
					_AXColumn.ObjectChanged -= new IAXObjectChangedHandler(value_PropertyChanged);
				_AXColumn = value;
				if (_AXColumn != null) {
					_AXColumn.ObjectChanged += new IAXObjectChangedHandler(value_PropertyChanged);
					UpdateControl();
				}
			}
		}
		/// <summary>
		/// Clearing AXColumn removes the ObjectChanged subscription, so the column no longer keeps
		/// a reference to a disposed field.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (AXColumn != null)
				AXColumn = null;
			base.Dispose(disposing);
		}
		/// <summary>
		/// Only Refresh notifications re-apply the settings; other reasons are ignored.
		/// </summary>
		void value_PropertyChanged(object sender, IAXObjectChangedEventArgs e) {
			if (e.Reason == IAXObjectChangedReasonEnum.Refresh && AXColumn != null)
				UpdateControl();
		}
		/// <summary>
		/// UpdateExpandStatus.
		/// </summary>
		public void UpdateExpandStatus() {
			if (AXColumn != null)
				Expanded = AXColumn.Expanded;
			else
				Expanded = false;
		}
		/// <summary>
		/// Gets or sets the Expanded.
		/// </summary>
		public bool Expanded {
			get {
				return _Expanded;
			}
			// The grid is expanded or collapsed on every assignment, even when the value has not
			// changed.
			set {
				_Expanded = value;
				if (value)
					ExpandAll();
				else
					CollapseAll();
			}
		}
		/// <summary>
		/// Applies the settings of the AXColumn to the field.
		/// </summary>
		public void UpdateControl() {
			// Requires AXColumn to be non-null. The field is bound to its data only when read
			// access is granted, but the name and caption are always copied.
			if (AXColumn.GetRight(RightEnum.Read))
				this.FieldName = AXColumn.FieldName;
			this.Name = AXColumn.Name;
			Caption = AXColumn.GetCaption();
			OptionsFilter.PopupExcelFilterShowBlanks = DefaultBoolean.False;
			OptionsFilter.PopupExcelFilterNumericValuesTabFilterType = ExcelFilterNumericValuesTabFilterType.Default;
			SummaryFilter.EndValue = 0;
			Options.AllowFilter = DefaultBoolean.True;
			// OLAP fields only get formats based on their own DataType and then return, so top
			// values, summary type, grouping and unbound settings are never applied to them.
			if (this.IsOLAPField) {
				//DataType
				if (this.DataType != null) {
					if (DataType.IsNumeric()) {
						ValueFormat.FormatType = FormatType.Numeric;
						ValueFormat.FormatString = AXColumn.GetMask();
						CellFormat.FormatType = FormatType.Numeric;
						CellFormat.FormatString = AXColumn.GetMask();
						Options.FieldFilterPopupMode = FieldFilterPopupMode.Excel;
					}
					if (this.DataType == typeof(DateTime)) {
						ValueFormat.FormatType = FormatType.DateTime;
						ValueFormat.FormatString = AXColumn.GetMask();
						CellFormat.FormatType = FormatType.DateTime;
						CellFormat.FormatString = AXColumn.GetMask();
					}
				}
				return;
			}
			// Non-OLAP path: copies top-value, unbound and grouping settings before any formats
			// are chosen, so later branches can test GroupInterval.
			TopValueCount = AXColumn.TopValues;
			TopValueShowOthers = AXColumn.TopValuesShowtheOthers;
			TopValueType = AXColumn.TopValuesType;
			UnboundType = AXColumn.UnboundType;
			GroupInterval = AXColumn.PivotGroupInterval;
			if (AXColumn.WordWrap) {
				Appearance.Value.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
				Appearance.ValueGrandTotal.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
				Appearance.ValueTotal.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
			}
            // Only these five summary kinds are mapped; any other kind leaves SummaryType as it
            // was.
            if (AXColumn.PivotSummaryType == DevExpress.Data.SummaryItemType.Count)
                SummaryType = global::DevExpress.Data.PivotGrid.PivotSummaryType.Count;
            if (AXColumn.PivotSummaryType == DevExpress.Data.SummaryItemType.Sum)
                SummaryType = global::DevExpress.Data.PivotGrid.PivotSummaryType.Sum;
            if (AXColumn.PivotSummaryType == DevExpress.Data.SummaryItemType.Max)
                SummaryType = global::DevExpress.Data.PivotGrid.PivotSummaryType.Max;
            if (AXColumn.PivotSummaryType == DevExpress.Data.SummaryItemType.Min)
                SummaryType = global::DevExpress.Data.PivotGrid.PivotSummaryType.Min;
            if (AXColumn.PivotSummaryType == DevExpress.Data.SummaryItemType.Average)
                SummaryType = global::DevExpress.Data.PivotGrid.PivotSummaryType.Average;

			// Unbound fields allow editing of their expression; only Integer and Decimal results
			// get the numeric mask.
			if (AXColumn.UnboundType != DevExpress.Data.UnboundColumnType.Bound) {
				Options.ShowUnboundExpressionMenu = true;
				if (AXColumn.UnboundType == DevExpress.Data.UnboundColumnType.Integer || AXColumn.UnboundType == DevExpress.Data.UnboundColumnType.Decimal) {
					ValueFormat.FormatType = FormatType.Numeric;
					ValueFormat.FormatString = AXColumn.GetMask();
					CellFormat.FormatType = FormatType.Numeric;
					CellFormat.FormatString = AXColumn.GetMask();
				}
			}
			else {
				Type datatype;

				datatype = AXColumn.DataType;
                // On bound numeric columns the mask is applied only when it contains a percent
                // sign, e.g. "0.00%"; other numeric masks leave the format unchanged.
                if (datatype.IsNumeric()) {
                    var mask = AXColumn.GetMask();
                    if (mask?.Contains("%") == true) {
                        ValueFormat.FormatType = FormatType.Numeric;
                        ValueFormat.FormatString = mask;
                        CellFormat.FormatType = FormatType.Numeric;
                        CellFormat.FormatString = mask;
                    }
                    //affects filtering by top values
                    if (datatype == typeof(decimal) || datatype == typeof(float))
                        Options.AllowFilter = DefaultBoolean.False;
                }
                else if (datatype == typeof(TimeSpan)) {
					// TimeSpan values use the custom formatter with the column mask on value,
					// cell, total and grand total cells alike.
					ValueFormat.Format = new AXTimeSpanFormatter();
					ValueFormat.FormatString = AXColumn.GetMask();
					ValueFormat.FormatType = FormatType.Custom;
					CellFormat.Format = new AXTimeSpanFormatter();
					CellFormat.FormatString = AXColumn.GetMask();
					CellFormat.FormatType = FormatType.Custom;
					TotalCellFormat.Format = new AXTimeSpanFormatter();
					TotalCellFormat.FormatString = AXColumn.GetMask();
					TotalCellFormat.FormatType = FormatType.Custom;
					GrandTotalCellFormat.Format = new AXTimeSpanFormatter();
					GrandTotalCellFormat.FormatString = AXColumn.GetMask();
					GrandTotalCellFormat.FormatType = FormatType.Custom;
				}
				if (datatype == typeof(DateTime)) {
					// With a grouping interval the grouped value replaces the raw date, so the
					// date mask is applied only when grouping is at its default.
					if (GroupInterval == PivotGroupInterval.Default) {
						ValueFormat.FormatType = FormatType.DateTime;
						ValueFormat.FormatString = AXColumn.GetMask();
						CellFormat.FormatType = FormatType.DateTime;
						CellFormat.FormatString = AXColumn.GetMask();
					}
					else {
						ValueFormat.FormatType = FormatType.None;
						CellFormat.FormatType = FormatType.None;
					}
				}
				if (datatype == typeof(string)) {
                    // String columns are forced to a Count summary, overriding whatever the
                    // mapping above chose.
                    SummaryType = global::DevExpress.Data.PivotGrid.PivotSummaryType.Count;
				}
			}
		}
	}

    /// <summary>
    /// Normalizes filter changes: fewer than 20 incoming values are stored as an Included list,
    /// otherwise as an Excluded list, inverting against the field's unique values when the incoming
    /// type differs.
    /// </summary>
    public class MyFilterValues : PivotGridFieldFilterValues {
        private readonly PivotGridFieldBase ownerField;

        public MyFilterValues(PivotGridFieldBase field) : base(field) {
            ownerField = field;
        }

        /// <summary>
        /// Returns every unique value of the owning field that is not in the given list.
        /// </summary>
        private IList<object> Invert(IList<object> values) {
            return ownerField.GetUniqueValues().Except(values).ToList();
        }

        protected override bool OnChanging(PivotFilterType filterType, bool showBlanks, IList<object> values) {
            if (values == null)
                return base.OnChanging(filterType, showBlanks, values);
            // Example: 5 excluded values out of 100 unique ones become 95 included values; 30
            // included values out of 40 become 10 excluded ones. A null list passes through
            // unchanged.
            if (values.Count < 20)
                return base.OnChanging(PivotFilterType.Included, showBlanks, filterType == PivotFilterType.Included ? values : Invert(values));
            return base.OnChanging(PivotFilterType.Excluded, showBlanks, filterType == PivotFilterType.Excluded ? values : Invert(values));
        }
    }
}
