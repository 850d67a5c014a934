// Stand-in for DevExpress.XtraReports.Serialization.XRSerializerEventArgs (DevExpress isn't served).
using System;

namespace DevExpress.XtraReports.Serialization
{
    public class XRSerializerEventArgs : EventArgs
    {
    }
}
