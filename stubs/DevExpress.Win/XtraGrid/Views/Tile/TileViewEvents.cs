// Stand-in for the event types of DevExpress.XtraGrid.Views.Tile (DevExpress isn't served).
using System;

namespace DevExpress.XtraGrid.Views.Tile
{
    public delegate void TileViewItemClickEventHandler(object sender, TileViewItemClickEventArgs e);

    public class TileViewItemClickEventArgs : EventArgs
    {
        public TileViewItemClickEventArgs(TileViewItem item) { Item = item; }
        public TileViewItem Item { get; }
    }

    public delegate void TileViewItemCustomizeEventHandler(object sender, TileViewItemCustomizeEventArgs e);

    public class TileViewItemCustomizeEventArgs : EventArgs
    {
        public TileViewItemCustomizeEventArgs(TileViewItem item) { Item = item; }
        public TileViewItem Item { get; }
        public int RowHandle => Item.RowHandle;
    }

    public delegate void TileViewCustomItemTemplateEventHandler(object sender, TileViewCustomItemTemplateEventArgs e);

    public class TileViewCustomItemTemplateEventArgs : EventArgs
    {
        public TileViewCustomItemTemplateEventArgs(int rowHandle) { RowHandle = rowHandle; }
        public int RowHandle { get; }
        public string Template { get; set; }
    }

    /// <summary>The tile of one row.</summary>
    public class TileViewItem
    {
        public TileViewItem(TileView view, int rowHandle) { View = view; RowHandle = rowHandle; }
        public TileView View { get; }
        public int RowHandle { get; }
        public object Tag { get; set; }
    }
}
