// Stand-in for DevExpress.XtraGrid.GridControl (DevExpress isn't served): a UserControl hosting a
// DataGridView that shows the main view's rows through its visible columns.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
    public class GridControl : XtraEditors.Container.EditorContainer, Utils.ISearchControlClient, System.ComponentModel.ISupportInitialize
    {
        /// <summary>Designer code brackets its settings with these; the stand-in needs no deferral.</summary>
        public void BeginInit() { }

        public void EndInit() { }

        private Utils.ISearchControl searchControl;

        /// <summary>The search box whose text filters the main view.</summary>
        public void SetSearchControl(Utils.ISearchControl searchControl) => this.searchControl = searchControl;

        public bool IsAttachedToSearchControl => searchControl != null;

        /// <summary>Turns the typed text into the find text of the main view.</summary>
        public Utils.SearchControlProviderBase CreateSearchProvider() => new Utils.FindTextSearchProvider();

        /// <summary>Filters the main view by the searched text.</summary>
        public void ApplyFindFilter(Utils.SearchInfoBase searchInfo) => (MainView as ColumnView)?.ApplyFindFilter(searchInfo?.SearchText);

        /// <summary>Makes the main view show the data now.</summary>
        protected void ForceViewInitialize() => ForceInitialize();

        /// <summary>The menu manager the grid's menus use.</summary>
        public Utils.Menu.IDXMenuManager MenuManager { get; set; }

        public const int InvalidRowHandle = -2147483648;
        public const int NewItemRowHandle = -2147483647;
        public const int AutoFilterRowHandle = -2147483646;

        private object dataSource;
        private string dataMember = "";
        private BaseView mainView;
        private int updateCount;
        internal readonly GridHost Host;

        public GridControl()
        {
            Host = new GridHost(this) { Dock = DockStyle.Fill };
            Controls.Add(Host);
        }

        public event ViewOperationEventHandler ViewRegistered;
        public event KeyEventHandler EditorKeyUp;

        [DefaultValue(null)]
        public object DataSource
        {
            get => dataSource;
            set
            {
                if (boundList != null) boundList.ListChanged -= BoundList_ListChanged;
                if (boundList is DevExpress.Data.Helpers.AsyncListWrapper oldAsync)
                {
                    oldAsync.Server.OperationBegin -= AsyncOperationBegin;
                    oldAsync.Server.OperationEnd -= AsyncOperationEnd;
                }
                dataSource = value;
                // As DevExpress's data controller does, the grid follows the rows its list announces added, deleted or reset (a list source's list),
                // and an async list server's operations.
                boundList = (dataSource is System.ComponentModel.IListSource ls ? ls.GetList() : dataSource) as System.ComponentModel.IBindingList;
                if (boundList != null) boundList.ListChanged += BoundList_ListChanged;
                if (boundList is DevExpress.Data.Helpers.AsyncListWrapper async)
                {
                    async.Server.OperationBegin += AsyncOperationBegin;
                    async.Server.OperationEnd += AsyncOperationEnd;
                }
                RefreshDataSource();
            }
        }

        private System.ComponentModel.IBindingList boundList;

        private void AsyncOperationBegin(object sender, EventArgs e) => (mainView as Views.Grid.GridView)?.RaiseAsyncOperation(true);

        private void AsyncOperationEnd(object sender, EventArgs e) => (mainView as Views.Grid.GridView)?.RaiseAsyncOperation(false);

        private void BoundList_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
            // A changed item's shown cells are painted again (they ask the view afresh); an open editor and the current cell stay.
            if (e.ListChangedType == System.ComponentModel.ListChangedType.ItemChanged) Host.Invalidate();
            else
            {
                if (e.ListChangedType == System.ComponentModel.ListChangedType.ItemDeleted) Host.HideEditorOfDeletedRow(e.NewIndex);
                RefreshDataSource();
            }
        }

        [DefaultValue("")]
        public string DataMember
        {
            get => dataMember;
            set { dataMember = value ?? ""; RefreshDataSource(); }
        }

        public BaseView MainView
        {
            get => mainView;
            set
            {
                if (mainView == value) return;
                mainView = value;
                if (value != null)
                {
                    if (!ViewCollection.Contains(value)) ViewCollection.Add(value);
                    value.SetGridControl(this);
                    ViewRegistered?.Invoke(this, new ViewOperationEventArgs(value));
                }
                RefreshDataSource();
            }
        }

        public BaseView DefaultView => mainView;

        public BaseView FocusedView { get => focusedView ?? mainView; set => focusedView = value; }
        private BaseView focusedView;

        public ViewRepositoryCollection ViewCollection { get; } = new ViewRepositoryCollection();

        public ViewRepositoryCollection Views => ViewCollection;

        public GridFormatRuleCollection FormatRules => (mainView as ColumnView)?.FormatRules;

        public GridLevelTree LevelTree { get; } = new GridLevelTree();

        public Utils.ToolTipController ToolTipController { get; set; }


        public GridControlNavigator EmbeddedNavigator { get; } = new GridControlNavigator();

        public Utils.ToolTipController GetToolTipController() => ToolTipController ?? (ToolTipController = new Utils.ToolTipController());

        /// <summary>No print preview in the stand-in (no renderer).</summary>
        public void ShowRibbonPrintPreview() { }

        public void ShowPrintPreview() { }

        protected virtual void OnLoaded() { }

        protected virtual BaseView CreateDefaultView() => CreateView("GridView");

        private bool loaded;

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            if (mainView == null) MainView = CreateDefaultView();
            if (!loaded) { loaded = true; OnLoaded(); }
        }

        public bool ShowOnlyPredefinedDetails { get; set; }

        /// <summary>Creates a view of the registered kind named (GridView by default).</summary>
        public BaseView CreateView(string name)
        {
            var info = new Registrator.InfoCollection();
            RegisterAvailableViewsCore(info);
            foreach (Registrator.BaseInfoRegistrator r in info)
                if (r.ViewName == name)
                    return r.CreateView(this);
            return new GridView(this);
        }

        protected virtual void RegisterAvailableViewsCore(Registrator.InfoCollection collection)
        {
            collection.Add(new Registrator.GridInfoRegistrator());
        }

        public BaseView ViewByPoint(Point pt) => mainView;

        public void RefreshDataSource()
        {
            if (updateCount > 0) return;
            (mainView as ColumnView)?.RefreshData();
        }

        public void ForceInitialize() => RefreshDataSource();

        public void BeginUpdate() => updateCount++;

        public void EndUpdate()
        {
            if (updateCount > 0 && --updateCount == 0) RefreshDataSource();
        }

        internal void RaiseEditorKeyUp(KeyEventArgs e) => EditorKeyUp?.Invoke(this, e);

        // The shown grid fills the control, so its mouse events are the control's own (same coordinates).
        internal void ForwardMouseDown(MouseEventArgs e) => OnMouseDown(e);
        internal void ForwardMouseUp(MouseEventArgs e) => OnMouseUp(e);
        internal void ForwardMouseMove(MouseEventArgs e) => OnMouseMove(e);
        /// <summary>The grid's Click, with the mouse event as DevExpress gives it (DXMouseEventArgs).</summary>
        internal void ForwardClick(EventArgs e) => OnClick(e is System.Windows.Forms.MouseEventArgs m && !(e is Utils.DXMouseEventArgs)
            ? new Utils.DXMouseEventArgs(m.Button, m.Clicks, m.X, m.Y, m.Delta) : e);
        internal void ForwardDoubleClick(EventArgs e) => OnDoubleClick(e);

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                foreach (BaseView v in ViewCollection.ToArray())
                    v.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>The navigator bar under a grid (kept, not shown).</summary>
    public class GridControlNavigator
    {
        public System.Windows.Forms.Padding Margin { get; set; }
        public bool Visible { get; set; }
    }

    /// <summary>The views a grid holds.</summary>
    public class ViewRepositoryCollection : System.Collections.Generic.List<BaseView>
    {
        public void AddRange(BaseView[] views)
        {
            foreach (var v in views)
                if (!Contains(v)) Add(v);
        }
    }

    /// <summary>Detail levels of a master-detail grid (none are shown here).</summary>
    public class GridLevelTree
    {
        public GridLevelNodeCollection Nodes { get; } = new GridLevelNodeCollection();
    }

    public class GridLevelNode
    {
        public GridLevelNodeCollection Nodes { get; } = new GridLevelNodeCollection();
        public bool HasChildren => Nodes.Count > 0;
        public string RelationName { get; set; }
        public BaseView LevelTemplate { get; set; }
    }

    public class GridLevelNodeCollection : System.Collections.Generic.List<GridLevelNode>
    {
    }

    public delegate void ViewOperationEventHandler(object sender, ViewOperationEventArgs e);

    public class ViewOperationEventArgs : EventArgs
    {
        public ViewOperationEventArgs(BaseView view) { View = view; }
        public BaseView View { get; }
    }
}
