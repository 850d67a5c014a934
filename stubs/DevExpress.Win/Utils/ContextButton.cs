// Stand-in for DevExpress.Utils.ContextButton (DevExpress isn't served): a button shown on a tile or an
// image, kept as the code sets it.
using System.Collections.ObjectModel;

namespace DevExpress.Utils
{
    /// <summary>
    /// Holds only what the code sets: nothing in this stub draws the button or raises a click for
    /// it. In DevExpress, the owning control draws context buttons by their Visibility and
    /// Alignment and raises click events for them.
    /// </summary>
    public class ContextButton
    {
        public string Name { get; set; }
        public System.Guid Id { get; set; }
        public string Caption { get; set; }
        public string ToolTip { get; set; }
        public object Tag { get; set; }
        public bool Visible { get; set; } = true;
        public ContextItemVisibility Visibility { get; set; }
        public ContextItemAlignment Alignment { get; set; }
        public ImageOptions ImageOptions { get; } = new ImageOptions();
        public int Width { get; set; }
        public int Height { get; set; }
        public int MaxWidth { get; set; }
        public int MaxHeight { get; set; }
        public AppearanceObject AppearanceNormal { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHover { get; } = new AppearanceObject();
        public ContextItemAlignmentOptions AlignmentOptions { get; } = new ContextItemAlignmentOptions();
        public ContextItemImageOptionsCollection ImageOptionsCollection { get; } = new ContextItemImageOptionsCollection();
    }

    /// <summary>Where a context button sits within its panel.</summary>
    public class ContextItemAlignmentOptions
    {
        public ContextItemPanel Panel { get; set; }
        public ContextItemPosition Position { get; set; }
    }

    public enum ContextItemPanel { Default, Inner }

    public enum ContextItemPosition { Default, BeforeTextOrImage }

    /// <summary>A context button's images by state.</summary>
    public class ContextItemImageOptionsCollection
    {
        public ImageOptions ItemNormal { get; } = new ImageOptions();
    }

    /// <summary>A context button showing a rating.</summary>
    public class RatingContextButton : ContextButton
    {
    }

    public enum ContextItemVisibility { Auto, Visible, Hidden }

    public enum ContextItemAlignment { TopNear, TopFar, BottomNear, BottomFar, NearTop, NearBottom, FarTop, FarBottom, Center, CenterTop, CenterBottom, CenterNear, CenterFar, TopRight }

    public delegate void ContextItemClickEventHandler(object sender, ContextItemClickEventArgs e);

    public class ContextItemClickEventArgs : System.EventArgs
    {
        public ContextItemClickEventArgs(ContextButton item, object dataItem) { Item = item; DataItem = dataItem; }
        public ContextButton Item { get; }
        public object DataItem { get; }
    }

    public class ContextItemCollection : Collection<ContextButton>
    {
    }
}
