// Stand-in for DevExpress.XtraVerticalGrid.Events (DevExpress isn't served).
using System;
using DevExpress.XtraVerticalGrid.Rows;

namespace DevExpress.XtraVerticalGrid.Events
{
    public delegate void CustomDrawRowHeaderCellEventHandler(object sender, CustomDrawRowHeaderCellEventArgs e);

    public class CustomDrawRowHeaderCellEventArgs : EventArgs
    {
        public CustomDrawRowHeaderCellEventArgs(BaseRow row) { Row = row; }
        public BaseRow Row { get; }
        public int ImageIndex { get; set; } = -1;
        public string Caption { get; set; }
        public bool Handled { get; set; }
    }
}
