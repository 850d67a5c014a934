/*
 * Converts between GridView row handles, visible row positions and row indices in an AXView data
 * source, and finds that source for a grid view. A missing row or a row that holds no data is
 * reported as -1 or GridControl.InvalidRowHandle.
 */
using DevExpress.Data;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;

using Torravio.Framework;

namespace Torravio.Win.Controls {
  internal static class AXGridRowIndices {
    public static AXView GetSource(GridView view) {
      AXView source = view.DataSource as AXView;
      if (source != null)
        return source;

      // GridView.DataSource is not cascaded to detail views.
      if (view.GridControl?.MainView != view)
        return null;

      // Only the main view falls back to the control's source, which is either the AXView itself
      // or an AXViewAsync that wraps one.
      source = view.GridControl.DataSource as AXView;
      if (source != null)
        return source;

      var asyncSource = view.GridControl.DataSource as AXViewAsync;
      return asyncSource?.View;
    }

    public static int SourceIndexAtVisibleRow(GridView view, int visibleIndex) {
      if (visibleIndex < 0)
        return -1;
      return SourceIndexAtHandle(view, view.GetVisibleRowHandle(visibleIndex));
    }

    public static int SourceIndexAtHandle(GridView view, int handle) {
      // A group row is replaced by a data row handle inside that group, so group rows still map to
      // a source index.
      if (view.IsGroupRow(handle))
        handle = view.GetDataRowHandleByGroupRowHandle(handle);
      if (!view.IsDataRow(handle))
        return -1;
      return view.GetDataSourceRowIndex(handle);
    }

    public static int HandleForKey(GridView view, AXView source, object key) {
      // The key is looked up through IListServer, and a negative index means no row has that key.
      int sourceIndex = ((IListServer)source).GetRowIndexByKey(key);
      return sourceIndex < 0 ? GridControl.InvalidRowHandle : view.GetRowHandle(sourceIndex);
    }

    public static bool IsCurrentRow(AXView source, object displayedRow, int sourceIndex) {
      // Gives true only when the source is not loading and the displayed row is a record of this
      // same source whose Oid matches the key at sourceIndex.
      return !source.IsLoading
        && displayedRow is AXViewRecord record
        && record.View == source
        && source.GetKey(sourceIndex) == record.Oid;
    }
  }
}
