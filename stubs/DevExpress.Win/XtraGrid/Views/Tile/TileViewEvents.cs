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

    public delegate void TileViewHtmlElementMouseEventHandler(object sender, TileViewHtmlElementMouseEventArgs e);

    /// <summary>A mouse action on an element of a tile's HTML template: the tile's row and the element.</summary>
    public class TileViewHtmlElementMouseEventArgs : EventArgs
    {
        public TileViewHtmlElementMouseEventArgs(int rowHandle, Utils.Html.DxHtmlElement element) { RowHandle = rowHandle; Element = element; }
        public int RowHandle { get; }
        public Utils.Html.DxHtmlElement Element { get; }
    }

    public delegate void TileViewItemCustomizeEventHandler(object sender, TileViewItemCustomizeEventArgs e);

    public class TileViewItemCustomizeEventArgs : EventArgs
    {
        public TileViewItemCustomizeEventArgs(TileViewItem item) { Item = item; }
        public TileViewItem Item { get; }
        public int RowHandle => Item.RowHandle;
        public Utils.Html.DxHtmlElement HtmlElement { get; } = new Utils.Html.DxHtmlElement("root");
    }

    public delegate void TileViewCustomItemTemplateEventHandler(object sender, TileViewCustomItemTemplateEventArgs e);

    public class TileViewCustomItemTemplateEventArgs : EventArgs
    {
        public TileViewCustomItemTemplateEventArgs(int rowHandle) { RowHandle = rowHandle; }
        public int RowHandle { get; }
        public string Template { get; set; }
        public Utils.Html.HtmlTemplate HtmlTemplate { get; set; }
    }

    /// <summary>The tile of one row.</summary>
    public class TileViewItem
    {
        public TileViewItem(TileView view, int rowHandle) { View = view; RowHandle = rowHandle; }
        public TileView View { get; }
        public int RowHandle { get; }
        public object Tag { get; set; }
        public bool AllowAnimation { get; set; } = true;
        public XtraEditors.TileItemBorderVisibility BorderVisibility { get; set; }
        public System.Drawing.Image BackgroundImage { get; set; }
        public XtraEditors.TileItemContentAlignment BackgroundImageAlignment { get; set; }
        public XtraEditors.TileItemImageScaleMode BackgroundImageScaleMode { get; set; }
        public TileItemAppearances AppearanceItem { get; } = new TileItemAppearances();
        public System.Collections.Generic.List<TileViewItemElement> Elements { get; } = new System.Collections.Generic.List<TileViewItemElement>();
    }

    public class TileItemAppearances
    {
        public Utils.AppearanceObject Normal { get; } = new Utils.AppearanceObject();
        public Utils.AppearanceObject Focused { get; } = new Utils.AppearanceObject();
        public Utils.AppearanceObject Selected { get; } = new Utils.AppearanceObject();
        public Utils.AppearanceObject Hovered { get; } = new Utils.AppearanceObject();
    }

    public delegate void TileViewContextButtonCustomizeEventHandler(object sender, TileViewContextButtonCustomizeEventArgs e);

    public class TileViewContextButtonCustomizeEventArgs : EventArgs
    {
        public TileViewContextButtonCustomizeEventArgs(Utils.ContextButton item, int rowHandle) { Item = item; RowHandle = rowHandle; }
        public Utils.ContextButton Item { get; }
        public int RowHandle { get; }
    }

    public delegate void TileViewContextButtonToolTipEventHandler(object sender, TileViewContextButtonToolTipEventArgs e);

    public class TileViewContextButtonToolTipEventArgs : EventArgs
    {
        public TileViewContextButtonToolTipEventArgs(Utils.ContextButton item, int rowHandle) { Item = item; RowHandle = rowHandle; }
        public Utils.ContextButton Item { get; }
        public int RowHandle { get; }
        public string Text { get; set; }
    }

    public delegate void BeforeItemDragEventHandler(object sender, BeforeItemDragEventArgs e);

    public class BeforeItemDragEventArgs : System.ComponentModel.CancelEventArgs
    {
        public BeforeItemDragEventArgs(int rowHandle) { RowHandle = rowHandle; }
        public int RowHandle { get; }
    }

    public delegate void ItemDropEventHandler(object sender, ItemDropEventArgs e);

    public class ItemDropEventArgs : EventArgs
    {
        public ItemDropEventArgs(int rowHandle, int dropRowHandle) { RowHandle = rowHandle; DropRowHandle = dropRowHandle; }
        public int RowHandle { get; }
        public int DropRowHandle { get; }
    }
}
