// Stand-in for DevExpress.XtraGrid.Views.Tile.TileView (DevExpress isn't served): a column view whose tile
// template and options are kept as the code sets them; its rows are shown by the grid like a table.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.XtraEditors.TableLayout;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Views.Tile
{
    public class TileView : ColumnView
    {
        public TileView() { }

        public TileView(GridControl grid) { GridControl = grid; }

        protected override GridColumn CreateColumn() => new TileViewColumn();

        public TileViewOptionsTiles OptionsTiles { get; } = new TileViewOptionsTiles();

        public TileViewOptionsDragDrop OptionsDragDrop { get; } = new TileViewOptionsDragDrop();

        public TileViewOptionsPrint OptionsPrint { get; } = new TileViewOptionsPrint();

        public TileViewColumns ColumnSet { get; } = new TileViewColumns();

        public Utils.ContextItemCollection ContextButtons { get; } = new Utils.ContextItemCollection();

        public List<TileViewItemElement> TileTemplate { get; } = new List<TileViewItemElement>();

        public List<TableColumnDefinition> TileColumns { get; } = new List<TableColumnDefinition>();

        public List<TableRowDefinition> TileRows { get; } = new List<TableRowDefinition>();

        public List<TableSpan> TileSpans { get; } = new List<TableSpan>();

        public event TileViewItemClickEventHandler ItemDoubleClick;
        public event TileViewItemClickEventHandler ItemClick;

        /// <summary>A click on the tile of the row: it becomes the focused row, then ItemClick.</summary>
        internal void RaiseItemClick(int rowHandle)
        {
            FocusedRowHandle = rowHandle;
            ItemClick?.Invoke(this, new TileViewItemClickEventArgs(new TileViewItem(this, rowHandle)));
        }
        /// <summary>
        /// A click on an element of the tile's HTML template. The stand-in shows the tiles as grid rows, so the clicked
        /// cell's column stands for the element of the first template that has an id and shows that column (${Field}).
        /// </summary>
        public event TileViewHtmlElementMouseEventHandler HtmlElementMouseClick;

        internal void RaiseHtmlElementMouseClick(int rowHandle, GridColumn column)
        {
            var template = TileHtmlTemplates.FirstOrDefault()?.Template;
            if (HtmlElementMouseClick == null || column == null || string.IsNullOrEmpty(template))
                return;
            // Unlike DevExpress, which hit-tests the rendered HTML, this matches only the first id
            // attribute that is followed, with no tag in between, by ${Field} in that element's
            // text. For example, <span id="n">${Name}</span> gives "n" for the Name column. In
            // <div id="d"><b>${Name}</b></div>, the <b> stops the match, so no event is raised.
            var m = Regex.Match(template, "id=\"([^\"]+)\"[^>]*>[^<]*\\$\\{" + Regex.Escape(column.FieldName) + "\\}");
            if (m.Success)
                HtmlElementMouseClick(this, new TileViewHtmlElementMouseEventArgs(rowHandle, new Utils.Html.DxHtmlElement(m.Groups[1].Value)));
        }

        public event TileViewItemCustomizeEventHandler ItemCustomize;
        public event TileViewCustomItemTemplateEventHandler CustomItemTemplate;
        public event Utils.ContextItemClickEventHandler ContextButtonClick;
        public event TileViewContextButtonCustomizeEventHandler ContextButtonCustomize;
        public event TileViewContextButtonToolTipEventHandler CustomContextButtonToolTip;
        public event BeforeItemDragEventHandler BeforeItemDrag;
        public event ItemDropEventHandler ItemDrop;
        public event Base.PrintInitializeEventHandler PrintInitialize;

        public TileViewOptionsSelection OptionsSelection { get; } = new TileViewOptionsSelection();

        public TileViewAppearancesPrint AppearancePrint { get; } = new TileViewAppearancesPrint();

        public List<Utils.Html.HtmlTemplate> TileHtmlTemplates { get; } = new List<Utils.Html.HtmlTemplate>();

        public int DetailHeight { get; set; } = 350;

        internal override bool MultiSelectEnabled => OptionsSelection.MultiSelect;

        public object FocusedRowObject => GetFocusedRow();

        /// <summary>The tile (row) under a point of the grid.</summary>
        public ViewInfo.TileViewHitInfo CalcHitInfo(Point pt)
        {
            var info = new ViewInfo.TileViewHitInfo { HitPoint = pt };
            var host = GridControl?.Host;
            if (host != null)
            {
                var h = host.HitTest(pt.X, pt.Y);
                if (h.RowIndex >= 0)
                {
                    info.RowHandle = h.RowIndex;
                    info.ItemInfo = new ViewInfo.TileViewItemInfo(new TileViewItem(this, h.RowIndex));
                }
            }
            return info;
        }

        /// <summary>No print preview in the stand-in (no renderer).</summary>
        public void ShowPrintPreview() { }
    }

    public class TileViewColumns
    {
        public GridColumn GroupColumn { get; set; }
    }

    public enum TileViewLayoutMode { Default, List, Kanban }

    public class TileViewOptionsTiles
    {
        public Size ItemSize { get; set; } = new Size(248, 120);
        public Padding ItemPadding { get; set; }
        public Padding Padding { get; set; }
        public int RowCount { get; set; }
        public int ColumnCount { get; set; }
        public TileViewLayoutMode LayoutMode { get; set; }
        public XtraEditors.TileControlScrollMode ScrollMode { get; set; }
        public Utils.VertAlignment VerticalContentAlignment { get; set; }
        public Utils.HorzAlignment HorizontalContentAlignment { get; set; }
        public XtraEditors.TileItemBorderVisibility ItemBorderVisibility { get; set; }
        public Orientation Orientation { get; set; }
    }

    public class TileViewOptionsSelection
    {
        public bool MultiSelect { get; set; }
    }

    public class TileViewAppearancesPrint
    {
        public Utils.AppearanceObject Item { get; } = new Utils.AppearanceObject();
        public Utils.AppearanceObject FilterPanel { get; } = new Utils.AppearanceObject();
    }

    public class TileViewOptionsDragDrop
    {
        public bool AllowDrag { get; set; }
        public bool ShowDropIndicators { get; set; } = true;
    }

    public class TileViewOptionsPrint
    {
        public bool UsePrintStyles { get; set; } = true;
        public string RtfReportHeader { get; set; } = "";
    }

    /// <summary>One element of a tile template: a column's value or a text, at a cell of the tile's table.</summary>
    public class TileViewItemElement
    {
        public GridColumn Column { get; set; }
        public int ColumnIndex { get; set; }
        public int RowIndex { get; set; }
        public string Text { get; set; }
        public XtraEditors.TileItemContentAlignment TextAlignment { get; set; }
        public XtraEditors.TileItemContentAlignment ImageAlignment { get => ImageOptions.ImageAlignment; set => ImageOptions.ImageAlignment = value; }
        public XtraEditors.TileItemImageScaleMode ImageScaleMode { get => ImageOptions.ImageScaleMode; set => ImageOptions.ImageScaleMode = value; }
        public Size ImageSize { get => ImageOptions.ImageSize; set => ImageOptions.ImageSize = value; }
        public Image Image { get => ImageOptions.Image; set => ImageOptions.Image = value; }
        public TileItemElementImageOptions ImageOptions { get; } = new TileItemElementImageOptions();
        public Utils.AppearanceObject Appearance { get; } = new Utils.AppearanceObject();
    }

    public class TileItemElementImageOptions
    {
        public XtraEditors.TileItemContentAlignment ImageAlignment { get; set; }
        public XtraEditors.TileItemImageScaleMode ImageScaleMode { get; set; }
        public Size ImageSize { get; set; }
        public Image Image { get; set; }
    }
}
