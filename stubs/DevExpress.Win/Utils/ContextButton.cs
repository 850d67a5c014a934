// Stand-in for DevExpress.Utils.ContextButton (DevExpress isn't served): a button shown on a tile or an
// image, kept as the code sets it.
using System.Collections.ObjectModel;

namespace DevExpress.Utils
{
    public class ContextButton
    {
        public string Name { get; set; }
        public string Caption { get; set; }
        public string ToolTip { get; set; }
        public object Tag { get; set; }
        public bool Visible { get; set; } = true;
    }

    public class ContextItemCollection : Collection<ContextButton>
    {
    }
}
