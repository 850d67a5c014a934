/*
 * Tears down the map control: detaches its event handlers, releases the optional provider
 * selector, tile provider and heatmap layer, then hands off to the base control.
 */
using Torravio.Win;
using DevExpress.XtraEditors;
using DevExpress.XtraMap;

namespace Alvilia.Win
{
    public partial class ObjednavkyOnMap : DevExpress.XtraEditors.XtraUserControl, IAXCustomGrid
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Handlers are detached first so the map, lookup, layer and tile view stop calling
                // back into this control during teardown.
                mapControl1.SelectionChanged -= MapControl1_SelectionChanged;
                mapControl1.MapEditor.MapItemEdited -= MapEditor_MapItemEdited;
                mapControl1.MapItemDoubleClick -= mapControl1_MapItemDoubleClick;
                mapControl1.Click -= mapControl1_Click;
                lookUpEdit1.EditValueChanged -= LookUpEdit1_EditValueChanged;
                vectorItemsLayer1.ViewportChanged -= VectorItemsLayer1_ViewportChanged;
                tileView1.FocusedRowChanged -= TileView1_FocusedRowChanged;
                // Each optional member is null-checked, then set to null after disposal, so a
                // repeated Dispose call skips it.
                if (_cboMapProvider != null)
                {
                    _cboMapProvider.SelectedIndexChanged -= CboMapProvider_SelectedIndexChanged;
                    _cboMapProvider.Dispose();
                    _cboMapProvider = null;
                }
                if (_torravioProvider != null)
                {
                    _torravioProvider.WebRequest -= OnWebRequest;
                    _torravioProvider.Dispose();
                    _torravioProvider = null;
                }
                if (_heatmapLayer != null)
                {
                    // Removed from the map's layers before disposal so the map keeps no reference
                    // to a disposed layer.
                    mapControl1.Layers.Remove(_heatmapLayer);
                    _heatmapLayer.Dispose();
                    _heatmapLayer = null;
                }
                components?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
