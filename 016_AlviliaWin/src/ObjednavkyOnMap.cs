/*
 * A WinForms user control that shows orders as markers on a DevExpress map, next to two tile lists
 * bound to ObjednavkyKPreprave and ObjednavkyNalozene. Picking a Rozpis in lookUpEdit1 sets
 * VybranyRozvoz and then calls NaplnGPS and OnDataChanged. Dragging a marker writes its new
 * coordinates back to the stored ObjednavkaDosla. A heat map layer built from both lists can be
 * added or removed, and its point radius follows the zoom reported by vectorItemsLayer1. The tile
 * background switches between bingMapDataProvider1 and _torravioProvider through a combo box that
 * is created in code.
 */
using Torravio.Framework;
using BingMapsRESTToolkit;
using DevExpress.Data.Filtering;
using DevExpress.Map;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Tile;
using DevExpress.XtraMap;
using Alvilia.Aplikace;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Alvilia.Win
{
    public partial class ObjednavkyOnMap : DevExpress.XtraEditors.XtraUserControl, Torravio.Win.IAXCustomGrid
    {
        public BindingList<ObjednavkaNaMape> Objednavky { get; set; } = new BindingList<ObjednavkaNaMape>();
        /// <summary>
        /// Handed to gridControl1 in the constructor. The grid keeps that list instance, so
        /// assigning a new list to this property later does not rebind the grid. Adding to or
        /// removing from the existing BindingList does update the grid.
        /// </summary>
        public BindingList<ObjednavkaNaMape> ObjednavkyKPreprave { get; set; } = new BindingList<ObjednavkaNaMape>();
        /// <summary>
        /// Handed to gridControl2 in the constructor. CreateHeatMap merges it with
        /// ObjednavkyKPreprave.
        /// </summary>
        public BindingList<ObjednavkaNaMape> ObjednavkyNalozene { get; set; } = new BindingList<ObjednavkaNaMape>();

        /// <summary>
        /// Set by LookUpEdit1_EditValueChanged to the Rozpis in the lookup's data source whose Oid
        /// equals the selected int. It becomes null when no item matches or the data source is not
        /// an IEnumerable&lt;Rozpis&gt;.
        /// </summary>
        public Rozpis VybranyRozvoz { get; set; }
        private double _totalDistance;
        private TimeSpan _totalDuration;

        /// <summary>
        /// Provider pro vlastní dlaždice Torravio
        /// </summary>
        private TorravioMapDataProvider _torravioProvider;

        /// <summary>
        /// ComboBox pro výběr poskytovatele mapových dlaždic
        /// </summary>
        private DevExpress.XtraEditors.ComboBoxEdit _cboMapProvider;

        private Torravio.Framework.Application.AXColumnsView view;
        private bool _isDoubleClick;
        private MapItem SelectedItem;

        /// <summary>
        /// InitializeComponent must run first, because every control, layer and storage configured
        /// below is created there.
        /// </summary>
        public ObjednavkyOnMap()
        {
            InitializeComponent();
            // Choices for lookUpEdit2. Each pairs a display Name with a RouteOptimizationType, and
            // the first entry, distance, is preselected.
            var optimization = new List<TypOptimalizace>
                {
                    new TypOptimalizace { Name = "Vzdálenost", Type = RouteOptimizationType.Distance },
                    new TypOptimalizace { Name = "Čas", Type = RouteOptimizationType.Time },
                };
            lookUpEdit2.Properties.DisplayMember = "Name";
            lookUpEdit2.Properties.DataSource = optimization;
            lookUpEdit2.EditValue = optimization.First();
            // With one explicit column, the dropdown shows only the Name text and not the Type
            // value.
            lookUpEdit2.Properties.Columns.Add(new DevExpress.XtraEditors.Controls.LookUpColumnInfo("Name"));
            // Equal minimum and maximum sizes make every cluster marker 50 pixels wide, however
            // many orders it groups. Orders that do not fall into a cluster are still drawn on
            // their own.
            distanceBasedClusterer1.DisplayNonClusteredItems = true;
            distanceBasedClusterer1.ItemMaxSize = 50;
            distanceBasedClusterer1.ItemMinSize = 50;
            distanceBasedClusterer1.StepInPixels = 5;
            distanceBasedClusterer1.SetClusterItemFactory(new CustomClusterItemFactory());
            // Hovering over a cluster spreads its items in a circle, so the individual orders can
            // be picked.
            mapControl1.InteractiveClusterMode = new MouseHoverInteractiveClusterMode() { ExpandedClusterLayout = new ExpandedClusterCircularLayout() };
            mapControl1.SelectionMode = ElementSelectionMode.Multiple;
            mapControl1.SelectionChanged += MapControl1_SelectionChanged;
            tileView1.OptionsSelection.MultiSelect = false;
            // Moved markers are saved to the database in MapEditor_MapItemEdited.
            mapControl1.MapEditor.MapItemEdited += MapEditor_MapItemEdited;
            // Only mapItemStorage1 gets the clusterer. Items in other storages, such as the depot
            // below, are never merged into clusters.
            mapItemStorage1.Clusterer = distanceBasedClusterer1;
            gridControl1.DataSource = ObjednavkyKPreprave;
            gridControl2.DataSource = ObjednavkyNalozene;
            vectorItemsLayer1.EnableSelection = true;
            mapControl1.ShowToolTips = true;
            // The two filters are complementary on Nalozena: tileView1 hides rows where it is
            // true, and tileView2 shows only those rows.
            tileView1.ActiveFilterCriteria = new BinaryOperator("Nalozena", true).Not();
            tileView2.ActiveFilterCriteria = new BinaryOperator("Nalozena", true);
            lookUpEdit1.EditValueChanged += LookUpEdit1_EditValueChanged;
            // Both gauges take the "Control" color, so they blend with the surrounding panel.
            gaugeControl1.BackColor = Supervisor.GetColorByName("Control");
            gaugeControl2.BackColor = Supervisor.GetColorByName("Control");
            // Keeps ZoomLevel and the heat map radius in step with the user's zoom.
            vectorItemsLayer1.ViewportChanged += VectorItemsLayer1_ViewportChanged;
            tileView1.FocusedRowChanged += TileView1_FocusedRowChanged;
            // Layers with a higher ZIndex draw on top, so vectorItemsLayer2 sits above
            // vectorItemsLayer1, which sits above informationLayer1. The depot layer (4) and the
            // heat map layer (6) are added later and sit above all three.
            vectorItemsLayer2.ZIndex = 3;
            vectorItemsLayer1.ZIndex = 2;
            informationLayer1.ZIndex = 1;

            // The depot marker is placed at the seat of SupervisorKlasikCore.FirmaMajiteleLicence.
            // It lives in its own storage and layer, so it is never clustered with orders. With
            // selection and highlighting disabled, it cannot be picked together with orders.
            MapItemStorage depoStorage = new MapItemStorage();
            MapCustomElement depoMarker = new MapCustomElement()
            {
                Text = "Depo",
                Location = new GeoPoint(SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Latitude, SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Longitude),
                Image = svgImageCollection1.GetImage(0),
                EnableSelection = DefaultBoolean.False,
                EnableHighlighting = DefaultBoolean.False
            };
            depoStorage.Items.Add(depoMarker);

            VectorItemsLayer depoLayer = new VectorItemsLayer
            {
                ZIndex = 4,
                Data = depoStorage
            };
            this.mapControl1.Layers.Add(depoLayer);

            // The selector adds itself to layoutControlGroup2 next to emptySpaceItem1, so it can
            // only run after InitializeComponent has created them.
            this.InitMapProviderSelector();
            this.UpdateVaha();
        }

        /// <summary>
        /// Inicializuje výběr poskytovatele mapových dlaždic (Azure nebo Torravio)
        /// </summary>
        private void InitMapProviderSelector()
        {
            // Inicializace Azure providera s disk cache
            bingMapDataProvider1.CacheOptions.DiskFolder = System.IO.Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "Torravio", "MapTileCache", "Azure");
            // Tiles from bingMapDataProvider1 are cached per user in a folder under the local
            // application data directory.
            bingMapDataProvider1.CacheOptions.DiskLimit = 1024; // 1 GB

            // Inicializace Torravio providera
            _torravioProvider = new TorravioMapDataProvider();
            // OnWebRequest is attached only to this provider, so bingMapDataProvider1's requests
            // keep their default headers.
            _torravioProvider.WebRequest += this.OnWebRequest;

            // Vytvoření ComboBox pro výběr providera
            _cboMapProvider = new DevExpress.XtraEditors.ComboBoxEdit();
            // BeginInit/EndInit bracket the item and style setup. The SelectedIndexChanged handler
            // is attached only after EditValue is set, so setting the default "Azure" does not
            // fire CboMapProvider_SelectedIndexChanged. imageLayer2 keeps its designer-assigned
            // provider until the user picks a value.
            _cboMapProvider.Properties.BeginInit();
            _cboMapProvider.Properties.Items.AddRange(new string[] { "Azure", "Torravio" });
            // Only the listed names can be chosen. Any value other than "Torravio" falls back to
            // the Azure provider.
            _cboMapProvider.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            _cboMapProvider.EditValue = "Azure";
            _cboMapProvider.Properties.EndInit();
            _cboMapProvider.SelectedIndexChanged += this.CboMapProvider_SelectedIndexChanged;
            // Přidání do layoutu
            this.ObjednavkyOnMaplayoutControl1ConvertedLayout.Controls.Add(_cboMapProvider);
            // The combo gets a layout item inserted to the left of emptySpaceItem1. It is 26
            // pixels high and between 120 and 170 pixels wide, with its caption sized to fit.
            var layoutItem = new DevExpress.XtraLayout.LayoutControlItem();
            layoutItem.Control = _cboMapProvider;
            layoutItem.Text = "Podklad:";
            layoutItem.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.AutoSize;
            layoutItem.Name = "layoutControlItemMapProvider";
            layoutItem.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            layoutItem.MaxSize = new System.Drawing.Size(170, 26);
            layoutItem.MinSize = new System.Drawing.Size(120, 26);
            this.layoutControlGroup2.AddItem(layoutItem, this.emptySpaceItem1, DevExpress.XtraLayout.Utils.InsertType.Left);
        }

        /// <summary>
        /// Both providers stay alive for the life of the control, so switching back reuses the same
        /// provider instance and its cache settings.
        /// </summary>
        private void CboMapProvider_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Přepnutí image layeru na vybraný provider
            if (_cboMapProvider.EditValue as string == "Torravio")
                this.imageLayer2.DataProvider = _torravioProvider;
            else
                this.imageLayer2.DataProvider = bingMapDataProvider1;
        }

        private void OnWebRequest(object sender, MapWebRequestEventArgs e)
        {
            // Sent with every tile request made by the Torravio provider.
            e.UserAgent = "Torravio ERP";
        }

        /// <summary>
        /// Only Moving actions are handled. Each moved ObjednavkaNaMape gets its own data space:
        /// its ObjednavkaDosla is loaded by Oid, the new latitude and longitude go to
        /// ProvozovnaAdresa and to the map item, and the change is saved. An item whose record is
        /// not found, or whose Location is not a GeoPoint, is skipped silently. An error is shown
        /// for that item only, and the loop goes on with the next item.
        /// </summary>
        private void MapEditor_MapItemEdited(object sender, MapItemEditedEventArgs e)
        {
            if (e.Action == MapEditorAction.Moving)
                foreach (MapItem item in e.Items)
                {
                    var objednavkaNaMape = item as ObjednavkaNaMape;
                    if (objednavkaNaMape != null)
                        try
                        {
                            // The using block disposes each data space after its item, whatever
                            // the outcome.
                            using (var Ds = new DatovyProstor<ObjednavkaDosla>(null, true))
                            {
                                var od = Ds.Session.GetObjectByKey<ObjednavkaDosla>(objednavkaNaMape.Oid);
                                if (od != null)
                                {
                                    var location = item.Location as GeoPoint;
                                    if (location != null)
                                    {
                                        od.ProvozovnaAdresa.Latitude = location.Latitude;
                                        od.ProvozovnaAdresa.Longitude = location.Longitude;
                                        // The map item's coordinates are set before Save, so they
                                        // keep the new values even if the save then fails.
                                        objednavkaNaMape.Latitude = location.Latitude;
                                        objednavkaNaMape.Longitude = location.Longitude;
                                        // Save reports failure by returning false. Rethrowing
                                        // Ds.Exception sends the failure to the catch below, where
                                        // it is shown to the user.
                                        if (!Ds.Save())
                                        {
                                            throw Ds.Exception;
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Supervisor.ShowException(ex);
                        }
                        finally
                        {
                            // Runs after every moved item, whether it was saved, skipped or
                            // failed.
                            Supervisor.HideWaitForm();
                        }
                }
        }

        protected override void OnFirstLoad()
        {
            base.OnFirstLoad();
            // The hosting form is maximized only when the control sits on a form; otherwise
            // nothing happens.
            if (ParentForm != null)
                ParentForm.WindowState = FormWindowState.Maximized;
        }

        private void TileView1_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            var focusedObject = tileView1.GetRow(e.FocusedRowHandle) as ObjednavkaNaMape;
        }

        private void LookUpEdit1_EditValueChanged(object sender, EventArgs e)
        {
            // A non-int EditValue, such as null, leaves VybranyRozvoz unchanged, but NaplnGPS and
            // OnDataChanged still run.
            if (lookUpEdit1.EditValue is int i)
            {
                int oid = i;
                VybranyRozvoz = (lookUpEdit1.Properties.DataSource as IEnumerable<Rozpis>)?.FirstOrDefault(x => x.Oid == oid);
            }
            NaplnGPS();
            OnDataChanged();
        }

        /// <summary>
        /// After the base load, waits half a second without blocking the UI thread. It then zooms
        /// to Slovakia when the licence holder's seat country code is "SK", otherwise to Czechia,
        /// and finally calls OnDataChanged.
        /// </summary>
        protected override async void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            await Task.Delay(500);
            if (SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Zeme.Kod == "SK")
            {

                ZoomToSlovakia();
            }
            else
            {
                ZoomToCzechia();
            }
            OnDataChanged();
        }

        private void SetHeatMapSize(double zoom)
        {
            if (_algorithm != null)
            {
                // Radius doubles with each zoom step, so a point covers about the same ground
                // area. Zoom 10 gives 200, 8 gives 50 and 12 is capped at 400. The last zoom stored in
                // ZoomLevel is used. Nothing happens before CreateHeatMap has created the
                // algorithm.
                _algorithm.PointRadius = (int)Math.Min(200.0 / Math.Pow(2, 10 - ZoomLevel), 400);
            }
        }

        /// <summary>
        /// Builds a new heat map provider, algorithm and image layer on each call and stores the
        /// last two in fields. The layer is not put on the map here; AddHeatMap does that.
        /// </summary>
        private void CreateHeatMap()
        {
            // Создаем цветовой колориазатор
            var rangeColorizer = new DevExpress.XtraMap.ChoroplethColorizer();
            // Density 0 maps to fully transparent green, 4 to half-opaque yellow (alpha 120), and
            // 20 or more to opaque red. ApproximateColors blends the colors between these stops.
            rangeColorizer.RangeStops.AddRange(new[] { 0.0, 4.0, 20.0 });
            rangeColorizer.ColorItems.Add(new DevExpress.XtraMap.ColorizerColorItem(Color.FromArgb(0, 0, 255, 0)));
            rangeColorizer.ColorItems.Add(new DevExpress.XtraMap.ColorizerColorItem(Color.FromArgb(120, 255, 255, 0)));
            rangeColorizer.ColorItems.Add(new DevExpress.XtraMap.ColorizerColorItem(Color.FromArgb(255, 255, 0, 0)));
            rangeColorizer.ApproximateColors = true;

            // Настройка источника данных для теплокарты
            var heatmapAdapter = new DevExpress.XtraMap.HeatmapDataSourceAdapter();
            // The adapter reads each order's Longitude and Latitude properties as the point
            // position.
            heatmapAdapter.Mappings.XCoordinate = "Longitude";
            heatmapAdapter.Mappings.YCoordinate = "Latitude";
            var heatmapObjednavky = new List<ObjednavkaNaMape>();
            // Union drops duplicates by the type's equality, so an order held in both lists is
            // weighted once.
            foreach (var objednavka in ObjednavkyKPreprave.Union(ObjednavkyNalozene))
            {
                // Weight is the number of days past Termin, rounded up, capped at 12, and doubled
                // for VlastniPreprava. For example, Termin 2.3 days ago gives 3, or 6 with
                // VlastniPreprava, and 20 days ago gives 12 or 24. A null, today's or future
                // Termin gives 0 or less, so the order adds nothing.
                int ctiNasobky = Math.Min(12, Convert.ToInt32(Math.Ceiling((DateTime.Today - (objednavka.Termin ?? DateTime.Today)).TotalDays)))
                    * (objednavka.VlastniPreprava ? 2 : 1);
                if (ctiNasobky > 0)
                {
                    for (int i = 0; i < ctiNasobky; i++)
                    {

                        // The same order is added once per unit of weight, so its spot grows
                        // denser as it gets older.
                        heatmapObjednavky.Add(objednavka);
                    }
                }
            }
            heatmapAdapter.DataSource = heatmapObjednavky;

            // Настройка алгоритма для теплокарты
            _algorithm = (new DevExpress.XtraMap.HeatmapDensityBasedAlgorithm() { PointRadius = (int)Math.Min(200.0 / Math.Pow(2, 10 - ZoomLevel), 400) });

            // Создание теплокарты
            var heatmapProvider = new DevExpress.XtraMap.HeatmapProvider();
            heatmapProvider.PointSource = heatmapAdapter;
            heatmapProvider.Algorithm = _algorithm;
            heatmapProvider.Colorizer = rangeColorizer;

            // Создание и добавление ImageLayer для теплокарты
            _heatmapLayer = new DevExpress.XtraMap.ImageLayer();
            // ZIndex 6 draws the heat map over the order and depot layers.
            _heatmapLayer.ZIndex = 6;
            _heatmapLayer.DataProvider = heatmapProvider;

        }

        DevExpress.XtraMap.ImageLayer _heatmapLayer;
        DevExpress.XtraMap.HeatmapDensityBasedAlgorithm _algorithm;

        /// <summary>
        /// Stays 0 until the first ViewportChanged. Until then the radius is 200 / 2^10 ≈ 0.195,
        /// which truncates to 0.
        /// </summary>
        private double ZoomLevel = 0;
        /// <summary>
        /// With visible false, removes the first heat map layer on the map, if there is one. With
        /// visible true, rebuilds the heat map from the current lists and replaces any heat map
        /// layer already shown.
        /// </summary>
        private void AddHeatMap(bool visible = true)
        {
            if (!visible)
            {
                // The layer is found by its HeatmapProvider rather than through the _heatmapLayer
                // field, which may already point to a newer layer.
                var imageLayer = mapControl1.Layers.FirstOrDefault(x => x is DevExpress.XtraMap.ImageLayer && (x as DevExpress.XtraMap.ImageLayer).DataProvider is DevExpress.XtraMap.HeatmapProvider) as DevExpress.XtraMap.ImageLayer;
                if (imageLayer != null)
                {

                    mapControl1.Layers.Remove(imageLayer);
                    return;
                }
            }
            else
            {
                // CreateHeatMap replaces _heatmapLayer first, so the search below finds the
                // previous layer still on the map and removes it before the new one is added.
                CreateHeatMap();
                var imageLayer = mapControl1.Layers.FirstOrDefault(x => x is DevExpress.XtraMap.ImageLayer && (x as DevExpress.XtraMap.ImageLayer).DataProvider is DevExpress.XtraMap.HeatmapProvider) as DevExpress.XtraMap.ImageLayer;
                if (imageLayer != null)
                {

                    mapControl1.Layers.Remove(imageLayer);
                }
                mapControl1.Layers.Add(_heatmapLayer);
            }

        }


        /// <summary>
        /// First sets a plain tooltip with ThisString when the hovered object is an order. If the
        /// mouse is over a map dot whose first hit object is an order, that tooltip is replaced by
        /// a SuperToolTip holding a title, ThisString and Datum as a long date.
        /// </summary>
        private void Tooltipcont_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            if (e.SelectedObject is ObjednavkaNaMape onm)
            {
                e.Info = new ToolTipControlInfo(onm, onm.ThisString);
            }


            var info = this.mapControl1.CalcHitInfo(e.ControlMousePosition);
            if (info != null && info.InMapDot)
            {
                if (info.HitObjects.FirstOrDefault() is ObjednavkaNaMape hitObjednavka)
                {
                    SuperToolTip superToolTip = new SuperToolTip();
                    superToolTip.AllowHtmlText = DevExpress.Utils.DefaultBoolean.True;
                    superToolTip.Items.AddTitle("produkty");
                    superToolTip.Items.Add(hitObjednavka.ThisString);
                    superToolTip.Items.Add(hitObjednavka.Datum.ToLongDateString());
                    e.Info = new ToolTipControlInfo()
                    {
                        ToolTipType = DevExpress.Utils.ToolTipType.SuperTip,
                        SuperTip = superToolTip
                    };

                }
            }
        }
        /// <summary>
        /// Inclusive bounding-box test that expects topLeft to be the north-west corner. For
        /// example, point (50, 15) with topLeft (51, 14) and bottomRight (49, 16) is inside. A box
        /// whose topLeft longitude is greater than its bottomRight longitude never matches.
        /// </summary>
        private bool IsPointInside(GeoPoint point, GeoPoint topLeft, GeoPoint bottomRight)
        {
            return point.Latitude >= bottomRight.Latitude && point.Latitude <= topLeft.Latitude &&
                   point.Longitude >= topLeft.Longitude && point.Longitude <= bottomRight.Longitude;
        }

        private void VectorItemsLayer1_ViewportChanged(object sender, ViewportChangedEventArgs e)
        {
            // The field is stored before SetHeatMapSize is called, because that method reads
            // ZoomLevel rather than its argument.
            ZoomLevel = e.ZoomLevel;
            SetHeatMapSize(e.ZoomLevel);
        }

        /// <summary>
        /// The controls below are created by InitializeComponent; the constructor and handlers
        /// above reach them through these fields.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraMap.MapControl mapControl1;
        private DevExpress.XtraMap.ImageLayer imageLayer2;
        /// <summary>
        /// Typed as AzureMapDataProvider; this is the provider used for the "Azure" choice in
        /// _cboMapProvider.
        /// </summary>
        private DevExpress.XtraMap.AzureMapDataProvider bingMapDataProvider1;
        private DevExpress.XtraMap.VectorItemsLayer vectorItemsLayer1;
        private DevExpress.XtraMap.MapItemStorage mapItemStorage1;
        private DevExpress.XtraMap.DistanceBasedClusterer distanceBasedClusterer1;
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.Utils.ToolTipController toolTipController1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn1;
        private DevExpress.XtraGrid.Columns.GridColumn colVaha;
        private DevExpress.XtraGrid.Columns.GridColumn colSelectedOnMap;
        private DevExpress.XtraGrid.Columns.GridColumn colDatum;
        private DevExpress.XtraEditors.LookUpEdit lookUpEdit1;
        private DevExpress.XtraLayout.LayoutControl ObjednavkyOnMaplayoutControl1ConvertedLayout;
        private DevExpress.XtraEditors.SimpleButton simpleButton1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraLayout.LayoutControlItem mapControl1item;
        private DevExpress.XtraLayout.LayoutControlItem gridControl1item;
        private DevExpress.XtraLayout.LayoutControlItem lookUpEdit1item;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraEditors.SimpleButton simpleButton2;
        private DevExpress.XtraGrid.Views.Tile.TileView tileView1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.XtraGauges.Win.GaugeControl gaugeControl2;
        private DevExpress.XtraGrid.GridControl gridControl2;
        private DevExpress.XtraGrid.Views.Tile.TileView tileView2;
        private DevExpress.XtraGrid.Columns.TileViewColumn colVahaCelkem1;
        private DevExpress.XtraGrid.Columns.TileViewColumn tileViewColumn2;
        private DevExpress.XtraGrid.Columns.TileViewColumn tileViewColumn3;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView2;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
        private DevExpress.XtraGrid.Columns.TileViewColumn colTermin;
        private DevExpress.XtraGrid.Columns.TileViewColumn colTelefon;
        private DevExpress.XtraGrid.Columns.TileViewColumn colSubjekt;
        private DevExpress.XtraGrid.Columns.TileViewColumn colSelectedOnMap1;
        private DevExpress.XtraGrid.Columns.TileViewColumn colBarva;
        private DevExpress.XtraGauges.Win.GaugeControl gaugeControl1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraMap.InformationLayer informationLayer1;
        private DevExpress.XtraEditors.ToggleSwitch toggleSwitchVlastniDoprava;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem6;
        private DevExpress.XtraGrid.Columns.TileViewColumn colVahaCelkem;
        private DevExpress.XtraGrid.Columns.TileViewColumn colDatum1;
        private DevExpress.XtraGrid.Columns.TileViewColumn colVaha1;
        private DevExpress.XtraGrid.Columns.TileViewColumn colVlastniPreprava;
        private DevExpress.XtraGrid.Columns.TileViewColumn colExpresni;
        private DevExpress.XtraGrid.Columns.TileViewColumn colSubjekt1;
        private DevExpress.XtraGrid.Columns.TileViewColumn colTermin1;
        private DevExpress.XtraGrid.Columns.TileViewColumn colCisloEshop;
        private DevExpress.XtraEditors.ToggleSwitch toggleSwitchPoTerminu;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem8;
        private DevExpress.XtraEditors.ToggleSwitch toggleSwitch4;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem9;
        private DevExpress.XtraEditors.SimpleButton simpleButton3;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem10;
        private DevExpress.XtraGrid.Columns.TileViewColumn colCisloEshop1;
        private DevExpress.XtraMap.VectorItemsLayer vectorItemsLayer2;
        private DevExpress.XtraMap.MapItemStorage mapItemStorage2;
        private DevExpress.Utils.Behaviors.BehaviorManager behaviorManager1;
        private DevExpress.Utils.DragDrop.DragDropEvents dragDropEvents1;
        private DevExpress.XtraEditors.SimpleButton optimizeButton;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem7;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup2;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup3;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup4;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup5;
        private DevExpress.XtraLayout.SplitterItem splitterItem1;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup6;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem11;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem12;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem13;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem14;
        private DevExpress.XtraGrid.Columns.TileViewColumn colPoradi;
        private DevExpress.XtraGauges.Win.Gauges.Digital.DigitalGauge digitalGauge1;
        private DevExpress.XtraGauges.Win.Gauges.Digital.DigitalBackgroundLayerComponent digitalBackgroundLayerComponent1;
        private DevExpress.XtraGauges.Win.Gauges.Digital.DigitalGauge digitalGauge6;
        private DevExpress.XtraGauges.Win.Gauges.Digital.DigitalBackgroundLayerComponent digitalBackgroundLayerComponent2;
        private DevExpress.XtraGrid.Columns.TileViewColumn colDatumPrijezdu;
        private DevExpress.XtraGrid.Columns.TileViewColumn colDatumOdjezdu;
        private DevExpress.Utils.SvgImageCollection svgImageCollection1;
        private DevExpress.XtraGrid.Columns.TileViewColumn colPoradi1;
        private DevExpress.XtraGrid.Columns.TileViewColumn colPredpokladanyCasVykladky;
        private DevExpress.XtraGrid.Columns.TileViewColumn colProvozovnaAdresa;
        private DevExpress.XtraGrid.Columns.TileViewColumn colProvozovnaAdresa2;
        private DevExpress.XtraGrid.Columns.TileViewColumn colTel2;
        private DevExpress.XtraGrid.Columns.TileViewColumn colTel1;
        private DevExpress.XtraEditors.ToggleSwitch toggleSwitchPovolenoVyskladnit;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem15;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem16;
        private DevExpress.XtraEditors.SimpleButton routeButton;
        private DevExpress.XtraEditors.LookUpEdit lookUpEdit2;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem17;
        private DevExpress.XtraEditors.SimpleButton googleButton;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem18;
        private DevExpress.XtraEditors.ToggleSwitch toggleSwitchZmenaUmisteni;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem20;
        private DevExpress.XtraMap.OpenStreetMapDataProvider osmMapDataProvider1;
    }
}
