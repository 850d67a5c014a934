// Stand-in for DevExpress.XtraGrid.Views.WinExplorer (DevExpress isn't served): an explorer-style view of
// a grid; its text and description columns and image options are kept, its rows show like a table.
using System;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Views.WinExplorer
{
    public enum WinExplorerViewStyle { Default, ExtraLarge, Large, Medium, Small, List, Tiles, Content }

    public class WinExplorerView : ColumnView
    {
        public WinExplorerView() { }

        public WinExplorerView(GridControl grid) { GridControl = grid; }

        public WinExplorerViewColumns ColumnSet { get; } = new WinExplorerViewColumns();

        public WinExplorerViewOptionsView OptionsView { get; } = new WinExplorerViewOptionsView();

        public WinExplorerViewOptionsImageLoad OptionsImageLoad { get; } = new WinExplorerViewOptionsImageLoad();

        public XtraEditors.Controls.BorderStyles BorderStyle { get; set; }

        /// <summary>
        /// Nothing in this stub raises this event, so handlers never supply thumbnails; DevExpress
        /// raises it for each thumbnail image it needs.
        /// </summary>
        public event ThumbnailImageEventHandler GetThumbnailImage;

        public void AssignTextField(string fieldName) => ColumnSet.TextColumn = Columns.ColumnByFieldName(fieldName) ?? Columns.AddVisible(fieldName);

        public void AssignDescriptionField(string fieldName) => ColumnSet.DescriptionColumn = Columns.ColumnByFieldName(fieldName) ?? Columns.AddVisible(fieldName);
    }

    public class WinExplorerViewColumns
    {
        public GridColumn TextColumn { get; set; }
        public GridColumn DescriptionColumn { get; set; }
        public GridColumn GroupColumn { get; set; }
    }

    public class WinExplorerViewOptionsView
    {
        public WinExplorerViewStyle Style { get; set; }
        public bool ShowViewCaption { get; set; }
    }

    public class WinExplorerViewOptionsImageLoad
    {
        public bool AsyncLoad { get; set; }
        public bool CacheThumbnails { get; set; } = true;
        public bool LoadThumbnailImagesFromDataSource { get; set; } = true;
    }

    public delegate void ThumbnailImageEventHandler(object sender, ThumbnailImageEventArgs e);

    public class ThumbnailImageEventArgs : EventArgs
    {
        public ThumbnailImageEventArgs(int dataSourceIndex) { DataSourceIndex = dataSourceIndex; }
        public int DataSourceIndex { get; }
        public System.Drawing.Image ThumbnailImage { get; set; }

        /// <summary>The image scaled to fit the size, keeping its proportions.</summary>
        public System.Drawing.Image CreateThumbnailImage(System.Drawing.Image image, System.Drawing.Size size)
        {
            if (image == null) return null;
            double k = Math.Min((double)size.Width / image.Width, (double)size.Height / image.Height);
            return new System.Drawing.Bitmap(image, Math.Max(1, (int)(image.Width * k)), Math.Max(1, (int)(image.Height * k)));
        }
    }
}
