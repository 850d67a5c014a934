// Stand-in for DevExpress.XtraEditors.ExcelFilteringDataEventArgs (DevExpress isn't served): the values a
// column's filter popup offers.
using System;

namespace DevExpress.XtraEditors
{
    public class ExcelFilteringDataEventArgs : EventArgs
    {
        public object[] Values { get; set; }
    }
}
