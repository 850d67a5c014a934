// Stand-in for DevExpress.XtraEditors tile elements (DevExpress isn't served): the texts and images a tile
// shows, with their appearances.
using System.Collections.ObjectModel;
using System.Drawing;
using DevExpress.Utils;

namespace DevExpress.XtraEditors
{
    public enum TileItemSize { Default, Small, Medium, Wide, Large }

    public enum TileItemContentAlignment { Default, TopLeft, TopCenter, TopRight, MiddleLeft, MiddleCenter, MiddleRight, BottomLeft, BottomCenter, BottomRight, Manual }

    public enum TileItemImageScaleMode { Default, NoScale, Squeeze, Stretch, ZoomInside, ZoomOutside, StretchHorizontal, StretchVertical }

    public enum TileItemCheckMode { None, Single, Multiple }

    public enum TileItemContentShowMode { Default, Always, Hover }

    public enum TileControlImageToTextAlignment { None, Left, Top, Right, Bottom }

    public class TileItemAppearances
    {
        public AppearanceObject Normal { get; } = new AppearanceObject();
        public AppearanceObject Hovered { get; } = new AppearanceObject();
        public AppearanceObject Selected { get; } = new AppearanceObject();
        public AppearanceObject Pressed { get; } = new AppearanceObject();
    }

    public class TileItemElementImageOptions : ImageOptions
    {
        public TileItemContentAlignment ImageAlignment { get; set; }
        public Size ImageSize { get; set; }
        public int ImageToTextIndent { get; set; }
        public new Point ImageLocation { get; set; }
        public TileItemImageScaleMode ImageScaleMode { get; set; }
        public new TileControlImageToTextAlignment ImageToTextAlignment { get; set; }
    }

    public class TileItemElement
    {
        public string Text { get; set; }
        public TileItemAppearances Appearance { get; } = new TileItemAppearances();
        public TileItemElementImageOptions ImageOptions { get; } = new TileItemElementImageOptions();
        public Point TextLocation { get; set; }
        public TileItemContentAlignment TextAlignment { get; set; }
        public int MaxWidth { get; set; }
        public Image Image { get => ImageOptions.Image; set => ImageOptions.Image = value; }
    }

    public class TileItemElementCollection : Collection<TileItemElement>
    {
        public void AddRange(TileItemElement[] elements) { foreach (var e in elements) Add(e); }
    }
}
