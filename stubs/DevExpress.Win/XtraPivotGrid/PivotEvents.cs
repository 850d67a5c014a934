// Stand-in for the event types of DevExpress.XtraPivotGrid (DevExpress isn't served).
using System;
using System.Collections.Generic;

namespace DevExpress.XtraPivotGrid
{
    public delegate void PivotFieldEventHandler(object sender, PivotFieldEventArgs e);

    public class PivotFieldEventArgs : EventArgs
    {
        public PivotFieldEventArgs(PivotGridField field) { Field = field; }
        public PivotGridField Field { get; }
    }

    public delegate void PivotFieldFilterChangingEventHandler(object sender, PivotFieldFilterChangingEventArgs e);

    public class PivotFieldFilterChangingEventArgs : PivotFieldEventArgs
    {
        public PivotFieldFilterChangingEventArgs(PivotGridField field, PivotFilterType filterType, IList<object> values) : base(field)
        {
            FilterType = filterType;
            Values = values;
        }

        public PivotFilterType FilterType { get; }
        public IList<object> Values { get; }
        public bool Cancel { get; set; }
    }

    public delegate void PivotCustomGroupIntervalEventHandler(object sender, PivotCustomGroupIntervalEventArgs e);

    public class PivotCustomGroupIntervalEventArgs : PivotFieldEventArgs
    {
        public PivotCustomGroupIntervalEventArgs(PivotGridField field, object value) : base(field) { Value = value; GroupValue = value; }
        public object Value { get; }
        public object GroupValue { get; set; }
    }

    public delegate void PivotCellValueEventHandler(object sender, PivotCellValueEventArgs e);

    public class PivotCellValueEventArgs : EventArgs
    {
        public PivotCellValueEventArgs(PivotGridField dataField, object value) { DataField = dataField; Value = value; }
        public PivotGridField DataField { get; }
        public object Value { get; set; }
        public int ColumnIndex { get; internal set; }
        public int RowIndex { get; internal set; }
    }

    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

    public class PopupMenuShowingEventArgs : EventArgs
    {
        public PopupMenuShowingEventArgs(Utils.Menu.DXPopupMenu menu) { Menu = menu; }
        public Utils.Menu.DXPopupMenu Menu { get; }
        public PivotGridField Field { get; internal set; }
        public PivotArea Area { get; internal set; }
        public PivotGridHitInfo HitInfo { get; } = new PivotGridHitInfo();
        public bool Allow { get; set; } = true;
    }

    public delegate void CustomizationFormShowingEventHandler(object sender, CustomizationFormShowingEventArgs e);

    public class CustomizationFormShowingEventArgs : EventArgs
    {
        public System.Windows.Forms.Form CustomizationForm { get; internal set; }
        public bool Cancel { get; set; }
        public bool Handled { get; set; }
    }
}
