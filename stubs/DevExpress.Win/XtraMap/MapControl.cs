// Stand-in for DevExpress.XtraMap (DevExpress isn't served): a map control with its layers, item storages,
// data providers, colorizers and events, kept as the code sets them. No tiles are fetched; the control
// writes its centre and the count of its items instead of drawing a map.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.XtraMap
{
    public class CoordPoint
    {
    }

    public class GeoPoint : CoordPoint
    {
        public GeoPoint() { }
        public GeoPoint(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public override string ToString() => Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + ", " + Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    public class MapControl : Control, ISupportInitialize
    {
        public MapControl()
        {
            DoubleBuffered = true;
            Layers = new LayerCollection(this);
        }

        public LayerCollection Layers { get; }

        public CoordPoint CenterPoint { get; set; } = new GeoPoint(50.08, 14.42);

        public double ZoomLevel { get; set; } = 1;





        public MapEditor MapEditor { get; } = new MapEditor();

        public Utils.ToolTipController ToolTipController { get; set; }

        public ElementSelectionMode SelectionMode { get; set; }
        public bool EnableAnimation { get; set; } = true;
        public bool ShowToolTips { get; set; } = true;
        public InteractiveClusterModeBase InteractiveClusterMode { get; set; }
        public void ForceRender() => Invalidate();
        public void Zoom(double zoomLevel) => SetZoomLevel(zoomLevel, false);

        /// <summary>What lies under a point (the stand-in draws no items, so only the point is known).</summary>
        public MapHitInfo CalcHitInfo(Point point) => new MapHitInfo { HitPoint = point };

        /// <summary>
        /// SelectionChanged is raised only by a layer's SetSelectedItem or its SelectedItem setter;
        /// MapItemClick and MapItemDoubleClick are never raised by this stub, whereas DevExpress
        /// raises them when the user clicks an item.
        /// </summary>
        public event MapSelectionChangedEventHandler SelectionChanged;
        public event MapItemClickEventHandler MapItemClick;
        public event MapItemClickEventHandler MapItemDoubleClick;

        internal void RaiseSelectionChanged(IList<object> selection) => SelectionChanged?.Invoke(this, new MapSelectionChangedEventArgs(selection));

        public void BeginInit() { }

        public void EndInit() => Invalidate();

        /// <summary>
        /// Unlike DevExpress, which moves the centre and zoom so the items fit, this stub only
        /// repaints and leaves CenterPoint and ZoomLevel as they are; the same holds for the
        /// overload below and for ZoomToRegion.
        /// </summary>
        public void ZoomToFitLayerItems() => Invalidate();

        public void ZoomToFitLayerItems(IEnumerable<LayerBase> layers) => Invalidate();

        public void ZoomToRegion(CoordPoint p1, CoordPoint p2, double margin) => Invalidate();

        /// <summary>
        /// The animated flag is ignored and the zoom is set at once, where DevExpress can animate
        /// the change.
        /// </summary>
        public void SetZoomLevel(double zoomLevel, bool animated) { ZoomLevel = zoomLevel; Invalidate(); }

        /// <summary>
        /// DevExpress writes an image of the map to the file; this stub always throws instead.
        /// </summary>
        public void Export(string path) => throw new NotSupportedException("The map stand-in has no renderer to export.");

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int count = Layers.OfType<VectorItemsLayer>().Sum(l => (l.Data as MapItemStorage)?.Items.Count ?? 0);
            e.Graphics.DrawString("Map " + CenterPoint + ", zoom " + ZoomLevel + ", " + count + " items", Font, SystemBrushes.ControlText, 4, 4);
        }
    }

    public class LayerCollection : List<LayerBase>
    {
        private readonly MapControl owner;
        internal LayerCollection(MapControl owner) { this.owner = owner; }

        public new void Add(LayerBase layer)
        {
            layer.Map = owner;
            base.Add(layer);
            owner.Invalidate();
        }

        public new void AddRange(IEnumerable<LayerBase> layers) { foreach (var l in layers) Add(l); }

        /// <summary>Replaces the first layer that matches (or adds the layer when none does).</summary>
        public void AddOrReplace(Predicate<LayerBase> match, LayerBase layer)
        {
            int i = FindIndex(match);
            if (i < 0) { Add(layer); return; }
            layer.Map = owner;
            this[i] = layer;
            owner.Invalidate();
        }
    }

    public abstract class LayerBase : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public int ZIndex { get; set; }
        /// <summary>
        /// Only ZoomLevel is filled (1 without a map); TopLeft and BottomRight stay null, whereas
        /// DevExpress gives the corners of the visible area.
        /// </summary>
        public MapViewport GetViewport() => new MapViewport { ZoomLevel = Map?.ZoomLevel ?? 1 };
        /// <summary>
        /// Never raised by this stub, which has no view that pans or zooms; DevExpress raises it
        /// when the visible area changes.
        /// </summary>
        public event ViewportChangedEventHandler ViewportChanged;
        public bool Visible { get; set; } = true;
        public MapControl Map { get; internal set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class ImageLayer : LayerBase
    {
        public MapDataProviderBase DataProvider { get; set; }
    }

    public class InformationLayer : LayerBase
    {
        public InformationDataProviderBase DataProvider { get; set; }
    }

    public class VectorItemsLayer : LayerBase
    {
        public IMapDataAdapter Data { get; set; }
        public MapColorizer Colorizer { get; set; }
        public bool EnableSelection { get; set; } = true;
        public bool EnableHighlighting { get; set; } = true;
        public string ToolTipPattern { get; set; }
        public IList<object> SelectedItems { get; } = new List<object>();
        public object SelectedItem { get => SelectedItems.FirstOrDefault(); set => SetSelectedItem(value); }

        public void SetSelectedItem(object item)
        {
            SelectedItems.Clear();
            if (item != null) SelectedItems.Add(item);
            Map?.RaiseSelectionChanged(SelectedItems);
        }

    }

    public interface IMapDataAdapter
    {
    }

    public class MapItemStorage : Component, IMapDataAdapter
    {
        public MapItemCollection Items { get; } = new MapItemCollection();
        public IMapItemFactory ItemFactory { get; set; }
        public MapClusterer Clusterer { get; set; }
    }

    public class MapItemCollection : List<MapItem>
    {
        public void BeginUpdate() { }
        public void EndUpdate() { }
        public new void AddRange(IEnumerable<MapItem> items) => base.AddRange(items);
    }

    public interface IMapItemFactory
    {
    }

    public class DefaultMapItemFactory : IMapItemFactory
    {
    }

    public abstract class MapItem
    {
        public virtual CoordPoint Location { get; set; }
        public object Tag { get; set; }
        public bool Visible { get; set; } = true;
        public bool CanMove { get; set; }
        public bool CanResize { get; set; }
        public Utils.DefaultBoolean EnableSelection { get; set; }
        public Utils.DefaultBoolean EnableHighlighting { get; set; }
        public string ToolTipPattern { get; set; }
        public Color Fill { get; set; }
        public Color Stroke { get; set; }
        public int StrokeWidth { get; set; } = 1;
        public IList<MapItem> ClusteredItems { get; set; }
        public MapItemAttributeCollection Attributes { get; } = new MapItemAttributeCollection();
    }

    public class MapItemAttributeCollection : List<MapItemAttribute>
    {
        public MapItemAttribute this[string name] => this.FirstOrDefault(a => a.Name == name);
    }

    public class MapItemAttribute
    {
        public string Name { get; set; }
        public object Value { get; set; }
        public Type Type { get; set; }
    }

    public enum VisibilityMode { Auto, Visible, Hidden }

    public class MapItemTitleOptions
    {
        public VisibilityMode Visibility { get; set; }
        public string Pattern { get; set; }
        public bool Visible { get; set; } = true;
        public Color TextColor { get; set; }
    }

    public class MapDot : MapItem
    {
        public double Size { get; set; } = 10;
        public MapItemTitleOptions TitleOptions { get; } = new MapItemTitleOptions();
    }

    public class MapCustomElement : MapItem
    {
        public string Text { get; set; }
        public Image Image { get; set; }
        public Color BackgroundColor { get; set; }
    }

    public class MapPolyline : MapItem
    {
        public CoordPointCollection Points { get; } = new CoordPointCollection();
    }

    public class CoordPointCollection : List<CoordPoint>
    {
    }

    public interface IClusterItemFactory
    {
        MapItem CreateClusterItem(IList<MapItem> objects);
        void CustomizeCluster(MapItem cluster);
    }

    public abstract class MapClusterer
    {
        public IClusterItemFactory ItemFactory { get; private set; }
        public bool DisplayNonClusteredItems { get; set; }
        public void SetClusterItemFactory(IClusterItemFactory factory) => ItemFactory = factory;

        /// <summary>The stand-in keeps every item as it is (no clusters without a view to measure distances in).</summary>
        public void Clusterize(IEnumerable<MapItem> sourceItems, MapViewport viewport, bool sourceChanged) { }
    }

    public class MapViewport
    {
        public CoordPoint TopLeft { get; set; }
        public CoordPoint BottomRight { get; set; }
        public double ZoomLevel { get; set; }
    }

    public class DistanceBasedClusterer : MapClusterer
    {
        public int ItemMaxSize { get; set; }
        public int ItemMinSize { get; set; }
        public int StepInPixels { get; set; }
    }

    public abstract class MapDataProviderBase : Component
    {
        public MapTileCacheOptions CacheOptions { get; } = new MapTileCacheOptions();
    }

    public class MapTileCacheOptions
    {
        public string DiskFolder { get; set; }
        public int DiskLimit { get; set; }
    }

    public class OpenStreetMapDataProvider : MapDataProviderBase
    {
        public string TileUriTemplate { get; set; }
        /// <summary>
        /// Never raised, since this stub requests no tiles; DevExpress raises it before each tile
        /// request so headers can be set.
        /// </summary>
        public event MapWebRequestEventHandler WebRequest;
    }

    public enum AzureTileset { Imagery, BaseRoad, BaseHybridRoad, BaseDarkGrey, RoadLabels }

    public class AzureMapDataProvider : MapDataProviderBase
    {
        public string AzureKey { get; set; }
        public AzureTileset Tileset { get; set; }
    }

    public class HeatmapProvider : MapDataProviderBase
    {
        public object PointSource { get; set; }
        public MapColorizer Colorizer { get; set; }
        public HeatmapAlgorithmBase Algorithm { get; set; }
    }

    public enum ElementSelectionMode { None, Single, Multiple, Extended }

    /// <summary>The points of a heat map: the rows of DataSource, their coordinates read from the members Mappings names.</summary>
    public class HeatmapDataSourceAdapter
    {
        public object DataSource { get; set; }
        public HeatmapPointMappingInfo Mappings { get; } = new HeatmapPointMappingInfo();
    }

    public class HeatmapPointMappingInfo
    {
        public string XCoordinate { get; set; }
        public string YCoordinate { get; set; }
    }

    public abstract class HeatmapAlgorithmBase { }

    public class HeatmapDensityBasedAlgorithm : HeatmapAlgorithmBase
    {
        public int PointRadius { get; set; } = 10;
    }

    public abstract class InformationDataProviderBase : Component { }

    public abstract class MapColorizer { }

    public class ColorizerColorItem
    {
        public ColorizerColorItem() { }
        public ColorizerColorItem(Color color) { Color = color; }
        public Color Color { get; set; }
    }

    public class GenericColorizerItemCollection<T> : List<T> { }

    public class ChoroplethColorizer : MapColorizer
    {
        public List<double> RangeStops { get; } = new List<double>();
        public GenericColorizerItemCollection<ColorizerColorItem> ColorItems { get; } = new GenericColorizerItemCollection<ColorizerColorItem>();
        public bool ApproximateColors { get; set; }
    }

    public class MapEditor
    {
        /// <summary>
        /// Never raised here, since no item is edited through this stub, unlike DevExpress, where
        /// the user can move or resize items.
        /// </summary>
        public event MapItemEditedEventHandler MapItemEdited;
        public MapItemTransform TransformMode { get; private set; }
        public void SetTransformMode(MapItemTransform mode) => TransformMode = mode;
        public void ResetEditMode() => TransformMode = MapItemTransform.None;
    }

    public delegate void MapSelectionChangedEventHandler(object sender, MapSelectionChangedEventArgs e);

    public class MapSelectionChangedEventArgs : EventArgs
    {
        public MapSelectionChangedEventArgs(IList<object> selection) { Selection = selection; }
        public IList<object> Selection { get; }
    }

    public delegate void MapItemClickEventHandler(object sender, MapItemClickEventArgs e);

    public class MapItemClickEventArgs : EventArgs
    {
        public MapItemClickEventArgs(MapItem item, MouseEventArgs mouse) { Item = item; MouseArgs = mouse; }
        public MapItem Item { get; }
        public MouseEventArgs MouseArgs { get; }
        public bool Handled { get; set; }
    }

    public delegate void MapItemEditedEventHandler(object sender, MapItemEditedEventArgs e);

    public class MapItemEditedEventArgs : EventArgs
    {
        public MapItemEditedEventArgs(IEnumerable<MapItem> items, MapEditorAction action) { Items = items; Action = action; }
        public IEnumerable<MapItem> Items { get; }
        public MapEditorAction Action { get; }
    }

    public enum MapEditorAction { Create, Remove, Transform, Edit, Moving, Resizing, Rotating }

    [Flags]
    public enum MapItemTransform { None = 0, Move = 1, Resize = 2, Rotate = 4, All = 7 }

    public abstract class InteractiveClusterModeBase { }

    public class MouseHoverInteractiveClusterMode : InteractiveClusterModeBase
    {
        public ExpandedClusterLayoutBase ExpandedClusterLayout { get; set; }
    }

    public abstract class ExpandedClusterLayoutBase { }

    public class ExpandedClusterCircularLayout : ExpandedClusterLayoutBase { }

    public class MapHitInfo
    {
        public Point HitPoint { get; internal set; }
        public bool InMapDot => MapDot != null;
        public MapDot MapDot { get; internal set; }
        public MapItem MapItem { get; internal set; }
        /// <summary>
        /// Always empty in this stub, because CalcHitInfo never sets MapItem or MapDot.
        /// </summary>
        public IEnumerable<object> HitObjects => MapItem == null ? Enumerable.Empty<object>() : new object[] { MapItem };
    }

    public delegate void ViewportChangedEventHandler(object sender, ViewportChangedEventArgs e);

    public class ViewportChangedEventArgs : EventArgs
    {
        public ViewportChangedEventArgs(MapViewport viewport) { Viewport = viewport; }
        public MapViewport Viewport { get; }
        public CoordPoint TopLeft => Viewport?.TopLeft;
        public CoordPoint BottomRight => Viewport?.BottomRight;
        public double ZoomLevel => Viewport?.ZoomLevel ?? 0;
    }

    public delegate void MapWebRequestEventHandler(object sender, MapWebRequestEventArgs e);

    public class MapWebRequestEventArgs : EventArgs
    {
        public MapWebRequestEventArgs(Uri uri) { Uri = uri; }
        public Uri Uri { get; }
        public string UserAgent { get; set; }
        public string Referer { get; set; }
    }
}
