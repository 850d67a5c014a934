// Stand-in for DevExpress.XtraGrid.Views.Base.BaseView (DevExpress isn't served): a view component
// attached to a GridControl.
using System;
using System.ComponentModel;

namespace DevExpress.XtraGrid.Views.Base
{
    public partial class BaseView : Component
    {
        private GridControl gridControl;

        public GridControl GridControl
        {
            get => gridControl;
            set => SetGridControl(value);
        }

        internal void SetGridControl(GridControl grid)
        {
            if (gridControl == grid) return;
            gridControl = grid;
            if (grid != null && !grid.ViewCollection.Contains(this)) grid.ViewCollection.Add(this);
            OnGridControlChanged();
        }

        internal virtual void OnGridControlChanged() { }

        public string Name { get; set; }

        public string ViewCaption { get; set; }

        public object Tag { get; set; }

        public bool IsDisposing { get; private set; }

        public bool IsLoading { get; private set; }

        /// <summary>The list the view shows: the grid's data source, a list source resolved to its list.</summary>
        public virtual object DataSource => gridControl?.DataSource is System.ComponentModel.IListSource ls ? ls.GetList() : gridControl?.DataSource;

        public string LevelName { get; set; } = "";

        /// <summary>
        /// In this stub the base view writes nothing (ColumnView overrides it); DevExpress saves
        /// the view's layout to the stream.
        /// </summary>
        public virtual void SaveLayoutToStream(System.IO.Stream stream) { }

        public virtual void RestoreLayoutFromStream(System.IO.Stream stream) { }

        public object GetRow(int rowHandle) => GetRowCore(rowHandle);

        internal virtual object GetRowCore(int rowHandle) => null;

        public int DataRowCount => DataRowCountCore;

        internal virtual int DataRowCountCore => 0;

        /// <summary>The editor open in a cell, if any (cells are edited by the shown grid's own editors here).</summary>
        public XtraEditors.BaseEdit ActiveEditor { get; internal set; }

        public virtual ViewInfo.BaseViewInfo GetViewInfo() => new ViewInfo.BaseViewInfo(this);

        public event System.Windows.Forms.MouseEventHandler MouseDown;
        public event System.Windows.Forms.MouseEventHandler MouseUp;
        public event System.Windows.Forms.MouseEventHandler MouseMove;
        public event EventHandler MouseLeave;
        public event System.Windows.Forms.KeyEventHandler KeyUp;

        internal void RaiseMouseDown(System.Windows.Forms.MouseEventArgs e) => MouseDown?.Invoke(this, e);
        internal void RaiseMouseUp(System.Windows.Forms.MouseEventArgs e) => MouseUp?.Invoke(this, e);
        internal void RaiseMouseMove(System.Windows.Forms.MouseEventArgs e) => MouseMove?.Invoke(this, e);
        internal void RaiseMouseLeave(EventArgs e) => MouseLeave?.Invoke(this, e);
        internal void RaiseKeyUp(System.Windows.Forms.KeyEventArgs e) => KeyUp?.Invoke(this, e);

        /// <summary>The view this one was cloned from (a detail view's pattern); null for a main view.</summary>
        public BaseView SourceView { get; internal set; }

        public bool IsDetailView => SourceView != null;

        public System.Drawing.Point PointToClient(System.Drawing.Point p) => gridControl?.PointToClient(p) ?? p;

        /// <summary>
        /// Does nothing in this stub, unlike DevExpress, which opens a print preview window for the
        /// view.
        /// </summary>
        public void ShowRibbonPrintPreview() { }

        public event EventHandler Click;
        public event EventHandler DoubleClick;

        internal void RaiseClick(EventArgs e) => Click?.Invoke(this, e);
        internal void RaiseDoubleClick(EventArgs e) => DoubleClick?.Invoke(this, e);

        /// <summary>
        /// An empty body in this stub; in DevExpress this reloads the view's data from its source.
        /// </summary>
        public virtual void RefreshData() { }

        public virtual void LayoutChanged() => gridControl?.Host.Invalidate();

        public void Invalidate() => gridControl?.Host.Invalidate();

        /// <summary>
        /// Empty in this stub, as is EndUpdate; DevExpress holds back the view's repainting until
        /// the matching EndUpdate.
        /// </summary>
        public virtual void BeginUpdate() { }

        public virtual void EndUpdate() { }


        protected override void Dispose(bool disposing)
        {
            IsDisposing = true;
            if (disposing) gridControl?.ViewCollection.Remove(this);
            base.Dispose(disposing);
        }
    }
}
