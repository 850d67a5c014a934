// Stand-in for DevExpress.XtraGrid.Views.Tile.ViewInfo (DevExpress isn't served): the tile under a point
// and its context buttons (none are drawn, so none are found).
using System.Collections.Generic;
using System.Drawing;

namespace DevExpress.XtraGrid.Views.Tile.ViewInfo
{
    public class TileViewHitInfo
    {
        public Point HitPoint { get; internal set; }
        public int RowHandle { get; internal set; } = GridControl.InvalidRowHandle;
        public TileViewItemInfo ItemInfo { get; internal set; }
        public bool InItem => ItemInfo != null;
        public TileViewItem Item => ItemInfo?.Item;
    }

    public class TileViewItemInfo
    {
        internal TileViewItemInfo(TileViewItem item) { Item = item; }
        public TileViewItem Item { get; }
        public ContextButtonsInfo ContextButtonsInfo { get; } = new ContextButtonsInfo();
    }

    public class ContextButtonsInfo
    {
        /// <summary>
        /// The alignment is ignored and no buttons are ever returned; DevExpress returns the view
        /// infos of the buttons shown at that alignment.
        /// </summary>
        public IEnumerable<ContextButtonViewInfo> GetViewInfosByAlignment(Utils.ContextItemAlignment alignment) => new ContextButtonViewInfo[0];
    }

    public class ContextButtonViewInfo
    {
        public Rectangle Bounds { get; internal set; }
        public Utils.ContextButton Item { get; internal set; }
    }
}
