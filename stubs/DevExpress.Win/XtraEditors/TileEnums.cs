// Stand-in for the tile settings of DevExpress.XtraEditors (DevExpress isn't served) that tile views set.
namespace DevExpress.XtraEditors
{
    public enum TileItemContentAlignment { Default, TopLeft, TopCenter, TopRight, MiddleLeft, MiddleCenter, MiddleRight, BottomLeft, BottomCenter, BottomRight, Manual }

    public enum TileItemImageScaleMode { Default, NoScale, Stretch, ZoomInside, ZoomOutside, Squeeze, StretchHorizontal, StretchVertical }

    public enum TileControlScrollMode { Default, ScrollButtons, ScrollBar, TouchScrollBar, None }
}

namespace DevExpress.XtraEditors
{
    public enum TileItemBorderVisibility { Auto, Always, Never }
}
