/*
 * Keeps two tile lists of orders (ObjednavkyKPreprave for unloaded, ObjednavkyNalozene for loaded)
 * and a clustered map layer in step, and lets the user move orders between the lists. UpdateLayers
 * rebuilds the unloaded grid and the map items from Objednavky under three toggle filters.
 * DoubleClick flips an order's loaded state, moves it between the lists, renumbers both through
 * SortOrders and then calls UpdateLayers. Selection is mirrored between the map and both tile
 * views, and _isDoubleClick suppresses the zoom that a selection change would otherwise cause. The
 * route buttons send the loaded list and the depot coordinates of VybranyRozvoz to
 * GoogleDirectionsApi, draw the returned layer and replace ObjednavkyNalozene with the returned
 * order.
 */
using DevExpress.Data;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Tile;
using DevExpress.XtraMap;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using Alvilia.Win;
using System;
using System.Linq;
using System.Linq.Expressions;
 using System.ComponentModel;
using System.Drawing;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using Torravio.Framework;
using Torravio.Win;
using DevExpress.Utils.DragDrop;
using DevExpress.XtraEditors.Controls;
using Image = System.Drawing.Image;
using DevExpress.XtraLayout;
using System.Windows.Forms;
using System.Globalization;
using System.Diagnostics;

#pragma warning disable
#nullable disable

namespace Alvilia.Win
{
    /// <summary>
    /// Represents a user control for managing and displaying orders on a map.
    /// </summary>
    /// <remarks>This control integrates mapping and grid functionalities to help plan and manage orders for
    /// delivery or transportation. 
    /// Users can interact with the map to view orders, adjust their locations, and 
    /// filter based on conditions like heavy goods or overdue deliveries.</remarks>
    public partial class ObjednavkyOnMap : XtraUserControl, IAXCustomGrid
    {
        /// <summary>
        /// Rebuilds the unloaded-order grid and the map items from Objednavky. Both tile views and
        /// the item storage are held in update mode, so the clear and refill reach the views as one
        /// change.
        /// </summary>
        private void UpdateLayers() 
        { 
            // Captures the current map selection before the storage is cleared, which discards the
            // selected item.
            SelectedItem = vectorItemsLayer1.SelectedItem as MapItem;
            tileView1.BeginDataUpdate();
            tileView2.BeginDataUpdate();
            mapItemStorage1.Items.BeginUpdate();
            mapItemStorage1.Items.Clear();

            // Each toggle narrows the set only when it is in one state. With VlastniDoprava on,
            // only orders with VlastniPreprava remain. With PoTerminu on, only orders whose Termin
            // is set and earlier than today remain. With PovolenoVyskladnit off, orders flagged
            // PovolenoVyskladnit are hidden.
            var notheavy = !toggleSwitchVlastniDoprava.IsOn;
            var notLate = !toggleSwitchPoTerminu.IsOn;
            var povolenoVyskladnit = toggleSwitchPovolenoVyskladnit.IsOn;

            // The grid gets a new list each time, so any reference to the previous
            // ObjednavkyKPreprave no longer reflects the grid. Loaded orders (Nalozena) are
            // excluded here because they belong to ObjednavkyNalozene.
            ObjednavkyKPreprave = new BindingList<ObjednavkaNaMape>(

            Objednavky
                .Where(o => !o.Nalozena && (notheavy || o.VlastniPreprava) && (notLate || o.Termin.HasValue && o.Termin.Value < DateTime.Today) && (povolenoVyskladnit || !o.PovolenoVyskladnit))
                .ToList()
            );

            gridControl1.DataSource = ObjednavkyKPreprave;

            // Unlike the grid, the map keeps loaded orders, so an order stays visible on the map
            // after it moves to the loaded list.
            mapItemStorage1.Items.AddRange(Objednavky
                .Where(o => (notheavy || o.VlastniPreprava) && (notLate || o.Termin.HasValue && o.Termin.Value < DateTime.Today) && (povolenoVyskladnit || !o.PovolenoVyskladnit))
                .ToArray());
            // Regroups the refilled items into clusters for the current viewport of imageLayer2,
            // so the clusters match the area on screen.
            mapItemStorage1.Clusterer.Clusterize(mapItemStorage1.Items, imageLayer2.GetViewport(), true);
                        
            mapControl1.ForceRender();

            mapItemStorage1.Items.EndUpdate();
            tileView1.EndDataUpdate();
            tileView2.EndDataUpdate();
        }

        /// <summary>
        /// Jumps without animation to the fixed rectangle given by the two corner points, then
        /// turns animation back on for later user navigation.
        /// </summary>
        private void ZoomToSlovakia()
        {
            mapControl1.EnableAnimation = false;
            mapControl1.ZoomToRegion(new GeoPoint(49.8985972, 16.5969347), new GeoPoint(47.4768211, 23.0492783), 0);
            mapControl1.EnableAnimation = true;
        }

        private void ZoomToCzechia()
        {
            mapControl1.EnableAnimation = false;
            mapControl1.ZoomToRegion(new GeoPoint(50.9352165, 11.9098666), new GeoPoint(48.6361692, 18.7768119), 0);
            mapControl1.EnableAnimation = true;
        }

        /// <summary>
        /// Returns the shared half-transparent (alpha 128) fill used for tiles and map items. The
        /// checks run in priority order, so the first match wins.
        /// </summary>
        public static Color DejBarvu(ObjednavkaNaMape objednavka, int? vybranyRozvozOid)
        {
            if(objednavka == null)
            {
                return Color.Empty;
            }

            // An order assigned to the selected run is green. For example, with RozvozOid 3 and a
            // selected run of 3, the result is green; with a selected run of 5, the check falls
            // through to the blue case.
            if (objednavka.RozvozOid == vybranyRozvozOid)
            {
                return Color.FromArgb(128, Color.Green);
            }
            
            if (objednavka.RozvozOid > 0)
            {
                return Color.FromArgb(128, Color.Blue);
            }
            
            // Written as a negation so that a missing Termin counts as due: null > today evaluates
            // to false, so an order without a deadline is red, the same as one whose deadline is
            // today or earlier.
            if (!(objednavka.Termin > DateTime.Today))
            {
                return Color.FromArgb(128, Color.Red);
            }
            
            // Only unassigned orders with a Termin strictly after today reach yellow.
            return Color.FromArgb(128, Color.Yellow);
        }

        private void Viewer_DataChanged(object sender, EventArgs e)
        {
            OnDataChanged();
        }

        private void toolTipController1_BeforeShow(object sender, DevExpress.Utils.ToolTipControllerShowEventArgs e)
        {            
        }

        /// <summary>
        /// Running total shared between the Start, Calculate and Finalize passes of the custom
        /// summary. It is valid only within one summary calculation.
        /// </summary>
        private double vaha = 0;

        /// <summary>
        /// Sums Vaha over loaded rows only. For example, loaded rows of 12.5 and 30 kg plus one
        /// unloaded row of 8 kg give 42.5.
        /// </summary>
        private void gridView2_CustomSummaryCalculate(object sender, CustomSummaryEventArgs e)
        {
            if (e.SummaryProcess == CustomSummaryProcess.Start)
            {
                vaha = 0;
            }

            if (e.SummaryProcess == CustomSummaryProcess.Calculate)
            {
                var row = e.Row as ObjednavkaNaMape;
                if (row != null && row.Nalozena)
                {
                    vaha += row.Vaha;
                }
            }

            if (e.SummaryProcess == CustomSummaryProcess.Finalize)
            {
                // Define the total value.
                e.TotalValue = vaha;
            }
        }

        private void gridView2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {            
        }

        private void gaugeControl1_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Toggles the double-clicked tile's order between the two lists, then centers the map on
        /// that order at zoom level 11.
        /// </summary>
        private void tileView1_ItemDoubleClick(object sender, TileViewItemClickEventArgs e)
        {
            var row = e.Item.View.GetRow(e.Item.RowHandle) as ObjednavkaNaMape;
            if (row != null) 
            {
                DoubleClick(row);                

                mapControl1.EnableAnimation = false;
                // A zero-size region at the order's point centers the map there; the explicit Zoom
                // call then sets the actual scale.
                mapControl1.ZoomToRegion(new GeoPoint(row.Latitude, row.Longitude), new GeoPoint(row.Latitude, row.Longitude), 1);
                mapControl1.Zoom( 11);
                mapControl1.EnableAnimation = true;
            }
        }

        /// <summary>
        /// Flips an order's loaded state and keeps the lists, the run assignment, the color and the
        /// map consistent with it.
        /// </summary>
        private void DoubleClick(ObjednavkaNaMape objednavka)
        {
            objednavka.Nalozena = !objednavka.Nalozena;

            if (objednavka.Nalozena)
            {
                // A newly loaded order is appended, so after SortOrders its Poradi equals the new
                // count of loaded orders.
                ObjednavkyKPreprave.Remove(objednavka);
                ObjednavkyNalozene.Add(objednavka);
                // Loading reads VybranyRozvoz.Oid without a null check, so a run must be selected
                // before an order is loaded.
                objednavka.RozvozOid = VybranyRozvoz.Oid;
            }
            else
            {
                ObjednavkyKPreprave.Add(objednavka);
                ObjednavkyNalozene.Remove(objednavka);
                objednavka.RozvozOid = 0;
            }

            // Renumbering comes before the recolor and the rebuild so that the map titles set in
            // SortOrders are already current when UpdateLayers refills the storage.
            SortOrders();
            objednavka.Fill = DejBarvu(objednavka, VybranyRozvoz?.Oid);

            UpdateVaha();
            UpdateLayers();
        }

        /// <summary>
        /// Assigns 1-based positions to both lists in their current order. Poradi and the map title
        /// pattern are written together, so the number on a map item matches its position in its
        /// list.
        /// </summary>
        private void SortOrders()
        {
            for (int i = 0; i < ObjednavkyNalozene.Count; i++)
            {
                ObjednavkyNalozene[i].Poradi = i+1;
                // The "n0" format prints a whole number using the current culture's group
                // separator. For example, index 0 becomes "1".
                ObjednavkyNalozene[i].TitleOptions.Pattern = (i+1).ToString("n0");
            }

            for (int i = 0; i < ObjednavkyKPreprave.Count; i++)
            {
                ObjednavkyKPreprave[i].Poradi = i+1;
                ObjednavkyKPreprave[i].TitleOptions.Pattern = (i + 1).ToString("n0");
            }
        }

        /// <summary>
        /// Despite its name, this button only redraws the heat map by calling AddHeatMap with true.
        /// </summary>
        private void RevertButton_Click(object sender, EventArgs e)
        {
            AddHeatMap(true);
        }

        /// <summary>
        /// Chooses the order under the mouse and builds a super tooltip for it. A grid hit or a map
        /// dot hit overrides the object the controller supplied.
        /// </summary>
        private void toolTipController1_GetActiveObjectInfo(object sender, DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            var vybranaObjednavka = e.SelectedObject as ObjednavkaNaMape;
            if(e.SelectedControl == gridControl1)
            {
                var hi = tileView1.CalcHitInfo(e.ControlMousePosition);
                if(hi.RowHandle >= 0)
                {
                    vybranaObjednavka = tileView1.GetRow(hi.RowHandle) as ObjednavkaNaMape;
                }
            }
            if (e.SelectedControl == gridControl2)
            {
                var hi = tileView2.CalcHitInfo(e.ControlMousePosition);
                if (hi.RowHandle >= 0)
                {
                    vybranaObjednavka = tileView2.GetRow(hi.RowHandle) as ObjednavkaNaMape;
                }
            }
            if (e.SelectedControl == mapControl1)
            {
                var hi = mapControl1.CalcHitInfo(e.ControlMousePosition);
                if (hi.InMapDot)
                {
                    var item = hi.MapDot as ObjednavkaNaMape;
                    if(item != null)
                    {
                        vybranaObjednavka = item;
                    }
                    else
                    {
                        // For a cluster marker, the tooltip shows the first order grouped into
                        // that cluster.
                        var clusters = hi.MapDot.ClusteredItems.FirstOrDefault() as ObjednavkaNaMape;
                        if(clusters != null)
                        {
                            vybranaObjednavka = clusters;
                        }
                    }
                }
            }

            if(vybranaObjednavka != null)
            {
                var superTip = new DevExpress.Utils.SuperToolTip();
                superTip.AllowHtmlText = DevExpress.Utils.DefaultBoolean.True; 
                superTip.Items.AddTitle(vybranaObjednavka.Subjekt);
                superTip.Items.AddTitle(vybranaObjednavka.CisloEshop);
                superTip.Items.AddTitle(vybranaObjednavka.RozvozThisString);
                superTip.Items.Add(vybranaObjednavka.Datum.ToLongDateString());

                // Products are queried once per order and cached on it, sorted by product weight
                // from heaviest to lightest. Later tooltips reuse the cached list without another
                // query.
                if (vybranaObjednavka.Produkty == null)
                {
                    vybranaObjednavka.Produkty = View.DataSpace.Query<PozadavekNaProdukt>()
                        .Where(x => x.Doklad.Oid == vybranaObjednavka.Oid)
                        .OrderByDescending(x => x.Produkt.VahaKg)
                        .Select(x => new ProduktVaha
                        {
                            Produkt = x.Produkt.Nazev,
                            Url = x.Produkt.Url,
                            Mnozstvi = x.PotvrzeneMnozstvi,
                            Vaha = x.Produkt.VahaKg,
                        }).ToList();
                }

                foreach (var item in vybranaObjednavka.Produkty)
                {
                    superTip.Items.Add(item.Produkt + " - " + item.Vaha + " kg");                    
                }

                // Reuses the controller's tooltip info when it exists; otherwise creates a
                // super-tip info so the tooltip is still shown.
                if (e.Info != null)
                {
                    e.Info.SuperTip = superTip;
                }
                else
                {
                    e.Info = new DevExpress.Utils.ToolTipControlInfo()
                    {
                        ToolTipType = DevExpress.Utils.ToolTipType.SuperTip,
                        SuperTip = superTip,
                        Object = gridControl1
                    };
                }
            }
        }      

        /// <summary>
        /// Opens the edit form for the tile's order. The Oid &gt; 0 check skips orders that have no
        /// stored record.
        /// </summary>
        private void tileView1_ContextButtonClick(object sender, DevExpress.Utils.ContextItemClickEventArgs e)
        {
            var item = e.DataItem as TileViewItem;
            if(item != null)
            {
                var row = tileView1.GetRow(item.RowHandle) as ObjednavkaNaMape;
                if(row != null && row.Oid > 0)
                {
                    var form = ChovaniAplikace.OpravData(typeof(Alvilia.Aplikace.ObjednavkaDosla), row.Oid).Form as FormDoklad;
                    if (form != null)
                    {
                        // Saving in the form refreshes this control's data. Both handlers are
                        // removed again when the form is disposed.
                        form.PoPredaniHodnoty += FormDoklad_PoUlozeni;
                        form.Disposed += FormDoklad_Disposed;
                    }
                }                
            }
        }

        private void tileView2_ContextButtonClick(object sender, DevExpress.Utils.ContextItemClickEventArgs e)
        {
            var item = e.DataItem as TileViewItem;
            if (item != null)
            {
                var row = tileView2.GetRow(item.RowHandle) as ObjednavkaNaMape;
                if (row != null && row.Oid > 0)
                {
                    var form = ChovaniAplikace.OpravData(typeof(Alvilia.Aplikace.ObjednavkaDosla), row.Oid).Form as FormDoklad;
                    if(form != null)
                    {
                        form.PoPredaniHodnoty += FormDoklad_PoUlozeni;
                        form.Disposed += FormDoklad_Disposed;
                    }
                }
            }
        }

        /// <summary>
        /// Unhooks both handlers so the disposed form no longer holds references back to this
        /// control.
        /// </summary>
        private void FormDoklad_Disposed(object sender, EventArgs e)
        {
            var form = sender as FormDoklad;
            if (form != null)
            {
                form.PoPredaniHodnoty -= FormDoklad_PoUlozeni;
                form.Disposed -= FormDoklad_Disposed;
            }
        }

        private void FormDoklad_PoUlozeni(object sender, EventArgs e)
        {
            OnDataChanged();
        }

        /// <summary>
        /// Reapplies the list and map filters whenever a filter toggle changes.
        /// </summary>
        private void toggleSwitch1_PoTerminu(object sender, EventArgs e)
        {
            UpdateLayers();
        }

        private void updateitemsvisibility()
        {      
        }

        private void toggleSwitch4_Toggled(object sender, EventArgs e)
        {
            AddHeatMap(toggleSwitch4.IsOn);
        }

        /// <summary>
        /// Chooses the start view from the licence owner's seat country code: "SK" leads to
        /// ZoomToSlovakia, and any other code leads to ZoomToCzechia.
        /// </summary>
        private void simpleButton3_Click(object sender, EventArgs e)
        {
            if(SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Zeme.Kod == "SK")
            {
                ZoomToSlovakia();
            }
            else
            {
                ZoomToCzechia();
            }
        }

        private void mapControl1_Click(object sender, EventArgs e)
        {            
        }

        /// <summary>
        /// Runs the same toggle as a tile double-click. While it runs, _isDoubleClick is set so
        /// that the selection changes raised by the list rebuild do not zoom the map. The finally
        /// block clears the flag even if the toggle throws.
        /// </summary>
        private void mapControl1_MapItemDoubleClick(object sender, MapItemClickEventArgs e)
        {
            var item = e.Item as ObjednavkaNaMape;
            if (item != null)
            {
                try
                {
                    _isDoubleClick = true;
                    DoubleClick(item);
                }
                finally
                {
                    _isDoubleClick = false;
                }
            }
        }

        /// <summary>
        /// Sends the loaded orders and the depot position to GoogleDirectionsApi with the last
        /// argument true. It then draws the returned route, shows its times, distance and duration,
        /// and adopts the returned order of the loaded list.
        /// </summary>
        private async void OptimizeButton_Click(object sender, EventArgs e)
        {
            try
            {
                SupervisorCore.ShowWaitWindow();
                
                // A depot at exactly 0,0 is treated as unset. Returning here still passes through
                // finally, which hides the wait window.
                if(VybranyRozvoz.Latitude == 0 && VybranyRozvoz.Longitude == 0)
                {
                    SupervisorCore.ShowDialogMessage("Není vyplněna lokace depa", ""); 
                    return;
                }

                // The route layer's ZIndex is set to 5, and the replacement matches an existing
                // layer by the name Route, so repeated runs swap the route instead of stacking
                // copies.
                var result = await GoogleDirectionsApi.OptimizeOrdersAsync(ObjednavkyNalozene.ToList(), VybranyRozvoz.Latitude, VybranyRozvoz.Longitude, "Route", true);
                result.ItemsLayer.ZIndex = 5;
                mapControl1.Layers.AddOrReplace(layer => layer.Name == "Route", result.ItemsLayer);
                labelControl1.Text = result.Start?.ToString("dd.MM.yyyy HH:mm");
                labelControl2.Text = result.End?.ToString("dd.MM.yyyy HH:mm");
                labelControl3.Text = result.TotalDistance + " km";
                // Whole hours come from TotalHours and the remainder from the Minutes component.
                // For example, 26 h 10 min shows as "26hod 10min" and 2.5 h shows as "2hod 30min".
                labelControl4.Text = (int)result.TotalDuration.TotalHours + "hod " + result.TotalDuration.Minutes + "min";

                // Only this handler stores the totals in the fields; routeButton_Click shows them
                // on the labels but does not store them.
                _totalDistance = result.TotalDistance;
                _totalDuration = result.TotalDuration;

                // Replaces the loaded list with the returned sequence and rebinds gridControl2,
                // then renumbers so Poradi follows the new order.
                ObjednavkyNalozene = new BindingList<ObjednavkaNaMape>(result.SerazeneObjednavky);
                gridControl2.DataSource = ObjednavkyNalozene;

                SortOrders();
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Same flow as OptimizeButton_Click but passes false as the last argument to
        /// OptimizeOrdersAsync, and it does not store the totals in the fields.
        /// </summary>
        private async void routeButton_Click(object sender, EventArgs e)
        {
            try
            {
                SupervisorCore.ShowWaitWindow();

                if (VybranyRozvoz.Latitude == 0 && VybranyRozvoz.Longitude == 0)
                {
                    SupervisorCore.ShowDialogMessage("Není vyplněna lokace depa", ""); 
                    return;
                }

                var result = await GoogleDirectionsApi.OptimizeOrdersAsync(ObjednavkyNalozene.ToList(), VybranyRozvoz.Latitude, VybranyRozvoz.Longitude, "Route", false);
                result.ItemsLayer.ZIndex = 5;
                mapControl1.Layers.AddOrReplace(layer => layer.Name == "Route", result.ItemsLayer);
                labelControl1.Text = result.Start?.ToString("dd.MM.yyyy HH:mm");
                labelControl2.Text = result.End?.ToString("dd.MM.yyyy HH:mm");
                labelControl3.Text = result.TotalDistance + " km";
                labelControl4.Text = (int)result.TotalDuration.TotalHours + "hod " + result.TotalDuration.Minutes + "min";

                ObjednavkyNalozene = new BindingList<ObjednavkaNaMape>(result.SerazeneObjednavky);
                gridControl2.DataSource = ObjednavkyNalozene;

                SortOrders();
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        private void gridControl1_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Shows a placeholder instead of an empty departure, arrival or expected unloading time.
        /// </summary>
        private void tileView2_CustomColumnDisplayText(object sender, DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventArgs e)
        {
            if (e.Column == colDatumOdjezdu) 
            {
                if (e.Value == null)
                {
                    e.DisplayText = "Odjezd: - ";
                }
            }
            if (e.Column == colDatumPrijezdu || e.Column == colPredpokladanyCasVykladky)
            { 
                if (e.Value == null)
                {
                    e.DisplayText = "Příjezd: - ";
                }
            }
        }

        /// <summary>
        /// Mirrors the focused tile to the map selection. The inequality check stops the map and
        /// the grid from re-triggering each other when each handler sets the other's selection.
        /// </summary>
        private void tileView1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var row = tileView1.FocusedRowObject;

            if (vectorItemsLayer1.SelectedItem != row)
            {
                vectorItemsLayer1.SelectedItem = row;

                // Zooms only for a user selection, not while a map double-click is rebuilding the
                // lists.
                if(!_isDoubleClick)
                {
                    var objednavka = row as ObjednavkaNaMape;
                    if (objednavka != null)
                    {
                        mapControl1.EnableAnimation = false;
                        mapControl1.ZoomToRegion(new GeoPoint(objednavka.Latitude, objednavka.Longitude), new GeoPoint(objednavka.Latitude, objednavka.Longitude), 1);
                        mapControl1.Zoom(11);
                        mapControl1.EnableAnimation = true;
                    }
                }
            }
        }

        private void tileView2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var row = tileView2.FocusedRowObject;

            if (vectorItemsLayer1.SelectedItem != row)
            {
                vectorItemsLayer1.SelectedItem = row;

                if (!_isDoubleClick)
                {
                    var objednavka = row as ObjednavkaNaMape;
                    if (objednavka != null)
                    {
                        mapControl1.EnableAnimation = false;
                        mapControl1.ZoomToRegion(new GeoPoint(objednavka.Latitude, objednavka.Longitude), new GeoPoint(objednavka.Latitude, objednavka.Longitude), 1);
                        mapControl1.Zoom(11);
                        mapControl1.EnableAnimation = true;
                    }
                }
            }
        }

        /// <summary>
        /// Focuses the tile matching the first selected map item, looking in the unloaded list
        /// first and then in the loaded list.
        /// </summary>
        private void MapControl1_SelectionChanged(object sender, MapSelectionChangedEventArgs e)
        {
            var selectedItem = e.Selection.FirstOrDefault() as ObjednavkaNaMape;
                
            // With an empty selection, selectedItem is null and IndexOf returns -1 unless the list
            // holds null, so neither tile view moves.
            var index = ObjednavkyKPreprave.IndexOf(selectedItem);
            if (index > -1)
            {
                tileView1.FocusedRowHandle = tileView1.GetRowHandle(index);
            }
            else
            {
                index = ObjednavkyNalozene.IndexOf(selectedItem);
                if (index > -1)
                {
                    tileView2.FocusedRowHandle = tileView2.GetRowHandle(index);
                }
            }
        }

        /// <summary>
        /// Colors the tile with DejBarvu. The focused state uses the same color with each RGB
        /// channel scaled to 70%: for example, green (0,128,0) at alpha 128 becomes (0,89,0) at
        /// alpha 128.
        /// </summary>
        private void tileView1_ItemCustomize(object sender, TileViewItemCustomizeEventArgs e)
        {
            var dataItem = tileView1.GetRow(e.RowHandle) as ObjednavkaNaMape;

            if (dataItem != null)
            {
                var barva = DejBarvu(dataItem, VybranyRozvoz?.Oid);
                e.Item.AppearanceItem.Normal.BackColor = barva;
                e.Item.AppearanceItem.Focused.BackColor = Color.FromArgb(barva.A, (int)(barva.R * 0.7), (int)(barva.G * 0.7), (int)(barva.B * 0.7));
            }
        }

        private void tileView2_ItemCustomize(object sender, TileViewItemCustomizeEventArgs e)
        {
            var dataItem = tileView2.GetRow(e.RowHandle) as ObjednavkaNaMape;

            if (dataItem != null)
            {
                var barva = DejBarvu(dataItem, VybranyRozvoz?.Oid);
                e.Item.AppearanceItem.Normal.BackColor = barva;
                e.Item.AppearanceItem.Focused.BackColor = Color.FromArgb(barva.A, (int)(barva.R * 0.7), (int)(barva.G * 0.7), (int)(barva.B * 0.7));
            }
        }

        /// <summary>
        /// While the switch is on, map items can be moved and transformed in the map editor;
        /// turning it off leaves edit mode.
        /// </summary>
        private void toggleSwitchZmenaUmisteni_Toggled(object sender, EventArgs e)
        {
            var toggleSwitch = sender as ToggleSwitch;

            if(toggleSwitch.IsOn)
            {
                mapControl1.MapEditor.SetTransformMode(MapItemTransform.All);
            }
            else
            {
                mapControl1.MapEditor.ResetEditMode();
            }
        }

        /// <summary>
        /// Renumbers after a drag reorders the tiles, so Poradi and the map titles follow the new
        /// positions.
        /// </summary>
        private void dragDropEvents1_EndDragDrop(object sender, EndDragDropEventArgs e)
        {
            SortOrders();
        }

        /// <summary>
        /// Builds an external directions link from the depot and at most 10 loaded orders and opens
        /// it with the shell. Coordinates use the invariant culture so the decimal separator is
        /// always a dot.
        /// </summary>
        private void googleButton_Click(object sender, EventArgs e)
        {
            // %2C is the URL-encoded comma between latitude and longitude.
            var url = ("&origin=" + VybranyRozvoz.Latitude.ToString(CultureInfo.InvariantCulture) + "%2C" + VybranyRozvoz.Longitude.ToString(CultureInfo.InvariantCulture));
            url += ("&waypoints=");
            // For example, with 3 loaded orders the first two become waypoints joined by %7C (an
            // encoded pipe) and the third becomes the destination. With one order the waypoints
            // stay empty, and with none no destination is added.
            var pocet = Math.Min(ObjednavkyNalozene.Count(), 10);
            for (int i = 0; i < pocet; i++)
            {
                var item = ObjednavkyNalozene[i];
                if (i < pocet - 1)
                {
                    url += (item.Latitude.ToString(CultureInfo.InvariantCulture) + "%2C" + item.Longitude.ToString(CultureInfo.InvariantCulture) + "%7C");
                }
                else
                {
                    url += ("&destination=" + item.Latitude.ToString(CultureInfo.InvariantCulture) + "%2C" + item.Longitude.ToString(CultureInfo.InvariantCulture));
                }
            };

            // UseShellExecute hands the composed address to the system's default handler rather
            // than starting it as a program.
            Process.Start(new ProcessStartInfo
            {
                FileName = GoogleDirectionsApi.AdresaMapy + url,
                UseShellExecute = true
            });
        }
    }
}
