// Stand-in for DevExpress.DashboardWin (DevExpress isn't served): a dashboard viewer showing the
// dashboard's title and item names; events the code handles are declared, no item is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.DashboardCommon;

namespace DevExpress.DashboardWin
{
    public class DashboardViewer : UserControl, System.ComponentModel.ISupportInitialize
    {
        private readonly ListBox items = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
        private readonly Label title = new Label { Dock = DockStyle.Top, Height = 24 };
        private Dashboard dashboard;

        public DashboardViewer()
        {
            Controls.Add(items);
            Controls.Add(title);
        }

        public DashboardViewer(System.ComponentModel.IContainer container) : this() => container?.Add(this);

        public Dashboard Dashboard
        {
            get => dashboard;
            set
            {
                dashboard = value;
                title.Text = value?.Title.Text ?? "";
                items.Items.Clear();
                if (value != null) items.Items.AddRange(value.Items.Select(i => (object)(i.Name ?? i.ComponentName)).ToArray());
            }
        }

        /// <summary>
        /// AsyncMode is only stored in this stub and changes nothing, unlike DevExpress, where it
        /// makes the viewer run its data-aware operations asynchronously.
        /// </summary>
        public bool AsyncMode { get; set; }

        public void BeginInit() { }

        public void EndInit() { }

        /// <summary>
        /// Nothing in this stub raises any of these events, unlike DevExpress, whose viewer raises
        /// them as items are created, clicked, drilled into or loaded.
        /// </summary>
        public event DashboardPopupMenuShowingEventHandler PopupMenuShowing;
        public event DashboardItemControlEventHandler DashboardItemControlCreated;
        public event DashboardItemControlEventHandler DashboardItemControlUpdated;
        public event DashboardItemControlEventHandler DashboardItemBeforeControlDisposed;
        public event DashboardConfigureDataConnectionEventHandler ConfigureDataConnection;
        public event DashboardItemMouseActionEventHandler DashboardItemClick;
        public event DashboardItemMouseActionEventHandler DashboardItemDoubleClick;
        public event DashboardItemVisualInteractivityEventHandler DashboardItemVisualInteractivity;
        public event DrillActionEventHandler DrillDownPerformed;
        public event DataLoadingEventHandler DataLoading;

        /// <summary>
        /// This stub shows no form, unlike DevExpress, which opens a dialog for editing the
        /// dashboard's parameter values.
        /// </summary>
        public void ShowDashboardParametersForm() { }

        /// <summary>
        /// This stub does nothing, unlike DevExpress, which reloads the dashboard's data from its
        /// data sources.
        /// </summary>
        public void ReloadData() { }
    }

    public enum DashboardItemArea { None, DashboardItemCaption, DashboardItemContent }

    public delegate void DashboardPopupMenuShowingEventHandler(object sender, DashboardPopupMenuShowingEventArgs e);

    public class DashboardPopupMenuShowingEventArgs : EventArgs
    {
        public DashboardPopupMenuShowingEventArgs(string dashboardItemName, XtraBars.PopupMenu menu)
        {
            DashboardItemName = dashboardItemName;
            Menu = menu;
        }

        public string DashboardItemName { get; }
        public DashboardItemArea DashboardItemArea { get; internal set; }
        public XtraBars.PopupMenu Menu { get; }
        public bool Allow { get; set; } = true;
    }

    public delegate void DashboardItemControlEventHandler(object sender, DashboardItemControlEventArgs e);

    public class DashboardItemControlEventArgs : EventArgs
    {
        public DashboardItemControlEventArgs(string dashboardItemName) { DashboardItemName = dashboardItemName; }
        public string DashboardItemName { get; }
        public XtraGrid.GridControl GridControl { get; internal set; }
        public XtraPivotGrid.PivotGridControl PivotGridControl { get; internal set; }
        public XtraCharts.ChartControl ChartControl { get; internal set; }
        public XtraMap.MapControl MapControl { get; internal set; }
        public XtraGauges.Win.GaugeControl GaugeControl { get; internal set; }
    }

    public delegate void DashboardItemMouseActionEventHandler(object sender, DashboardItemMouseActionEventArgs e);

    public class DashboardItemMouseActionEventArgs : EventArgs
    {
        public DashboardItemMouseActionEventArgs(string dashboardItemName) { DashboardItemName = dashboardItemName; }
        public string DashboardItemName { get; }
        public DashboardItemMouseHitTestData Data { get; } = new DashboardItemMouseHitTestData();
        public DashboardUnderlyingDataSet GetUnderlyingData(IList<string> dataMembers) => new DashboardUnderlyingDataSet();
    }

    public class DashboardItemMouseHitTestData
    {
        public IList<string> GetDataMembers() => new List<string>();
    }

    public delegate void DashboardItemVisualInteractivityEventHandler(object sender, DashboardItemVisualInteractivityEventArgs e);

    public class DashboardItemVisualInteractivityEventArgs : EventArgs
    {
        public DashboardItemVisualInteractivityEventArgs(string dashboardItemName) { DashboardItemName = dashboardItemName; }
        public string DashboardItemName { get; }
        public bool EnableHighlighting { get; set; }
    }

    public delegate void DrillActionEventHandler(object sender, DrillActionEventArgs e);

    public class DrillActionEventArgs : EventArgs
    {
        public DrillActionEventArgs(string dashboardItemName) { DashboardItemName = dashboardItemName; }
        public string DashboardItemName { get; }
    }
}
