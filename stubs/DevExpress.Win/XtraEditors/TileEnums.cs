// Stand-in for the tile settings of DevExpress.XtraEditors (DevExpress isn't served) that tile views set.
namespace DevExpress.XtraEditors
{
    public enum TileControlScrollMode { Default, ScrollButtons, ScrollBar, TouchScrollBar, None }
}

namespace DevExpress.XtraEditors
{
    public enum TileItemBorderVisibility { Auto, Always, Never }
}
