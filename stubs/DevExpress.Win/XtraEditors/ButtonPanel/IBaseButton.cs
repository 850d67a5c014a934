// Stand-in for DevExpress.XtraEditors.ButtonPanel (DevExpress isn't served): a header button and its
// properties.
using System.Drawing;
using DevExpress.Utils;

namespace DevExpress.XtraEditors.ButtonPanel
{
    public interface IButtonProperties
    {
        string Caption { get; set; }
        Image Image { get; set; }
        ImageOptions ImageOptions { get; }
        bool Checked { get; set; }
        bool Enabled { get; set; }
        bool Visible { get; set; }
        object Tag { get; set; }
    }

    public interface IBaseButton
    {
        IButtonProperties Properties { get; }
    }
}
