// Stand-in for the grid-side types of DevExpress.Data (DevExpress isn't served): the selection-changed
// event of the data views (sort order, unbound column and summary types come from the XPO stand-in).
using System;
using System.ComponentModel;

namespace DevExpress.Data
{
    // ColumnSortOrder, UnboundColumnType and SummaryItemType come from the DevExpress.Xpo stand-in (Data/ServerMode.cs).

    public enum CustomSummaryProcess { Start, Calculate, Finalize }

    public delegate void CustomSummaryEventHandler(object sender, CustomSummaryEventArgs e);

    public class CustomSummaryEventArgs : EventArgs
    {
        public CustomSummaryEventArgs(int rowHandle, object row, object fieldValue, CustomSummaryProcess summaryProcess, object item)
        {
            RowHandle = rowHandle;
            Row = row;
            FieldValue = fieldValue;
            SummaryProcess = summaryProcess;
            Item = item;
        }

        public int RowHandle { get; }
        public object Row { get; }
        public object FieldValue { get; }
        public CustomSummaryProcess SummaryProcess { get; }
        public object Item { get; }
        public object TotalValue { get; set; }
        public bool TotalValueReady { get; set; }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs() : this(CollectionChangeAction.Refresh, -2147483648) { }

        public SelectionChangedEventArgs(CollectionChangeAction action, int controllerRow)
        {
            Action = action;
            ControllerRow = controllerRow;
        }

        public CollectionChangeAction Action { get; }
        public int ControllerRow { get; }
    }
}
